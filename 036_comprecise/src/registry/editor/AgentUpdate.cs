/*
 * Dialog where the user picks a node, server and product, then sends requests about that agent
 * through a progress requestor set to the "in-logger-simple" service. On load, and whenever the
 * node or server selection changes, it sends "get-agents" with all three combo values and refills
 * the combos from the XML reply. Update validates and sends "update-agent"; List Threads sends
 * "agent-threads" and shows the reply in a viewer. Every request disables the fields until its
 * callback runs, and the m_filling flag stops a refill from setting off another fetch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;

using com.precise.shared.BaseControls;
using com.precise.shared.clsRequest;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.progressRequest;

namespace com.precise.registry.editor
{
    public class AgentUpdate : PreciseBaseDialog
    {
        #region Private Members

        private PreciseLabel lblProxyAlias;
        private PreciseCombo cmbNode;
        private PreciseLabel preciseLabel1;
        private PreciseLabel preciseLabel2;
        private PreciseCombo cmbServer;
        private PreciseCombo cmbProduct;
        private PreciseButton btnUpdate;
        private PreciseButton btnThreads;

        private clsProgressRequest m_requestor;
        private PreciseValidation m_validation;

        protected override void Dispose(bool disposing) 
        {
            if (disposing && components != null) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AgentUpdate));
            this.lblProxyAlias = new PreciseLabel();
            this.cmbNode = new PreciseCombo();
            this.preciseLabel1 = new PreciseLabel();
            this.preciseLabel2 = new PreciseLabel();
            this.cmbServer = new PreciseCombo();
            this.cmbProduct = new PreciseCombo();
            this.btnUpdate = new PreciseButton();
            this.btnThreads = new PreciseButton();
            this.SuspendLayout();
            // 
            // lblProxyAlias
            // 
            this.lblProxyAlias.AutoSize = true;
            this.lblProxyAlias.DoGotFocus = false;
            this.lblProxyAlias.DrawBorder = false;
            this.lblProxyAlias.EnableChangeColor = false;
            this.lblProxyAlias.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblProxyAlias.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.lblProxyAlias.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.lblProxyAlias.Location = new System.Drawing.Point(19, 135);
            this.lblProxyAlias.Name = "lblProxyAlias";
            this.lblProxyAlias.ShowFocus = true;
            this.lblProxyAlias.Size = new System.Drawing.Size(35, 14);
            this.lblProxyAlias.TabIndex = 17;
            this.lblProxyAlias.TabStop = false;
            this.lblProxyAlias.Text = "Node";
            // 
            // cmbNode
            // 
            this.cmbNode.BackColor = System.Drawing.Color.Transparent;
            this.cmbNode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNode.DroppedDown = false;
            this.cmbNode.Location = new System.Drawing.Point(200, 135);
            this.cmbNode.Name = "cmbNode";
            this.cmbNode.SelectedIndex = 0;
            this.cmbNode.Size = new System.Drawing.Size(261, 18);
            this.cmbNode.TabIndex = 16;
            this.cmbNode.Value = "";
            // 
            // preciseLabel1
            // 
            this.preciseLabel1.AutoSize = true;
            this.preciseLabel1.DoGotFocus = false;
            this.preciseLabel1.DrawBorder = false;
            this.preciseLabel1.EnableChangeColor = false;
            this.preciseLabel1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.preciseLabel1.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.preciseLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.preciseLabel1.Location = new System.Drawing.Point(19, 160);
            this.preciseLabel1.Name = "preciseLabel1";
            this.preciseLabel1.ShowFocus = true;
            this.preciseLabel1.Size = new System.Drawing.Size(42, 14);
            this.preciseLabel1.TabIndex = 18;
            this.preciseLabel1.TabStop = false;
            this.preciseLabel1.Text = "Server";
            // 
            // preciseLabel2
            // 
            this.preciseLabel2.AutoSize = true;
            this.preciseLabel2.DoGotFocus = false;
            this.preciseLabel2.DrawBorder = false;
            this.preciseLabel2.EnableChangeColor = false;
            this.preciseLabel2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.preciseLabel2.FontType = PreciseLabel.LabelType.STANDARD_BLACK;
            this.preciseLabel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.preciseLabel2.Location = new System.Drawing.Point(19, 185);
            this.preciseLabel2.Name = "preciseLabel2";
            this.preciseLabel2.ShowFocus = true;
            this.preciseLabel2.Size = new System.Drawing.Size(48, 14);
            this.preciseLabel2.TabIndex = 19;
            this.preciseLabel2.TabStop = false;
            this.preciseLabel2.Text = "Product";
            // 
            // cmbServer
            // 
            this.cmbServer.BackColor = System.Drawing.Color.Transparent;
            this.cmbServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServer.DroppedDown = false;
            this.cmbServer.Location = new System.Drawing.Point(200, 159);
            this.cmbServer.Name = "cmbServer";
            this.cmbServer.SelectedIndex = 0;
            this.cmbServer.Size = new System.Drawing.Size(261, 18);
            this.cmbServer.TabIndex = 20;
            this.cmbServer.Value = "";
            // 
            // cmbProduct
            // 
            this.cmbProduct.BackColor = System.Drawing.Color.Transparent;
            this.cmbProduct.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProduct.DroppedDown = false;
            this.cmbProduct.Location = new System.Drawing.Point(200, 185);
            this.cmbProduct.Name = "cmbProduct";
            this.cmbProduct.SelectedIndex = 0;
            this.cmbProduct.Size = new System.Drawing.Size(261, 18);
            this.cmbProduct.TabIndex = 21;
            this.cmbProduct.Value = "";
            // 
            // btnUpdate
            // 
            this.btnUpdate.AllowResize = false;
            this.btnUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpdate.BackColor = System.Drawing.Color.Transparent;
            this.btnUpdate.BackgroundImage = (System.Drawing.Image)(resources.GetObject("btnUpdate.BackgroundImage"));
            this.btnUpdate.FlatAppearance.BorderSize = 0;
            this.btnUpdate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnUpdate.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnUpdate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnUpdate.Location = new System.Drawing.Point(380, 257);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(81, 18);
            this.btnUpdate.TabIndex = 22;
            this.btnUpdate.Text = "Update ";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // btnThreads
            // 
            this.btnThreads.AllowResize = false;
            this.btnThreads.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnThreads.BackColor = System.Drawing.Color.Transparent;
            this.btnThreads.BackgroundImage = (System.Drawing.Image)(resources.GetObject("btnThreads.BackgroundImage"));
            this.btnThreads.FlatAppearance.BorderSize = 0;
            this.btnThreads.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnThreads.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnThreads.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(99)))), ((int)(((byte)(160)))));
            this.btnThreads.Location = new System.Drawing.Point(287, 257);
            this.btnThreads.Name = "btnThreads";
            this.btnThreads.Size = new System.Drawing.Size(81, 18);
            this.btnThreads.TabIndex = 23;
            this.btnThreads.Text = "List Threads";
            this.btnThreads.UseVisualStyleBackColor = true;
            this.btnThreads.Click += new System.EventHandler(this.btnThreads_Click);
            // 
            // AgentUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(473, 588);
            this.Controls.Add(this.btnThreads);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.cmbProduct);
            this.Controls.Add(this.cmbServer);
            this.Controls.Add(this.preciseLabel2);
            this.Controls.Add(this.preciseLabel1);
            this.Controls.Add(this.lblProxyAlias);
            this.Controls.Add(this.cmbNode);
            this.Name = "AgentUpdate";
            this.Text = "AgentUpdate";
            this.Controls.SetChildIndex(this.panelContent, 0);
            this.Controls.SetChildIndex(this.cmbNode, 0);
            this.Controls.SetChildIndex(this.lblProxyAlias, 0);
            this.Controls.SetChildIndex(this.preciseLabel1, 0);
            this.Controls.SetChildIndex(this.preciseLabel2, 0);
            this.Controls.SetChildIndex(this.cmbServer, 0);
            this.Controls.SetChildIndex(this.cmbProduct, 0);
            this.Controls.SetChildIndex(this.btnUpdate, 0);
            this.Controls.SetChildIndex(this.btnThreads, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;

        #endregion

        /// <summary>
        /// True only while FillCombosCallback writes the reply into the combos; FillCombos checks
        /// it to ignore selection changes made by that refill.
        /// </summary>
        private bool m_filling = false;


        public AgentUpdate(clsProgressRequest requestor)
        {
            InitializeComponent();

            UpdateLowerSection();
            SetFixedSize();

            SetTitle("APPLICATIONS_10125");

            SetExplanation("APPLICATIONS_10126");
            SetOkText("Close");
            SetButtonCancelVisible(false);

            m_requestor = requestor;
            // This sets the service on the requestor object the caller passed in, so all three
            // request types go to the same service.
            m_requestor.setServiceId("in-logger-simple");

            // The same three combos are registered here and sent as parameters, so Update checks
            // exactly the values it sends.
            m_validation = new PreciseValidation();
            m_validation.SetControl(cmbNode);
            m_validation.SetControl(cmbProduct);
            m_validation.SetControl(cmbServer);

            cmbNode.Enabled = true;
            cmbProduct.Enabled = false;
            cmbServer.Enabled = false;

            cmbNode.UseDisplayExtention = true;
            cmbProduct.UseDisplayExtention = true;
            cmbServer.UseDisplayExtention = true;

            cmbNode.SetupName = "node";
            cmbProduct.SetupName = "product";
            cmbServer.SetupName = "server";

            // No handler is attached to cmbProduct, so a product change alone sends no new
            // "get-agents" request.
            cmbNode.SelectedIndexChanged += new EventHandler(cmbNode_SelectedIndexChanged);
            cmbServer.SelectedIndexChanged += new EventHandler(cmbServer_SelectedIndexChanged);
            this.Load += new EventHandler(AgentUpdate_Load);
        }

        private void cmbServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillCombos();
        }

        private void cmbNode_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillCombos();
        }

        private void AgentUpdate_Load(object sender, EventArgs e)
        {
            FillCombos();
        }

        private void FillCombos()
        {
            // Without this guard, each Fill in the callback could raise SelectedIndexChanged and
            // send another request, and the refills would keep repeating.
            if (m_filling)
            {
                return;
            }
        
            Request request = new Request("get-agents");
            request.AddParameter(cmbNode);
            request.AddParameter(cmbProduct);
            request.AddParameter(cmbServer);

            EnableFields(false);

            m_requestor.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(FillCombosCallback), "", this);
        }

        private void FillCombosCallback(string Response)
        {
            // Re-enabled before the response is checked, so the fields become usable again even
            // when the reply is an error.
            EnableFields(true);

            if (clsProgressRequest.CheckResponse(Response) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            // Raised just before the three Fill calls and cleared just after them, so only changes
            // made by the refill are ignored.
            m_filling = true;

            XmlDocument response = new XmlDocument();
            // The reply is parsed once, and each of the three Fill calls reads the same document.
            response.LoadXml(Response);
            clsBaseApptierWizard.Fill(response, cmbNode);
            clsBaseApptierWizard.Fill(response, cmbServer);
            clsBaseApptierWizard.Fill(response, cmbProduct);

            m_filling = false;
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            // When validation fails, nothing is sent and the fields stay enabled.
            if (!m_validation.Validate())
            {
                return;
            }

            Request request = new Request("update-agent");
            request.AddParameter(cmbNode);
            request.AddParameter(cmbProduct);
            request.AddParameter(cmbServer);

            EnableFields(false);

            m_requestor.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(UpdateCallback), "", this);
        }

        private void UpdateCallback(string Response)
        {
            EnableFields(true);

            if (clsProgressRequest.CheckResponse(Response) != clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                return;
            }

            RegistryEditorForm.ShowUpdateDone(this);
        }

        private void btnThreads_Click(object sender, EventArgs e)
        {
            // Unlike Update, this request is sent without validation, so empty or partial
            // selections are passed through as they are.
            Request request = new Request("agent-threads");
            request.AddParameter(cmbNode);
            request.AddParameter(cmbProduct);
            request.AddParameter(cmbServer);

            EnableFields(false);

            m_requestor.SendProgressRequest(request.GetData(), true, new clsRequest.RequestCallback(ThreadsCallback), "", this);
        }

        private void ThreadsCallback(string Response)
        {
            EnableFields(true);

            // The reply goes to the viewer without a CheckResponse call, so error replies are
            // shown as well.
            Viewer dlg = new Viewer(Response, Viewer.GetThreadsTitle());
            dlg.Show();
        }
    }
}
