/*
 * Starts the installer UI. It registers the assembly that holds PreciseSkin and selects that skin,
 * turns on visual styles, then runs the APM_Wizard form with the command-line arguments until the
 * form closes. Any exception that escapes startup or the message loop is logged as severe, shown
 * in an "APM Installer" message box, and ends the application.
 */
using System;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.UserSkins;
using System.Windows.Forms;

namespace com.precise.framework
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void MainFramework(string[] args)
        {
            try
            {
                SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.PreciseSkinProject).Assembly);
                UserLookAndFeel.Default.SkinName = "PreciseSkin"; 
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new APM_Wizard(args));
            }
            catch (Exception ex)
            {
                shared.logger.clsLogger.log(ex.Message, shared.logger.clsLogger.LogLevels.Severe, ex);
                MessageBox.Show(ex.Message, "APM Installer");
                Application.Exit();
            }
        }

    }
}
