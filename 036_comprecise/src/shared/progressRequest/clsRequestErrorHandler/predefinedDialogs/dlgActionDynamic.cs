#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using System.Xml;
using com.precise.shared.encryption;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.resource;
using com.precise.shared.BaseControls;
using com.precise.shared.i3exception;
#endregion
namespace com.precise.shared.progressRequest.clsRequestErrorHandler.predefinedDialogs
{
    /// <summary>
    /// this dialog allows the user to manualy perform an action
    /// on the path and display the status
    /// </summary>
    public class dlgActionDynamic : APM_BaseDialog
    {
		private System.Windows.Forms.TableLayoutPanel tblPanal; //dynamic panel 

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

 		private void InitializeComponent()
		{
		    this.tblPanal = new System.Windows.Forms.TableLayoutPanel();
		    panelContainer.SuspendLayout();
		    ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).BeginInit();
		    ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
		    panel1.SuspendLayout();
		    this.SuspendLayout();
		    // 
		    // btnCancel
		    // 
		    this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
		    // 
		    // btnOk
		    // 
		    this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
		    // 
		    // panelContainer
		    // 
		    this.panelContainer.Controls.Add(this.tblPanal);
		    this.panelContainer.Location = new System.Drawing.Point(0, 37);
		    // 
		    // lblTitle
		    // 
		    this.lblTitle.Size = new System.Drawing.Size(83, 14);
		    this.lblTitle.Text = "~AIDynamicTitle";
		    // 
		    // tblPanal
		    // 
		    this.tblPanal.AutoScroll = true;
		    this.tblPanal.ColumnCount = 2;
		    this.tblPanal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
		    this.tblPanal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
		    this.tblPanal.Location = new System.Drawing.Point(12, 58);
		    this.tblPanal.Name = "tblPanal";
		    this.tblPanal.RowCount = 2;
		    this.tblPanal.RowStyles.Add(new System.Windows.Forms.RowStyle());
		    this.tblPanal.RowStyles.Add(new System.Windows.Forms.RowStyle());
		    this.tblPanal.Size = new System.Drawing.Size(456, 318);
		    this.tblPanal.TabIndex = 0;
		    // 
		    // dlgActionDynamic
		    // 
		    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
		    this.ClientSize = new System.Drawing.Size(480, 517);
		    this.DialogDescription = "~AIDynamicTitle";
		    this.Name = "dlgActionDynamic";
		    this.Text = "dlgActionDynamic";
		    this.Load += new System.EventHandler(this.dlgActionDynamic_Load);
		    panelContainer.ResumeLayout(false);
		    ((System.ComponentModel.ISupportInitialize)(this.pbxGrayLine)).EndInit();
		    ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
		    panel1.ResumeLayout(false);
		    panel1.PerformLayout();
		    this.ResumeLayout(false);
		
		}
        #region Members
        // -----------------------------------------------------------------------
        // --- Members ---
        // -----------------------------------------------------------------------
        private EncryptionMethodI3Internal i3Encryption;//holds i3 encryption object 
        /// <summary>
        /// Stored here, but not used by the code shown in this class.
        /// </summary>
        private string strSessionID; //holds the seasion id value for i3 encryption
        private System.Xml.XmlDocument xmlDoc; //holds panel elements 
        private System.ComponentModel.IContainer components = null;
        #endregion
        //Constructor
        public dlgActionDynamic(string _SessionID, XmlDocument _xmlDoc)
        {
            InitializeComponent();
            strSessionID = _SessionID;
            xmlDoc = _xmlDoc;
            i3Encryption = new EncryptionMethodI3Internal();
            // Translates the designer's "~"-prefixed text placeholders into resource strings, then
            // the caption is set from a resource.
            clsResource.TranslateControls(this.Controls);   
            this.Text = clsResource.GetRes("AIDynamic"); 
            hideHelp();

        } //end constructor

        /*
         * This holds the pressed button and 
         * all other dynamic parameters subjected to the elements you created
         * */
        public string ReturnedData
        {
            // This is only complete after OK or Cancel has been clicked. Before that it still
            // holds the "%parameters%" placeholder.
            get
            {
                return strReturnParameters;
            }
        }

        /// <summary>
        /// Fields are built on Load rather than in the constructor, so tblPanal already has its
        /// designer size when widths are worked out.
        /// </summary>
        private void dlgActionDynamic_Load(object sender, EventArgs e)
        {
            buildElementsDisplay();
        }

        /// <summary>
        /// Adds one row per required-field node: its description in column 0 and a text box in
        /// column 1. With no nodes the panel is left empty.
        /// </summary>
        private void buildElementsDisplay()
        {
            string strElementPath = "//responses/response/user-action/dialog-data/required-field";
            XmlNodeList elementsNodeList = xmlDoc.SelectNodes(strElementPath);

            tblPanal.ColumnCount = 2;
            tblPanal.RowCount = elementsNodeList.Count;
            for (int i = 0; i < elementsNodeList.Count; i++)
            {

                XmlNode xNode = elementsNodeList[i];
                string strDefault = "";

                //get the current attribute values
                //default value is not a must there is a check if attribute is present
                string elementName = xNode.SelectSingleNode("name").InnerText;
                string elementDescription = xNode.SelectSingleNode("description").InnerText;
                string elementType = xNode.SelectSingleNode("type").InnerText;

                //if default value is not present the is set to ""
                if (xNode.SelectSingleNode("default-value") != null)
                {
                    strDefault = xNode.SelectSingleNode("default-value").InnerText;
                }

                //build objects
                PreciseTextBox controlTxtBox = new PreciseTextBox();
                controlTxtBox.Name = elementName;
                // Half the panel minus 10. With the designer width of 456 this is 218.
                controlTxtBox.Width = tblPanal.Width / 2 - 10;
                controlTxtBox.Text = strDefault;

                /*
                 * here I check my type
                 * */
                if (elementType.Equals("TEXT"))
                {
                }
                else if (elementType.Equals("PASSWORD"))
                {
                    controlTxtBox.PasswordChar = '*';
                }
                else
                {
                    // Only TEXT and PASSWORD are accepted, and an unknown type makes the whole
                    // dialog fail to load.
                    throw new Exception("invalid type " + elementType);
                }  //end type check    



                /*
                 * this store my dynamic objects
                 * for later usage in button OK
                 * */
                arrDynamicObj.Add(controlTxtBox);
                // The two lists are filled in step, so the same index pairs a control with its
                // type in btnOk_Click.
                arrDynamicObjType.Add(elementType);



                Label lbl = new Label();
                lbl.AutoSize = true;
                lbl.Name = "lbl" + elementName;
                lbl.Text = elementDescription;
                tblPanal.Controls.Add(lbl, COLUMN_DESC, i);

                tblPanal.Controls.Add(controlTxtBox, COLUMN_ELEMENT, i);
            }
        } //end build Element Display


        /// <summary>
        /// this catches the OK press button event
        /// </summary>
        void btnOk_Click(object sender, EventArgs e)
        {
            // Both the button template and the result template lose their placeholders after the
            // first replace, so only the first click of OK or Cancel is recorded in the result.
            strPRESS_BUTTON = strPRESS_BUTTON.Replace("%btnValue%", "Ok");
            string strElements = "";

            /*
             * this loop takes wether the object i created a text field or password field and returns
             * appropriate encode value for send
             * */
            for (int i = 0; i < arrDynamicObj.Count; i++)
            {
                // The values are joined in the same order as the nodes in the server response.
                strElements += getDynamicFieldValue(arrDynamicObj[i], (string)(arrDynamicObjType[i]));
            }

            strReturnParameters = strReturnParameters.Replace("%parameters%", strElements) + strPRESS_BUTTON;
        } //end on click


        /// <summary>
        /// This method checkes the type if the object we send it to
        /// and returns an empty string for an unknown type
        /// </summary>
        /// <param name="obj">Holds the dynamic automated control</param>
        /// <param name="type">Hold the type of object it is</param>
        string getDynamicFieldValue(object obj, string type)
        {
            /*
             * return parameter for my string
             * */
            string strElementResult = "";
            string result;
            switch (type)
            {
                case "TEXT":
                    strElementResult = strPARAMETER.Replace("%nameValue%", SecurityElement.Escape(((PreciseTextBox)obj).Name)).Replace("%value%", SecurityElement.Escape(((PreciseTextBox)obj).Text));
                    break;
                case "PASSWORD":
                    // Password values are encrypted before escaping, so the plain text never goes
                    // into the XML.
                    result = i3Encryption.encrypt(((PreciseTextBox)obj).Text);
                    strElementResult = strPARAMETER.Replace("%nameValue%", SecurityElement.Escape(((PreciseTextBox)obj).Name)).Replace("%value%", SecurityElement.Escape(result));
                    break;
            }
            return strElementResult;
        }  //end check type and return 


        void btnCancel_Click(object sender, EventArgs e)
        {
            strPRESS_BUTTON = strPRESS_BUTTON.Replace("%btnValue%", "Cancel");
            strReturnParameters = strReturnParameters.Replace("%parameters%", "") + strPRESS_BUTTON;
        }


        /*
         * Const values for creating elements in panel
         * */
        int COLUMN_DESC = 0;
        int COLUMN_ELEMENT = 1;
        private string strPRESS_BUTTON = "<button>%btnValue%</button>";
        private string strPARAMETER = "<parameter name='%nameValue%' value='%value%'></parameter>";
        private string strReturnParameters = "<parameters>%parameters%</parameters>";
        private System.Collections.ArrayList arrDynamicObj = new System.Collections.ArrayList();
        private System.Collections.ArrayList arrDynamicObjType = new System.Collections.ArrayList();


    }
}
