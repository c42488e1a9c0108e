/*
 * Internal class whose constructor does nothing; its private InitializeComponent only creates the
 * container held in components.
 */
using System.Windows.Forms;


namespace i3WizardFramework
{
    internal class APM_EtchedLine
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #region members
        private System.ComponentModel.IContainer components = null;
        #endregion
        public APM_EtchedLine()
        {
        }
    }
}
