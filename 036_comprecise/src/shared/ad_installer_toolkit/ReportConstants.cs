namespace com.precise.shared.ad_installer_toolkit
{
    /// <summary>
    /// Error codes that the detector commands put in their responses.
    /// </summary>
    static class ReportConstants
    {
        public enum ERROR_CODES
        {
            /// <summary>The detector ran but its output could not be understood.</summary>
            GENERAL_EXCEPTION = 2
        }
    }
}
