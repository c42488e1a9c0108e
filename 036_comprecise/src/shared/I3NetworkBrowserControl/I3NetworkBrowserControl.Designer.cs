namespace com.precise.shared.I3NetworkBrowserControl
{
    partial class I3NetworkBrowserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "treeView1";
            this.Size = new System.Drawing.Size(155, 241);
            this.TabIndex = 0;

        }

        #endregion
    }
}
