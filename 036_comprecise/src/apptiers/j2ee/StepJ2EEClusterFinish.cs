/*
 * Final wizard step for a J2EE cluster: it keeps the base cluster-finish behaviour, sets its title
 * when built and returns a fixed help key.
 */
using System.Windows.Forms;
using com.precise.shared.apptierBase;
using com.precise.shared.i3WizardFramework;

namespace com.precise.apptiers.j2ee
{
  public class StepJ2EEClusterFinish : BaseStepClusterFinish
  {

    public StepJ2EEClusterFinish(APM_BaseWizard myWizard)
        : base(myWizard)
    {
      APM_Wizard.SetStepTitle(this, true);
    }

    public override string GetHelpIndex()
    {
      return "j2ee_cluster_finish";
    }
  }
}
