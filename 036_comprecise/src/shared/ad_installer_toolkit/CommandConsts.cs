/*
 * Holds string constants shared by the installer toolkit: command IDs, parameter keys, relative
 * folder paths, package file names and error-message prefixes. Nothing here runs; code that builds
 * or reads commands refers to these names so that both sides use the same strings.
 */
using System;

namespace com.precise.shared.ad_installer_toolkit
{
    public class CommandConsts
    {

        /// <summary>
        /// Command IDs are camelCase, while the parameter keys below are upper case with spaces,
        /// apart from INSTALLATION_FOLDER, which uses an underscore.
        /// </summary>
        public const string VERIFY_SERVER_CREDENTIALS_COMMAND_ID = "verifyServerCredentials";
        public const string ORACLE_INSTANCES_COMMAND_ID = "discoverOracleInstances";
        public const string SQL_INSTANCES_COMMANDE_ID = "discoverSqlInstances";
        public const string ORACLE_INSTANCE_DETAILS_COMMAND_ID = "discoverOracleInstanceDetails";
        public const string SQL_INSTANCE_DETAILS_COMMAND_ID = "discoverSqlInstanceDetails";

        // command parameters
        public const string SERVER_NAME_PARAM = "SERVER NAME";
        public const string SERVER_USER_PARAM = "SERVER USER";
        public const string SERVER_PASSWORD_PARAM = "SERVER PASSWORD";
        public const string INSTANCE_NAME_PARAM = "INSTANCE NAME";
        public const string DB_HOME_DIR_PARAM = "DB HOME DIR";
        public const string DB_USER_PARAM = "DB USER";
        public const string DB_PASSWORD_PARAM = "DB PASSWORD";
        public const string DB_NAME_PARAM = "DB NAME";
        public const string DB_PORT = "DB PORT";            // the global parameter, can be used on oracle 
                                                            // instance discovery or the application installation

        public const string INSTALLATION_FOLDER = "INSTALLATION_FOLDER";

        // package commands
        public const string COMMANDS_PACKAGES_FOLDER = @"products\auto-discovery\installer\commands\";

        /// <summary>
        /// Package file names; the folder constants around them end in a backslash, so a name like
        /// these can be appended directly.
        /// </summary>
        public const string WINDOWS_PACKAGE = @"Win.exe";
        public const string UNIX_PACKAGE = @"Unix.zip";

        public const string VERIFY_TAG = "verify";
        public const string UNZIP_FOLDER = @"products\auto-discovery\installer\unzip\";

        // error messages
        public const string ERROR_1_EXECUTION_FAILED = "Detector execution failed. Exception: ";
        /// <summary>
        /// Each error text ends with a colon and a space, leaving the detail, such as the exception
        /// or the unexpected output, to be appended.
        /// </summary>
        public const string ERROR_2_UNKNOWN_OUTPUT = "Detector script has failed. An unknown output was discovered: ";
        public const string ERROR_3_INTERNAL_DETECTOR_FAULT = "Internal detector fault: ";
        
    }
}
