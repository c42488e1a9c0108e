/*
 * String constants shared by other code: two names for row-set data, seven resource keys named
 * after standard dialog buttons, and the key for a language code.
 */
using System.Windows.Forms;
using com.precise.shared.resource;

namespace com.precise.shared.BaseControls
{
    public class PreciseConsts
    {
        /// <summary>
        /// Nothing in this class reads these values; it only holds them.
        /// </summary>
        public const string ROWSET                          = "rowset";
        public const string ROW                             = "row";

        public const string RESOURCE_OK                     = "UPDATE_10016";
        public const string RESOURCE_HELP                   = "UPDATE_10087";
        public const string RESOURCE_CANCEL                 = "UPDATE_10017";
        public const string RESOURCE_BACK                   = "UPDATE_10018";
        public const string RESOURCE_NEXT                   = "UPDATE_10019";
        public const string RESOURCE_FINISH                 = "UPDATE_10042";
        public const string RESOURCE_CLOSE                  = "UPDATE_10089";


        public const string LANGUAGE_CODE                   = "language-code";
    }

}
