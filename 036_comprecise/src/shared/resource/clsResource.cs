/*
 * Loads localized text resources from the server into one static XML document and turns resource
 * keys into display strings. InitializeAndLoadProjectResource must run before any lookup:
 * Initialize collects the per-language server-error files into a shared node, then the project
 * resource file replaces ddResource and that node is appended under its root. GetText and its
 * wrappers select elements named "t" plus the key, fill "$" parameters, expand "#key#" references
 * and turn "~" into line breaks. Server error nodes go through GetPercentResFromNode, which also
 * fills "%name%" placeholders from the error's parameters.
 */
using System;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using com.precise.shared.i3exception;
using com.precise.shared.logger;
using com.precise.shared.message;
using com.precise.shared.utils;
using System.Xml.XPath;


namespace com.precise.shared.resource
{
    public static class clsResource
    {
        /// <summary>
        /// Marks embedded references: TranslateString replaces "#key#" in a text with that key's
        /// resource text.
        /// </summary>
        const string DELIMITER = "#";
        /// <summary>
        /// Set by Initialize to the given URL plus "/i3/"; every resource path is appended to it.
        /// </summary>
        static string strSourceLocation;
        #region Member Variables
        /// <summary>
        /// Make available to all classes where clsResource is used, so that the GetRes function is not needed each time
        /// </summary>
        /// 
        private static XmlDocument ddResource;

        /// <summary>
        /// Owns xnSharedResouce, so that node has to be imported (ImportNode) before it can be
        /// appended to another document.
        /// </summary>
        private static XmlDocument ddSharedResource;
        private static XmlNode xnSharedResouce;
        /// <summary>
        /// Selects the language folder in every resource path; Initialize and the Language setter
        /// replace it.
        /// </summary>
        private static string LANG_NAME = "en";
        #endregion

        #region init functions
        /// <summary>
        /// loads the resource (based on rs file and Language of Server's machine)
        /// </summary>
        private static void Initialize(string strUrl, string strLanguage)
        {
            try
            {
                clsLogger.log("Start clsResource Initialize from URL: " + strUrl, clsLogger.LogLevels.Fine);

                LANG_NAME = strLanguage;

                strSourceLocation = strUrl + "/i3/";


                ddResource = new XmlDocument();
                // A bare root, so the shared node can be appended at the end;
                // InitializeAndLoadProjectResource then replaces this document.
                ddResource.LoadXml("<root/>");

                //load shared resource
                XmlDocument _rtDoc = new XmlDocument();

                ddSharedResource = new XmlDocument();
                ddSharedResource.LoadXml("<root><global/></root>");
                // The clone has no parent, so the error files can be collected under it before it
                // is copied into ddResource.
                xnSharedResouce = ddSharedResource.SelectSingleNode("//global").CloneNode(true);

                /** load server erros resource */
                string strServerErrResource = "Shared/resource/" + LANG_NAME + "/server/ServerError_";

                // The IN file is loaded outside the per-file try, so if it fails Initialize
                // throws. _rtDoc is reused for every file; the deep ImportNode copies each root
                // before the next load replaces it.
                LoadXMLFromURL(strSourceLocation + strServerErrResource + "IN.xml", _rtDoc);
                xnSharedResouce.AppendChild(xnSharedResouce.OwnerDocument.ImportNode(_rtDoc.DocumentElement, true));

                // Each code names one more ServerError_ file; a file that fails to load is
                // skipped.
                string[] gm = { "AD", "AI", "DN", "FS", "IS", "JE", "OR", "PU", "PW", "SP", "SQ", "ST", "SY", "TC", "UI", "VC", "WW", "UD" };

                foreach (string s in gm)
                {
                    String strUrlMsg = strSourceLocation + strServerErrResource + s + ".xml";
                    try
                    {
                        LoadXMLFromURL(strUrlMsg, _rtDoc);

                        xnSharedResouce.AppendChild(xnSharedResouce.OwnerDocument.ImportNode(_rtDoc.DocumentElement, true));
                     
                    }
                    catch (Exception ex)
                    {
                        // The failure is logged only for locations starting with "http"; others
                        // fail silently.
                        if(strUrlMsg.StartsWith("http"))
                            clsLogger.log("can not load resource:" + strUrlMsg, clsLogger.LogLevels.Config, ex);

                    }
                   
                }

                ddResource.SelectSingleNode("//root").AppendChild(ddResource.ImportNode(xnSharedResouce, true));


                clsLogger.log("End clsResource Initialize", clsLogger.LogLevels.Fine);
            }
            catch (Exception ex)
            {
                // Wraps any failure and keeps the original exception as the inner one.
                throw new clsI3Exception("Exception at clsResource, Initialize function. " + ex.Message, ex);
            }
        }

        private static void LoadXMLFromURL(String url, XmlDocument doc)
        {
            clsUtils.LoadXmlFromUrl(url, doc);
        }


        /// <summary>
        /// loads the resource (based on rs file and Language of Server's machine)
        /// </summary>
        public static void InitializeAndLoadProjectResource(string strUrl, string strLanguage, string strProjectResource)
        {
            try
            {
                // A failure here or below reaches the catch, which shows a message and ends the
                // process with exit code 1, so callers never get an exception.
                Initialize(strUrl, strLanguage);

                clsLogger.log("Start clsResource LoadProjectResource ProjectResource: " + strProjectResource, clsLogger.LogLevels.Fine);
                ddResource = new XmlDocument();
                // The project file needs an element named root, as the append below requires;
                // without it the append throws and the catch ends the process.
                LoadXMLFromURL(strSourceLocation + strProjectResource + "/language/" + LANG_NAME + "/resServer_IN.xml", ddResource);

                // Replacing ddResource dropped the shared node appended in Initialize, so it is
                // appended again after the project texts.
                ddResource.SelectSingleNode("//root").AppendChild(ddResource.ImportNode(xnSharedResouce, true));

                clsLogger.log("End clsResource LoadProjectResource", clsLogger.LogLevels.Fine);
            }
            catch (Exception er)
            {
                clsLogger.log(er.Message, clsLogger.LogLevels.Severe, er);
                clsMessage m = new clsMessage();
                ListView btnList = new ListView();
                btnList.Items.Add("OK", "btnOK");
                string messageDescription = "Cannot initialize communication with the server\n\n" + er.Message + "\n\nMake sure the server is up and that Precise GUI process is running.";
                if (clsUtils.lower(strUrl).Contains("https"))
                    messageDescription += "\nMake sure the SSL certificate is trusted and verified. In case using self signed key, install the certificate on this client machine.";

                m.Show(messageDescription, "Installer", btnList, MessageBoxExIcon.Error, null);
                Environment.Exit(1);
            }

        }



        #endregion

        #region .NET Resources stuff
        /// <summary>
        /// Each "~" becomes a line break, while the escape "\~" stays a literal "~". Example:
        /// "a~b\~c" splits into "a~b" and "c", the first becomes "a", CRLF, "b", and joining gives
        /// "a", CRLF, "b~c".
        /// </summary>
        public static string BreakLines ( string strText )

        {

            string strReturn = strText;

            string strOriginal = strReturn;

            // Replace break lines

            string[] arrText = strOriginal.Split ( new string[] {"\\~"},StringSplitOptions.None );

            for ( int cnt = 0 ; cnt < arrText.Length ; cnt ++ )

            {

                arrText[cnt] = arrText[cnt].Replace ( "~", "\r\n" );

            }

            strReturn = String.Join ( "~", arrText );

            return strReturn;

        }
		public static string GetRes(string strResource)
		{
            string strReturn;
            strReturn = GetText(new string[] { strResource });
            return strReturn;
		}

		public static string GetText(params string[] arrParam)
		{
            return GetText(arrParam, false);
		}
        /// <summary>
        /// A missing key gives "RNF(key)". With getLastResource the last match in document order
        /// wins, so for a key present both in the project file and in the appended server errors,
        /// the server error text is used.
        /// </summary>
        public static string GetText(string[] arrParam, bool getLastResource)
		{
			string strReturn = "";

			string strResource = arrParam[0];
			if(!ResExists(strResource))
				strReturn = "RNF("+strResource+")";
			else
			{
                if (getLastResource)
                {
                    XmlNodeList res = ddResource.SelectNodes("//t" + strResource);
                    strReturn = res[res.Count - 1].InnerText;
                }
                else
                {
                    strReturn = ddResource.SelectSingleNode("//t" + strResource).InnerText;
                }
				//Load values, overriding the resources with the % charechter
				strReturn = strReturn.Replace("%temp%",clsLogger.GetLogFileName());                

				// Extra items fill the "$" marks in order. Example: "Copy $ to $" with {key, "a",
				// "b"} splits into "Copy ", " to ", "" and gives "Copy a to b"; "$" marks beyond
				// the parameters become empty and surplus parameters are ignored.
				if (arrParam.Length > 1)
				{
					string[] strOriginal = strReturn.Split(new Char[] {'$'});
					System.Text.StringBuilder sbValues = new System.Text.StringBuilder();
					for(int i=0;i<strOriginal.Length;i++)
					{
						sbValues.Append(strOriginal[i]);
						if(i+1 < arrParam.Length)
							sbValues.Append(arrParam[i+1]);
					}
					strReturn = sbValues.ToString();
				}
				// Expands "#key#" references; GetRes calls back into GetText, so referenced texts
				// are themselves expanded.
				strReturn = TranslateString(strReturn);
			}

            return BreakLines(strReturn);
		}

        public static string GetTRes(string strResource)
        {
            // Only a string that starts with "~" and has no space is a key: "~AImsg1" looks up
            // "AImsg1", anything else is returned as it is.
            if (strResource.IndexOf("~") == 0 && strResource.IndexOf(" ") == -1)
            {
                return GetText(new string[] { strResource.Substring(1) });
            }
            else
                return strResource;
        }

        public static bool ResExists(string strRes)
		{
			bool blnRetVal = false;
            try
            {
                // Before initialization every key is missing, so GetText returns "RNF(key)".
                if (ddResource == null) return false;

                // A key that does not form a valid XPath expression throws, and the catches below
                // leave the result false.
                blnRetVal = !(ddResource.SelectSingleNode("//t" + strRes) == null);
            }
            catch (XmlException xe)
            {
                string s = xe.Message;
            }
            catch (System.Xml.XPath.XPathException xpe)
            {
                string s = xpe.Message;
            }

			return blnRetVal;
		}

		public static string TranslateString(string strText)
		{
			int offset=0,resFirstSharp=0,resSecondSharp=0;
			string strRet = strText;
			string strResource;
			string resourceText;

			// Example: "see #AS59# now" finds "#" at 4 and 9 and key "AS59"; if it exists every
			// "#AS59#" is replaced and the scan repeats from the same offset.
			while((resFirstSharp=strRet.IndexOf(DELIMITER,offset))!=-1)
			{
				resSecondSharp = strRet.IndexOf(DELIMITER,resFirstSharp+1);
				if(resSecondSharp==-1)
				{
					break;
				}
				strResource = strRet.Substring(resFirstSharp+1,resSecondSharp-(resFirstSharp+1));
				// For an unknown key the scan moves to the second "#", which may then open the
				// next pair; an unpaired "#" ends the loop.
				if(!ResExists(strResource))
					offset = resSecondSharp;
				else
				{
					resourceText = GetRes(strResource);
					strRet = strRet.Replace(DELIMITER+strResource+DELIMITER,resourceText);
				}
			}
			return strRet;
		}

        public static void TranslateControls(Control.ControlCollection col2Translate)
        {
            string text = "";
                for (int i = 0; i < col2Translate.Count; i++)
                {
                    Control ctrl = col2Translate[i];
                    text = ctrl.Text;
                    // Uses the same "~" and no-space rule as GetTRes, then recurses so nested
                    // controls are translated too.
                    if (text.IndexOf("~") == 0 && text.IndexOf(" ")==-1)
                    {
                        ctrl.Text = clsResource.GetText(new String[] { text.Substring(1) });
                    }
                    // if the control has its own children
                    if (ctrl.Controls.Count > 0)
                    {
                        TranslateControls(ctrl.Controls);
                    }
                }
        }
        #endregion .NET Erros


        #region Server errors

        public static string GetPercentRes(XmlNode xnGServerErr)
        {
            return GetPercentRes(xnGServerErr, false);
        }
        public static string GetPercentRes(XmlNode xnGServerErr, bool blnUseServerDecription )
        {
            // "//error" searches the whole owner document of the given node, not only its subtree.
            string strReturn = GetPercentResFromNode(xnGServerErr.SelectSingleNode("//error"), blnUseServerDecription);
            return strReturn;
        }

        public static string GetPercentResFromNode(XmlNode xnMessage)
        {
            return GetPercentResFromNode(xnMessage, false);
        }

        public static string GetPercentResFromNode(XmlNode xnMessage, bool blnUseServerDecription)
        {
            string strDescription = "";
            if (xnMessage.SelectSingleNode("description") != null)
                strDescription = xnMessage.SelectSingleNode("description").InnerText;

            //Get messageID from Error
            string strErrorCode = xnMessage.SelectSingleNode("code").InnerText;

            //look for it in the resource file

            if ((ResExists(strErrorCode) && !blnUseServerDecription) || strDescription == "")
            {
                strDescription = GetText(new string[] { strErrorCode }, true);
            }
            XmlNodeList xnList = xnMessage.SelectNodes("parameters/parameter");
            for (int iCnt = 0; iCnt < xnList.Count; iCnt++)
            {
                //Check If this parameter is in the message
                string strParamName = xnList[iCnt].Attributes.GetNamedItem("name").InnerText;
                string strParamRplcX = xnList[iCnt].Attributes.GetNamedItem("value").InnerText;
                strDescription = strDescription.Replace("%" + strParamName + "%", strParamRplcX);
            }

            return BreakLines(TranslateString(strDescription));
        }

        /// <summary>
        /// Setting this changes only the paths of later loads, not the texts already loaded.
        /// </summary>
        public static string Language 
        { 
            get 
                { 
                    return LANG_NAME; 
                } 
            set 
                { 
                    LANG_NAME = value; 
                } 
        }

        #endregion Server errors

        public static void AddNode(XmlNode xnode)
        {
            // Appends a copy under root; lookups take the first match, so a key already present is
            // still read from its earlier node unless the last match is requested.
            ddResource.SelectSingleNode("//root").AppendChild(ddResource.ImportNode(xnode, true));
        }

        public static void UpdateNode(string strRes, string strText)
        {
            // Only the first match changes; an unknown key is ignored.
            XmlNode xnode = ddResource.SelectSingleNode("//t" + strRes);

            if (xnode != null)
            {
                xnode.InnerText = strText;
            }
        }
       
    }
}
