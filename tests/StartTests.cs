/*
 * Drives the start-up windows in-process: the domain form's validation and its encrypted save of
 * settings, the main window's tabs and registrations in ObjectHolder, and the licence check. The
 * domain test rewrites the application's config file and restores the values it read in a finally
 * block, so other tests see the original settings.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LotusToCloud;
using PrinoVex.Gadgets;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void DomainFormRefusesAnEmptyOrInvalidDomainAndSavesAValidOneEncrypted()
        {
            var form = new DomainNameValidationForm();
            // Showing the form matters: PerformClick raises Click only when the button can be
            // selected, which requires a visible form.
            form.Show();
            form.txtAdminUserName.Text = "root";
            form.txtAdminPassword.Text = "s3cret";

            form.txtDomainName.Text = "  ";
            Assert.Equal(new[] { "Please enter the Google Apps domain name." }, Ui.Alerts(() => form.btnOk.PerformClick()));
            form.txtDomainName.Text = "exa mple!.com";
            Assert.Equal(new[] { "The domain name contains invalid characters." }, Ui.Alerts(() => form.btnOk.PerformClick()));
            // Neither rejected attempt may leave a visible MainForm behind.
            Assert.DoesNotContain(Application.OpenForms.OfType<MainForm>(), main => main.Visible);

            // Captured before saving so the finally block can write the original values back.
            string[] shipped = { ConfigurationManager.AppSettings["Releam"], ConfigurationManager.AppSettings["AdminUserName"], ConfigurationManager.AppSettings["AdminPass"] };
            try
            {
                form.txtDomainName.Text = "example.net";
                Assert.Empty(Ui.Alerts(() => form.btnOk.PerformClick()));

                MainForm mainForm = Application.OpenForms.OfType<MainForm>().Single(main => main.Visible);
                Assert.False(form.Visible);
                Assert.Equal("example.net", LotusToCloud.ObjectHolder.DomainName);
                string saved = ConfigurationManager.AppSettings["Releam"];
                // The stored value must differ from the plain domain yet decrypt back to it with
                // the same flag the other settings use.
                Assert.NotEqual("example.net", saved);
                Assert.Equal("example.net", Util.Decrypt(saved, true));
                Assert.Equal("root", Util.Decrypt(ConfigurationManager.AppSettings["AdminUserName"], true));
                Assert.Equal("s3cret", Util.Decrypt(ConfigurationManager.AppSettings["AdminPass"], true));
                mainForm.Close();
            }
            finally
            {
                // Opens the running config file directly, writes the captured values back, then
                // calls refreshAppSettings before any later test reads AppSettings.
                var configFile = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
                Configuration config = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);
                config.AppSettings.Settings["Releam"].Value = shipped[0];
                config.AppSettings.Settings["AdminUserName"].Value = shipped[1];
                config.AppSettings.Settings["AdminPass"].Value = shipped[2];
                config.Save(ConfigurationSaveMode.Modified);
                DomainNameValidationForm.refreshAppSettings();
            }
        }

        [Fact]
        public void MainWindowOpensWithTheMigrateStepAndTheJobList()
        {
            var mainForm = new MainForm();
            mainForm.Show();
            // Pumps pending window messages so work queued while showing runs before the asserts.
            Application.DoEvents();

            Assert.Same(mainForm, LotusToCloud.ObjectHolder.obj_MainForm);
            Assert.Equal("example.com", LotusToCloud.ObjectHolder.DomainName);
            Assert.Equal(new[] { "Migrate", "Job List" }, mainForm.tabSteps.TabPages.Cast<TabPage>().Select(page => page.Text));
            Assert.Equal(new[] { "NSF File", "Google Apps User Name", "Password" },
                mainForm.bulkMigrationUsrCntrl.NSfGridView.Columns.Cast<DataGridViewColumn>().Select(column => column.HeaderText));
            // The filter control must be the instance registered in ObjectHolder, not a separate
            // copy.
            Assert.Same(mainForm.filterUsrCntrl, LotusToCloud.ObjectHolder.obj_FilterUsrCntrl);
            mainForm.Close();
        }

        [Fact]
        public void OnlyAVerifiedLicenceMakesTheFullVersion()
        {
            string licence = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "License.key");
            // With no licence file present, the app must report the demo version.
            Assert.False(Util.IsFullVersion());
            Assert.True(MainForm.m_bIsDemoVersion);
            try
            {
                // A file in the expected two-line shape whose second line does not verify must
                // still not unlock the full version.
                File.WriteAllLines(licence, new[] { "Ann's company", Convert.ToBase64String(new byte[256]) });
                Assert.False(Util.IsFullVersion());
            }
            finally
            {
                // Deleted in finally so a failed assert cannot leave a licence file for later
                // tests.
                File.Delete(licence);
            }
        }
    }
}
