/*
 * Reads the "Releam" app setting into the static googleAppsDnName at startup, then runs one of two
 * forms on the STA thread: DomainNameValidationForm when no value is set, otherwise MainForm.
 */
using System;
using System.Windows.Forms;

namespace LotusToCloud
{
    static class Program
    {
        /// <summary>
        /// the main entry point for the application.
        /// </summary>

        public static string googleAppsDnName;

        [STAThread]
        static void Main()
        {
            // Logging is configured first so that loggers used by the forms write as the XML
            // config sets out.
            log4net.Config.XmlConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try {

                googleAppsDnName = System.Configuration.ConfigurationManager.AppSettings["Releam"];

                // A missing key (null) and an empty value both go to validation.
                if (googleAppsDnName == "" || null == googleAppsDnName) {
                    Application.Run(new DomainNameValidationForm());
                }
                                
                else
                {
                    Application.Run(new MainForm());
                }

            } catch (Exception ex) {
                // Any exception escaping either form's message loop is logged here, after which
                // Main returns and the process ends.
                BulkMigrationUsrCntrl.m_objLogFile.Error("BulkMigrationUsrCntrl class -> CheckInavlidCharactersIndomainName() : " + ex.Message);
                BulkMigrationUsrCntrl.m_objLogFile.Error("BulkMigrationUsrCntrl class -> CheckInavlidCharactersIndomainName() : " + ex.StackTrace);
            }

        }
    }
}
