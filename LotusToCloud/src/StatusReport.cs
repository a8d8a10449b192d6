/*
 * Shows a read-only grid of per-file migration counts above an OK button that starts disabled and
 * closes the window. UnMigratedMails writes cells by index, so the column order matters.
 */
using System;
using System.Windows.Forms;

namespace LotusToCloud
{
    /// <summary>
    /// The status window of a migration: one row per NSF file with its counts; OK closes it when the migration ends.
    /// </summary>
    public partial class StatusReport : Form
    {
        internal DataGridView grdvwCurrent;
        internal Button btnOk;

        public StatusReport(MainForm p_objMainForm)
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.grdvwCurrent = new DataGridView();
            this.btnOk = new Button();
            Panel bottomPanel = new Panel();

            this.grdvwCurrent.Dock = DockStyle.Fill;
            this.grdvwCurrent.AllowUserToAddRows = false;
            this.grdvwCurrent.AllowUserToDeleteRows = false;
            this.grdvwCurrent.ReadOnly = true;
            this.grdvwCurrent.RowHeadersVisible = false;
            this.grdvwCurrent.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.grdvwCurrent.Columns.Add("UserName", "User Name");
            this.grdvwCurrent.Columns.Add("MailboxPath", "NSF File");
            this.grdvwCurrent.Columns.Add("Mails", "Mails");
            this.grdvwCurrent.Columns.Add("Contacts", "Contacts");
            this.grdvwCurrent.Columns.Add("Calendar", "Calendar");
            this.grdvwCurrent.Columns.Add("Errors", "Errors");
            this.grdvwCurrent.Columns.Add("Speed", "Speed (KB/s)");
            this.grdvwCurrent.Columns.Add("DuplicateMail", "Duplicates");
            this.grdvwCurrent.Columns["DuplicateMail"].Visible = false;

            this.btnOk.Text = "OK";
            this.btnOk.Enabled = false;
            this.btnOk.Dock = DockStyle.Right;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Height = 32;
            bottomPanel.Padding = new Padding(4);
            bottomPanel.Controls.Add(this.btnOk);

            this.Controls.Add(this.grdvwCurrent);
            this.Controls.Add(bottomPanel);
            this.ClientSize = new System.Drawing.Size(760, 240);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = MessageClass.ProductName + " - Migration Status";
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
