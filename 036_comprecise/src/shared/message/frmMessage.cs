using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using com.precise.shared.BaseControls;

namespace com.precise.shared.message
{
	/// <summary>
	/// The message box that clsMessage shows: an icon, the message and a row of buttons. Buttons
	/// holds PreciseButton objects (their Tag is the result value) or MessageBoxExButton objects
	/// (their Value is the result value). A click sets Result to that value; the dialog then
	/// closes, unless a CallBack is set and returns false for the result.
	/// </summary>
	public class frmMessage : Form
	{
		public delegate bool MessageCallback(string result);

		private const int PADDING = 12;
		private const int MAX_TEXT_WIDTH = 420;

		private PictureBox m_picIcon;
		private Label m_lblMessage;
		private FlowLayoutPanel m_pnlButtons;
		private TableLayoutPanel m_layout;
		private ArrayList m_buttons = new ArrayList();
		private MessageCallback m_callBack;
		private string m_result;

		public frmMessage()
		{
			m_picIcon = new PictureBox();
			m_lblMessage = new Label();
			m_pnlButtons = new FlowLayoutPanel();
			m_layout = new TableLayoutPanel();
			this.SuspendLayout();

			m_picIcon.Size = new Size(32, 32);
			m_picIcon.SizeMode = PictureBoxSizeMode.CenterImage;
			m_picIcon.Margin = new Padding(0, 0, PADDING, 0);

			m_lblMessage.AutoSize = true;
			m_lblMessage.MaximumSize = new Size(MAX_TEXT_WIDTH, 0);
			m_lblMessage.Margin = new Padding(0);

			m_pnlButtons.FlowDirection = FlowDirection.RightToLeft;
			m_pnlButtons.WrapContents = false;
			m_pnlButtons.AutoSize = true;
			m_pnlButtons.Anchor = AnchorStyles.Right;
			m_pnlButtons.Margin = new Padding(0, PADDING, 0, 0);

			// Icon and message side by side, the buttons below them at the right.
			m_layout.AutoSize = true;
			m_layout.ColumnCount = 2;
			m_layout.RowCount = 2;
			m_layout.Location = new Point(PADDING, PADDING);
			m_layout.Controls.Add(m_picIcon, 0, 0);
			m_layout.Controls.Add(m_lblMessage, 1, 0);
			m_layout.Controls.Add(m_pnlButtons, 0, 1);
			m_layout.SetColumnSpan(m_pnlButtons, 2);

			this.Controls.Add(m_layout);
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Padding = new Padding(0, 0, PADDING, PADDING);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		public string Message
		{
			get { return m_lblMessage.Text; }
			set { m_lblMessage.Text = value; }
		}

		public Icon CustomIcon
		{
			set { m_picIcon.Image = value == null ? null : value.ToBitmap(); }
		}

		public IList Buttons
		{
			get { return m_buttons; }
		}

		public MessageCallback CallBack
		{
			get { return m_callBack; }
			set { m_callBack = value; }
		}

		/// <summary>
		/// The value of the button clicked; null when the dialog was closed another way.
		/// </summary>
		public string Result
		{
			get { return m_result; }
		}

		public void SetStandardIcon(MessageBoxIcon icon)
		{
			switch (icon)
			{
				case MessageBoxIcon.Error:
					CustomIcon = SystemIcons.Error;
					break;
				case MessageBoxIcon.Warning:
					CustomIcon = SystemIcons.Warning;
					break;
				case MessageBoxIcon.Information:
					CustomIcon = SystemIcons.Information;
					break;
				case MessageBoxIcon.Question:
					CustomIcon = SystemIcons.Question;
					break;
				default:
					CustomIcon = null;
					break;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			m_result = null;
			m_pnlButtons.Controls.Clear();
			for (int i = m_buttons.Count - 1; i >= 0; i--)
			{
				m_pnlButtons.Controls.Add(CreateButton(m_buttons[i]));
			}
			m_picIcon.Visible = m_picIcon.Image != null;
			base.OnLoad(e);
		}

		private Button CreateButton(object item)
		{
			Button button = item as Button;
			MessageBoxExButton exButton = item as MessageBoxExButton;
			if (button == null)
			{
				button = new PreciseButton();
				button.Text = exButton.Text;
				button.Tag = exButton.Value;
			}
			if (exButton != null && exButton.IsCancelButton)
			{
				this.CancelButton = button;
			}
			button.Click += new EventHandler(Button_Click);
			return button;
		}

		private void Button_Click(object sender, EventArgs e)
		{
			object value = ((Control)sender).Tag;
			m_result = value == null ? null : value.ToString();
			if (m_callBack == null || m_callBack(m_result))
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}
	}
}
