/*
 * Collects NSF files in a three-column grid, each with a Google Apps user name and an optional
 * password, and then migrates the files one after another. Migrate first checks that the grid has
 * rows and that every row has a user name. It then reads the options from the filter step and
 * opens a status report. Each row goes to one BulkNSFManager, which uses a single Domino session
 * loaded once before the loop. The loop stops early when ObjectHolder.IsFileEncrypted becomes set
 * during a conversion. The password column is masked both in its editor and in its display.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PrinoVex.Gadgets;
using QUARENOR.Migration.Cloud;

namespace LotusToCloud
{
    /// <summary>
    /// The migrate step: the NSF files with the Google Apps user (and password) of each, Add and Migrate.
    /// </summary>
    public partial class BulkMigrationUsrCntrl : UserControl
    {
        /// <summary>
        /// Static, so DomainNameValidationForm also logs its errors through this same logger.
        /// </summary>
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("BulkMigrationUsrCntrl class");

        internal DataGridView NSfGridView;
        internal Button btnAdd;
        internal Button btnMigrate;

        public BulkMigrationUsrCntrl()
        {
            InitializeComponent();
        }

        /// <summary>Adds an NSF file to the grid; its user name is typed in the grid.</summary>
        internal void AddNsfFile(string p_strNsfPath)
        {
            // The cells are path, user name and password in that order. Nothing here checks for
            // duplicates, so a file picked twice gets two rows.
            NSfGridView.Rows.Add(p_strNsfPath, "", "");
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Lotus Notes files (*.nsf)|*.nsf|All files (*.*)|*.*", Multiselect = true })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    foreach (string fileName in dialog.FileNames)
                    {
                        AddNsfFile(fileName);
                    }
                }
            }
        }

        private void btnMigrate_Click(object sender, EventArgs e)
        {
            StatusReport statusReport = null;
            try
            {
                // Commits a cell still being edited, so that the checks below and the migration
                // loop read the value typed last.
                NSfGridView.EndEdit();
                if (NSfGridView.Rows.Count == 0)
                {
                    Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Please add an NSF file to migrate.", Choice.OK, IconType.ERROR);
                    return;
                }
                foreach (DataGridViewRow row in NSfGridView.Rows)
                {
                    // Convert.ToString turns a cell that was never edited (null) into an empty
                    // string, so that cell counts as blank instead of throwing.
                    if (string.IsNullOrEmpty(Convert.ToString(row.Cells[1].Value).Trim()))
                    {
                        Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Please enter the Google Apps user name of " + Path.GetFileName(row.Cells[0].Value.ToString()) + ".", Choice.OK, IconType.ERROR);
                        return;
                    }
                }

                ExportFilterOptions filterOptions = ObjectHolder.obj_FilterUsrCntrl.GetFilterOptions();
                ObjectHolder.TotalNsfFilesSelected = NSfGridView.Rows.Count;
                // Reset before the run so that a flag left over from an earlier run does not stop
                // this one at its first file.
                ObjectHolder.IsFileEncrypted = false;
                statusReport = new StatusReport(ObjectHolder.obj_MainForm);
                statusReport.Show();
                BulkNSFManager bulkNSFManager = new BulkNSFManager();
                // One session is loaded here and shared by every file in the loop below.
                bulkNSFManager._lotusNotesSession = NSFReader.LoadDominoAssembly();

                foreach (DataGridViewRow row in NSfGridView.Rows)
                {
                    string nsfPath = row.Cells[0].Value.ToString();
                    string userName = row.Cells[1].Value.ToString().Trim();
                    // Convert.ToString turns an empty password cell into an empty string; the user
                    // name above is known to be non-blank from the check earlier.
                    string password = Convert.ToString(row.Cells[2].Value);
                    string userLogID = AppsStorageEngine.Initiate(ObjectHolder.DomainName, userName, nsfPath, "");
                    statusReport.grdvwCurrent.Rows.Add(userName, nsfPath, "0", "0", "0", "0", "0", "0");
                    // Lets the new status row paint before ConvertToGoogleApps blocks this thread
                    // for the whole file.
                    Application.DoEvents();
                    bulkNSFManager.ConvertToGoogleApps(nsfPath, userName, password, Application.StartupPath, filterOptions, statusReport,
                        null, false, filterOptions.MailSelected, filterOptions.ContactSelected, filterOptions.CalendarSelected, userLogID);
                    // Set during the conversion just made; the report closes and the remaining
                    // rows and the done message are skipped.
                    if (ObjectHolder.IsFileEncrypted)
                    {
                        statusReport.Close();
                        return;
                    }
                }
                statusReport.btnOk.Enabled = true;
                Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Migration to Google Apps Done!!", Choice.OK, IconType.INFORMATION);
            }
            catch (Exception Excep)
            {
                m_objLogFile.Error("BulkMigrationUsrCntrl class -> btnMigrate_Click() : " + Excep.Message);
                m_objLogFile.Error("BulkMigrationUsrCntrl class -> btnMigrate_Click() : " + Excep.StackTrace);
                // Null when the failure came before the report was created.
                if (statusReport != null)
                    statusReport.btnOk.Enabled = true;
                Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Migration to Google Apps failed: " + Excep.Message, Choice.OK, IconType.ERROR);
            }
        }

        private void NSfGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            TextBox tb = e.Control as TextBox;
            // The editing text box is reused across columns, so the flag must be switched off
            // again for the user name column.
            if (tb != null)
                tb.UseSystemPasswordChar = NSfGridView.CurrentCell.ColumnIndex == 2;
        }

        private void NSfGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == 2 && e.Value != null)
            {
                // Only the displayed text changes, for example "secret" shows as "******"; the
                // cell's Value keeps the real password for btnMigrate_Click.
                e.Value = new string('*', e.Value.ToString().Length);
            }
        }

        private void NSfGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex == 2 && e.RowIndex >= 0)
            {
                // Paints everything but the text, then draws the stars itself; Handled stops the
                // default painting of the real value.
                e.Paint(e.CellBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
                e.Graphics.DrawString(new string('*', Convert.ToString(e.Value).Length), base.Font, Brushes.Black, e.CellBounds);
                e.Handled = true;
            }
        }

        private void InitializeComponent()
        {
            this.NSfGridView = new DataGridView();
            this.btnAdd = new Button();
            this.btnMigrate = new Button();
            FlowLayoutPanel buttonPanel = new FlowLayoutPanel();

            this.NSfGridView.Dock = DockStyle.Fill;
            this.NSfGridView.AllowUserToAddRows = false;
            this.NSfGridView.RowHeadersVisible = false;
            this.NSfGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.NSfGridView.Columns.Add("NsfPath", "NSF File");
            this.NSfGridView.Columns.Add("UserName", "Google Apps User Name");
            this.NSfGridView.Columns.Add("Password", "Password");
            this.NSfGridView.Columns[0].ReadOnly = true;
            this.NSfGridView.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.NSfGridView_EditingControlShowing);
            this.NSfGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(this.NSfGridView_CellFormatting);
            this.NSfGridView.CellPainting += new DataGridViewCellPaintingEventHandler(this.NSfGridView_CellPainting);

            this.btnAdd.Text = "Add";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnMigrate.Text = "Migrate";
            this.btnMigrate.Click += new EventHandler(this.btnMigrate_Click);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 34;
            buttonPanel.Controls.Add(this.btnAdd);
            buttonPanel.Controls.Add(this.btnMigrate);

            this.Controls.Add(this.NSfGridView);
            this.Controls.Add(buttonPanel);
        }
    }
}
