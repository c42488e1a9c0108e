/*
 * A base update step that shows an action-items table, which asks the server for items using a
 * fixed request element. When the table reports that it is empty, subclasses get a hook through
 * ActionItemsEmpty. Activating the step refreshes the table.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.precise.shared.BaseControls;

namespace com.precise.update.Steps
{
    public class ActionItemsAbstract : AbstractUpdateStep
    {
        /// <summary>
        /// The table and the static IsActionItemsExist both use this element, so they ask the same
        /// question.
        /// </summary>
        private const String REQUEST_DATA = "<update-action-items>true</update-action-items>";

        ActionItemsTable m_actionItems;

        #region Windows Form Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActionItemsAbstract));
            this.SuspendLayout();
            // 
            // ActionItemsAbstract
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.Name = "ActionItemsAbstract";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// This constructor leaves m_actionItems null, so ActivateStep must not be called on an
        /// instance built this way.
        /// </summary>
        public ActionItemsAbstract()
        {
            InitializeComponent();
        }

        public ActionItemsAbstract(PreciseMainForm main, String stepResource)
            : base(main, stepResource)
        {
            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();

            // Built after InitializeComponent so this.Width is final. The table sits at (20, 89)
            // and is the control's width less 40 wide, leaving 20 pixels on each side, and 470
            // high.
            m_actionItems = new ActionItemsTable(this, new Point(20, 89), new Size(this.Width - 40, 470), REQUEST_DATA, 25, true, false);
            m_actionItems.OnTableEmpty += new ActionItemsTable.HandleTableEmpty(m_actionItems_OnTableEmpty);
        }

        void m_actionItems_OnTableEmpty()
        {
            ActionItemsEmpty();
        }

        /// <summary>
        /// Refreshes the table and always returns false.
        /// </summary>
        public override bool ActivateStep()
        {
            m_actionItems.Activated();
            return false;
        }

        /// <summary>
        /// Checks for pending items without creating a step, using the same request element as the
        /// table.
        /// </summary>
        public static bool IsActionItemsExist(PreciseMainForm main)
        {
            return ActionItemsTable.IsActionItemsExist(main, REQUEST_DATA);
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to react to an empty table.
        /// </summary>
        protected virtual void ActionItemsEmpty()
        {
        }
    }
}
