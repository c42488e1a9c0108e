/*
 * Shows the install summary step, which rebuilds an HTML summary of the collected install settings
 * each time it is displayed. The showing handler marks the left-bar position, relabels the summary
 * button, calls ADInstallerServices.cleanAll, loads the built HTML into the summary control and
 * clears two flags on the StepProgress step. getI3fpSummary builds the text in a fixed order:
 * server name and type, then a UNIX or Windows block, then an Oracle or SQL block. Each line is a
 * resource label, a separator and an InstallParameters value, followed by "<br><br>".
 */
using System;
using System.Windows.Forms;

using com.precise.shared.resource;
using com.precise.shared.ad_installer_toolkit;
using com.precise.shared.logger;
using com.precise.shared.i3WizardFramework;


namespace com.precise.framework
{
    /// <summary>
    /// Wizard Step.
    /// </summary>
    public class StepSummary : APM_BaseInteriorStep
    {

        #region Constants

        public const String STEP_NAME = "StepSummary";
        private const String SERVER_NAME = "%server-name%";
        private const String INSTALLATION_DIR = "%installation-directory%";
        private const int MAX_NUM_SERVERS = 5;

        #endregion

        #region Wizard Designer variables

        /// <summary>
        /// Designer-created view for the summary; its content is replaced through UpdateText on
        /// every showing rather than set once here.
        /// </summary>
        private com.precise.shared.I3Summary.I3Summary RTxtBoxSummary;

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose (disposing true), while
            // the base class is called in both paths.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.RTxtBoxSummary = new com.precise.shared.I3Summary.I3Summary();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Text = "~SummaryDesc";
            // 
            // RTxtBoxSummary
            // 
            this.RTxtBoxSummary.BackColor = System.Drawing.Color.Transparent;
            this.RTxtBoxSummary.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.RTxtBoxSummary.Location = new System.Drawing.Point(19, 44);
            this.RTxtBoxSummary.Margin = new System.Windows.Forms.Padding(0);
            this.RTxtBoxSummary.Name = "RTxtBoxSummary";
            this.RTxtBoxSummary.Size = new System.Drawing.Size(606, 518);
            this.RTxtBoxSummary.TabIndex = 0;
            // 
            // StepSummary
            // 
            this.Controls.Add(this.RTxtBoxSummary);
            this.Name = StepSummary.STEP_NAME;
            this.NextStep = "StepProgress";
            this.PreviousStep = "StepSql";
            this.StepDescription = "~Summary";
            this.ShowingStep += new com.precise.shared.i3WizardFramework.ShowStepEventHandler(this.StepSummary_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.RTxtBoxSummary, 0);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="myWizard">A reference to the Wizard to which the Step will belong.</param>
        public StepSummary(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            // InitializeComponent has to come first because it creates RTxtBoxSummary and sets the
            // control texts that the translation pass over this.Controls then visits.
            this.InitializeComponent();
            this.StepTitle = this.Wizard.Text;
            clsResource.TranslateControls(this.Controls);
        }

        #endregion

        #region Wizard Step Events

        /// <summary>
        /// Runs on every showing, so the summary reflects any values changed on earlier steps since
        /// the last visit.
        /// </summary>
        void StepSummary_ShowingStep(object sender, ShowStepEventArgs e)
        {
            this.Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_SUMMARY);
            this.Wizard.SummaryButtonText = clsResource.GetRes("InstallButton");
            ADInstallerServices.cleanAll();
            this.NextStep = "StepProgress";
            // getSummary returns only a fragment, so the html root is added here; after a failed
            // build the control receives just "<html></html>".
            this.RTxtBoxSummary.UpdateText("<html>" + getSummary() + "</html>");
            this.RTxtBoxSummary.Visible = true;

            ((StepProgress)this.Wizard.GetStep("StepProgress")).bShowManualScreen = false;
            ((StepProgress)this.Wizard.GetStep("StepProgress")).bShowManualScreenSuccess = false;
            // Both reload flags are cleared only after the summary has been loaded and the
            // progress step's flags reset.
            this.FirstLoadStep = false;
            ReloadStep = false;
        }


        #endregion

        #region Summary

        #region SummaryText
        /// <summary>
        /// summary is overwritten only if getI3fpSummary returns, so any exception thrown while
        /// building discards all partial text, is logged as a warning, and yields "".
        /// </summary>
        private String getSummary()
        {
            String summary = "";
            try
            {
                summary = this.getI3fpSummary();
                clsLogger.log("Summary: " + summary, clsLogger.LogLevels.Info);
            }
            catch (Exception ex)
            {
                clsLogger.log("Error while getting summary: " + ex.Message, clsLogger.LogLevels.Warning, ex);
            }
            return summary;
        }
        #endregion

        #region Framework Server Summary

        /// <summary>
        /// The platform block is chosen by a case-sensitive match on "UNIX": "unix" or any other
        /// value falls to the Windows block. A null server type throws on Equals, which getSummary
        /// catches.
        /// </summary>
        private String getI3fpSummary()
        {
            String summary = "";
            summary = summary + clsResource.GetRes("ServerNameOrIP") + " " + InstallParameters.FwServerName + "<br><br>";
            String serverType = InstallParameters.FwServerType;
            summary = summary + clsResource.GetRes("ServerType") + " " + serverType + "<br><br>";
            if (serverType.Equals("UNIX"))
            {
                summary = summary + this.getI3fpSummaryUnix();
            }
            else
            {
                summary = summary + this.getI3fpSummaryWindows();
            }
            // String == compares values and tolerates null, so every PwType other than exactly
            // "oracle", null included, gets the SQL block.
            if (InstallParameters.PwType == "oracle")
            {
                summary = summary + this.getI3fpSummaryOracle();
            }
            else
            {
                summary = summary + this.getI3fpSummarySql();
            }
            return summary;
        }

        /// <summary>
        /// Boolean parameters concatenated here print through bool.ToString as "True" or "False".
        /// The RAC service line appears only when RAC is used. Manual schema mode adds partitioning
        /// and version lines, and automatic mode instead adds the line keyed "709".
        /// </summary>
        private String getI3fpSummaryOracle()
        {
            String summary = "";
            summary = summary + clsResource.GetRes("711") + " " + InstallParameters.PwOracleServer + "<br><br>";
            summary = summary + clsResource.GetRes("704") + " " + InstallParameters.InstanceName + "<br><br>";
            summary = summary + clsResource.GetRes("707") + " " + InstallParameters.PwOraclePort + "<br><br>";
            if (InstallParameters.PwOracleRacIsUsed)
            {
                summary = summary + clsResource.GetRes("OracleService") + " " + InstallParameters.PwOracleRacService + "<br><br>";
            }
            summary = summary + clsResource.GetRes("manualSchemaMode") + ": " + InstallParameters.PwManualSchema + "<br><br>";
            if (InstallParameters.PwManualSchema)
            {
                summary = summary + clsResource.GetRes("usePartitionDesc") + ": " + InstallParameters.PwPartitioned + "<br><br>";
                summary = summary + clsResource.GetRes("pwDbVersionDesc") + " " + InstallParameters.PwVersion + "<br><br>";
            }
            else
            {
                summary = summary + clsResource.GetRes("709") + " " + InstallParameters.PwOracleI3User + "<br><br>";
            }
            // Added in both schema modes, after the mode-specific lines.
            summary = summary + clsResource.GetText("OracleUser") + " " + InstallParameters.PwOracleI3User + "<br><br>";
            summary = summary + clsResource.GetRes("764") + " " + InstallParameters.PwOracleTempTablespaceName + "<br><br>";
            summary = summary + clsResource.GetRes("765") + " " + InstallParameters.PwOracleTempTablespaceFile + "<br><br>";
            summary = summary + clsResource.GetRes("766") + " " + InstallParameters.PwOracleTablespacesFolder + "<br><br>";
            summary = summary + clsResource.GetRes("768") + ": " + InstallParameters.PwOracleUseBigfileForTablespaces + "<br><br>";
            // The tablespace table is appended last with no trailing line break, so it ends the
            // Oracle block.
            summary = summary + clsResource.GetRes("tablespaceDefinition") + this.parseTablespaceDefinition(InstallParameters.PwOracleTablespacesGrid);
            return summary;
        }

        /// <summary>
        /// Instance, user and database lines always appear. The create-database details are
        /// inserted before the schema-mode line and may be empty.
        /// </summary>
        private String getI3fpSummarySql()
        {
            String summary = "";
            summary = summary + clsResource.GetRes("718") + " " + InstallParameters.InstanceName + "<br><br>";
            summary = summary + clsResource.GetRes("SqlUser") + " " + this.getSqlUser() + "<br><br>";
            summary = summary + clsResource.GetRes("726") + ": " + InstallParameters.PwSqlDatabase + "<br><br>";
            summary = summary + this.addCreateDatabaseSummary();
            summary = summary + clsResource.GetRes("manualSchemaMode") + ": " + InstallParameters.PwManualSchema + "<br><br>";
            if (InstallParameters.PwManualSchema)
            {
                summary = summary + clsResource.GetRes("usePartitionDesc") + ": " + InstallParameters.PwPartitioned + "<br><br>";
                summary = summary + clsResource.GetRes("pwDbVersionDesc") + " " + InstallParameters.PwVersion + "<br><br>";
            }
            return summary;
        }

        /// <summary>
        /// Omitted only when both the data and the log paths are empty; if either one is set, all
        /// seven lines are printed, including the empty path. A null path throws on Equals, which
        /// getSummary catches.
        /// </summary>
        private String addCreateDatabaseSummary()
        {
            if (InstallParameters.PwSqlDataPath.Equals("") && InstallParameters.PwSqlLogPath.Equals(""))
            {
                return "";
            }
            String summary = "";
            summary = summary + clsResource.GetRes("pwSqlDatabaseCollation") + " " + InstallParameters.PwSqlCollation + "<br><br>";
            summary = summary + clsResource.GetRes("pwSqlDataPath") + " " + InstallParameters.PwSqlDataPath + "<br><br>";
            summary = summary + clsResource.GetRes("pwSqlDataSize") + " " + InstallParameters.PwSqlDataSize + "<br><br>";
            summary = summary + clsResource.GetRes("pwSqlDataGrowth") + " " + InstallParameters.PwSqlDataGrowth + "<br><br>";
            summary = summary + clsResource.GetRes("pwSqlLogPath") + " " + InstallParameters.PwSqlLogPath + "<br><br>";
            summary = summary + clsResource.GetRes("pwSqlLogSize") + " " + InstallParameters.PwSqlLogSize + "<br><br>";
            summary = summary + clsResource.GetRes("pwSqlLogGrowth") + " " + InstallParameters.PwSqlLogGrowth + "<br><br>";
            return summary;
        }

        /// <summary>
        /// With OS authentication a localized label is shown in place of an account name, so
        /// PwDbaUser is not displayed in that case.
        /// </summary>
        private String getSqlUser()
        {
            String sqlUser;
            if (InstallParameters.PwSqlOsAuthenticationIsUsed)
            {
                sqlUser = clsResource.GetRes("SqlLoginOSAuthentication");
            }
            else
            {
                sqlUser = InstallParameters.PwDbaUser;
            }
            return sqlUser;
        }

        /// <summary>
        /// In a manual installation the user and folder lines are skipped and only the ports and
        /// optional service settings remain. The user line appears only without current
        /// credentials, formatted as domain backslash user, for example "DOM\inst".
        /// </summary>
        private String getI3fpSummaryWindows()
        {
            String summary = "";
            if (!InstallParameters.InstallationIsManual)
            {
                if (!InstallParameters.InstallationCurrentCredentialsIsUsed)
                {
                    String user = InstallParameters.InstallationDomain + "\\" + InstallParameters.InstallationUser;
                    summary = summary + clsResource.GetRes("UserName") + " " + user + "<br><br>";
                }
                summary = summary + clsResource.GetRes("InstallationDir") + " " + InstallParameters.FwServerInstallationFolder + "<br><br>";
            }
            summary = summary + clsResource.GetText("AdvancedListenerPort") + ": " + InstallParameters.PortListener + "<br><br>";
            summary = summary + clsResource.GetText("AdvancedGuiPort") + ": " + InstallParameters.PortGui + "<br><br>";
            summary = summary + clsResource.GetRes("AdvancedShutDownPort") + " " + InstallParameters.PortGuiControl + "<br><br>";

            // The service account lines come only when service authentication is on, each prefixed
            // with a tab character.
            if (InstallParameters.ServiceAuthenticationIsUsed)
            {
                summary = summary + clsResource.GetText("AdvancedWinAuthentication") + ": " + "<br><br>";
                summary = summary + "\t" + clsResource.GetRes("UserName") + " " + InstallParameters.ServiceAuthenticationUser + "<br><br>";
                summary = summary + "\t" + clsResource.GetRes("Domain") + " " + InstallParameters.ServiceAuthenticationDomain + "<br><br>";
            }
            if (InstallParameters.ServiceSuffixUse)
            {
                summary = summary + clsResource.GetText("AdvancedWinMultiListener") + " " + clsResource.GetText("AdvancedWinUniqueId") + " " + InstallParameters.ServiceSuffix + "<br><br>";
            }
            // The bind-address line repeats FwServerName, the same value shown in the first
            // summary line.
            if (InstallParameters.BindAddress)
            {
                summary = summary + clsResource.GetText("AdvancedBindAddress") + " " + InstallParameters.FwServerName + "<br><br>";
            }
            return summary;
        }

        /// <summary>
        /// Unlike the Windows block, this has no credentials check, domain, service account or
        /// suffix lines, and it uses its own shutdown-port label key.
        /// </summary>
        private String getI3fpSummaryUnix()
        {
            String summary = "";
            if (!InstallParameters.InstallationIsManual)
            {
                summary = summary + clsResource.GetRes("UserName") + " " + InstallParameters.InstallationUser + "<br><br>";
                summary = summary + clsResource.GetRes("InstallationDir") + " " + InstallParameters.FwServerInstallationFolder + "<br><br>";
            }
            summary = summary + clsResource.GetText("AdvancedListenerPort") + ": " + InstallParameters.PortListener + "<br><br>";
            summary = summary + clsResource.GetText("AdvancedGuiPort") + ": " + InstallParameters.PortGui + "<br><br>";
            summary = summary + clsResource.GetRes("AdvancedShutDownPortSummary") + " " + InstallParameters.PortGuiControl + "<br><br>";
            if (InstallParameters.BindAddress)
            {
                summary = summary + clsResource.GetText("AdvancedBindAddress") + " " + InstallParameters.FwServerName + "<br><br>";
            }
            return summary;
        }

        /// <summary>
        /// The input is expected to begin with the row marker. Example:
        /// "##ROW##$$COLUMN$$A$$COLUMN$$10$$COLUMN$$1$$COLUMN$$Y" becomes
        /// "&lt;/td&gt;&lt;/tr&gt;&lt;tr&gt;&lt;td align="left"&gt;A&lt;/td&gt;&lt;td
        /// align="left"&gt;10…Y". Dropping the first 10 characters then leaves
        /// "&lt;tr&gt;&lt;td…&gt;A…Y", and the closing "&lt;/td&gt;&lt;/tr&gt;&lt;/table&gt;"
        /// finishes the last row. An input shorter than 10 characters makes Substring throw.
        /// </summary>
        private string parseTablespaceDefinition(string tablespacesString)
        {
            // Rows must be replaced before columns, because the row marker contains "$$COLUMN$$";
            // reversing the order would leave "##ROW##" in the output.
            tablespacesString = tablespacesString.Replace("##ROW##$$COLUMN$$", "</td></tr><tr><td align=\"left\">");
            tablespacesString = tablespacesString.Replace("$$COLUMN$$", "</td><td align=\"left\">");
            // Cuts the row-closing tags produced by the leading row marker, since no row is open
            // before the first one.
            tablespacesString = tablespacesString.Substring("</td></tr>".Length);

            // The four header cells must match the four values per row in the grid string for the
            // table to line up.
            return "<br><br><table style=\"FONT-FAMILY:Arial;FONT-SIZE:12px;\" border=\"1\">" +
            "<tr><td align=\"center\">" + clsResource.GetRes("TablespaceColumnName") +
            "</td><td align=\"center\">" + clsResource.GetRes("TablespaceColumnInitialSize") +
            "</td><td align=center>" + clsResource.GetRes("TablespaceColumnExtentSize") +
            "</td><td align=center>" + clsResource.GetRes("TablespaceColumnUniformSize") + "</td></tr>" +
            tablespacesString + "</td></tr></table>";
        }

        #endregion

        #endregion
    }
}
