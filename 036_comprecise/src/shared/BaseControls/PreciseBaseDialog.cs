/*
 * A base dialog with a title strip at the top, a content panel that subclasses fill, and a
 * separator with OK and Cancel buttons along the bottom. The constructors build the controls and
 * then call UpdateLowerSection, which keeps the buttons and separator pinned to the current
 * height; the hiding Size setter repeats that call. The main-form constructor also centers the
 * dialog on the main form and hooks FormClosing, which calls the handler stored by SetNotifyClose.
 * Title and explanation setters take resource keys and look them up through clsResource.
 */
using System;
using System.Windows.Forms;
using com.precise.shared.message;
using com.precise.shared.resource;

namespace com.precise.shared.BaseControls
{
public class PreciseBaseDialog : PreciseForm
{
    private PreciseLabel lblTitle;

    private PreciseButton btnCancel;

    private PreciseButton btnOK;

    private PrecisePanel panelSeparator;

    protected PrecisePanel panelContent;

    private System.Windows.Forms.Panel panel1;

    private PreciseLabel lblExplanation;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreciseBaseDialog));
        this.lblExplanation = new PreciseLabel();
        this.lblTitle = new PreciseLabel();
        this.btnCancel = new PreciseButton();
        this.btnOK = new PreciseButton();
        this.panelSeparator = new PrecisePanel();
        this.panelContent = new PrecisePanel();
        this.panel1 = new System.Windows.Forms.Panel();
        this.panelContent.SuspendLayout();
        this.panel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // lblExplanation
        // 
        this.lblExplanation.AutoSize = true;
        this.lblExplanation.BackColor = System.Drawing.Color.Transparent;
        this.lblExplanation.DoGotFocus = false;
        this.lblExplanation.DrawBorder = false;
        this.lblExplanation.EnableChangeColor = false;
        this.lblExplanation.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        this.lblExplanation.FontType = PreciseLabel.LabelType.SMALL_BLUE;
        this.lblExplanation.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
        this.lblExplanation.Location = new System.Drawing.Point(19, 19);
        this.lblExplanation.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this.lblExplanation.Name = "lblExplanation";
        this.lblExplanation.ShowFocus = false;
        this.lblExplanation.Size = new System.Drawing.Size(64, 13);
        this.lblExplanation.TabIndex = 7;
        this.lblExplanation.TabStop = false;
        this.lblExplanation.Text = "explanation";
        // 
        // lblTitle
        // 
        this.lblTitle.AutoSize = true;
        this.lblTitle.BackColor = System.Drawing.Color.Transparent;
        this.lblTitle.DoGotFocus = false;
        this.lblTitle.DrawBorder = false;
        this.lblTitle.EnableChangeColor = false;
        this.lblTitle.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
        this.lblTitle.FontType = PreciseLabel.LabelType.BIG_BOLD;
        this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
        this.lblTitle.Location = new System.Drawing.Point(15, 14);
        this.lblTitle.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this.lblTitle.Name = "lblTitle";
        this.lblTitle.ShowFocus = false;
        this.lblTitle.Size = new System.Drawing.Size(24, 13);
        this.lblTitle.TabIndex = 6;
        this.lblTitle.TabStop = false;
        this.lblTitle.Text = "title";
        // 
        // btnCancel
        // 
        this.btnCancel.AllowResize = false;
        this.btnCancel.BackColor = System.Drawing.Color.Transparent;
        this.btnCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.BackgroundImage")));
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.FlatAppearance.BorderSize = 0;
        this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnCancel.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        this.btnCancel.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
        this.btnCancel.Location = new System.Drawing.Point(388, 556);
        this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(81, 18);
        this.btnCancel.TabIndex = 8;
        this.btnCancel.Text = "cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
        // 
        // btnOK
        // 
        this.btnOK.AllowResize = false;
        this.btnOK.BackColor = System.Drawing.Color.Transparent;
        this.btnOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOK.BackgroundImage")));
        this.btnOK.FlatAppearance.BorderSize = 0;
        this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnOK.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        this.btnOK.ForeColor = System.Drawing.Color.FromArgb(90, 99, 160);
        this.btnOK.Location = new System.Drawing.Point(287, 556);
        this.btnOK.Margin = new System.Windows.Forms.Padding(2);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new System.Drawing.Size(81, 18);
        this.btnOK.TabIndex = 9;
        this.btnOK.Text = "ok";
        this.btnOK.UseVisualStyleBackColor = true;
        this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
        // 
        // panelSeparator
        // 
        this.panelSeparator.BackColor = System.Drawing.Color.FromArgb(201, 205, 206);
        this.panelSeparator.DoGotFocus = false;
        this.panelSeparator.DrawBorder = false;
        this.panelSeparator.Location = new System.Drawing.Point(2, 541);
        this.panelSeparator.Name = "panelSeparator";
        this.panelSeparator.Size = new System.Drawing.Size(483, 1);
        this.panelSeparator.TabIndex = 10;
        // 
        // panelContent
        // 
        this.panelContent.Controls.Add(this.lblExplanation);
        this.panelContent.DoGotFocus = false;
        this.panelContent.DrawBorder = false;
        this.panelContent.Location = new System.Drawing.Point(0, 48);
        this.panelContent.Name = "panelContent";
        this.panelContent.Size = new System.Drawing.Size(473, 484);
        this.panelContent.TabIndex = 11;
        // 
        // panel1
        // 
        this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
        this.panel1.Controls.Add(this.lblTitle);
        this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
        this.panel1.Location = new System.Drawing.Point(0, 0);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(473, 48);
        this.panel1.TabIndex = 12;
        // 
        // PreciseBaseDialog
        // 
        this.AcceptButton = this.btnOK;
        this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(473, 588);
        this.Controls.Add(this.panelSeparator);
        this.Controls.Add(this.btnOK);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.panelContent);
        this.Controls.Add(this.panel1);
        this.Name = "PreciseBaseDialog";
        this.panelContent.ResumeLayout(false);
        this.panelContent.PerformLayout();
        this.panel1.ResumeLayout(false);
        this.panel1.PerformLayout();
        this.ResumeLayout(false);
    }

    private System.ComponentModel.IContainer components = null;

    private PreciseMainForm m_main;

    private DelegateNotifyClose m_closeHandler = null;

    public PreciseBaseDialog() : base()
    {
        this.InitializeComponent();
        // This constructor does not hook FormClosing, so a handler given to SetNotifyClose is
        // called only for dialogs built with the main-form constructor.
        this.UpdateLowerSection();
        this.AddCommunicationImage();
    }

    public PreciseBaseDialog(PreciseMainForm main) : base()
    {
        this.m_main = main;
        this.InitializeComponent();
        this.UpdateLowerSection();
        this.AddCommunicationImage();
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BaseDialog_FormClosing);
        this.StartPosition = FormStartPosition.Manual;
        this.Location = Locator.Center(main, this);
    }

    protected void SetFixedSize()
    {
        this.MaximumSize = this.Size;
        this.MinimumSize = this.Size;
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
    }

    private void AddCommunicationImage()
    {
        this.EnableFields(true);
    }

    /// <summary>
    /// Because this hides Form.Size with new, only assignments made through a PreciseBaseDialog
    /// reference run UpdateLowerSection; setting Height, or setting Size through a Form reference,
    /// skips it.
    /// </summary>
    public new System.Drawing.Size Size
    {
        get { return base.Size; }
        set
        {
            base.Size = value;
            this.UpdateLowerSection();
        }
    }

    /// <summary>
    /// Positions are derived from the outer height, e.g. Size.Height 470 puts both buttons at Y
    /// 408, the separator at Y 393 and gives panelContent a height of 330.
    /// </summary>
    protected void UpdateLowerSection()
    {
        this.btnOK.Location = new System.Drawing.Point(this.btnOK.Location.X, this.Size.Height - 62);
        this.btnCancel.Location = new System.Drawing.Point(this.btnCancel.Location.X, this.Size.Height - 62);
        this.panelSeparator.Location = new System.Drawing.Point(this.panelSeparator.Location.X, this.Size.Height - 77);
        this.panelContent.Height = this.Height - 140;
    }

    protected virtual void BaseDialog_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
        if (m_closeHandler != null) {
            m_closeHandler();
        }
    }

    public void SetNotifyClose(DelegateNotifyClose handler)
    {
        m_closeHandler = handler;
    }

    protected void SetTitle(string Resource)
    {
        SetTitleText(clsResource.GetRes(Resource));
    }

    protected void SetTitleText(string text)
    {
        lblTitle.Text = text;
        // Resets both button captions, so a custom OK caption must be set with SetOkText after
        // this call.
        SetOkText(clsResource.GetRes("UPDATE_10016"));
        // Ok
        btnCancel.Text = clsResource.GetRes("UPDATE_10017");
        // Cancel
        this.Text = lblTitle.Text;
    }

    protected void SetOkText(string text)
    {
        btnOK.Text = text;
    }

    protected void SetButtonCancelVisible(bool Visible)
    {
        btnCancel.Visible = Visible;
        // OK takes Cancel's place; showing Cancel again does not move OK back.
        if (!Visible) {
            btnOK.Location = btnCancel.Location;
        }
    }

    protected void SetPanelSeparatorVisible(bool Visible)
    {
        panelSeparator.Visible = Visible;
    }

    protected void SetButtonOkVisible(bool Visible)
    {
        btnOK.Visible = Visible;
    }

    protected void SetExplanation(string Resource)
    {
        SetExplanationDirect(clsResource.GetRes(Resource));
    }

    protected void SetExplanationDirect(string text)
    {
        lblExplanation.Text = text;
    }

    protected virtual void btnCancel_Click(object sender, System.EventArgs e)
    {
        this.Close();
    }

    protected virtual void btnOK_Click(object sender, System.EventArgs e)
    {
        this.Close();
    }

    public PreciseMainForm GetMainForm()
    {
        return m_main;
    }

    /// <summary>
    /// Signature of the callback stored by SetNotifyClose and run when the dialog starts closing.
    /// </summary>
    public delegate void DelegateNotifyClose();
}
}
