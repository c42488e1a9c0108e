/*
 * Holds one step's name, help and left-bar indexes, neighbouring step names, and cluster and
 * uninstall flags.
 */
namespace com.precise.shared.apptierBase
{
	public class StepDetails
	{
		public string StepName = null;
		public string HelpIndex = null;
		public string LeftBarIndex = null;
		public string PrevStep = null;
		public string NextStep = null;
		public bool IsCluster = false;
		public bool IsUninstall = false;
		
		public StepDetails()
		{
		}
	}
}
