/*
 * Shows the application's modal frmMessage dialog with localized buttons and returns its Result as
 * a string. Static helpers turn a resource key and parameters, or a caption and text, into pairs
 * of button label and value, then create a fresh clsMessage for each message. Its instance Show
 * copies those pairs onto PreciseButtons, sets caption, text and icon, and opens the dialog
 * through Show(Form). Show(Form) first moves the call to the owner's UI thread when required, then
 * takes a static lock, so dialogs from different threads open one at a time.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.resource;
using com.precise.shared.logger;
using com.precise.shared.BaseControls;

namespace com.precise.shared.message
{
	public class clsMessage
	{
		/// <summary>
		/// Static, so it serializes dialogs across all instances; Monitor is reentrant, so a nested
		/// Show on the same thread is not blocked.
		/// </summary>
		private static object m_locker = new object();

		public const string RESULT_BUTTON_OK = "Ok";
		public const string RESULT_BUTTON_CANCEL = "Cancel";
		public const string RESULT_BUTTON_YES = "Yes";
		public const string RESULT_BUTTON_NO = "No";
		/// <summary>
		/// Each instance owns one dialog, and buttons added to it accumulate across Show calls; the
		/// static helpers create a new clsMessage for every message.
		/// </summary>
		frmMessage m_msgBox = new frmMessage();

		public string Caption
		{
			set
			{
				this.m_msgBox.Text = value;
			}
		}

		public string Text
		{
			set
			{
				// Normalizes line breaks to \r\n: \r\n and \n\r first collapse to \n, then every
				// \n expands, so "a\nb\n\rc" becomes "a\r\nb\r\nc"; a lone \r is left as it is.
				m_msgBox.Message = value.Replace("\r\n","\n").Replace("\n\r","\n").Replace("\n","\r\n");
			}
		}

		public System.Drawing.Icon CustomIcon
		{
			set
			{
				m_msgBox.CustomIcon = value;
			}
		}

		public MessageBoxExIcon Icon
		{
			set
			{
				// Maps by member name, so each MessageBoxExIcon value used needs a MessageBoxIcon
				// member of the same name, or Enum.Parse throws.
				MessageBoxIcon messageBoxIcon = (MessageBoxIcon)Enum.Parse(typeof(MessageBoxIcon), value.ToString());
				m_msgBox.SetStandardIcon(messageBoxIcon);
			}
		}

		public System.Drawing.Font Font
		{
			set
			{
				m_msgBox.Font = value;
			}
		}

		/// <summary>
		/// Sets the frmMessage callback, then shows exactly as the five-argument overload does.
		/// </summary>
		public String Show(string text, string caption, ListView buttons, MessageBoxExIcon icon, frmMessage.MessageCallback CallbackFunction, Form owner)
		{
			
			m_msgBox.CallBack = CallbackFunction;
			return this.Show(text,caption,buttons,icon,owner);
		}

		///	<summary>	:	Show an error if the response holds one
		///	</summary>
		///    <param name="response"></param>
		///    <param name="owner"></param>
		///    <returns></returns>
		public static bool ShowErrorIfRequired(string response, Form owner)
		{
			XmlDocument message = new XmlDocument();
			// No external resources are resolved while parsing; malformed XML makes LoadXml throw
			// XmlException.
			message.XmlResolver = null;
			message.LoadXml(response);
			UiMessage uiMessage = new UiMessage(message);

			if (!uiMessage.HasError())
			{
				return false;
			}

			ShowError(uiMessage, owner);
			return true;
		}

		public static String ShowError(UiMessage message, Form owner)
		{
			// Resolves to the caption and message overload, so the code becomes the caption and
			// the text the body.
			return ShowError(message.getCode(), message.getText(), owner);
		}

		public static String ShowInfo(UiMessage message, Form owner)
		{
			return ShowInfo(message.getCode(), message.getText(), owner);
		}

		public static String ShowError(string resource, Form owner)
		{
			// An empty parameter array still goes through GetText, with the key alone.
			return ShowError(resource, new string[] {}, owner);
		}

		public static String ShowInfo(string resource, Form owner)
		{
			return ShowInfo(resource, new string[] {}, owner);
		}

		public static String ShowWarning(string resource, Form owner, bool includeOk, bool includeCancel)
		{
			return ShowWarning(resource, new string[] {}, owner, includeOk, includeCancel);
		}

		public static String ShowError(string resource, string[] resourceParametes, Form owner)
		{
			return Show(resource, resourceParametes, owner, MessageBoxExIcon.Error, true, false, false);
		}

		public static String ShowInfo(string resource, string[] resourceParametes, Form owner)
		{
			return Show(resource, resourceParametes, owner, MessageBoxExIcon.Information, true, false, false);
		}

		public static String ShowWarning(string resource, string[] resourceParametes, Form owner, bool includeOk, bool includeCancel)
		{
			return Show(resource, resourceParametes, owner, MessageBoxExIcon.Warning, includeOk, includeCancel, false);
		}

		public static bool ShowYesNo(string resource, string[] resourceParametes, MessageBoxExIcon icon, Form owner)
		{
			// Yes and No replace Ok, so this call adds no Ok button; any result other than "Yes"
			// counts as No.
			string result = Show(resource, resourceParametes, owner, icon, true, false, true);
			if (result == RESULT_BUTTON_YES)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public static String Show(string resource, string[] resourceParametes, Form owner, MessageBoxExIcon icon, bool includeOk, bool includeCancel, bool yesNoMessage)
		{
			string text;
			// Builds {key, p1, p2, ...} for clsResource.GetText; key E1 with {"a","b"} gives {E1,
			// a, b}, and null parameters send the key alone.
			if (resourceParametes == null)
			{
				text = clsResource.GetText(new string[] {resource});
			}
			else
			{
				string[] fullParameters = new string[1 + resourceParametes.Length];
				fullParameters[0] = resource;
				for (int i = 0; i < resourceParametes.Length; i++)
				{
					fullParameters[i + 1] = resourceParametes[i];
				}
				text = clsResource.GetText(fullParameters);
			}
			// The resource key itself is passed on as the dialog caption.
			return Show(resource, text, owner, icon, includeOk, includeCancel, yesNoMessage);
		}

		public static String Show(string caption, string message, Form owner, MessageBoxExIcon icon, bool includeOk, bool includeCancel, bool yesNoMessage)
		{
			string text;
			// The ListView serves only as a list of pairs: each item's text holds the localized
			// label from the upper-case key (OK, CANCEL, YES, NO) and its ImageKey holds the
			// result value.
			ListView buttons = new System.Windows.Forms.ListView();

			// yesNoMessage takes precedence over includeOk and includeCancel; with none of them
			// set, the dialog gets no buttons.
			if (yesNoMessage)
			{
				text = clsResource.GetRes(RESULT_BUTTON_YES.ToUpper());
				buttons.Items.Add(text, RESULT_BUTTON_YES);
				text = clsResource.GetRes(RESULT_BUTTON_NO.ToUpper());
				buttons.Items.Add(text, RESULT_BUTTON_NO);
			}
			else
			{
				if (includeOk)
				{
					text = clsResource.GetRes(RESULT_BUTTON_OK.ToUpper());
					buttons.Items.Add(text, RESULT_BUTTON_OK);
				}
				if (includeCancel)
				{
					text = clsResource.GetRes(RESULT_BUTTON_CANCEL.ToUpper());
					buttons.Items.Add(text, RESULT_BUTTON_CANCEL);
				}
			}

			clsMessage msg = new clsMessage();
			return msg.Show(message, caption, buttons, icon, owner);
		}

		public static String ShowError(string caption, string message, Form owner)
		{
			return Show(caption, message, owner, MessageBoxExIcon.Error, true, false, false);
		}

		public static String ShowInfo(string caption, string message, Form owner)
		{
			return Show(caption, message, owner, MessageBoxExIcon.Information, true, false, false);
		}

		public static String ShowWarning(string caption, string message, Form owner, bool includeOk, bool includeCancel)
		{
			return Show(caption, message, owner, MessageBoxExIcon.Warning, includeOk, includeCancel, false);
		}

		public String Show(string text, string caption, ListView buttons, MessageBoxExIcon icon)
		{
			return Show(text, caption, buttons, icon, (Form)null);
		}

		///	<summary>	:	Show this message box
		///	</summary>
		///    <param name="text"></param>
		///    <param name="caption"></param>
		///    <param name="buttons"></param>
		///    <param name="icon"></param>
		///    <returns></returns>
		public String Show(string text, string caption, ListView buttons, MessageBoxExIcon icon, Form owner)
		{
			this.Caption = caption;
			this.Text = text;
			this.Icon = icon;

			// Buttons are appended to any already on the dialog; Text carries the label and Tag
			// carries the value.
			for (int i = 0; i < buttons.Items.Count; i++)
			{
				PreciseButton tmp = new PreciseButton();
				tmp.Text = buttons.Items[i].Text;
				tmp.Tag = buttons.Items[i].ImageKey;
				m_msgBox.Buttons.Add(tmp);
			}

			if (owner != null)
			{
				m_msgBox.Owner = owner;
			}

			String response = Show(owner);
			clsLogger.log("User clicked " + response + " for message:\n" + text, clsLogger.LogLevels.Info);
			return response;
		}

		///	<summary>	:	Thread Safe Show function
		/// Allow to acses the dialog from any thread
		///	</summary>
		///    <param name="owner"></param>
		///    <returns></returns>
		private String Show(Form owner)
		{
			if (owner != null && owner.InvokeRequired)
			{
				// Move to the owner's UI thread before taking the lock, so no thread holds the
				// lock while it waits for the UI thread.
				ShowCallback tmpShow = new ShowCallback(Show);
				object res = owner.Invoke(tmpShow, new object[] { owner });
				// Invoke returns the result boxed; null stays null, anything else is converted
				// with ToString.
				return res == null ? null : res.ToString();
			}
			lock (m_locker) 
			{
				// Callers reach this point on the owner's UI thread, or with no owner.
				return ShowLocked(owner);
			}
		}

		private delegate String ShowCallback(Form owner);
		///	<summary>	:	Show the MessageBoxEx dialog
		///	</summary>
		///    <param name="owner"></param>
		///    <returns></returns>
		private String ShowLocked(Form owner)
		{
			if (owner == null)
			{
				m_msgBox.ShowDialog();
				return m_msgBox.Result;
			}
			else
			{
				// Show has already moved the call to the owner's UI thread.
				m_msgBox.ShowDialog(owner);
				return m_msgBox.Result;
			}
		}


		///	<summary>	:	Add a button to the collection of buttons
		///	</summary>
		///    <param name="button"></param>
		public void AddButton(MessageBoxExButton button)
		{
			if(button == null) throw new ArgumentNullException("button", "A null button cannot be added");

			m_msgBox.Buttons.Add (button);
		}

		///	<summary>	:	Create a new MessageBoxExButton and add it to the buttons collection
		///	</summary>
		///    <param name="text"></param>
		///    <param name="value"></param>
		public void AddButton(string text, string value)
		{
			if(text == null)			throw new ArgumentNullException("text", "Text of a button cannot be null");
			if(value == null)			throw new ArgumentNullException("val", "Value of a button cannot be null");

			// Wraps the pair in a MessageBoxExButton and passes it to the overload above.
			MessageBoxExButton button = new MessageBoxExButton();
			button.Text = text;
			button.Value = value;

			AddButton(button);
		}

		public void AddButton(MessageBoxExButtons button)
		{
		}

		public void AddButtons(MessageBoxButtons buttons)
		{
			switch (buttons)
			{
				case MessageBoxButtons.OK:
					AddButton(MessageBoxExButtons.Ok);
					break;
				case MessageBoxButtons.AbortRetryIgnore:
					AddButton(MessageBoxExButtons.Abort);
					AddButton(MessageBoxExButtons.Retry);
					AddButton(MessageBoxExButtons.Ignore);
					break;
				case MessageBoxButtons.OKCancel:
					AddButton(MessageBoxExButtons.Ok);
					AddButton(MessageBoxExButtons.Cancel);
					break;
				case MessageBoxButtons.RetryCancel:
					AddButton(MessageBoxExButtons.Retry);
					AddButton(MessageBoxExButtons.Cancel);
					break;
				case MessageBoxButtons.YesNo:
					AddButton(MessageBoxExButtons.Yes);
					AddButton(MessageBoxExButtons.No);
					break;
				case MessageBoxButtons.YesNoCancel:
					AddButton(MessageBoxExButtons.Yes);
					AddButton(MessageBoxExButtons.No);
					AddButton(MessageBoxExButtons.Cancel);
					break;
			}
		}

		///	<summary>	:	Clear unmanaged resources from form
		///	</summary>
		internal void Dispose()
		{
			// Disposes the dialog if present; the method is internal and not part of IDisposable,
			// so it runs only when called directly.
			if (m_msgBox != null)
			{
				m_msgBox.Dispose();
			}
		}
	}
}
