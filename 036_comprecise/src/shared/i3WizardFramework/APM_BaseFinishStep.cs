/*
 * A base finish step that shows a check image, a large finish title and three text lines. These
 * are a refresh note and, in one shared spot, either an action-items label or a no-action-items
 * label. Its properties pass text and visibility straight through to these labels, so derived
 * steps choose what to show. The layout hides the inherited description label and starts with the
 * action-items label hidden.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;

namespace com.precise.shared.i3WizardFramework
{
    public class APM_BaseFinishStep : APM_BaseInteriorStep
    {
        private PreciseLabel lblFinish;
        private PreciseLabel lblRefreshAdminPoint;
        private PictureBox pictureBoxV;
        private PreciseLabel lblNoActionItems;
        private PreciseLabel lblActionItems;
        private System.ComponentModel.IContainer components = null;

        #region public constructors
        /// <summary>
        /// Both constructors build the same controls; this one passes no wizard to the base.
        /// </summary>
        public APM_BaseFinishStep()
        {
            InitializeComponent();
        }

        public APM_BaseFinishStep(APM_BaseWizard myWizard) : base(myWizard)
        {
            InitializeComponent();
        }
        #endregion

        #region Publics

        /// <summary>
        /// This will contain the label for label #1.
        /// </summary>
        [Description("Gets/Sets the text that is displayed in the finish description")]
        [DefaultValue("~Finish102")]
        public string LblFinish
        {
            // Reads and writes the title label directly, so a value set before translation
            // replaces the designer text.
            get { return lblFinish.Text; }
            set { lblFinish.Text = value; }
        }

        /// <summary>
        /// This will contain the label for label #2.
        /// </summary>
        [Description("Gets/Sets the text that is displayed in the finish sub-description")]
        [DefaultValue("~Finish104")]
        public string LblRefreshAdminPoint
        {
            get { return lblRefreshAdminPoint.Text; }
            set { lblRefreshAdminPoint.Text = value; }
        }

        /// <summary>
        /// To show and hide the Refresh Admin point.
        /// </summary>
        public bool LblRefreshAdminPointVisible
        {
            get { return lblRefreshAdminPoint.Visible; }
            set { lblRefreshAdminPoint.Visible = value; }
        }

        /// <summary>
        /// This will contain the label for label #3.
        /// </summary>
        [Description("Gets/Sets the text that is displayed in the finish sub-description Action Items")]
        [DefaultValue("~Finish104")]
        public string LblNoActionItems
        {
            get { return lblNoActionItems.Text; }
            set { lblNoActionItems.Text = value; }
        }

        /// <summary>
        /// To show and hide the LblNoActionItems.
        /// </summary>
        public bool LblNoActionItemsVisible
        {
            // This label and lblActionItems share location (20, 224), so they overlap when both
            // are visible; showing one and hiding the other picks which message appears.
            get { return lblNoActionItems.Visible; }
            set { lblNoActionItems.Visible = value; }
        }

        /// <summary>
        /// This will contain the label for label #4.
        /// </summary>
        [Description("Gets/Sets the text that is displayed in the finish sub-description Action Items")]
        [DefaultValue("~Finish103")]
        public string LblActionItems
        {
            get { return lblActionItems.Text; }
            set { lblActionItems.Text = value; }
        }

        /// <summary>
        /// To show and hide the LblActionItems.
        /// </summary>
        public bool LblActionItemsVisible
        {
            // Starts false from InitializeComponent; derived steps turn it on when there are
            // action items to report.
            get { return lblActionItems.Visible; }
            set { lblActionItems.Visible = value; }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the two action-item labels share one position, and each SetChildIndex
        /// call moves its control to the front, so lblNoActionItems ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblFinish = new PreciseLabel();
            this.lblRefreshAdminPoint = new PreciseLabel();
            this.pictureBoxV = new System.Windows.Forms.PictureBox();
            this.lblNoActionItems = new PreciseLabel();
            this.lblActionItems = new PreciseLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxV)).BeginInit();
            this.SuspendLayout();
            // 
            // LblTextDesc
            // 
            this.LblTextDesc.Visible = false;
            // 
            // lblFinish
            // 
            this.lblFinish.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFinish.BackColor = System.Drawing.Color.Transparent;
            this.lblFinish.DoGotFocus = false;
            this.lblFinish.DrawBorder = false;
            this.lblFinish.EnableChangeColor = false;
            this.lblFinish.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblFinish.FontType = PreciseLabel.LabelType.TITLE_HUGE;
            this.lblFinish.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
            this.lblFinish.Location = new System.Drawing.Point(73, 156);
            this.lblFinish.Name = "lblFinish";
            this.lblFinish.ShowFocus = false;
            this.lblFinish.Size = new System.Drawing.Size(478, 32);
            this.lblFinish.TabIndex = 2;
            this.lblFinish.TabStop = false;
            this.lblFinish.Text = "~Finish102";
            // 
            // lblRefreshAdminPoint
            // 
            this.lblRefreshAdminPoint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRefreshAdminPoint.BackColor = System.Drawing.Color.Transparent;
            this.lblRefreshAdminPoint.DoGotFocus = false;
            this.lblRefreshAdminPoint.DrawBorder = false;
            this.lblRefreshAdminPoint.EnableChangeColor = false;
            this.lblRefreshAdminPoint.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblRefreshAdminPoint.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblRefreshAdminPoint.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblRefreshAdminPoint.Location = new System.Drawing.Point(20, 204);
            this.lblRefreshAdminPoint.Margin = new System.Windows.Forms.Padding(0);
            this.lblRefreshAdminPoint.Name = "lblRefreshAdminPoint";
            this.lblRefreshAdminPoint.ShowFocus = false;
            this.lblRefreshAdminPoint.Size = new System.Drawing.Size(531, 20);
            this.lblRefreshAdminPoint.TabIndex = 3;
            this.lblRefreshAdminPoint.TabStop = false;
            this.lblRefreshAdminPoint.Text = "~Finish104";
            // 
            // pictureBoxV
            // 
            this.pictureBoxV.Image = BaseResource.v_finish;
            this.pictureBoxV.Location = new System.Drawing.Point(20, 148);
            this.pictureBoxV.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBoxV.Name = "pictureBoxV";
            this.pictureBoxV.Size = new System.Drawing.Size(45, 47);
            this.pictureBoxV.TabIndex = 4;
            this.pictureBoxV.TabStop = false;
            // 
            // lblNoActionItems
            // 
            this.lblNoActionItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNoActionItems.BackColor = System.Drawing.Color.Transparent;
            this.lblNoActionItems.DoGotFocus = false;
            this.lblNoActionItems.DrawBorder = false;
            this.lblNoActionItems.EnableChangeColor = false;
            this.lblNoActionItems.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblNoActionItems.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblNoActionItems.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblNoActionItems.Location = new System.Drawing.Point(20, 224);
            this.lblNoActionItems.Margin = new System.Windows.Forms.Padding(0);
            this.lblNoActionItems.Name = "lblNoActionItems";
            this.lblNoActionItems.ShowFocus = false;
            this.lblNoActionItems.Size = new System.Drawing.Size(531, 20);
            this.lblNoActionItems.TabIndex = 5;
            this.lblNoActionItems.TabStop = false;
            this.lblNoActionItems.Text = "~WizardFinishStepNoActionItems";
            // 
            // lblActionItems
            // 
            this.lblActionItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblActionItems.BackColor = System.Drawing.Color.Transparent;
            this.lblActionItems.DoGotFocus = false;
            this.lblActionItems.DrawBorder = false;
            this.lblActionItems.EnableChangeColor = false;
            this.lblActionItems.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblActionItems.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblActionItems.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.lblActionItems.Location = new System.Drawing.Point(20, 224);
            this.lblActionItems.Margin = new System.Windows.Forms.Padding(0);
            this.lblActionItems.Name = "lblActionItems";
            this.lblActionItems.ShowFocus = false;
            this.lblActionItems.Size = new System.Drawing.Size(531, 20);
            this.lblActionItems.TabIndex = 6;
            this.lblActionItems.TabStop = false;
            this.lblActionItems.Text = "~Finish103";
            this.lblActionItems.Visible = false;
            // 
            // APM_BaseFinishStep
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblNoActionItems);
            this.Controls.Add(this.pictureBoxV);
            this.Controls.Add(this.lblRefreshAdminPoint);
            this.Controls.Add(this.lblFinish);
            this.Controls.Add(this.lblActionItems);
            this.Name = "APM_BaseFinishStep";
            this.Controls.SetChildIndex(this.lblActionItems, 0);
            this.Controls.SetChildIndex(this.LblTextDesc, 0);
            this.Controls.SetChildIndex(this.lblFinish, 0);
            this.Controls.SetChildIndex(this.lblRefreshAdminPoint, 0);
            this.Controls.SetChildIndex(this.pictureBoxV, 0);
            this.Controls.SetChildIndex(this.lblNoActionItems, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxV)).EndInit();
            this.ResumeLayout(false);
        }
      }
}
