/*
 * Shared app-tier wizard that marks itself as the main wizard and sets its title from a resource
 * key. On LoadSteps it adds the recommend, summary, install, action-items and finish steps. Each
 * of those steps is built from details that a derived wizard registers with updateStepDetails, or
 * from defaults when none were registered. Static helpers open the server wizard, turning assembly
 * and COM load failures into an error message, and fetch a proxy id that is then cached for the
 * process.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

using com.precise.shared.BaseControls;
using com.precise.shared.I3BaseApptierWizard;
using com.precise.shared.i3WizardFramework;
using com.precise.shared.logger;
using com.precise.shared.message;
using com.precise.shared.progressRequest;
using com.precise.shared.resource;

namespace com.precise.shared.apptierBase
{
    public class BaseAppTierWizard : clsBaseApptierWizard
    {
        /// <summary>
        /// Handed to callers through getStepReturnFromErrorOrBack, which derived classes may
        /// override.
        /// </summary>
        private string m_stepToReturnFromError;
        private string m_helpIndexPrefix;
        /// <summary>
        /// Static, so each getProxyId call replaces it for the whole process.
        /// </summary>
        private static clsProgressRequest m_progressRequestor;
        /// <summary>
        /// Keyed by step name, with one StepDetails per name; a later registration replaces an
        /// earlier one.
        /// </summary>
        private Hashtable m_stepsDetails = new Hashtable();
        /// <summary>
        /// Zero means no proxy id is known yet; every wizard in the process shares this value.
        /// </summary>
        private static int m_proxyId = 0;

        public BaseAppTierWizard(clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args, string resourceTitle, string stepToReturnFromError, string helpIndexPrefix)
            : base(progressReq, SessionID, InstanceID, srcFilesPath, args)
        {
            // As the main wizard, closing it ends the process once the pings finish.
            setIsMainWizard(true);
            this.Text = clsResource.GetTRes("~100");
            Title = clsResource.GetRes(resourceTitle);
            LoadSteps += new EventHandler(BaseAppTierWizard_LoadSteps);
            m_stepToReturnFromError = stepToReturnFromError;
            m_helpIndexPrefix = helpIndexPrefix;
        }

        private BaseAppTierWizard()
        {
        }

        public virtual string getStepReturnFromErrorOrBack()
        {
            return m_stepToReturnFromError;
        }

        public string getHelpIndexPrefix()
        {
            return m_helpIndexPrefix;
        }

        /// <summary>
        /// Must run before LoadSteps is raised, since the tail steps read these details only while
        /// they are being built.
        /// </summary>
        protected void updateStepDetails(string stepName, string helpIndex, string leftBarIndex, string prevStep, string nextStep, bool isCluster, bool isUninstall)
        {
            StepDetails details = new StepDetails();
            details.StepName = stepName;
            details.HelpIndex = helpIndex;
            details.LeftBarIndex = leftBarIndex;
            details.PrevStep = prevStep;
            details.NextStep = nextStep;
            details.IsCluster = isCluster;
            details.IsUninstall = isUninstall;
            m_stepsDetails[stepName] = details;
        }

        private void BaseAppTierWizard_LoadSteps(object sender, EventArgs e)
        {
            AddStepByDetails("StepRecommend");
            AddStepByDetails("StepSummary");
            AddStepByDetails("StepInstall");
            AddStepByDetails("StepActionItems");
            AddStepByDetails("StepFinish");
        }

        /// <summary>
        /// With no registered details, a fresh StepDetails supplies default values; any name
        /// outside the five tail steps throws.
        /// </summary>
        private void AddStepByDetails(string stepName)
        {
            StepDetails details = (StepDetails)m_stepsDetails[stepName];
            if (details == null)
            {
                details = new StepDetails();
            }

            APM_BaseStep step;
            if (stepName == "StepInstall")
            {
                step = new BaseStepInstall(this, details.HelpIndex, details.LeftBarIndex, details.NextStep, details.IsCluster, details.IsUninstall);
            }
            else if (stepName == "StepActionItems")
            {
                step = new BaseStepActionItem(this, details.HelpIndex, details.LeftBarIndex, details.PrevStep, details.NextStep, details.IsCluster, details.IsUninstall);
            }
            else if (stepName == "StepSummary")
            {
                step = new BaseStepSummary(this, details.HelpIndex, details.LeftBarIndex, details.PrevStep, details.IsCluster, details.IsUninstall);
            }
            else if (stepName == "StepFinish")
            {
                step = new BaseStepFinish(this, details.IsCluster, details.IsUninstall);
            }
            else if (stepName == "StepRecommend")
            {
                // The recommend step takes over as the first step and is given the former first
                // step to lead into, so derived wizards must set FirstStepName before the steps
                // load.
                string firstStep = FirstStepName;
                FirstStepName = "StepRecommend";
                step = new BaseStepRecommend(this, firstStep, details.IsCluster, details.IsUninstall, isEdit());
            }
            else
            {
                throw new Exception("invalid step name " + stepName);
            }
            AddStep(stepName, step);
        }

        public static DialogResult addServerWizardWrapper(clsBaseApptierWizard baseApptierWizardParam, string clusterId, PreciseCombo serverCombo)
        {
            try
            {
                return addServerWizardWorker(baseApptierWizardParam, clusterId, serverCombo);
            }
            catch (Exception ex)
            {
                // Only messages about COM class factories or assembly loading are handled; any
                // other exception is rethrown with its stack unchanged.
                if (!ex.Message.Contains("COM class factory") && !ex.Message.Contains("Could not load file or assembly"))
                {
                    throw;
                }
                // The message names the startup path; it is logged as severe with the exception
                // and shown over the calling wizard, and Abort is returned.
                string startupPath = Application.StartupPath;
                string message = clsResource.GetText(new string[] { "FWmessageLoadAssemblyFailed", startupPath });
                clsLogger.log(message, clsLogger.LogLevels.Severe, ex);
                ShowErrorMsg(message, baseApptierWizardParam);
                return DialogResult.Abort;
            }
        }

        /// <summary>
        /// The server wizard call sits in its own method, so a failure to load that assembly,
        /// raised when this method is compiled, is thrown inside the wrapper's try.
        /// </summary>
        private static DialogResult addServerWizardWorker(clsBaseApptierWizard baseApptierWizardParam, string clusterId, PreciseCombo serverCombo)
        {
            return com.precise.server.APM_Wizard.OpenAddServerWizard(baseApptierWizardParam, clusterId, serverCombo);
        }

        /// <summary>
        /// Shows strMessage as an error with a single OK button, owned by the given form, with its
        /// caption from resource AS59.
        /// </summary>
        public static void ShowErrorMsg(string strMessage, Form form)
        {
            clsMessage messageBox = new clsMessage();
            string okText = clsResource.GetRes("OK");
            ListView buttons = new ListView();
            buttons.Items.Add(okText, "Ok");
            string caption = clsResource.GetText(new string[] { "AS59" });
            messageBox.Show(strMessage, caption, buttons, MessageBoxExIcon.Error, form);
        }

        public static int getProxyId(clsProgressRequest progressRequestor, string sessionId, Form owner)
        {
            m_progressRequestor = progressRequestor;
            // Each call made while the id is still zero sends a new request tagged with a random
            // number; once an id is stored, it is returned without a request.
            if (m_proxyId == 0)
            {
                int requestNumber = new Random().Next();
                string request = "<requests><request id='get-proxy-" + requestNumber
                    + "' type='gui-setup-handler'><required-response-elements><detected-proxy-id/></required-response-elements><session-id>"
                    + sessionId
                    + "</session-id></request></requests>";
                progressRequestor.SendProgressRequest(request, false, new com.precise.shared.clsRequest.clsRequest.RequestCallback(GetProxyCallback), sessionId, "", owner);
            }
            // Returns the cached value as it stands now, which is still zero unless the callback
            // has already stored an id.
            return m_proxyId;
        }

        private static void GetProxyCallback(string Response)
        {
            // Non-OK responses and responses without the node leave the id at zero, so the next
            // getProxyId call asks again; non-numeric text makes Convert.ToInt32 throw.
            clsProgressRequest.ResponseState state = clsProgressRequest.CheckResponse(Response);
            if (state == clsProgressRequest.ResponseState.RESPONSE_OK)
            {
                XmlDocument responseDoc = new XmlDocument();
                responseDoc.LoadXml(Response);
                XmlNode proxyNode = responseDoc.SelectSingleNode("//detected-proxy-id/selected/rowset/row/detected-proxy-id");
                if (proxyNode == null)
                {
                    return;
                }
                m_proxyId = Convert.ToInt32(proxyNode.InnerText);
            }
        }

        /// <summary>
        /// True only for a non-null, non-empty EntityId; the recommend step receives this result.
        /// </summary>
        public bool isEdit()
        {
            if (EntityId == null)
            {
                return false;
            }
            if (EntityId.Length == 0)
            {
                return false;
            }
            return true;
        }
    }
}
