namespace LotusToCloud
{
    partial class JobListUserCntrl
    {
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button button1;

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.jobTabCntrl = new System.Windows.Forms.TabControl();
            this.completedTabPage = new System.Windows.Forms.TabPage();
            this.CompletedDataGrid = new System.Windows.Forms.DataGridView();
            this.UnmigratedTabPag = new System.Windows.Forms.TabPage();
            this.UnmigratedTBLPnl = new System.Windows.Forms.TableLayoutPanel();
            this.UnmigratedDGV = new System.Windows.Forms.DataGridView();
            this.checkUser = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.UserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SourceType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ErrorCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BottomPanel = new System.Windows.Forms.Panel();
            this.btn_Unmigrate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.resumeTabPage = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.resumeDataGrid = new System.Windows.Forms.DataGridView();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Password = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ResumeMigrateBtn = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // jobTabCntrl
            //
            this.jobTabCntrl.Controls.Add(this.completedTabPage);
            this.jobTabCntrl.Controls.Add(this.UnmigratedTabPag);
            this.jobTabCntrl.Controls.Add(this.resumeTabPage);
            this.jobTabCntrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jobTabCntrl.Name = "jobTabCntrl";
            //
            // completedTabPage
            //
            this.completedTabPage.Controls.Add(this.CompletedDataGrid);
            this.completedTabPage.Name = "completedTabPage";
            this.completedTabPage.Text = "Completed";
            //
            // CompletedDataGrid
            //
            this.CompletedDataGrid.AllowUserToAddRows = false;
            this.CompletedDataGrid.AllowUserToDeleteRows = false;
            this.CompletedDataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.CompletedDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CompletedDataGrid.Name = "CompletedDataGrid";
            this.CompletedDataGrid.ReadOnly = true;
            this.CompletedDataGrid.RowHeadersVisible = false;
            //
            // UnmigratedTabPag
            //
            this.UnmigratedTabPag.Controls.Add(this.UnmigratedTBLPnl);
            this.UnmigratedTabPag.Name = "UnmigratedTabPag";
            this.UnmigratedTabPag.Text = "Unmigrated";
            //
            // UnmigratedTBLPnl
            //
            this.UnmigratedTBLPnl.ColumnCount = 1;
            this.UnmigratedTBLPnl.RowCount = 2;
            this.UnmigratedTBLPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.UnmigratedTBLPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.UnmigratedTBLPnl.Controls.Add(this.UnmigratedDGV, 0, 0);
            this.UnmigratedTBLPnl.Controls.Add(this.BottomPanel, 0, 1);
            this.UnmigratedTBLPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UnmigratedTBLPnl.Name = "UnmigratedTBLPnl";
            //
            // UnmigratedDGV
            //
            this.UnmigratedDGV.AllowUserToAddRows = false;
            this.UnmigratedDGV.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.UnmigratedDGV.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.checkUser,
            this.UserName,
            this.SourceType,
            this.ErrorCount,
            this.UserID});
            this.UnmigratedDGV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UnmigratedDGV.Name = "UnmigratedDGV";
            this.UnmigratedDGV.RowHeadersVisible = false;
            this.UnmigratedDGV.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.UnmigratedDGV_EditingControlShowing);
            this.UnmigratedDGV.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.UnmigratedDGV_CellPainting);
            this.UnmigratedDGV.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.UnmigratedDGV_CellFormatting);
            //
            // UnmigratedDGV columns
            //
            this.checkUser.HeaderText = "";
            this.checkUser.Name = "checkUser";
            this.UserName.HeaderText = "UserName";
            this.UserName.Name = "UserName";
            this.UserName.ReadOnly = true;
            this.SourceType.HeaderText = "SourceType";
            this.SourceType.Name = "SourceType";
            this.SourceType.ReadOnly = true;
            this.ErrorCount.HeaderText = "Error#";
            this.ErrorCount.Name = "ErrorCount";
            this.ErrorCount.ReadOnly = true;
            this.UserID.HeaderText = "UserID";
            this.UserID.Name = "UserID";
            this.UserID.Visible = false;
            //
            // BottomPanel
            //
            this.BottomPanel.Controls.Add(this.btn_Unmigrate);
            this.BottomPanel.Controls.Add(this.btnCancel);
            this.BottomPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BottomPanel.Name = "BottomPanel";
            //
            // btn_Unmigrate
            //
            this.btn_Unmigrate.Dock = System.Windows.Forms.DockStyle.Right;
            this.btn_Unmigrate.Name = "btn_Unmigrate";
            this.btn_Unmigrate.Text = "Migrate";
            this.btn_Unmigrate.Width = 90;
            this.btn_Unmigrate.Click += new System.EventHandler(this.btn_Unmigrate_Click);
            //
            // btnCancel
            //
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Width = 90;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            //
            // resumeTabPage
            //
            this.resumeTabPage.Controls.Add(this.tableLayoutPanel1);
            this.resumeTabPage.Name = "resumeTabPage";
            this.resumeTabPage.Text = "Resume";
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tableLayoutPanel1.Controls.Add(this.resumeDataGrid, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            //
            // resumeDataGrid
            //
            this.resumeDataGrid.AllowUserToAddRows = false;
            this.resumeDataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.resumeDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewCheckBoxColumn1,
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.Password,
            this.dataGridViewTextBoxColumn4});
            this.resumeDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resumeDataGrid.Name = "resumeDataGrid";
            this.resumeDataGrid.RowHeadersVisible = false;
            this.resumeDataGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.resumeDataGrid_EditingControlShowing);
            this.resumeDataGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.resumeDataGrid_CellFormatting);
            this.resumeDataGrid.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.resumeDataGrid_CellPainting);
            //
            // resumeDataGrid columns
            //
            this.dataGridViewCheckBoxColumn1.HeaderText = "";
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            this.dataGridViewTextBoxColumn1.HeaderText = "UserName";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.HeaderText = "SourceType";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.Password.HeaderText = "Password";
            this.Password.Name = "Password";
            this.dataGridViewTextBoxColumn4.HeaderText = "UserID";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.Visible = false;
            //
            // panel1
            //
            this.panel1.Controls.Add(this.ResumeMigrateBtn);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Name = "panel1";
            //
            // ResumeMigrateBtn
            //
            this.ResumeMigrateBtn.Dock = System.Windows.Forms.DockStyle.Right;
            this.ResumeMigrateBtn.Name = "ResumeMigrateBtn";
            this.ResumeMigrateBtn.Text = "Resume";
            this.ResumeMigrateBtn.Width = 90;
            this.ResumeMigrateBtn.Click += new System.EventHandler(this.ResumeMigrateBtn_Click);
            //
            // button1
            //
            this.button1.Dock = System.Windows.Forms.DockStyle.Right;
            this.button1.Name = "button1";
            this.button1.Text = "Cancel";
            this.button1.Width = 90;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            //
            // JobListUserCntrl
            //
            this.Controls.Add(this.jobTabCntrl);
            this.Name = "JobListUserCntrl";
            this.Size = new System.Drawing.Size(740, 440);
            this.Load += new System.EventHandler(this.JobListUserCntrl_Load);
            this.ResumeLayout(false);
        }
    }
}
