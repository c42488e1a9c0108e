/*
 * A base wizard step for app-tier wizards that exposes the wizard as a BaseAppTierWizard and shows
 * a detecting splash driven by progress XML. DetectingInProgress reads the current and out-of step
 * counts from a response. On first use it creates the splash, centered on the wizard. It closes
 * the splash once the current step reaches the last one.
 */
using com.precise.shared.clsRequest;
using com.precise.shared.progressRequest;
using com.precise.shared.clsSplashScreen;
using com.precise.shared.BaseControls;
using System.Windows.Forms;
using System.Xml;

namespace com.precise.shared.apptierBase
{
    public class BaseApptierStep : i3WizardFramework.APM_BaseInteriorStep
    {
        private Splash m_splash;

        protected BaseApptierStep() { }
        public BaseApptierStep(i3WizardFramework.APM_BaseWizard myWizard) : base(myWizard) { }

        /// <summary>
        /// Returns the associated BaseApptierWizard Object.
        /// </summary>
        /// Wizard to access all apppTier stds.
        public new BaseAppTierWizard Wizard
        {
            // The cast throws if the step belongs to a wizard that is not a BaseAppTierWizard;
            // OriginalWizard returns the object without the cast.
            get { return (BaseAppTierWizard)base.Wizard; }
            set { base.Wizard = value; }
        }

        /// <summary>
        /// To get the actual wizards object use OriginalWizard.
        /// </summary>
        /// Actual wizard.
        public i3WizardFramework.APM_BaseWizard OriginalWizard
        {
            get { return base.Wizard; }
        }

        /// <summary>
        /// Shows the detecting splash while progress is below its last step.
        /// </summary>
        protected void DetectingInProgress(string response)
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps LoadXml from fetching external entities or DTDs named in the
            // response.
            doc.XmlResolver = null;
            doc.LoadXml(response);
            // SelectSingleNode returns null when a path is absent, and int.Parse throws on text
            // that is not a number.
            int current = int.Parse(doc.SelectSingleNode("//progress/step/current").InnerText);
            int outOf = int.Parse(doc.SelectSingleNode("//progress/step/out-of").InnerText);
            initSplash();
            m_splash.ShowSplash();
            // For example, current 3 of 3 closes the splash and drops it, so the next call builds
            // a new one; 2 of 3 leaves it showing.
            if (current >= outOf)
            {
                m_splash.CloseSplash();
                m_splash = null;
            }
        }

        private void initSplash()
        {
            // Keeps one splash across successive progress updates.
            if (m_splash != null)
            {
                return;
            }

            m_splash = new Splash(AppTierMainResource.detecting);
            m_splash.StartPosition = FormStartPosition.Manual;
            m_splash.Location = Locator.Center(Wizard, m_splash);
        }
    }
}
