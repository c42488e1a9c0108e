/*
 * Advanced-options dialog for a list of servers to exclude. The user types names into a text box
 * limited to letters, digits, underscore, hyphen and dot, adds them to a one-column table without
 * duplicates, and removes selected rows. On load, the table is filled from the
 * vmware-center-exclude-servers parameter of the response string given to the constructor. OK
 * validates the screen and the exclude tab, then builds an apptier-advanced-ok request with one
 * parameter element per server and sends it asynchronously. The dialog closes with OK only when
 * the callback sees an OK response.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.apptierBase;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;
using com.precise.shared.message;
using com.precise.shared.logger;
using com.precise.shared.I3BaseApptierWizard;

namespace com.precise.apptiers.vcenter
{
    /// <summary>
    /// advanced options for vmware infrasctructure
    /// </summary>
    public partial class dlgAdvanced : clsBaseApptierAdvancedDialog
    {
        #region member variables
        /// <summary>
        /// Parameter name used both to read the exclude list from the response and to send it back
        /// in the OK request.
        /// </summary>
        public const string VMWARE_CENTER_EXCLUDE_SERVERS = "vmware-center-exclude-servers";
        /// <summary>
        /// Column key in the table and attribute name in each server element.
        /// </summary>
        private const string SERVER = "server";

        /// <summary>
        /// Taken from the wizard in the load handler, so SendAdvanceRequest relies on the dialog
        /// having loaded first.
        /// </summary>
        private clsProgressRequest progReq;
        /// <summary>
        /// The constructor's response XML; null or empty skips filling the table.
        /// </summary>
        private string strResponse;
        private PreciseTable m_table;

        #endregion member variables

        #region Constructor
        /// <summary>
        /// returns a <code>dlgAdvanced</code> dialog.
        /// </summary>
        /// <param name="Response">An XML string
        ///     containing the response to a "get-all-setup" command.
        /// </param>
        /// <param name="oWizard">An <code>clsBaseApptierWizard</code>
        ///     the wizard of the application
        /// </param>
        public dlgAdvanced(String Response, clsBaseApptierWizard oWizard, String sessionId) :
            base(GeneralTab.GeneralTabMode.NONE, oWizard)
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            // Required to support translations
            clsResource.TranslateControls(this.Controls);
           
            strResponse = Response;
            Text = clsResource.GetRes("117Title");
            // Without this, OK would close the dialog on its own; instead SetAdvanced_CBF sets
            // DialogResult once the server accepts the request.
            btnOk.DialogResult = DialogResult.None;
            // Pattern allowing one or more ASCII letters, digits, underscores, hyphens or dots.
            txtServer.SetMaskRegularExpression("^[A-Za-z0-9_\\-\\.]+$");
            
            m_table = new PreciseTable(this, "exclude servers");
            pnlTable.Controls.Add(m_table);
            m_table.AllowHorizontalScrollBar = false;
            m_table.Location = new Point(0, 0);
            // The table fills the designer panel, which sets its size and position on the tab.
            m_table.Size = pnlTable.Size;
            m_table.BringToFront();

            m_table.SetColumnText("Servers", SERVER, null, 100, null, true, false, false);

        }

        #endregion Constructor

        #region Event handlers
        private void dlgAdvanced_Load(object sender, EventArgs e)
        {
            initHelpParams(Wizard.strSrcFilesPath, "VC_advanced");
            progReq = Wizard.ProgressRequest;

            // fill in the screen if there is a response
            if (strResponse != null && strResponse != "")
            {
                XmlDocument ddResponse = new XmlDocument();
                ddResponse.LoadXml(strResponse);
                FillElements(ddResponse);
            }
            // Remove is enabled only when there are rows, and btnAdd and btnRemove keep this in
            // step.
            btnRemove.Enabled = m_table.Rows.Count > 0;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The base check runs first; isTabValid then looks for characters that would break the
            // XML built from the server names.
            if (!isScreenValid(AdvancedTab.SelectedTab.Name))
                return;

            if (!isTabValid(AdvancedTab.SelectedTab.Name))
            {
                // On failure the message is logged at Severe level and shown, the dialog stays
                // open, and nothing is sent.
                String strMsg = clsResource.GetText("VCExcludeServersError");
                clsLogger.log(strMsg, clsLogger.LogLevels.Severe);
                ShowErrorMsg(strMsg, this);
            }
            else
            {
                String strRequest = BuilAdvanceRequest();
                SendAdvanceRequest(strRequest);
            }
        }

        /// <summary>
        /// Mimic the way the I3 Wizard displays an error dialog
        /// </summary>
        /// <param name="strMessage">User error</param>
        /// <param name="form">The form that was displayed by DoModal</param>
        public static void ShowErrorMsg(string strMessage, Form form)
        {
            // Builds a one-button list holding the translated OK text under the key 'Ok', for
            // clsMessage to show with an error icon, owned by the given form.
            clsMessage msgBox = new clsMessage();
            string strButtonText = clsResource.GetRes("OK");
            ListView buttons = new ListView();
            buttons.Items.Add(strButtonText, "Ok");
            string strTitle = clsResource.GetText("AS59");
            msgBox.Show(strMessage, strTitle, buttons, MessageBoxExIcon.Error, form);
        }

        private bool isTabValid(string currentTab)
        {
            // Check exclude server names for invalid characters
            if (currentTab.Equals("tabExclude"))
            {
                // Each of these would end or break the single-quoted server attribute that
                // GetExcludeServers writes. Any tab other than tabExclude always passes.
                char[] badChars = { '<', '&', '\'' };

                for (int i = 0; i < m_table.Rows.Count; i++)
                {
                    String strServerName = m_table.GetCellValue(i, SERVER);
                    if (strServerName.IndexOfAny(badChars) != -1)
                        return false;
                }
            }

            return true;       
        }

        /// <summary>
        /// build the apptier's advanced options request
        /// </summary>
        /// <returns>advanced preferences request</returns>
        private String BuilAdvanceRequest()
        {
            String strServers = GetExcludeServers();
            
            SetupRequest setReq = new SetupRequest("apptier-advanced-ok");
            setReq.SetPopup(SetupRequest.PopupType.OK);

            // The exclude list goes out as the string of server elements built by
            // GetExcludeServers.
            setReq.AddParameterComplex(VMWARE_CENTER_EXCLUDE_SERVERS, strServers);
            
            return setReq.GetData();
        }

        private String GetExcludeServers()
        {
            StringBuilder buff = new StringBuilder();

            string strPattern = "<parameter server='%server%' />";

            for (int i = 0; i < m_table.Rows.Count; i++)
            {
                String strServerName = m_table.GetCellValue(i, SERVER);

                buff.Append(strPattern.Replace("%server%", strServerName));
            }

            return buff.ToString();
        }

        private void FillElements(XmlDocument ddResponse)
        {
            // An empty document leaves the table empty; otherwise rows are read from the
            // exclude-servers parameter into the server column.
            if (ddResponse.InnerXml != "")
            {
                m_table.FillByParameter(ddResponse, VMWARE_CENTER_EXCLUDE_SERVERS, null, SERVER);
            }

            //set which tab to put in focus
            if (SelectedIndex != -1)
            {
                // SelectedIndex comes from the base; -1 keeps the tab control's current tab.
                AdvancedTab.SelectedIndex = SelectedIndex;
            }
        }

        private void SendAdvanceRequest(String strRequest)
        {
            // Turned off again in SetAdvanced_CBF; this dialog is passed as the owner of the
            // request.
            DisplayCommunicationInProgress(true);
            progReq.SendProgressRequest(strRequest, true, new clsRequest.RequestCallback(SetAdvanced_CBF),
                Wizard.SessionID, "", this);
        }
        private void SetAdvanced_CBF(String strResponse)
        {
            DisplayCommunicationInProgress(false);

            // check if the response is OK 
            clsProgressRequest.ResponseState eCommandResponse = clsProgressRequest.CheckResponse(strResponse);

            // Only an OK response sets DialogResult and so closes the modal dialog; otherwise it
            // stays open for another try.
            if (eCommandResponse == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void AdvancedTab_Deselecting(object sender, System.Windows.Forms.TabControlCancelEventArgs e)
        {
            // check the validation of the current page
            if (!isScreenValid(e.TabPage.Name))
            {
                // Cancelling the deselect keeps the user on the current tab until it validates.
                e.Cancel = true;
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Empty text is ignored, and an exact, case-sensitive match with an existing row adds
            // nothing, so the table holds no duplicate names.
            if (txtServer.Text == "")
                return;

            // see if this exists already
            for (int i = 0; i < m_table.Rows.Count; i++)
            {
                string strServerName = m_table.GetCellValue(i, SERVER);

                if (strServerName == txtServer.Text)
                {
                    return;
                }
            }

            // AddRow takes a map from column key to value; here only the server column is set.
            Hashtable ht = new Hashtable();
            ht[SERVER] = txtServer.Text;

            m_table.AddRow(ht);
            btnRemove.Enabled = true;

            // The box is cleared only after a successful add; on a duplicate the text stays.
            txtServer.Text = "";
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // create an array of the selected rows
            int[] selectedRows = new int[m_table.SelectedRows.Count];
            // Indexes are collected first and then removed from highest to lowest, because
            // removing a row shifts the index of every row below it. For example, selected rows 3
            // and 1 are sorted to 1, 3 and then removed as 3, then 1.
            int j = 0;
            foreach (DataGridViewRow dr in m_table.SelectedRows)
                selectedRows[j++] = dr.Index;

            // order the rows, they might be in any order
            System.Array.Sort(selectedRows);
            // we have to del from bottom up
            System.Array.Reverse(selectedRows);

            foreach (int i in selectedRows)
            {
                DataGridViewRow dr = m_table.Rows[i];
                String strServerName = m_table.GetCellValue(dr.Index, SERVER);

                m_table.RemoveRow(dr);
            }
            // Disables Remove once the table is empty.
            btnRemove.Enabled = m_table.Rows.Count > 0;
        }
        #endregion Event handlers
           

    }
}
