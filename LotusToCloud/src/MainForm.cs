/*
 * Builds the main window with two tabs: the migrate step (bulk migration above the filter) and the
 * job list. It then publishes the form and its filter control through ObjectHolder and titles the
 * window with the decrypted domain.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using PrinoVex.Gadgets;

namespace LotusToCloud
{
    /// <summary>
    /// The main window: the migrate step (NSF files and filter) and the job list.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Evaluated once, when the class is first used; a missing or unverified licence makes it
        /// true.
        /// </summary>
        public static bool m_bIsDemoVersion = !Util.IsFullVersion();
        public bool m_bIsEncrypted = false;
        public bool m_bIsExeption = false;

        internal TabControl tabSteps;
        internal BulkMigrationUsrCntrl bulkMigrationUsrCntrl;
        internal FilterUsrCntrl filterUsrCntrl;
        internal JobListUserCntrl jobListUserCntrl;

        public MainForm()
        {
            InitializeComponent();
            ObjectHolder.obj_MainForm = this;
            ObjectHolder.obj_FilterUsrCntrl = this.filterUsrCntrl;
            ObjectHolder.DomainName = Util.Decrypt(ConfigurationManager.AppSettings["Releam"], true);
            this.Text = MessageClass.ProductName + " - " + ObjectHolder.DomainName + (m_bIsDemoVersion ? " (Demo Version)" : "");
        }

        private void InitializeComponent()
        {
            this.tabSteps = new TabControl();
            this.bulkMigrationUsrCntrl = new BulkMigrationUsrCntrl();
            this.filterUsrCntrl = new FilterUsrCntrl();
            this.jobListUserCntrl = new JobListUserCntrl();
            TabPage migrateTabPage = new TabPage("Migrate");
            TabPage jobListTabPage = new TabPage("Job List");

            this.bulkMigrationUsrCntrl.Dock = DockStyle.Fill;
            this.filterUsrCntrl.Dock = DockStyle.Bottom;
            migrateTabPage.Controls.Add(this.bulkMigrationUsrCntrl);
            migrateTabPage.Controls.Add(this.filterUsrCntrl);
            this.jobListUserCntrl.Dock = DockStyle.Fill;
            jobListTabPage.Controls.Add(this.jobListUserCntrl);

            this.tabSteps.Dock = DockStyle.Fill;
            this.tabSteps.TabPages.Add(migrateTabPage);
            this.tabSteps.TabPages.Add(jobListTabPage);
            this.Controls.Add(this.tabSteps);
            this.ClientSize = new System.Drawing.Size(760, 520);
            this.StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
