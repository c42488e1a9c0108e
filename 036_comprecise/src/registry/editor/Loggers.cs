/*
 * Shows the loggers known to the "in-logger-simple" service and lets the user add or delete one.
 * On load, FillTable sends a "get-logs" request through the shared requestor. Its callback
 * re-enables the fields, clears the table and adds one row per "name" element when the response is
 * OK. Delete sends "delete-logger" for the selected row and refetches the list from its callback.
 * Add opens a modal LoggerAdd dialog and refetches the list once it closes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.BaseControls;
using com.precise.shared.progressRequest;
using com.precise.shared.clsRequest;

namespace com.precise.registry.editor
{
    public class Loggers : PreciseBaseDialog
    {
        private Panel pnlTable;
        private PreciseButton btnDelete;
        private PreciseButton btnAdd;

        public const string LOGGER_SERVICE = "in-logger-simple";
        private const string NAME = "name";
      

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Loggers));
            this.pnlTable = new System.Windows.Forms.Panel();
            this.btnDelete = new com.precise.shared.BaseControls.PreciseButton();
            this.btnAdd = new com.precise.shared.BaseControls.PreciseButton();
            this.SuspendLayout();
            // 
            // pnlTable
            // 
            this.pnlTable.BackColor = System.Drawing.Color.Gray;
            this.pnlTable.Location = new System.Drawing.Point(19, 141);
            this.pnlTable.Name = "pnlTable";
            this.pnlTable.Size = new System.Drawing.Size(447, 312);
            this.pnlTable.TabIndex = 13;
            // 
            // btnDelete
            // 
            this.btnDelete.AllowResize = false;
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.BackColor = System.Drawing.Color.Transparent;
            this.btnDelete.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnDelete.BackgroundImage")));
            this.btnDelete.FlatAppearance.BorderSize = 0;
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDelete.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnDelete.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnDelete.Location = new System.Drawing.Point(385, 477);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(81, 18);
            this.btnDelete.TabIndex = 45;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.AllowResize = false;
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.BackColor = System.Drawing.Color.Transparent;
            this.btnAdd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAdd.BackgroundImage")));
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAdd.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnAdd.Location = new System.Drawing.Point(298, 477);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(81, 18);
            this.btnAdd.TabIndex = 46;
            this.btnAdd.Text = "Add...";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // Loggers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(486, 596);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.pnlTable);
            this.Name = "Loggers";
            this.Text = "Loggers";
            this.Controls.SetChildIndex(this.panelContent, 0);
            this.Controls.SetChildIndex(this.pnlTable, 0);
            this.Controls.SetChildIndex(this.btnDelete, 0);
            this.Controls.SetChildIndex(this.btnAdd, 0);
            this.ResumeLayout(false);

        }

        private PreciseTable m_table;
        private IContainer components = null;
        private clsProgressRequest m_requestor;

        public Loggers(clsProgressRequest requestor)
        {
            InitializeComponent();

            // Controller config
            SetFixedSize();
            SetButtonCancelVisible(false);
            SetTitle("APPLICATIONS_10120");
            SetExplanation("APPLICATIONS_10121");

            m_requestor = requestor;

            m_table = new PreciseTable(this, "loggers");
            m_table.Dock = DockStyle.Fill;
            pnlTable.Controls.Add(m_table);

            // The NAME key ties this column to the row Hashtables built in FillTableCallback and
            // to the lookup in btnDelete_Click.
            m_table.SetColumnText("APPLICATIONS_10122", NAME, null, 100, null, false, false, false);

            m_table.ResizeColumns(false);
            m_table.AllowHorizontalScrollBar = false;
            m_table.SelectionChanged += new EventHandler(m_table_SelectionChanged);

            // With single selection, SelectedRows.Count is 0 or 1, so HandleButton enables Delete
            // only when exactly one logger is chosen.
            m_table.MultiSelect = false;
            m_requestor.setServiceId(LOGGER_SERVICE);

            // The table is still empty here, so Delete starts disabled.
            HandleButton();

            // The first fetch waits for the Load event instead of running in the constructor.
            this.Load += new EventHandler(Loggers_Load);
        }

        private void m_table_SelectionChanged(object sender, EventArgs e)
        {
            HandleButton();
        }

        private void HandleButton()
        {
            if (m_table.SelectedRows.Count == 1)
            {
                btnDelete.Enabled = true;
            }
            else
            {
                btnDelete.Enabled = false;
            }
        }

        private void Loggers_Load(object sender, EventArgs e)
        {
            FillTable();
        }

        private void FillTable()
        {
            Request request = new Request("get-logs");
            EnableFields(false);
            m_requestor.LockParallelRequests = false;
            // The fields stay disabled until FillTableCallback runs.
            m_requestor.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(FillTableCallback), "", this);
        }

        private void FillTableCallback(string Response)
        {
            // The fields are re-enabled and rows cleared before the state check, so a failed
            // response leaves an empty table that the user can still use.
            EnableFields(true);
            m_table.ClearRows();

            if (clsProgressRequest.CheckResponse(Response) == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument xmlResponse = new XmlDocument();
                xmlResponse.LoadXml(Response);

                // "//name" matches name elements at any depth, so each one becomes a row, in
                // document order.
                foreach (XmlNode nameNode in xmlResponse.SelectNodes("//name"))
                {
                    Hashtable row = new Hashtable();
                    row.Add(NAME, nameNode.InnerText);
                    m_table.AddRow(row);
                }
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            string name = m_table.GetSelectedRowColumn(NAME);
            DeleteLogger(name);
        }

        private void DeleteLogger(string name)
        {
            Request request = new Request("delete-logger");
            request.AddParameter(NAME, name);

            EnableFields(false);
            m_requestor.LockParallelRequests = false;
            m_requestor.SendProgressRequest(request.GetData(), true,
                new clsRequest.RequestCallback(DeleteLoggerCallback), "", this);
        }

        private void DeleteLoggerCallback(string Response)
        {
            // The list is refetched whatever the delete response was, so the table shows the
            // server's current state.
            FillTable();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            LoggerAdd add = new LoggerAdd(m_requestor);
            Locator.LocateSubWindow(this, add);
            // ShowDialog blocks until LoggerAdd closes, so the refetch below runs whether or not a
            // logger was added.
            add.ShowDialog();

            FillTable();
        }
    }
}
