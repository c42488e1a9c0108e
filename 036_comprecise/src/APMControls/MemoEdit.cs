/*
 * Subclasses the DevExpress memo editor in the APMControls namespace without adding any behavior.
 */
using System.Windows.Forms;

namespace APMControls  {
    public class MemoEdit : DevExpress.XtraEditors.MemoEdit {
		public MemoEdit() : base() 
		{ 
		}
    }
}
