/*
 * Holds the command-line switches, XML names, error codes and processor markers shared by the
 * parsing, discovery and output classes.
 */
namespace ALVOVIO.APM.Discovery.Dotnetmodules
{
	class Consts
	{
		public const int SUCCESS_CODE=1;
		public const int FAILURE_CODE=-1;
		public const string VERSION = "1.0";
		public const string EXE_POSTFIX = ".exe";

		//switches
		public const string SWITCH_PID="/pid";
		/// <summary>
		/// ParamsHandler matches switches exactly and case-sensitively, and honours /? only as the
		/// first argument.
		/// </summary>
		public const string SWITCH_INCLUDE_CLASSES="/c";
		public const string SWITCH_HELP="/?";
		public const string SWITCH_IMAGE_NAME="/im";
		public const string SWITCH_FILTER_BY_FILE_NAME="/f";
		public const string SWITCH_FILTER_BY_LIST="/fi";

		/// <summary>
		/// Display names used in the "not valid" messages for bad switch values.
		/// </summary>
		public const string SWITCH_NAME_IMAGE_NAME="Image Name";
		public const string SWITCH_NAME_PROCESS_ID="Process ID";
		public const string SWITCH_NAME_FILE_NAME="File Name";
		public const string SWITCH_NAME_MODULE_LIST="Module List";

		//XML filerefence
		public const string XML_FILE_MODULES_ROOT_NAME="modulesToFilter";

		public const string XML_ELEMENT_NAME_MODULE="module";
		public const string XML_ELEMENT_NAME_NAMESPACE="namespace";
		public const string XML_OUTPUT_ROOT_ELEMENT_PROCESSES="processes";
		public const string XML_NAME_ATTRIBUTE="name";
		public const string XML_ELEMENT_NAME_CLASS="class";
		public const string XML_ELEMENT_NAME_MODULES="modules";
		public const string XML_ELEMENT_NAME_VERSION="version";
		public const string XML_ELEMENT_NAME_LOCATION="location";
		public const string XML_ELEMENT_NAME_IS_FROM_GAC="isFromGAC";
		public const string XML_ELEMENT_NAME_NAMESPACES="namespaces";
		public const string XML_OUTPUT_ROOT_ELEMENT_ERROR="error";
		public const string XML_ELEMENT_NAME_ERROR_CODE="errCode";
		public const string XML_ELEMENT_NAME_ERROR_MESSAGE="errMsg";

		/// <summary>
		/// Main reports ERROR_INTERNAL for an ApplicationException and ERROR_EXTERNAL for any other
		/// exception.
		/// </summary>
		public const int ERROR_INTERNAL=1;
		public const int ERROR_EXTERNAL=2;

		/// <summary>
		/// getProcessorBitsNumber looks for the text 64 inside the processor architecture variable.
		/// </summary>
		public const int PROCESSOR_64_BIT=64;
		public const int PROCESSOR_32_BIT=32;
		public const string PROCESSOR_ENVIRONMENT_VARIABLE="PROCESSOR_ARCHITECTURE";

		/// <summary>
		/// This path is relative, so the helper is looked up from the current working directory.
		/// </summary>
		public static readonly string LIST_DLLS_COMMAND_NAME = System.IO.Path.Combine("products", "dotnet", "install", "listDLLs.exe");
		public const string CMD_COMMAND_NAME = "CMD.exe";
	}
}
