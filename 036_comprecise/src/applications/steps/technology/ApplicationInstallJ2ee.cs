/*
 * Describes the JE technology to the application install steps. It lays out the install table,
 * using a cluster layout when isCluster is set, and builds the j2ee APM_Wizard for an instance.
 * Cluster mode is both supported and on by default here.
 */
namespace com.precise.applications.steps.technology
{
    public class ApplicationInstallJ2ee : AbstractApplicationInstallTechnology
    {
        public const string TECHNOLOGY_CODE = "JE";
        public override void setTableColumns(com.precise.shared.BaseControls.PreciseTable table, bool isCluster)
        {
            // The two layouts differ only in their leading columns. The vendor column and the
            // action item column are added in both cases.
            if (isCluster)
            {
                addClusterColums(table, 30, 30);
            }
            else {
                addInstanceAndServerColumns(table, "APPLICATIONSINSTALLCOLUMNS_10007", 30, 30);
            }
            table.SetColumnText("APPLICATIONSINSTALLCOLUMNS_10009", "INSTANCE_VENDOR", null, 20, null, true, false, false);
            addActionItemColumn(table);
        }
        public override com.precise.shared.apptierBase.BaseAppTierWizard getWizard(com.precise.shared.progressRequest.clsProgressRequest progressReq, string SessionID, string InstanceID, string srcFilesPath, string[] args, bool isCluster, bool isAdvancedEdit)
        {
            // Unlike the Sdk and Siebel variants, isCluster is passed on to the wizard.
            // isAdvancedEdit is not used.
            return (com.precise.shared.apptierBase.BaseAppTierWizard)new com.precise.apptiers.j2ee.APM_Wizard(progressReq, SessionID, InstanceID, srcFilesPath, args, isCluster);
        }
        protected override bool isClusterSupportedPerTechnology()
        {
            return true;
        }
        public override string GetClusterDescription()
        {
            return com.precise.shared.resource.clsResource.GetRes("APPLICATIONS_10024_JE");
        }
        public override bool isClusterDefault()
        {
            return true;
        }
    }
}
