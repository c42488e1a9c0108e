/*
 * Shows a wizard step that lists web domains (IP, port, host header, SSL) in a checkbox table,
 * lets the user add or edit rows through dlgAddDomains, and sends the checked rows to the server.
 * When shown with ReloadStep set, it parses strResponseDomainPorts to fill the description label
 * and the table. OnNext checks that a row is ticked, builds one parameter element per ticked row
 * and sends "apptier-set-domains"; SetDomainsCallback advances to StepSummary only on an OK reply.
 * The Advanced button fetches settings, opens dlgDomainsAdvanced and sends a cancel request if
 * that dialog is not confirmed.
 */
using System;
using System.Xml;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.message;
using com.precise.shared.resource;
using com.precise.shared.utils;
using com.precise.shared.progressRequest;
using com.precise.shared.BaseControls;
using com.precise.shared.apptierBase;
using com.precise.shared.clsRequest;
using com.precise.shared.i3WizardFramework;
using System.Collections;

//==========================================================================================================

namespace com.precise.apptiers.web
{
    public class StepWebDomains : BaseApptierStep 
    {
        //######################################################################################################
        //##                                       Const
        //######################################################################################################

        public const string STEP_NAME = "StepWebDomains";
        /// <summary>
        /// Icon prefix handed to SetColumnIcon for the SSL column.
        /// </summary>
        public const string SSL_IMAGE_PREFIX = "WEB_PORTS_SSL_";

        /// <summary>
        /// Column keys shared by the table setup, every GetCellValue read and the hashtables built
        /// in AddPortRow; they must stay identical in all of those places.
        /// </summary>
        private const string COLUMN_PORT = "port";
        private const string COLUMN_HOST_HEADER = "host-header";
        private const string COLUMN_IP = "ip";
        private const string COLUMN_SSL = "ssl";
        private const string COLUMN_CHECKED = "checked";

        private const string PARAMETER_NAMES_VALUES = "%parameter-names-values%";
        private const string INNER_COMPLEX_PARAMETER_TEMPLATE = "<parameter " + PARAMETER_NAMES_VALUES + " />\n";
        private const string DOMAIN_PARAMETERS = "%domain-parameters%";   

        //######################################################################################################
        //##                                       Members
        //######################################################################################################

        PreciseTable m_table;
        /// <summary>
        /// Server reply read in ShowingStep; apart from its empty initial value, this class never
        /// assigns it.
        /// </summary>
        public string strResponseDomainPorts = "";

        private PreciseButton btnAddDomains;
        private PreciseButton btnEditDomains;
        private PreciseButton btnDomainsAdvanced;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn2;

        private System.ComponentModel.IContainer components = null;

        //######################################################################################################
        //##                                       Constructor
        //######################################################################################################

        public StepWebDomains(APM_Wizard wizard) : base(wizard)
        {
            // Translation runs after InitializeComponent so the designer-created buttons are
            // already in Controls; m_table is added afterwards and is not among them.
            InitializeComponent();
            clsResource.TranslateControls(Controls);

//--------------Create table --------------

            m_table = new PreciseTable(wizard, "domains");
            Controls.Add(m_table);
            // Single selection is what lets btnEditDomains_Click treat SelectedRows[0] as the row
            // being edited.
            m_table.MultiSelect = false;
            m_table.Size = new Size(604, 277);
            m_table.Location = new System.Drawing.Point(19, 88);
            m_table.SelectionChanged += m_table_SelectionChanged;

            // Column order follows these calls: checkbox, IP, port, host header, SSL icon.
            m_table.SetColumnCheckbox(null, COLUMN_CHECKED, null, 10, null, null,null,true);
            m_table.SetColumnText("2935_DomainsHeaderIp", COLUMN_IP, null, 20, null, false, false, false);
            m_table.SetColumnText("2935_DomainsHeaderPort", COLUMN_PORT, null, 20, null, false, false, true);
            m_table.SetColumnText("2935_DomainsHeaderHostHeader", COLUMN_HOST_HEADER, null, 30, null, true, false, false);
            m_table.SetColumnIcon("2935_DomainsHeaderSSL", COLUMN_SSL, null, 20, null, SSL_IMAGE_PREFIX);

            // Clears the designer placeholder text; the real description is filled from the server
            // reply in ShowingStep.
            LblTextDesc.Text = "";
        }

        void m_table_SelectionChanged(object sender, EventArgs e)
        {
            HandleButtons();
        }
        
        #region HandleButtons()
        /// <summary>
        /// Two separate notions: Edit depends on a highlighted row, while Next depends on a ticked
        /// checkbox. For example, a highlighted but unticked row enables Edit and sets NextStep to
        /// "".
        /// </summary>
        private void HandleButtons()
        {
            // Edit button
            if (m_table.SelectedRows.Count == 0)
            {
                btnEditDomains.Enabled = false;
            }
            else
            {
                btnEditDomains.Enabled = true;
            }

            // Next Button
            if (isAnyRowSelected())
                NextStep = "StepSummary";
            else
                NextStep = "";
        }
        #endregion HandleButtons()

        //######################################################################################################
        #region StepWebDomains_ShowingStep
        private void StepWebDomains_ShowingStep(object sender, ShowStepEventArgs e)
        {
            // Marks the domain entry in the left bar each time the step is shown, whether or not
            // data is reloaded.
            Wizard.LeftBarStepSetCurrent(APM_Wizard.LEFT_BAR_STEP_DOMAIN);

            // ReloadStep is cleared only after an OK reply has been loaded, so a failed or empty
            // reply leaves it set and the next showing tries again.
            if (ReloadStep)
            {
                clsProgressRequest.ResponseState rc = clsProgressRequest.CheckResponse(strResponseDomainPorts);
                if (rc == clsProgressRequest.ResponseState.RESPONSE_OK)
                {
                    XmlDocument xmlDocGetStatus = new XmlDocument();
                    xmlDocGetStatus.LoadXml(strResponseDomainPorts);
                    // The description text comes from the "web-ports-description" element of the
                    // same reply.
                    clsBaseApptierWizard.FillLabel(xmlDocGetStatus, LblTextDesc, "web-ports-description");
                    FillTable(strResponseDomainPorts);

                    ReloadStep = false;
                }
            }

            // Runs after any refill so Edit and NextStep reflect the rows now in the table.
            HandleButtons();
        }
        #endregion StepWebDomains_ShowingStep

        //######################################################################################################
        #region FillTable 
        private void FillTable(string response)
        {
            XmlDocument xmlDocGetStatus = new XmlDocument();
            xmlDocGetStatus.LoadXml(response);

            // Clearing first means rows added through the Add dialog are replaced by the server's
            // list on every reload.
            m_table.ClearRows();
            m_table.FillByParameter(xmlDocGetStatus, "web-ports", null, COLUMN_CHECKED);
        }
        #endregion FillTable 


        //######################################################################################################
        #region OnNext
        public override void OnNext()
        {
            // CheckFields shows an error dialog when no row is ticked, and nothing is sent in that
            // case.
            if (CheckFields() == false)
                return;

            // set values:
            string ports = "";
            StringBuilder parameters = new StringBuilder();

            // Only ticked rows go into the request; unticked rows are skipped.
            for (int i = 0; i < m_table.Rows.Count; i++)
            {
                bool isSelected = m_table.GetCellValueCheckBox(i, COLUMN_CHECKED);
                if (isSelected == false)
                    continue;
                              
                string ip = m_table.GetCellValue(i, COLUMN_IP);
                string port = m_table.GetCellValue(i, COLUMN_PORT);
                string host = m_table.GetCellValue(i, COLUMN_HOST_HEADER);
                // SSL is read as text here, while the edit path reads the same column with
                // GetCellValueCheckBox.
                string ssl = m_table.GetCellValue(i, COLUMN_SSL);

                parameters.Append(INNER_COMPLEX_PARAMETER_TEMPLATE.
                    Replace(PARAMETER_NAMES_VALUES,
                    "ip=\"" + ip +
                    "\" port=\"" + port +
                    "\" host-header=\"" + host +
                    "\" ssl=\"" + clsUtils.lower(ssl) + "\" "));
            }

            // CheckFields has guaranteed at least one ticked row, so this string holds at least
            // one parameter element.
            ports = parameters.ToString();

            // The progress display is cleared again in SetDomainsCallback.
            DisplayCommunicationInProgress(true);

            SetupRequest request = new SetupRequest("apptier-set-domains");
            request.AddParameterComplex("web-ports", ports);
            request.AddRequiredField("verify-advanced");

            // The request is asynchronous: OnNext returns without moving on, and navigation
            // happens in SetDomainsCallback once the reply arrives.
            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true,
                new clsRequest.RequestCallback(SetDomainsCallback),
                Wizard.SessionID, "", Wizard);
        }
        #endregion OnNext 

        #region CheckFields
        /// <summary>
        /// Looks at the checkbox column, not the highlighted selection, and stops at the first
        /// ticked row; an empty table gives false.
        /// </summary>
        private bool isAnyRowSelected()
        {
            for (int i = 0; i < m_table.Rows.Count; i++)
            {
                bool isSelected = m_table.GetCellValueCheckBox(i, COLUMN_CHECKED);
                if (isSelected == true)
                {
                    return true;
                }
            }

            return false;
        }

        private bool CheckFields()
        {
            if (!isAnyRowSelected())
            {
                // The resource "199" supplies the dialog text, and the same key is passed as its
                // ID; the dialog has a single OK button.
                string strTitle = clsResource.GetRes("199");
                string strTitleID = "199";
                string strButtons = clsResource.GetRes("OK");
                ListView listButtons = new ListView();
                listButtons.Items.Add(strButtons, "Ok");

                clsMessage objdialog = new clsMessage();
                objdialog.Show(strTitle, strTitleID, listButtons, MessageBoxExIcon.Error, Wizard);

                return false;
            }

            return true;
         }
        #endregion CheckFields

        #region SetType_CBF
        private void SetType_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState rc = clsProgressRequest.CheckResponse(strResponse);
            if (rc == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument response = new XmlDocument();
                response.LoadXml(strResponse);
            }
        }
        #endregion SetType_CBF

        #region AddPort

        /// <summary>
        /// Rows equal to an existing row in all four values are silently ignored.
        /// </summary>
        private void AddPortRow(string strSelected, string strIP, string strPort, string strHostHeader, string strSSL)
        {
            if (CheckIfRowExists(strIP, strPort, strHostHeader, strSSL))
                return;

            Hashtable moduleValues = new Hashtable();
            moduleValues[COLUMN_CHECKED] = strSelected;  
            moduleValues[COLUMN_HOST_HEADER] = strHostHeader;
            moduleValues[COLUMN_IP] = strIP;
            moduleValues[COLUMN_PORT] = strPort;
            moduleValues[COLUMN_SSL] = strSSL;

            m_table.AddRow(moduleValues);
        }

        private bool CheckIfRowExists(string strNewIP, string strNewPort, string strNewHostHeader, string strNewSsl)
        {
            for (int i = 0; i < m_table.Rows.Count; i++)
            {
                string strIP = m_table.GetCellValue(i, COLUMN_IP);
                string strPort = m_table.GetCellValue(i, COLUMN_PORT);
                string strHostHeader = m_table.GetCellValue(i, COLUMN_HOST_HEADER);
                string strSSL = m_table.GetCellValue(i, COLUMN_SSL);

                if (strIP == strNewIP && strPort == strNewPort && strHostHeader == strNewHostHeader && strSSL == strNewSsl)
                    return true;
            }

            return false;
        }
        #endregion AddPort



        #region SetDomainsCallback
        /// <summary>
        /// On a non-OK reply the user stays on this step with the progress display cleared.
        /// </summary>
        private void SetDomainsCallback(string strResponse)
        {
            DisplayCommunicationInProgress(false);
            clsProgressRequest.ResponseState rc = clsProgressRequest.CheckResponse(strResponse);
            if ( rc != clsProgressRequest.ResponseState.RESPONSE_OK )
                return;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strResponse);

            // Setting the summary step's PreviousStep to this step's name makes Back from the
            // summary return here; StepSummary must be registered in the wizard.
            NextStep = "StepSummary";
            Wizard.GetStep(NextStep).PreviousStep = STEP_NAME;
            // The base OnNext performs the actual move to NextStep.
            base.OnNext();
        }
        #endregion SetDomainsCallback

        /// <summary>
        /// Only fetches the current advanced settings; the dialog opens in OpenAdvanceDialog_CBF
        /// after the reply arrives.
        /// </summary>
        private void btnDomainsAdvanced_Click(object sender, EventArgs e)
        {
            SetupRequest request = dlgDomainsAdvanced.BuildGetAdvancedRequest();
            DisplayCommunicationInProgress(true);

            Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true,
                new clsRequest.RequestCallback(OpenAdvanceDialog_CBF),
                Wizard.SessionID, "", Wizard);
        }

        /// <summary>
        /// Remembers the last tab shown in the advanced dialog between openings; -1 before the
        /// first opening.
        /// </summary>
        private int iSelectedTab = -1;
        /// <summary>
        /// If the reply is not OK, no dialog is shown. Otherwise the raw reply is handed to the
        /// dialog, which runs modally. Its result and current tab are read before Dispose.
        /// </summary>
        private void OpenAdvanceDialog_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);

            if (clsProgressRequest.CheckResponse(strResponse) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            dlgDomainsAdvanced dlgAdvanced = new dlgDomainsAdvanced(Wizard, Wizard.SessionID);

            dlgAdvanced.m_getAdvancedResponse = strResponse;
            dlgAdvanced.AdvancedTab.SelectedIndex = iSelectedTab;

            dlgAdvanced.ShowDialog();      

           DialogResult rc = dlgAdvanced.DialogResult;
           iSelectedTab = dlgAdvanced.AdvancedTab.SelectedIndex;

                    dlgAdvanced.Dispose();


                    // Any result other than OK, such as Cancel or closing the window, sends
                    // "set-connections-cancel"; an OK result sends nothing from here.
                    if (rc != DialogResult.OK)
                    {
                        SetupRequest request = new SetupRequest("set-connections-cancel");
                        request.SetPopup(SetupRequest.PopupType.CANCEL);
                        DisplayCommunicationInProgress(true);

                        Wizard.ProgressRequest.SendProgressRequest(request.GetData(), true,
                            new clsRequest.RequestCallback(SetDomainsAdvanced_CBF),
                            Wizard.SessionID, "", Wizard);
                    }



        }

        /// <summary>
        /// Only clears the progress display; the reply itself is not examined.
        /// </summary>
        private void SetDomainsAdvanced_CBF(string strResponse)
        {
            DisplayCommunicationInProgress(false);
        }


        #region Button Clicks


        /// <summary>
        /// New rows come from the dialog in "add" mode and are added ticked, and only when it
        /// reports "ok".
        /// </summary>
        private void btnAddDomains_Click(object sender, EventArgs e)
        {
            dlgAddDomains addDomains = new dlgAddDomains("add", Wizard);
            addDomains.ShowDialog();

            if (addDomains.GetStatus == "ok")
                AddPortRow(addDomains);

            addDomains.Dispose();
        }

        /// <summary>
        /// Edit is enabled only while a row is highlighted, so SelectedRows[0] exists here. On "ok"
        /// the old row is removed and the edited values are added as a new ticked row, even if the
        /// old row was unticked.
        /// </summary>
        private void btnEditDomains_Click(object sender, EventArgs e)
        {
            dlgAddDomains dlgDomains= new dlgAddDomains("edit", Wizard);
            int i = m_table.SelectedRows[0].Index;

            dlgDomains.GetIP = m_table.GetCellValue(i, COLUMN_IP);
            dlgDomains.GetPort = m_table.GetCellValue(i, COLUMN_PORT);
            dlgDomains.GetHost = m_table.GetCellValue(i, COLUMN_HOST_HEADER);
            // SSL is read as a checkbox bool for the dialog; AddPortRow turns it back into "true"
            // or "false".
            dlgDomains.GetSSL = m_table.GetCellValueCheckBox(i, COLUMN_SSL);
            dlgDomains.ShowDialog(this);

            if (dlgDomains.GetStatus == "ok")
            {
                m_table.Rows.RemoveAt(i);
                AddPortRow(dlgDomains); 
            }
            dlgDomains.Dispose();
        }

        /// <summary>
        /// Calling HandleButtons afterwards lets NextStep pick up the newly ticked row.
        /// </summary>
        private void AddPortRow(dlgAddDomains dlgDomains)
        {
            AddPortRow("true", dlgDomains.GetIP, dlgDomains.GetPort, dlgDomains.GetHost, dlgDomains.GetSSL? "true" : "false");
            HandleButtons();
        }


        private void tblSelectedPorts_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            HandleButtons();
        }

        private void tblSelectedPorts_Click(object sender, EventArgs e)
        {
            HandleButtons();
        }


#endregion Button Clicks

        #region Dispose
        /// <summary>
        /// Releases designer components only when disposing explicitly, then lets the base class
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Dispose

        #region Component Designer generated code
        /// <summary>
        /// Designer layout. It also names the step STEP_NAME, which is the name SetDomainsCallback
        /// assigns as PreviousStep. It sets the initial NextStep to StepSummary and wires
        /// ShowingStep. The SetChildIndex calls bring the label and buttons to the front of the
        /// child order.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StepWebDomains));
            this.btnAddDomains = new PreciseButton();
            this.btnEditDomains = new PreciseButton();
            this.btnDomainsAdvanced = new PreciseButton();
            this.dataGridViewCheckBoxColumn1 = new DataGridViewCheckBoxColumn();
            this.dataGridViewCheckBoxColumn2 = new DataGridViewCheckBoxColumn();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Margin = new Padding(2, 0, 2, 0);
            this.LblTextDesc.Size = new Size(604, 59);
            this.LblTextDesc.Text = "title for domain";
            // 
            // btnAddDomains
            // 
            this.btnAddDomains.AllowResize = false;
            this.btnAddDomains.BackColor = Color.Transparent;
            this.btnAddDomains.BackgroundImage = ((Image)(resources.GetObject("btnAddDomains.BackgroundImage")));
            this.btnAddDomains.FlatAppearance.BorderSize = 0;
            this.btnAddDomains.FlatStyle = FlatStyle.Flat;
            this.btnAddDomains.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnAddDomains.ForeColor = Color.FromArgb(90, 99, 160);
            this.btnAddDomains.Location = new System.Drawing.Point(109, 372);
            this.btnAddDomains.Name = "btnAddDomains";
            this.btnAddDomains.Size = new Size(81, 18);
            this.btnAddDomains.TabIndex = 26;
            this.btnAddDomains.Text = "~ADD";
            this.btnAddDomains.UseVisualStyleBackColor = false;
            this.btnAddDomains.Click += new EventHandler(this.btnAddDomains_Click);
            // 
            // btnEditDomains
            // 
            this.btnEditDomains.AllowResize = false;
            this.btnEditDomains.BackColor = Color.Transparent;
            this.btnEditDomains.BackgroundImage = ((Image)(resources.GetObject("btnEditDomains.BackgroundImage")));
            this.btnEditDomains.FlatAppearance.BorderSize = 0;
            this.btnEditDomains.FlatStyle = FlatStyle.Flat;
            this.btnEditDomains.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnEditDomains.ForeColor = Color.FromArgb(90, 99, 160);
            this.btnEditDomains.Location = new System.Drawing.Point(19, 372);
            this.btnEditDomains.Name = "btnEditDomains";
            this.btnEditDomains.Size = new Size(81, 18);
            this.btnEditDomains.TabIndex = 28;
            this.btnEditDomains.Text = "~EDIT";
            this.btnEditDomains.UseVisualStyleBackColor = false;
            this.btnEditDomains.Click += new EventHandler(this.btnEditDomains_Click);
            // 
            // btnDomainsAdvanced
            // 
            this.btnDomainsAdvanced.AllowResize = false;
            this.btnDomainsAdvanced.BackColor = Color.Transparent;
            this.btnDomainsAdvanced.BackgroundImage = ((Image)(resources.GetObject("btnDomainsAdvanced.BackgroundImage")));
            this.btnDomainsAdvanced.FlatAppearance.BorderSize = 0;
            this.btnDomainsAdvanced.FlatStyle = FlatStyle.Flat;
            this.btnDomainsAdvanced.Font = new Font("Arial", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnDomainsAdvanced.ForeColor = Color.FromArgb(90, 99, 160);
            this.btnDomainsAdvanced.Location = new System.Drawing.Point(542, 444);
            this.btnDomainsAdvanced.Name = "btnDomainsAdvanced";
            this.btnDomainsAdvanced.Size = new Size(81, 18);
            this.btnDomainsAdvanced.TabIndex = 30;
            this.btnDomainsAdvanced.Text = "~ADVANCED";
            this.btnDomainsAdvanced.UseVisualStyleBackColor = false;
            this.btnDomainsAdvanced.Click += new EventHandler(this.btnDomainsAdvanced_Click);
            // 
            // dataGridViewCheckBoxColumn1
            // 
            this.dataGridViewCheckBoxColumn1.FillWeight = 38.07107F;
            this.dataGridViewCheckBoxColumn1.HeaderText = "";
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            this.dataGridViewCheckBoxColumn1.Width = 35;
            // 
            // dataGridViewCheckBoxColumn2
            // 
            this.dataGridViewCheckBoxColumn2.FillWeight = 115.4822F;
            this.dataGridViewCheckBoxColumn2.HeaderText = "SSL";
            this.dataGridViewCheckBoxColumn2.Name = "dataGridViewCheckBoxColumn2";
            this.dataGridViewCheckBoxColumn2.Width = 107;
            // 
            // StepWebDomains
            // 
            this.Controls.Add(this.btnDomainsAdvanced);
            this.Controls.Add(this.btnEditDomains);
            this.Controls.Add(this.btnAddDomains);
            this.Name = STEP_NAME;
            this.NextStep = "StepSummary";
            this.StepDescription = "~WWDom";
            this.StepTitle = "~WWTitle";
            this.ShowingStep += new ShowStepEventHandler(this.StepWebDomains_ShowingStep);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.btnAddDomains, 0);
            this.Controls.SetChildIndex(this.btnEditDomains, 0);
            this.Controls.SetChildIndex(this.btnDomainsAdvanced, 0);
            this.ResumeLayout(false);
        }
        #endregion Component Designer generated code

    }//endclass StepWebDomains
}//endnamespace com.precise.apptiers.web
