/*
 * A base wizard step that uses a white background and black text and clears the description label,
 * for the steps built on it.
 */
using System;

namespace com.precise.shared.i3WizardFramework
{
    public class APM_BaseInteriorStep : APM_BaseStep
    {
        /// <summary>
        /// Put around an element name, the two constants give a path of the form
        /// //responses/response/name/detected/rowset/row.
        /// </summary>
        public const String ELEMENTPREFIX = "//responses/response/";
        public const String ELEMENTSUFFIX = "/detected/rowset/row";        

        protected APM_BaseInteriorStep():base()
        {
            InitializeComponent();
        }

        public APM_BaseInteriorStep(APM_BaseWizard myWizard)
            : base(myWizard)
        {
            InitializeComponent();
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs after the base constructor, so these settings override the values the base step
        /// sets.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.LblTextDesc.Text = "";
            this.BackColor = System.Drawing.Color.White;
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "APM_BaseInteriorStep";
            this.ResumeLayout(false);
        }

    }
}
