/*
 * Adapts the install steps to a technology defined by the three strings given at construction.
 * Those strings are kept and later handed to the sdk APM_Wizard in place of the caller's args.
 */
namespace com.precise.applications.steps.technology
{
    class ApplicationInstallSdk : AbstractApplicationInstallTechnology
    {
        private string m_sdk;
        private string m_technology;
        private string m_name;

        public ApplicationInstallSdk(string sdk, string technology, string name)
        {
            m_sdk = sdk;
            m_technology = technology;
            m_name = name;
        }

        /// <summary>
        /// isCluster is ignored, so the layout is always the instance and server columns followed
        /// by the action item column.
        /// </summary>
        public override void setTableColumns(com.precise.shared.BaseControls.PreciseTable table, bool isCluster)
        {
            addInstanceAndServerColumns(table, "APPLICATIONSINSTALLCOLUMNS_10011");
            addActionItemColumn(table);
        }

        public override com.precise.shared.apptierBase.BaseAppTierWizard getWizard(com.precise.shared.progressRequest.clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit)
        {
            // args, isCluster and isAdvancedEdit are not forwarded. The wizard gets a new array in
            // the order sdk, technology, name.
            return new com.precise.apptiers.sdk.APM_Wizard(progressReq, SessionID, InstanceID, srcFilesPath, new string[]{m_sdk, m_technology, m_name});
        }
    }
}
