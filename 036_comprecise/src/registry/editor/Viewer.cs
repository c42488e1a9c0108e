using System.Windows.Forms;
using System.Drawing;
using System;
using System.Collections.Generic;
using com.precise.shared.BaseControls;

namespace com.precise.registry.editor
{
	/// <summary>
	/// A viewer window to diplay messages in
	/// </summary>
	public class Viewer : PreciseForm
	{
		public Viewer(string text , string title )
		{
			// Drops everything up to the end of "CDATA[" so only the payload is shown; a match at
			// position 0 is left as is.
			int pos = text.IndexOf("CDATA[");
			if( pos > 0 )
			    text = text.Substring( pos + 6);
			
			WebBrowser viewer = new WebBrowser();
			viewer.Font = new System.Drawing.Font("Courier New", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			
			// The text is HTML-encoded inside a pre element so the browser shows it literally,
			// without interpreting markup in it.
			viewer.DocumentText = "<pre>" + System.Net.WebUtility.HtmlEncode(text) + "</pre>";			
			viewer.Dock = DockStyle.Fill;
			this.Controls.Add( viewer);
			
			this.Size = new Size( 1000 , 800);
			this.Text = title;
		}
		
		
		
		public static String GetThreadsTitle()
		{
	 		string title = "Thread List " + com.precise.shared.utils.clsUtils.GetNiceTime();
	 		
	 		return title;
		}
		
	}
}
