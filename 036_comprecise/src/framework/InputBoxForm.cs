/*
 * A small fixed dialog with one folder text box, a browse button, and OK and Cancel buttons that
 * close it with those results. SearchDir and InstDir both read and write the same text box, so
 * setting one changes the other. The browse button opens the folder picker at the current text and
 * writes the chosen folder back only on OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.precise.framework
{
	/// <summary>
	/// Asks for the distribution folder of the CD files when the wizard cannot find them
	/// (debug start only). SearchDir is the folder proposed, InstDir the folder chosen.
	/// </summary>
	public class InputBoxForm : Form
	{
		private TextBox txtDir;
		private Button btnBrowse;
		private Button btnOk;
		private Button btnCancel;

		public InputBoxForm(Form owner)
		{
			InitializeComponent();
			Owner = owner;
		}

		public string SearchDir
		{
			get { return txtDir.Text; }
			set { txtDir.Text = value; }
		}

		public string InstDir
		{
			get { return txtDir.Text; }
			set { txtDir.Text = value; }
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			dialog.SelectedPath = txtDir.Text;
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				txtDir.Text = dialog.SelectedPath;
			}
		}

		private void InitializeComponent()
		{
			this.txtDir = new TextBox();
			this.btnBrowse = new Button();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// txtDir
			// 
			this.txtDir.Location = new Point(12, 12);
			this.txtDir.Name = "txtDir";
			this.txtDir.Size = new Size(380, 20);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new Point(398, 10);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new Size(30, 23);
			this.btnBrowse.Text = "...";
			this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Location = new Point(272, 45);
			this.btnOk.Name = "btnOk";
			this.btnOk.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(353, 45);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "Cancel";
			// 
			// InputBoxForm
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(440, 80);
			this.Controls.Add(this.txtDir);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputBoxForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "CD files";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
