using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Windows.Forms;
using com.precise.shared.clsRequest;
using com.precise.shared.clsRequest.clsRequestMetaData;
using com.precise.shared.logger;
using com.precise.shared.BaseControls;
using com.precise.shared.utils;
using com.precise.shared.message;

namespace com.precise.shared.I3NetworkBrowserControl
{
	#region External Class; I3AgentBrowser
	/// <summary>
	/// Tree browser for the file system of a remote agent, fetching the children of a node on
	/// demand through the server.
	/// </summary>
	public  class I3AgentBrowser : TreeScaner
	{
		bool blnRequestArrived = false;
        XmlDocument m_xmlResponse = null;
		bool m_bShowFiles = false;
		private string m_sPathDelimiter = "/";
		private string m_ServerName = "";
		private string m_i3Server = "";
		private string m_i3TomcatPort = "";
		private int m_proxyId = 0;
		private string m_i3ConnectionString = "";

		public I3AgentBrowser()
		{
			
		}

		~I3AgentBrowser()
		{
			m_xmlResponse = null;
		}

		/// <summary>
		/// Returns null when the request or the server reply fails, and an empty list when an
		/// exception is caught. Folders and drives come before files.
		/// </summary>
		protected override ArrayList getChildItemsFromNode(TreeNode node, bool bShowFiles, Filter filter)
		{


			ArrayList aryItems = new ArrayList();
			ArrayList aryFileItems = new ArrayList();
			try
			{
				//xml to be sent to app engine to get drives list
				string strRequest = "<file-list>" +
									"<file-name sorted=\"true\">%folder%</file-name>" +
									"</file-list>";
				m_xmlResponse = new XmlDocument();
				m_xmlResponse.XmlResolver = null;
				m_bShowFiles = bShowFiles;

				string type = "Folder";
				int imageIndex = 0;
				int selectedImageIndex = 0;


				FileItem fileItem = (FileItem)node.Tag;
				// The path is inserted into the XML without escaping, so characters such as < or &
				// in a path produce malformed request XML.
				strRequest = strRequest.Replace("%folder%", fileItem.Path);

				if (!sendRequest(strRequest))
				{
					return null;
				}

				clsLogger.log("RemoteAccessBrowser:getChildItemsFromNode() XML response: " + m_xmlResponse.InnerXml, clsLogger.LogLevels.Info);
				//if there is an error, the method clsMessage.ShowErrorIfRequired will show the error and return true.
				if(com.precise.shared.message.clsMessage.ShowErrorIfRequired(m_xmlResponse.InnerXml, null))
				{
					return null;
				}

				string strQuery = "";
				// In the root, every entry is kept because it holds only drives or directories.
				if (m_bShowFiles == false && fileItem.Path != "/")
				{
					//we are browsing Directories only, and we are not in the root (C:\)
					strQuery = "//file-info[is-directory = 'true']";
				}
				else
				{
					//we are browsing Files OR we are in root (C:\), where there are no files (only directories)
					strQuery = "//file-info";
				}
				XmlNodeList xmlNodes = m_xmlResponse.SelectNodes(strQuery);
				for (int i = 0; i < xmlNodes.Count; i++)
				{
					string strPath = "";
					string strFileName = xmlNodes[i].SelectSingleNode("file-name").InnerText;

					//handle full path
					if (fileItem.Path == "/")
					{
						//1st scenario: Conn string in root directory (although it might be a file)

						//if filename (=directory that we parse) ends with "\" (e.g. "EVII\"), then the fullpath should be "EVII" AND "\" should be the delimiter (and not "/")
						//(only happens in windows)
						if (strFileName.Substring(strFileName.Length - 1) == "\\")
						{
							strPath = strFileName = strFileName.Replace("\\", "");
							m_sPathDelimiter = "\\";
						}
						else //this is the normal scenario. path=filename, but starts with "/"
						{
							// With the default delimiter, root entry "usr" becomes path "/usr".
							strPath = m_sPathDelimiter + strFileName;
						}
					}
					else
					{
						//2nd scenario: filename=real filename (as opposed to path)
						strPath = fileItem.Path + m_sPathDelimiter + strFileName;
					}

					bool bIsDrive = false;
					bool bIsDirectory = false;
					if (xmlNodes[i].SelectSingleNode("is-drive")!=null)
					{
						bIsDrive = true;
						type = "Drive";
						imageIndex = (int)enumI3ImageListItems.ILI_Drive;
						selectedImageIndex = (int)enumI3ImageListItems.ILI_Drive;
					}
					// A drive entry that is also a directory ends up with the folder type and
					// icon, because this check runs after the drive check.
					if (xmlNodes[i].SelectSingleNode("is-directory").InnerText == "true")
					{
						bIsDirectory = true;
						type = "Folder";
						imageIndex = (int)enumI3ImageListItems.ILI_Folder;
						selectedImageIndex = (int)enumI3ImageListItems.ILI_Folder;
					}
					if ((bIsDrive == false) && (bIsDirectory == false))
					{



						// Plain files are kept only when files are shown and the name passes the
						// filter.
						if ((bShowFiles == false) || (filter.IsInFilter(strFileName) == false))
						{
							continue;
						}



						type = "File";
						imageIndex = (int)enumI3ImageListItems.ILI_File;
						selectedImageIndex = (int)enumI3ImageListItems.ILI_File;
					}

					FileItem tmpFileItem = new FileItem(strFileName, strPath, strFileName, type, "Root", imageIndex, selectedImageIndex);
					if (type != "File")
						aryItems.Add(tmpFileItem);
					else
						aryFileItems.Add(tmpFileItem);
				}
				if (aryFileItems.Count > 0)
					aryItems.AddRange(aryFileItems);




			}
			catch (Exception exc)
			{
				clsLogger.log("RemoteAccessBrowser:getChildItemsFromNode() failed in catch block", clsLogger.LogLevels.Severe, exc);
			}
			return aryItems;
		}

		/// <summary>
		/// Blocks the calling thread until the callback sets the flag. If the reply never arrives
		/// or fails to parse, this loop never ends.
		/// </summary>
		private bool sendRequest(string strRequest)
		{
			try
			{
				blnRequestArrived = false;

				string tmpI3ConnString = i3ConnectionString;
				if (tmpI3ConnString.Length == 0)
				{
					tmpI3ConnString = "http://" + i3Server + ":" + i3TomcatPort + "/i3/servlet/com.gardetec.gui.website.CommunicationServlet" ;
				}
				clsRequestMetaData objRequestMetaData = new clsRequestMetaData("in-file-list", "360", "", "false");
				// The request is routed through the proxy ID and the server name to the agent that
				// owns the files.
				objRequestMetaData.AddParameter("ROUTE_AS_IS", "/proxy/" + proxyId + "/server_n_code/" + m_ServerName + "/IN");
				clsRequest.clsRequest objRequest = new clsRequest.clsRequest(tmpI3ConnString, objRequestMetaData);

				objRequest.SendRequest(strRequest, true, new clsRequest.clsRequest.RequestCallback(RequestCallBack));
				Cursor.Current = clsUtils.getWaitCursor();
				while (!blnRequestArrived)
				{
					clsUtils.Sleep(4);
				}
			}
			catch (Exception exc)
			{
				clsLogger.log("I3AgentBrowser:sendRequest() failed in catch block", clsLogger.LogLevels.Severe, exc);
				return false;
			}
			return true;
		}

		private void RequestCallBack(string strResponse)
		{
			try
			{
				m_xmlResponse.LoadXml(strResponse);
				// The flag is set only after the XML loads successfully, so a reply that cannot be
				// parsed leaves sendRequest waiting.
				blnRequestArrived = true;
			}
			catch (Exception exc)
			{
				clsLogger.log("I3AgentBrowser:RequestCallBack() failed in catch block", clsLogger.LogLevels.Severe, exc);
			}
		}


		public string ServerName
		{
			get { return m_ServerName; }
			set
			{
				m_ServerName = value;
			}
		}

		/// <summary>
		/// The I3 Server that we contact. the servlet engine. hostname/ip address only
		/// </summary>
		public string i3Server
		{
			get { return m_i3Server; }
			set
			{
				m_i3Server = value;
			}
		}

		/// <summary>
		/// The I3 Server that we contact. the servlet engine. port number (of tomcat) only
		/// </summary>
		public string i3TomcatPort
		{
			get { return m_i3TomcatPort; }
			set
			{
				m_i3TomcatPort = value;
			}
		}

		public int proxyId
		{
			get { return m_proxyId; }
			set
			{
				m_proxyId = value;
			}
		}

		/// <summary>
		/// if it is already known by method caller, then this is the exact connection string to be used; the host and the port number
		/// </summary>
		public string i3ConnectionString
		{
			get { return m_i3ConnectionString; }
			set
			{
				m_i3ConnectionString = value;
			}
		}
	}
	#endregion
}
