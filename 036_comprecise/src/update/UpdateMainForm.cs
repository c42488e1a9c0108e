/*
 * Main window of the patch update wizard. On construction it opens a progress session, asks the
 * server for typical update mode, and adds the seven update steps in order. Each step also gets a
 * row in the left bar, whose icon and font mark steps as done, current or pending. Closing goes
 * through EndParallel: it stops the select-updates ping, sends "parallel-end", and exits the
 * process from the response handler when a close was requested.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using com.precise.shared.BaseControls;
using com.precise.shared;
using com.precise.update.Steps;
using com.precise.shared.resource;
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.logger;

namespace com.precise.update
{
    /// <summary>
    /// Main form of the patch update wizard.
    /// </summary>
    public class UpdateMainForm : PreciseMainForm
    {
        /// <summary>
        /// Service id set on the progress requestor in the constructor.
        /// </summary>
        public const String SERVICE_UPDATE_PROGRESS = "in-update-progress";
        public const String SERVICE_UPDATE_STREAMING = "in-update-streaming";        
        public const String SERVICE_UPDATE_SIMPLE = "in-update-simple";

        private PrecisePanel pnlStep;
        private PrecisePanel pnlLeftBar;
        private PreciseLabel lblBigHeader;        

        /// <summary>
        /// Remembers whether EndParallel was asked to close, so NiceCloseFinal knows to exit.
        /// </summary>
        bool m_close = false;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {

            this.pnlStep = new PrecisePanel();
            this.pnlLeftBar = new PrecisePanel();
            this.lblBigHeader = new PreciseLabel();
            this.SuspendLayout();
            // 
            // pnlStep
            // 
            this.pnlStep.Location = new System.Drawing.Point(173, 0);
            this.pnlStep.Margin = new Padding(2, 3, 2, 3);
            this.pnlStep.Name = "pnlStep";
            this.pnlStep.Size = new System.Drawing.Size(760, 617);
            this.pnlStep.TabIndex = 0;            
            // 
            // pnlLeftBar
            // 
            this.pnlLeftBar.BackColor = System.Drawing.Color.Transparent;
            this.pnlLeftBar.Location = new System.Drawing.Point(0, 81);
            this.pnlLeftBar.Margin = new Padding(2, 3, 2, 3);
            this.pnlLeftBar.Name = "pnlLeftBar";
            this.pnlLeftBar.Size = new System.Drawing.Size(174, 536);
            this.pnlLeftBar.TabIndex = 1;            
            // 
            // lblBigHeader
            // 
            this.lblBigHeader.AutoSize = true;
            this.lblBigHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblBigHeader.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblBigHeader.FontType = PreciseLabel.LabelType.TITLE_HUGE;
            this.lblBigHeader.ForeColor = System.Drawing.Color.FromArgb(78, 105, 152);
            this.lblBigHeader.Location = new System.Drawing.Point(11, 15);
            this.lblBigHeader.Margin = new Padding(2, 0, 2, 0);
            this.lblBigHeader.Name = "lblBigHeader";
            this.lblBigHeader.Size = new System.Drawing.Size(113, 48);
            this.lblBigHeader.TabIndex = 3;
            this.lblBigHeader.Text = "patch\r\ninstallation";
            // 
            // UpdateMainForm
            // 
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(944, 617);            
            this.Controls.Add(this.lblBigHeader);
            this.Controls.Add(this.pnlLeftBar);
            this.Controls.Add(this.pnlStep);
            this.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.Margin = new Padding(2, 3, 2, 3);
            this.Name = "UpdateMainForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region methods

        public UpdateMainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters here. The form is built first, the session is started before the
        /// select-mode request is sent, and m_steps is created before the AddStep calls count it.
        /// </summary>
        public UpdateMainForm(clsProgressRequest progressRequestor)
            : base(progressRequestor)
        {
            InitializeComponent();

            FormBorderStyle = FormBorderStyle.FixedSingle;
            // Making the minimum and maximum equal to the designer size keeps the window from
            // being resized.
            MinimumSize = Size;
            MaximumSize = Size;

            m_progressRequestor.setServiceId(SERVICE_UPDATE_PROGRESS);
            m_progressRequestor.StartSessionSynchronized(this);
            // If the server does not answer OK, SelectModeCallback closes the wizard.
            m_progressRequestor.SendProgressRequest(GetSelectModeRequest(), false, new clsRequest.RequestCallback(SelectModeCallback), null, this);

            lblBigHeader.Text = clsResource.GetRes("UPDATE_10078");

            Text = clsResource.GetRes("UPDATE_10083");

            SetProgressImage(false);

            // The rows appear in the left bar in the order these steps are added.
            m_steps = new Hashtable();
            AddStep(new StepSelectUpdates(this), "");
            AddStep(new StepSelectServers(this), "");
            AddStep(new StepPrepare(this), "");
            AddStep(new StepPreActionItems(this), "");
            AddStep(new StepInstallProgress(this), "");
            AddStep(new StepPostActionItems(this), "");
            AddStep(new StepFinish(this), "");

            // Every step is registered with an empty suffix, so lookups use "" as well.
            SetCurrentStep(typeof(StepSelectUpdates), "");
            BackgroundImage = ImageManager.GetImage(IMAGE_LEFT_BAR);
        }

        /// <summary>
        /// Walks the left-bar rows in the order they were added and marks each one against the
        /// current step. Rows before it are blue with a full icon, the matching row is bold with
        /// the selected bar, and rows after it are gray with an empty icon. If no label matches,
        /// every row stays in the done style.
        /// </summary>
        protected override void UpdateLeftPanelLabelsColor(PreciseStep dialog)
        {
            bool found = false;

            foreach (Control control in pnlLeftBar.Controls)
            {
                if (control is PrecisePanel)
                {
                    // Relies on AddStep adding the icon first and the label second to each row
                    // panel.
                    PictureBox icon = ((PictureBox)control.Controls[0]);
                    PreciseLabel label = ((PreciseLabel)control.Controls[1]);
                    control.BackgroundImage = ImageManager.GetImage("application_step_bar_title");

                    // Rows are matched by their label text, which is the step name set in AddStep.
                    if (label.Text == dialog.getName())
                    {
                        found = true;

                        icon.Image = ImageManager.GetImage("application_step_full");
                        label.FontType = PreciseLabel.LabelType.BIG_BOLD;
                        control.BackgroundImage = ImageManager.GetImage("application_step_bar_title_selected");
                    }
                    else
                    {
                        if (found)
                        {
                            label.FontType = PreciseLabel.LabelType.STEP_GRAY;
                            icon.Image = ImageManager.GetImage("application_step_empty");
                        }
                        else
                        {
                            label.FontType = PreciseLabel.LabelType.SMALL_BLUE;
                            icon.Image = ImageManager.GetImage("application_step_full");
                        }
                    }
                }
            }

            pnlLeftBar.BringToFront();
        }

        protected override PrecisePanel getStepPanel()
        {
            return pnlStep;
        }

        private String GetSelectModeRequest()
        {            
            String machine = System.Environment.MachineName;
            // The client machine name is inserted into the XML as it is.
            return "<requests>" +
                      "<request type='update-select-mode'>" +
                      "<mode>TYPICAL</mode>" +
                      "<setup-client-machine>" + machine + "</setup-client-machine>" +                  
                      "</request>" +
                   "</requests>";
        }

        /// <summary>
        /// Any response state other than OK ends the wizard through NiceClose. An OK response needs
        /// no further action.
        /// </summary>
        private void SelectModeCallback(String Response)
        {
            clsProgressRequest.ResponseState status = clsProgressRequest.CheckResponse(Response);
            if (status != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                NiceClose();
                return;
            }                        
        }

        /// <summary>
        /// An acutal step step is composed of : PreciseStep, Resource, Suffix and the panel on the right
        /// This function adds these steps to the panels
        /// </summary>
        /// <param name="dialog"></param>
        /// <param name="suffix"></param>
        public override void AddStep(PreciseStep dialog, String suffix)
        {
            // The suffix argument is ignored, and the step is registered with "".
            base.AddStep(dialog, "");

            int HEIGHT = 29;
            System.Drawing.Point point = new System.Drawing.Point(10, 0);            
            // Reads m_steps after base.AddStep, so Count - 1 is this step's zero-based row. The
            // third step lands at Y = 58.
            point.Y += HEIGHT * (m_steps.Count - 1);

            PrecisePanel stepPanel = new PrecisePanel();
            // One pixel taller than the row spacing, so adjacent rows touch with no gap.
            stepPanel.Size = new System.Drawing.Size(164, HEIGHT+1);
            stepPanel.Location = point;

            pnlLeftBar.Controls.Add(stepPanel);

            PictureBox stepImage = new PictureBox();
            PreciseLabel stepLabel = new PreciseLabel();
            stepPanel.Controls.Add(stepImage);
            stepPanel.Controls.Add(stepLabel);


            stepImage.Location = new System.Drawing.Point(10,5);
            stepImage.Image = ImageManager.GetImage("application_step_empty");
            stepImage.Width = 20;
            stepImage.Height = 20;
            
            stepLabel.Text = dialog.getName();

            // The label starts right after the 20-pixel icon, 2 pixels lower, to line up with it.
            stepLabel.Location = new System.Drawing.Point(stepImage.Location.X + stepImage.Width,stepImage.Location.Y + 2);

            // New rows start as pending. UpdateLeftPanelLabelsColor restyles them once a step is
            // shown.
            stepLabel.FontType = PreciseLabel.LabelType.STEP_GRAY;
        }

        public override void NiceClose()
        {
            EndParallel(true);            
        }

        /// <summary>
        /// close is stored before the request is sent, because only the response handler acts on
        /// it. Passing false ends the parallel session but keeps the application running.
        /// </summary>
        public void EndParallel(bool close)
        {
            m_close = close;
            StepSelectUpdates step = (StepSelectUpdates)GetStep(typeof(StepSelectUpdates), "");
            if (step != null)
            {
                step.ParallelPingStop();
            }

            Request request = new Request("parallel-end");

            SendRequest(SERVICE_SETUP_SIMPLE, request, null, true, new CommunicationResponseHandler.DelegateHandlerErrorReponse(NiceCloseFinal), true, true, true, clsLogger.LogLevels.Fine);
        }

        void NiceCloseFinal(String response)
        {
            // The process exits only when EndParallel was called with true, as NiceClose does.
            if (m_close)
            {
                System.Environment.Exit(0);
            }
        }

        public override void PingStart()
        {
            // Assumes the select-updates step was registered, as the constructor does.
            StepSelectUpdates step = (StepSelectUpdates)GetStep(typeof(StepSelectUpdates), "");
            step.ParallelPingStart();
        }

        public override void PingStop()
        {
            StepSelectUpdates step = (StepSelectUpdates)GetStep(typeof(StepSelectUpdates), "");
            step.ParallelPingStop();
        }
        #endregion
    }

}
