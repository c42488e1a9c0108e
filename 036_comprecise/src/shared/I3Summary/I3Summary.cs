/*
 * A user control that shows an HTML summary in an embedded browser inside a scrollable panel. Once
 * the document has loaded, the browser is sized to its content so the panel does the scrolling.
 * Under Mono, a read-only text box is laid over the browser and shows a plain-text rendering of
 * the same summary.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using com.precise.shared.BaseControls;
using DevExpress.XtraEditors;

namespace com.precise.shared.I3Summary
{
    public class I3Summary : PreciseUserControl
    {
        private PanelControl outerPanel;
        private XtraScrollableControl scrollPanel;
        private WebBrowser WB;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.outerPanel = new DevExpress.XtraEditors.PanelControl();
            this.scrollPanel = new DevExpress.XtraEditors.XtraScrollableControl();
            this.WB = new System.Windows.Forms.WebBrowser();
            ((System.ComponentModel.ISupportInitialize)(this.outerPanel)).BeginInit();
            this.outerPanel.SuspendLayout();
            this.scrollPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // outerPanel
            // 
            this.outerPanel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.outerPanel.Appearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(188)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
            this.outerPanel.Appearance.Options.UseBackColor = true;
            this.outerPanel.Appearance.Options.UseBorderColor = true;
            this.outerPanel.Controls.Add(this.scrollPanel);
            this.outerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.outerPanel.Location = new System.Drawing.Point(0, 0);
            this.outerPanel.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.outerPanel.LookAndFeel.UseDefaultLookAndFeel = false;
            this.outerPanel.Name = "outerPanel";
            this.outerPanel.Size = new System.Drawing.Size(116, 95);
            this.outerPanel.TabIndex = 1;
            // 
            // scrollPanel
            // 
            this.scrollPanel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.scrollPanel.Appearance.Options.UseBackColor = true;
            this.scrollPanel.Controls.Add(WB);
            this.scrollPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scrollPanel.Location = new System.Drawing.Point(2, 2);
            this.scrollPanel.LookAndFeel.SkinName = "The Asphalt World";
            this.scrollPanel.LookAndFeel.UseDefaultLookAndFeel = false;
            this.scrollPanel.Name = "scrollPanel";
            this.scrollPanel.Size = new System.Drawing.Size(112, 91);
            this.scrollPanel.TabIndex = 0;
            // 
            // WB
            // 
            this.WB.Location = new System.Drawing.Point(0, 0);
            this.WB.MinimumSize = new System.Drawing.Size(20, 20);
            this.WB.Name = "WB";
            this.WB.ScrollBarsEnabled = false;
            this.WB.Size = new System.Drawing.Size(100, 82);
            this.WB.TabIndex = 0;
            this.WB.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(WB_DocumentCompleted);
            // 
            // I3Summary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.outerPanel);
            this.Name = "I3Summary";
            this.Size = new System.Drawing.Size(116, 95);
            ((System.ComponentModel.ISupportInitialize)(this.outerPanel)).EndInit();
            this.outerPanel.ResumeLayout(false);
            this.scrollPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        public I3Summary()
        {
            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();
            WB.DocumentText = "";
        }

        public void UpdateText(string strSummary)
        {
            // Double quotes are turned into single quotes before the HTML is loaded; the Mono text
            // rendering below works from the unchanged string. A null summary throws here.
            WB.DocumentText = strSummary.Replace("\"", "'");
            // Type.GetType("Mono.Runtime") is non-null only when running on Mono.
            if (Type.GetType("Mono.Runtime") != null)
            {
                // Mono's browser has no engine and shows nothing: there the summary is shown as text,
                // a row a line, its cells apart by tabs.
                if (m_text == null)
                {
                    m_text = new TextBox();
                    m_text.Name = "txtSummary";
                    m_text.Multiline = true;
                    m_text.ReadOnly = true;
                    m_text.ScrollBars = ScrollBars.Vertical;
                    m_text.Dock = DockStyle.Fill;
                    outerPanel.Controls.Add(m_text);
                    m_text.BringToFront();
                }
                // Trace: "<tr><td>A</td><td>1</td></tr>" becomes "A\t1\t\r\n" once the tags are
                // stripped, and Trim leaves "A\t1". Entities are decoded after the tags are
                // removed, so decoded text such as "&lt;b&gt;" survives as "<b>".
                string text = Regex.Replace(strSummary, "</td>", "\t", RegexOptions.IgnoreCase);
                text = Regex.Replace(text, "</tr>|</p>|<br\\s*/?>", "\r\n", RegexOptions.IgnoreCase);
                m_text.Text = System.Net.WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).Trim();
            }
        }

        private TextBox m_text;

        /// <summary>
        /// The browser's own scrollbars are off, so its height is set to the body's full scroll
        /// height. Its width is at least the panel width less 16; for example, a 112-pixel panel
        /// gives 96. Content wider than that keeps its own width, and the scroll panel scrolls
        /// sideways.
        /// </summary>
        private void WB_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            WB.Document.Body.Style = "FONT-SIZE: 12px;" +
                                     "FONT-FAMILY: Arial;" +
                                     "BACKGROUND-COLOR: white;" +
                                     "MARGIN: 12px;";
            WB.Height = WB.Document.Body.ScrollRectangle.Height;
            if (WB.Document.Body.ScrollRectangle.Width < this.scrollPanel.Width - 16)
            {
                WB.Width = this.scrollPanel.Width - 16;
            }
            else
            {
                WB.Width = WB.Document.Body.ScrollRectangle.Width;
            }
        }
    }
}
