/*
 * Asks for the Google Apps domain, admin user and password, then validates them locally. The
 * domain must be non-empty and may hold only letters, digits, dots and hyphens. The user name and
 * password must both be filled. The three values are encrypted and written into the app settings
 * of the program's configuration file, and the cached configuration is discarded so later reads
 * see the new values. The form then hides and opens MainForm, closing itself when that window
 * closes. Any failure is logged through BulkMigrationUsrCntrl's logger and shown in an alert.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PrinoVex.Gadgets;

namespace LotusToCloud
{
    /// <summary>
    /// First start: asks for the Google Apps domain and its admin user and password, saves them encrypted in
    /// the program's settings (Releam, AdminUserName, AdminPass) and opens the main window.
    /// </summary>
    public partial class DomainNameValidationForm : Form
    {
        internal TextBox txtDomainName;
        internal TextBox txtAdminUserName;
        internal TextBox txtAdminPassword;
        internal Button btnOk;

        public DomainNameValidationForm()
        {
            InitializeComponent();
        }

        /// <summary>True when the domain name holds only letters, digits, dots and hyphens.</summary>
        internal static bool CheckInavlidCharactersIndomainName(string p_strDomainName)
        {
            // An empty string yields true, because All over no characters is true; btnOk_Click
            // rejects an empty name before calling this.
            return p_strDomainName.All(c => char.IsLetterOrDigit(c) || c == '.' || c == '-');
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                string domainName = txtDomainName.Text.Trim();
                if (domainName == "")
                {
                    Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Please enter the Google Apps domain name.", Choice.OK, IconType.ERROR);
                    return;
                }
                if (!CheckInavlidCharactersIndomainName(domainName))
                {
                    Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "The domain name contains invalid characters.", Choice.OK, IconType.ERROR);
                    return;
                }
                // The user name is trimmed but the password is not, so spaces typed in the
                // password are kept.
                if (txtAdminUserName.Text.Trim() == "" || txtAdminPassword.Text == "")
                {
                    Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Please enter the admin user name and password of the domain.", Choice.OK, IconType.ERROR);
                    return;
                }

                // the configuration file that the program's settings are read from
                ExeConfigurationFileMap configFile = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
                Configuration config = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);
                // A key missing from the file gives null here, and the assignment then throws into
                // the catch below.
                config.AppSettings.Settings["Releam"].Value = Util.Encrypt(domainName, true);
                config.AppSettings.Settings["AdminUserName"].Value = Util.Encrypt(txtAdminUserName.Text.Trim(), true);
                config.AppSettings.Settings["AdminPass"].Value = Util.Encrypt(txtAdminPassword.Text, true);
                // Modified writes only the settings that were changed.
                config.Save(ConfigurationSaveMode.Modified);
                // Without this, ConfigurationManager.AppSettings could keep returning the values
                // cached before the save.
                refreshAppSettings();

                MainForm mainForm = new MainForm();
                // This form is hidden rather than closed, and it closes itself only when the main
                // window closes.
                mainForm.FormClosed += delegate { this.Close(); };
                this.Hide();
                mainForm.Show();
            }
            catch (Exception Excep)
            {
                BulkMigrationUsrCntrl.m_objLogFile.Error("DomainNameValidationForm class -> btnOk_Click() : " + Excep.Message);
                BulkMigrationUsrCntrl.m_objLogFile.Error("DomainNameValidationForm class -> btnOk_Click() : " + Excep.StackTrace);
                Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "The settings could not be saved: " + Excep.Message, Choice.OK, IconType.ERROR);
            }
        }

        /// <summary>
        /// Has the settings read again from the file. Mono's RefreshSection does nothing: there the cached
        /// configuration is dropped, and the next read opens the file again.
        /// </summary>
        internal static void refreshAppSettings()
        {
            ConfigurationManager.RefreshSection("appSettings");
            // Each step yields null when the field does not exist in the running runtime, and then
            // nothing is cleared.
            FieldInfo configSystemField = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object configSystem = configSystemField == null ? null : configSystemField.GetValue(null);
            FieldInfo cachedConfiguration = configSystem == null ? null : configSystem.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance);
            if (cachedConfiguration != null)
                cachedConfiguration.SetValue(configSystem, null);
        }

        private void InitializeComponent()
        {
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            this.txtDomainName = new TextBox { Width = 220 };
            this.txtAdminUserName = new TextBox { Width = 220 };
            this.txtAdminPassword = new TextBox { Width = 220, UseSystemPasswordChar = true };
            this.btnOk = new Button { Text = "OK" };
            this.btnOk.Click += new EventHandler(this.btnOk_Click);

            table.Controls.Add(new Label { Text = "Google Apps domain", AutoSize = true }, 0, 0);
            table.Controls.Add(this.txtDomainName, 1, 0);
            table.Controls.Add(new Label { Text = "Admin user name", AutoSize = true }, 0, 1);
            table.Controls.Add(this.txtAdminUserName, 1, 1);
            table.Controls.Add(new Label { Text = "Admin password", AutoSize = true }, 0, 2);
            table.Controls.Add(this.txtAdminPassword, 1, 2);
            table.Controls.Add(this.btnOk, 1, 3);

            this.Controls.Add(table);
            this.AcceptButton = this.btnOk;
            this.ClientSize = new System.Drawing.Size(400, 150);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = MessageClass.ProductName + " - Google Apps Domain";
        }
    }
}
