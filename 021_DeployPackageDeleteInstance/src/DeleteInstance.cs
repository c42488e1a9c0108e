using System;
using DeployPackage.BaseInstance;

namespace DeployPackage.DeleteInstance
{
/// <summary>
/// Сlass, which define creating a file for writting data about instance for deleting
/// </summary>

    class DeleteInstance : Instance
    {
        #region Constructors
        /// <summary>
        /// Both switches are registered before their fallback values are stored.
        /// </summary>
        public DeleteInstance() : base()
        {
            // Параметры для создания файла
            parameters.Add(INSTANCE_NAME_PARAM, true);
            parameters.Add(AGENT_AMOUNT_PARAM, true);

            // Сопутствующие данные, если параметр не указан
            inputData.Add(INSTANCE_NAME_PARAM, String.Empty);
            // The agent count falls back to one when its switch is absent; the instance name has
            // an empty fallback.
            inputData.Add(AGENT_AMOUNT_PARAM, ONE_STR);
        }
        #endregion

        #region Methods
        static void Main(string[] args)
        {
            DeleteInstance deleteInstance = new DeleteInstance();

            //----Проверка на синтаксические ошибки в вводимых параметрах---
            if (!(deleteInstance.IsCorrectInput(args)))
            {
                // The usage text lists only the instance name switch, although the agent count
                // switch is also accepted.
                Console.WriteLine("\n\nUsage: -instance-name <instance name>");
                return;
            }

            //--------Создается файл с данные для удаления instance--------
            deleteInstance.MakeInputFile("DelInstanceData.txt");
        }
        #endregion
    }
}
