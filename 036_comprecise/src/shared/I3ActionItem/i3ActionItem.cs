/*
 * Shows one action item as a checkbox beside an embedded browser, with an optional blocking banner
 * above the browser. After a document loads, the control resizes itself to the document body's
 * height, adds the banner's height when the banner is shown, and then raises OnReady. Toggling the
 * checkbox raises OnActionChecked. Both showMandatory and document loading lay out through
 * updateLocation, so the height and the browser's position follow the same rule.
 */
using System;

using System.Windows.Forms;
using com.precise.shared.BaseControls;
using com.precise.shared.resource;


namespace com.precise.shared.I3ActionItem
{
    public class I3ActionItem : PreciseUserControl
    {
        public const string BLOCKING_ACTION_ITEM = "BLOCKING_ACTION_ITEM";
        private string m_itemID = null;
        public delegate void ActionItemReady(I3ActionItem item);
        public delegate void ActionItemChecked(I3ActionItem item);
        public event ActionItemReady OnReady;
        public event ActionItemChecked OnActionChecked;
        private bool m_runnable = false;
        private PrecisePanel m_blockingPanel;
        private PreciseCheckbox ucChkBox;
        private WebBrowser webBrowser1;
        private System.ComponentModel.IContainer components = null;

        public I3ActionItem()
        {
            // InitializeComponent must run first, because the banner is placed against ucChkBox
            // and sized from this.Width, which is still the designer width of 430 at this point.
            InitializeComponent();
            m_blockingPanel = new PrecisePanel();
            Controls.Add(m_blockingPanel);

            System.Drawing.Bitmap image = ImageManager.GetImage(BLOCKING_ACTION_ITEM);
            // The banner is 20 pixels taller than its image; for example, a 16-pixel image gives a
            // 36-pixel panel.
            m_blockingPanel.Height = image.Height + 20;
            PreciseLabel blockingLabel = new PreciseLabel();
            PrecisePicture picture = new PrecisePicture();
            m_blockingPanel.Controls.Add(picture);
            m_blockingPanel.Controls.Add(blockingLabel);

            picture.Size = image.Size;
            blockingLabel.Location = Locator.Right(picture, 1);
            picture.Image = image;
            blockingLabel.Width = this.Width;
            blockingLabel.Height = picture.Height;
            blockingLabel.Text = clsResource.GetRes("147");
            blockingLabel.FontType = PreciseLabel.LabelType.BIG_BOLD;

            // The banner starts 5 pixels right of the checkbox and stretches to the control's
            // right edge. The label then fills whatever width is left in the panel after the
            // picture.
            m_blockingPanel.Location = Locator.Right(ucChkBox,5);
            m_blockingPanel.Width = Width-m_blockingPanel.Left;

            blockingLabel.Width = m_blockingPanel.Width - blockingLabel.Left;

            // The banner stays hidden until showMandatory(true). updateLocation adds its height
            // only while it is visible.
            m_blockingPanel.Visible = false;
        }

        public void New()
        {
            // Only the checkbox is reset. If it was checked, unchecking it raises OnActionChecked
            // through CheckedChanged.
            ucChkBox.Checked = false;
        }

        /* ------------------------------------- *\
         *       getters & setters              *
        \* ------------------------------------- */
        public PreciseCheckbox chkBox
        {
            get { return ucChkBox; }
        }

        public WebBrowser webBrws
        {
            get { return webBrowser1; }
        }

        public string itemID
        {
            get { return m_itemID; }
            set { m_itemID = value; }
        }

        public bool isRunnable
        {
            get { return m_runnable; }
            set { m_runnable = value; }
        }

        public void showMandatory(bool show)
        {
            // Lays out again at once so the banner's height is added to or removed from the
            // control.
            m_blockingPanel.Visible = show;
            updateLocation();
        }

        #region LOCAL EVENTS
        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // The control is resized before OnReady, so handlers see the final height.
            updateLocation();
            if (OnReady != null)
                OnReady(this);
        }

        private void updateLocation()
        {
            // Without a browser engine (Mono) there is no document: the height stays as it is.
            if (webBrowser1.Document != null && webBrowser1.Document.Body != null)
            {
                // Scroll bars are disabled, so the control takes the full scroll height of the
                // body to show all of the content.
                this.Height = webBrowser1.Document.Body.ScrollRectangle.Height; 
            }

            webBrowser1.Top = 0;
            if (m_blockingPanel.Visible)
            {
                this.Height += m_blockingPanel.Height;
                // The browser is pushed down by the banner's height so the banner sits above it.
                webBrowser1.Top = m_blockingPanel.Height;
            }
        }

        private void ucChkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (OnActionChecked != null) OnActionChecked(this);
        }
        #endregion        

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The browser starts on about:blank with navigation and dropping disabled. Callers fill it
        /// through webBrws.
        /// </summary>
        private void InitializeComponent()
        {
            this.ucChkBox = new PreciseCheckbox();
            this.webBrowser1 = new WebBrowser();
            this.SuspendLayout();
            // 
            // ucChkBox
            // 
            this.ucChkBox.FlatStyle = FlatStyle.Flat;
            this.ucChkBox.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ucChkBox.Location = new System.Drawing.Point(0, 17);
            this.ucChkBox.Name = "ucChkBox";
            this.ucChkBox.Size = new System.Drawing.Size(23, 19);
            this.ucChkBox.TabIndex = 0;
            this.ucChkBox.CheckedChanged += new EventHandler(this.ucChkBox_CheckedChanged);
            // 
            // webBrowser1
            // 
            this.webBrowser1.AllowNavigation = false;
            this.webBrowser1.AllowWebBrowserDrop = false;
            this.webBrowser1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.webBrowser1.Location = new System.Drawing.Point(20, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScrollBarsEnabled = false;
            this.webBrowser1.Size = new System.Drawing.Size(412, 81);
            this.webBrowser1.TabIndex = 2;
            this.webBrowser1.Url = new Uri("about:blank", UriKind.Absolute);
            this.webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            // 
            // I3ActionItem
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.ucChkBox);
            this.MinimumSize = new System.Drawing.Size(239, 81);
            this.Name = "I3ActionItem";
            this.Size = new System.Drawing.Size(430, 81);
            this.ResumeLayout(false);
        }
    }
}
