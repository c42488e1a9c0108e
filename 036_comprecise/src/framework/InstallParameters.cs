/*
 * A process-wide store of settings for a framework installation, kept in static fields and shared
 * by every part of the program that reads or writes them. setDefaults fills most fields with
 * starting values. The folder default depends on FwServerType, which must already be set.
 * getGridViewData and setGridViewData convert a grid's contents to and from one string, using the
 * row and column markers below. IsServiceAuthentication combines two settings into one answer.
 */
using System;
using System.Collections.Generic;
using APMControls;
namespace com.precise.framework
{
    public class InstallParameters
    {
        /// <summary>
        /// The ports are set to 20702, 20790 and 20798 by setDefaults.
        /// </summary>
        static public int PortListener;
        static public int PortGui;
        static public int PortGuiControl;

        static public string FwServerName;
        static public string FwServerInstallationFolder;
        static public string FwServerType;
        static public bool InstallationIsManual;
        static public string InstallationUser;
        static public string InstallationPassword;
        static public string InstallationDomain;
        static public bool InstallationCurrentCredentialsIsUsed;
        static public bool ServiceAuthenticationIsUsed;
        static public string ServiceAuthenticationUser;
        static public string ServiceAuthenticationClearPassword;
        static public string ServiceAuthenticationDomain;
        static public bool ServiceSuffixUse;
        static public string ServiceSuffix;
        static public bool BindAddress;

        /// <summary>
        /// In the encoded format every row starts with ROW_DELIMITER and every cell starts with
        /// COLUMN_DELIMITER. For example, rows [a,b] and [c,d] become
        /// "##ROW##$$COLUMN$$a$$COLUMN$$b##ROW##$$COLUMN$$c$$COLUMN$$d".
        /// </summary>
        public const string ROW_DELIMITER = "##ROW##";
        public const string COLUMN_DELIMITER = "$$COLUMN$$";

        public const string SERVER_TYPE_WINDOWS = "Windows";
        public const string SERVER_TYPE_UNIX = "UNIX";

        public const string DBMS_TYPE_ORACLE = "oracle";
        public const string DBMS_TYPE_SQLSERVER = "mssql";

        /// <summary>
        /// Eight rows in the grid format, each with four cells: a name followed by three numbers.
        /// </summary>
        public const string TABLESPACE_GRID_DEFAULT =
        @"##ROW##$$COLUMN$$PRECISE_PMDB_TAB_LARGE$$COLUMN$$64$$COLUMN$$512$$COLUMN$$2048" +
        @"##ROW##$$COLUMN$$PRECISE_PMDB_TAB_MEDIUM$$COLUMN$$64$$COLUMN$$512$$COLUMN$$512" +
        @"##ROW##$$COLUMN$$PRECISE_PMDB_TAB_SMALL$$COLUMN$$64$$COLUMN$$512$$COLUMN$$256" +
        @"##ROW##$$COLUMN$$PRECISE_PMDB_TAB_STS$$COLUMN$$32$$COLUMN$$1024$$COLUMN$$256" +
        @"##ROW##$$COLUMN$$PRECISE_PMDB_IND_LARGE$$COLUMN$$64$$COLUMN$$512$$COLUMN$$1024" +
        @"##ROW##$$COLUMN$$PRECISE_PMDB_IND_MEDIUM$$COLUMN$$64$$COLUMN$$512$$COLUMN$$256" +
        @"##ROW##$$COLUMN$$PRECISE_PMDB_IND_SMALL$$COLUMN$$64$$COLUMN$$512$$COLUMN$$80" +
        @"##ROW##$$COLUMN$$PRECISE_PMDB_TAB_INFRA$$COLUMN$$64$$COLUMN$$512$$COLUMN$$80";
        public const string TEMP_TABLESPACE_NAME_DEFAULT = "PRECISE_PMDB_TMP";
        public const string TEMP_TABLESPACE_FILE_DEFAULT = "PRECISE_PMDB_TMP.dbf";

        static public string PwType;
        static public bool PwManualSchema;
        static public bool PwPartitioned;
        static public string PwVersion;
        static public string InstanceName;
        static public string PwDbaUser;
        static public string PwDbaPassword;

        static public string PwSqlFileGroup;
        static public string PwSqlDatabase;
        static public bool PwSqlOsAuthenticationIsUsed;
        static public string PwSqlCollation;
        static public string PwSqlDataPath;
        static public string PwSqlDataSize;
        static public string PwSqlDataGrowth;
        static public string PwSqlLogPath;
        static public string PwSqlLogSize;
        static public string PwSqlLogGrowth;

        static public string PwOracleI3User;
        static public string PwOracleI3Password;
        static public int PwOraclePort;
        static public string PwOracleServer;
        static public bool PwOracleUseBigfileForTablespaces;
        static public string PwOracleTablespacesGrid;
        static public string PwOracleTempTablespaceName;
        static public string PwOracleTempTablespaceFile;
        static public string PwOracleTablespacesFolder;
        static public bool PwOracleRacIsUsed;
        static public string PwOracleRacService;
        
        /// <summary>
        /// Resets the settings to their starting values. FwServerType, PwType, PwOracleServer and
        /// PwSqlFileGroup's Oracle counterparts are not all covered here: FwServerType and PwType
        /// are not assigned, so they keep whatever they held before. Set FwServerType before
        /// calling, because the last step picks the installation folder from it.
        /// </summary>
        static public void setDefaults()
        {
            PortListener = 20702;
            PortGui = 20790;
            PortGuiControl = 20798;
            ServiceAuthenticationIsUsed = false;
            ServiceAuthenticationUser = "";
            ServiceAuthenticationClearPassword = "";
            ServiceAuthenticationDomain = "";
            ServiceSuffixUse = false;
            ServiceSuffix = "";
            FwServerName = "";
            BindAddress = false;
            InstallationIsManual = false;
            InstallationUser = "";
            InstallationPassword = "";
            InstallationDomain = "";
            InstallationCurrentCredentialsIsUsed = true;
            PwManualSchema = false;
            PwPartitioned = true;
            PwVersion = "";
            InstanceName = "";
            PwOracleI3User = "PRECISE_PMDB";
            PwOracleI3Password = "";
            PwSqlFileGroup = "PRIMARY";
            PwSqlDatabase = "";
            PwSqlOsAuthenticationIsUsed = false;
            PwSqlCollation = "SQL_Latin1_General_CP1_CS_AS";
            PwSqlDataPath = "";
            PwSqlDataSize = "1024";
            PwSqlDataGrowth = "512";
            PwSqlLogPath = "";
            PwSqlLogSize = "512";
            PwSqlLogGrowth = "10";
            
            PwDbaUser = "";
            PwDbaPassword = "";
            PwOraclePort = 0;
            PwOracleUseBigfileForTablespaces = true;
            PwOracleTablespacesGrid = TABLESPACE_GRID_DEFAULT;
            PwOracleTempTablespaceName = TEMP_TABLESPACE_NAME_DEFAULT;
            PwOracleTempTablespaceFile = TEMP_TABLESPACE_FILE_DEFAULT;
            PwOracleTablespacesFolder = "";
            PwOracleRacIsUsed = false;
            PwOracleRacService = "";
            setDefaultsInstallationFolder();
        }

        /// <summary>
        /// Only the exact value "Windows" gives "c:\Precise". Any other value, including null,
        /// "UNIX" or a different letter case, gives "/opt/precise".
        /// </summary>
        static public void setDefaultsInstallationFolder() {
            if (FwServerType == SERVER_TYPE_WINDOWS) {
                FwServerInstallationFolder = "c:\\Precise";
            }
            else {
                FwServerInstallationFolder = "/opt/precise";
            }
        }
        
        /// <summary>
        /// Walks every row and column of the grid's main view and appends the markers and each
        /// cell's ToString text. An empty grid returns "". A grid with one row holding "x" returns
        /// "##ROW##$$COLUMN$$x".
        /// </summary>
        static public string getGridViewData(GridControl gridControl) {
            GridView grid = (GridView) gridControl.MainView;
            string strGrid1Values = "";
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                strGrid1Values = strGrid1Values + ROW_DELIMITER;
                for (int j = 0; j < grid.Columns.Count; j++)
                {
                    string cellValue = grid.Rows[i][j].ToString();
                    strGrid1Values = strGrid1Values + COLUMN_DELIMITER + cellValue;
                }
            }
            return strGrid1Values;
        }
        
        /// <summary>
        /// Parses a string in the getGridViewData format and pushes each row into the grid's
        /// RowBuilder in order. A null or empty string leaves the grid untouched.
        /// </summary>
        static public void setGridViewData(GridControl gridControl, string gridData) {
            GridView grid = (GridView) gridControl.MainView; 
            if(gridData == null || gridData.Equals(""))
                return;
            
            int rows = 0;
            int cols = 0;
            // The loop visits each row marker in turn. A row marker that ends the string starts no
            // row.
            for (int rowIndex = gridData.IndexOf(ROW_DELIMITER, 0); rowIndex != -1 && (rowIndex + ROW_DELIMITER.Length) < gridData.Length; rowIndex = gridData.IndexOf(ROW_DELIMITER, rowIndex + ROW_DELIMITER.Length)) {
                //Get the earliest firts following char
                int firstColumnIndex = gridData.IndexOf(COLUMN_DELIMITER, rowIndex + ROW_DELIMITER.Length);
                // The next row marker bounds this row, so the cell loop stops before reaching it.
                int nextRowIndex = gridData.IndexOf(ROW_DELIMITER, firstColumnIndex + COLUMN_DELIMITER.Length);

                System.Collections.Generic.LinkedList<string> gridElementList = new System.Collections.Generic.LinkedList<string>();

                // Visits each column marker before the next row. A column marker that ends the
                // string adds no cell, so a trailing empty cell is dropped.
                for (int colIndex = firstColumnIndex; colIndex != -1 && (colIndex + COLUMN_DELIMITER.Length) < gridData.Length && (nextRowIndex == -1 || colIndex < nextRowIndex); colIndex = gridData.IndexOf(COLUMN_DELIMITER, colIndex + COLUMN_DELIMITER.Length))
                {
                    string gridElementValue = "";

                    int nextColIndex = gridData.IndexOf(COLUMN_DELIMITER, colIndex + COLUMN_DELIMITER.Length);

                    // The four branches choose where the cell text ends: at the end of the data,
                    // at the next column marker in the last row, at the next row marker, or at the
                    // next column marker. For example, with "##ROW##$$COLUMN$$a$$COLUMN$$b" the
                    // first marker is at 7; the next one is at 18, giving "a"; from 18 there is no
                    // further marker, so the text from 28 onward gives "b".
                    if (nextRowIndex == -1 && nextColIndex == -1)
                    {
                        gridElementValue = gridData.Substring(colIndex + COLUMN_DELIMITER.Length);
                    }
                    else if (nextRowIndex == -1 && nextColIndex > -1)
                    {
                        gridElementValue = gridData.Substring(colIndex + COLUMN_DELIMITER.Length, nextColIndex - colIndex - COLUMN_DELIMITER.Length);
                    }
                    else if (nextRowIndex < nextColIndex)
                    {
                        gridElementValue = gridData.Substring(colIndex + COLUMN_DELIMITER.Length, nextRowIndex - colIndex - COLUMN_DELIMITER.Length);
                    }
                    else
                    {
                        gridElementValue = gridData.Substring(colIndex + COLUMN_DELIMITER.Length, nextColIndex - colIndex - COLUMN_DELIMITER.Length);
                    }

                    gridElementList.AddLast(gridElementValue);

                    cols++;
                }
                {
                    string[] gridElements = new string[gridElementList.Count];
                    gridElementList.CopyTo(gridElements, 0);
                    grid.RowBuilder.PushLine(gridElements);
                }
                rows++;
            } 
        }
        
        /// <summary>
        /// Returns true when service authentication is on. It also returns true when the database
        /// type is "mssql" and SQL OS authentication is selected. For any other database type the
        /// SQL flag is ignored.
        /// </summary>
        static public bool IsServiceAuthentication() {
            if (InstallParameters.ServiceAuthenticationIsUsed) {
                return true;
            }
            if(InstallParameters.PwType == InstallParameters.DBMS_TYPE_SQLSERVER) {
                if (InstallParameters.PwSqlOsAuthenticationIsUsed) {
                    return true;
                }
            }
            return false;
        }
    }
}
