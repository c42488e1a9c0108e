/*
 * Lets a user type a query, sends it as a query-pmdb request through the requestor passed in, and
 * shows the rows of the answer as tab-separated text. The fields are disabled while the request
 * runs and enabled again in the callback, whatever the answer.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;

namespace com.precise.registry.editor
{
    /// <summary>
    /// Window that sends a query to the PMDB through the registry editor's service and shows the
    /// returned rows, one line each, columns separated by tabs, under a header of column names.
    /// </summary>
    public class QueryPmdb : PreciseBaseDialog
    {
        private clsProgressRequest m_requestor;
        private PreciseRichTextBox txtQuery;
        private PreciseButton btnRun;
        private PreciseRichTextBox txtResult;
        private System.ComponentModel.IContainer components = null;

        public QueryPmdb(clsProgressRequest requestor)
        {
            InitializeComponent();
            UpdateLowerSection();

            SetFixedSize();
            this.SetTitleText("Query PMDB");
            this.SetOkText("Close");
            this.SetButtonCancelVisible(false);
            this.m_requestor = requestor;
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only query sends nothing; any other query is sent untrimmed.
            if (txtQuery.Text.Trim() == "")
                return;

            Request request = new Request("query-pmdb");
            request.AddParameterCdata("query", txtQuery.Text);
            this.EnableFields(false);
            this.m_requestor.SendProgressRequest(request.GetData(), true,
                new clsRequest.RequestCallback(this.QueryCallback), "", this);
        }

        private void QueryCallback(string Response)
        {
            this.EnableFields(true);
            // The old result is cleared before the check, so an error answer leaves the box empty.
            txtResult.Text = "";
            if (clsProgressRequest.CheckResponse(Response) !=
                clsProgressRequest.ResponseState.RESPONSE_OK)
                return;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(Response);
            StringBuilder result = new StringBuilder();
            // Every row element anywhere in the answer, in document order.
            XmlNodeList rows = xmlDoc.SelectNodes("//row");
            for (int i = 0; i < rows.Count; i++)
            {
                // The first row is written twice, first as its column element names, then as its
                // values; e.g. <row><id>1</id><name>a</name></row> gives "id\tname\n1\ta\n".
                if (i == 0)
                {
                    AppendLine(result, rows[i], true);
                }
                AppendLine(result, rows[i], false);
            }
            txtResult.Text = result.ToString();
        }

        private static void AppendLine(StringBuilder result, XmlNode row, bool names)
        {
            // There is no tab before the first column, and every line ends with \n, so a row
            // without children gives an empty line.
            string separator = "";
            foreach (XmlNode column in row.ChildNodes)
            {
                result.Append(separator).Append(names ? column.Name : column.InnerText);
                separator = "\t";
            }
            result.Append("\n");
        }

        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txtQuery = new com.precise.shared.BaseControls.PreciseRichTextBox();
            this.btnRun = new com.precise.shared.BaseControls.PreciseButton();
            this.txtResult = new com.precise.shared.BaseControls.PreciseRichTextBox();
            this.SuspendLayout();
            //
            // txtQuery
            //
            this.txtQuery.Location = new System.Drawing.Point(19, 134);
            this.txtQuery.Name = "txtQuery";
            this.txtQuery.Size = new System.Drawing.Size(430, 80);
            this.txtQuery.TabIndex = 13;
            this.txtQuery.Text = "";
            //
            // btnRun
            //
            this.btnRun.BackColor = System.Drawing.Color.Transparent;
            this.btnRun.FlatAppearance.BorderSize = 0;
            this.btnRun.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRun.Location = new System.Drawing.Point(368, 220);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new System.Drawing.Size(81, 18);
            this.btnRun.TabIndex = 23;
            this.btnRun.Text = "Run";
            this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
            //
            // txtResult
            //
            this.txtResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtResult.Location = new System.Drawing.Point(19, 250);
            this.txtResult.Name = "txtResult";
            this.txtResult.Size = new System.Drawing.Size(430, 284);
            this.txtResult.TabIndex = 24;
            this.txtResult.Text = "";
            this.txtResult.WordWrap = false;
            //
            // QueryPmdb
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(473, 588);
            this.Controls.Add(this.txtResult);
            this.Controls.Add(this.btnRun);
            this.Controls.Add(this.txtQuery);
            this.Name = "QueryPmdb";
            this.Text = "QueryPmdb";
            this.Controls.SetChildIndex(this.panelContent, 0);
            this.Controls.SetChildIndex(this.txtQuery, 0);
            this.Controls.SetChildIndex(this.btnRun, 0);
            this.Controls.SetChildIndex(this.txtResult, 0);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
