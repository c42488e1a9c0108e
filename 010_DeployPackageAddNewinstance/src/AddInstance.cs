/*
 * Builds the input for adding a new agent instance from command-line arguments and writes it to
 * NewInstanceData.txt. Main creates the object, whose constructor registers the accepted
 * parameters and preset values, then calls IsCorrectInput on the arguments and, only if that
 * passes, MakeInputFile. CheckInputData and AddDataToInput override base-class hooks that check
 * the type and fill in derived values: process name, agent amount, instance id and a default
 * instance name. All of these steps read and change the shared inputData dictionary.
 */
using DeployPackage.BaseInstance;
using System;
using System.Collections.Generic;
using System.IO;

namespace DeployPackage.AddNewinstance
{
    public class AddInstance : Instance
    {
        public static readonly string PROCESS_NAME_PARAM = "-process-name";
        public static readonly string PATH_PARAM = "-path";
        public static readonly string INSTALL_MODE_PARAM = "-install-mode";
        public static readonly string TYPE_PARAM = "-type";
        public static readonly string INSTANCE_ID_PARAM = "-instance-id";
        public static readonly string APPLICATION_POOL_NAME_PARAM = "-application-pool-name";
        public static readonly string IIS_STR = "iis";
        public static readonly string WEB_STR = "web";
        public static readonly string GENERAL_STR = "general";
        public static readonly string INSTALL_STR = "INSTALL";
        public static readonly string W3WP_STR = "w3wp.exe";

        public AddInstance()
        {
            // The flag is true for install mode, type and instance name and false for path and
            // pool name; what it controls is decided by the base class.
            parameters.Add(INSTALL_MODE_PARAM, true);
            parameters.Add(TYPE_PARAM, true);
            parameters.Add(INSTANCE_NAME_PARAM, true);
            parameters.Add(PATH_PARAM, false);
            parameters.Add(APPLICATION_POOL_NAME_PARAM, false);

            inputData.Add(INSTALL_MODE_PARAM, INSTALL_STR);
            inputData.Add(TYPE_PARAM, IIS_STR);
            // Path starts as an empty string, so CheckInputData can index it for the general type
            // without a missing-key error.
            inputData.Add(PATH_PARAM, "");
        }

        protected override bool CheckInputData()
        {
            // Lower-casing makes the check case-insensitive, so "IIS" and "General" are accepted
            // and any other value fails.
            string str = inputData[TYPE_PARAM].ToLower();
            if (!str.Equals(IIS_STR) && !str.Equals(GENERAL_STR))
            {
                Console.WriteLine("\nParameter: {0} has got a wrong value", TYPE_PARAM);
                return false;
            }

            // For iis, the process becomes w3wp.exe, the type is rewritten to "web" and any path
            // is dropped. For general, a non-empty path becomes the process name, while an empty
            // path stays in inputData as "".
            if (str.Equals(IIS_STR))
            {
                inputData[PROCESS_NAME_PARAM] = W3WP_STR;
                inputData[TYPE_PARAM] = WEB_STR;
                inputData.Remove(PATH_PARAM);
            }
            else
            {
                string path = inputData[PATH_PARAM];
                if (path.Length > 0)
                {
                    inputData[PROCESS_NAME_PARAM] = path;
                    inputData.Remove(PATH_PARAM);
                }
            }

            return true;
        }

        protected override void AddDataToInput()
        {
            string count = GetAgentAmmount();
            inputData[AGENT_AMOUNT_PARAM] = count;
            inputData[INSTANCE_ID_PARAM] = "0";

            // The default name is used only when the instance name is missing or empty, for either
            // type. With machine "HOST" and pool "Pool1" it becomes "IIS-HOST-Pool1"; without a
            // pool it is "IIS-HOST".
            if (!inputData.ContainsKey(INSTANCE_NAME_PARAM) || inputData[INSTANCE_NAME_PARAM].Length == 0)
            {
                if (inputData.ContainsKey(APPLICATION_POOL_NAME_PARAM) && inputData[APPLICATION_POOL_NAME_PARAM].Length > 0)
                {
                    inputData[INSTANCE_NAME_PARAM] = "IIS-" + Environment.MachineName
                        + "-" + inputData[APPLICATION_POOL_NAME_PARAM];
                }
                else
                {
                    inputData[INSTANCE_NAME_PARAM] = "IIS-" + Environment.MachineName;
                }
            }
        }

        private string GetAgentAmmount()
        {
            // The path is relative, so the result depends on the working directory.
            string path = Path.Combine("products", "dotnet", "config", "instances.xml");

            if (!File.Exists(path))
            {
                return ZERO_STR;
            }

            return ONE_STR;
        }

        private static void Main(string[] args)
        {
            AddInstance add = new AddInstance();
            // If the input is rejected, only the usage text is printed and no file is written.
            if (!add.IsCorrectInput(args))
            {
                Console.WriteLine("\n\nUsage: -type iis -instance-name <instance name>\n"
                    + "                 -instance-name <instance name> -application-pool-name <application pool name>"
                    + "\n       -type general -path <path to a process> -instance-name <instance name>");
                return;
            }

            add.MakeInputFile("NewInstanceData.txt");
        }
    }
}
