/*
 * Shows the saved migration job log in three grids and lets the user rerun selected users. On load
 * the whole log table is fetched once and split by status. DONE rows with no errors go to the
 * completed grid as a bound copy. DONE rows with errors and ACTIVE rows are copied cell by cell
 * into the unmigrated and resume grids, whose first column is a checkbox. Each action button opens
 * a StatusReport, resolves the domain, then adds a status line for every checked row and runs its
 * migration synchronously on the UI thread, using DoEvents to keep the windows painting.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using Google.GData.Client;
using PrinoVex.Gadgets;
using QUARENOR.Migration.Cloud;
using System.Configuration;
using Google.GData.Contacts;

namespace LotusToCloud
{
    /// <summary>
    /// JobListUserCntrl class
    /// </summary>
    public partial class JobListUserCntrl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Delegate for add Initial row
        /// </summary>
        public delegate void AddInitialRowDelegate(string strMailBoxPath, string p_UserName);
        /// <summary>
        /// User job log list
        /// </summary>
        private System.Data.DataTable m_UserLogList = new System.Data.DataTable();
        private System.Windows.Forms.TabControl jobTabCntrl;
        private System.Windows.Forms.TabPage completedTabPage;
        private System.Windows.Forms.TabPage UnmigratedTabPag;
        private System.Windows.Forms.TabPage resumeTabPage;

        /// <summary>
        /// m_objLogFile class
        /// </summary>
        private log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("");
        /// <summary>
        /// StatusReport
        /// </summary>
        private StatusReport m_objStatusReport;
        /// <summary>
        /// Domain name
        /// </summary>
        private string m_domainName = "";
        private Panel BottomPanel;
        private Button btn_Unmigrate;
        private TableLayoutPanel UnmigratedTBLPnl;
        private DataGridView UnmigratedDGV;
        private DataGridView CompletedDataGrid;
        private TableLayoutPanel tableLayoutPanel1;
        private DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DataGridViewTextBoxColumn UserID;
        private DataGridViewCheckBoxColumn checkUser;
        private DataGridViewTextBoxColumn UserName;
        private DataGridViewTextBoxColumn SourceType;
        private DataGridViewTextBoxColumn ErrorCount;
        private DataGridView resumeDataGrid;
        private Panel panel1;
        private Button ResumeMigrateBtn;
        private DataGridViewTextBoxColumn Password;

        /// <summary>
        /// JobListUserCntrl constructor
        /// </summary>
        public JobListUserCntrl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();            
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region "NSF Part"
        /// <summary>
        /// To Load completed migration users
        /// </summary>
        private void fillComplete()
        {
            try
            {
                // Works on the table's DefaultView, which fillUnMigrated and fillResume also use.
                // Each of these methods sets its own RowFilter before calling ToTable, and ToTable
                // copies the matching rows. As a result, no grid shares rows with m_UserLogList or
                // with another grid.
                DataView dv = m_UserLogList.DefaultView;
                // Only finished rows whose ERRORCOUNT is zero land here. For example, a DONE row
                // with ERRORCOUNT 3 is picked up by fillUnMigrated instead.
                dv.RowFilter = "STATUS = 'DONE' AND ERRORCOUNT='0'";
                DataTable dtNewFilteredTable = dv.ToTable();

                // Binding generates one grid column per table column, so the renames below rely on
                // those exact column names in the log table. A missing name throws, the catch logs
                // it, and any later headers stay unrenamed.
                CompletedDataGrid.DataSource = dtNewFilteredTable;
                CompletedDataGrid.Columns["USERID"].Visible = false;
                CompletedDataGrid.Columns["STATUS"].HeaderText = "Status";
                CompletedDataGrid.Columns["FILENAME"].HeaderText = "SourceType";
                CompletedDataGrid.Columns["EMAILCOUNT"].HeaderText = "Email#";
                CompletedDataGrid.Columns["CONTACTSCOUNT"].HeaderText = "Contact#";
                CompletedDataGrid.Columns["CALENDARCOUNT"].HeaderText = "Calendar#";
                CompletedDataGrid.Columns["ERRORCOUNT"].HeaderText = "Error#";
                CompletedDataGrid.Columns["USERNAME"].HeaderText = "UserName";
                CompletedDataGrid.Columns["SERVERNAME"].HeaderText = "ServerName";
               

            }
            catch (Exception objException)
            {
                m_objLogFile.Error("JobList -> fillComplete" + objException.Message + objException.StackTrace);
            }
        }

        /// <summary>
        /// Fills the grid row by row instead of binding it, so the grid keeps its own columns, with
        /// the checkbox at index 0. Cells 1 to 4 get the user name, source, error count and log ID,
        /// and btn_Unmigrate_Click reads them back by the same indexes.
        /// </summary>
        void fillUnMigrated()
        {
            try
            {
                DataView dv = m_UserLogList.DefaultView;
                dv.RowFilter = "STATUS = 'DONE' AND ERRORCOUNT>0";
                DataTable dtNewFilteredTable = dv.ToTable();

                // Writing through Rows[index] right after Rows.Add relies on the grid holding no
                // earlier data rows, so that the nth added row has index n.
                for (int index = 0; index < dtNewFilteredTable.Rows.Count; index++)
                {
                    UnmigratedDGV.Rows.Add();
                    UnmigratedDGV.Rows[index].Cells[1].Value = dtNewFilteredTable.Rows[index]["USERNAME"];
                    UnmigratedDGV.Rows[index].Cells[2].Value = dtNewFilteredTable.Rows[index]["FILENAME"];
                    UnmigratedDGV.Rows[index].Cells[3].Value = dtNewFilteredTable.Rows[index]["ERRORCOUNT"];
                    UnmigratedDGV.Rows[index].Cells[4].Value = dtNewFilteredTable.Rows[index]["ID"];
                }
                UnmigratedDGV.Columns[0].Width = 20;
            }
            catch (Exception objException)
            {
                m_objLogFile.Error("JobList -> fillUnMigrated" + objException.Message + objException.StackTrace);
            }
        }

        /// <summary>
        /// ACTIVE rows are listed for resuming. Cells 1, 2 and 4 get the user name, source and log
        /// ID. Cell 3 is left empty for the user to type the password that ResumeMigrateBtn_Click
        /// reads.
        /// </summary>
        void fillResume()
        {
            try
            {
                DataView dv = m_UserLogList.DefaultView;
                dv.RowFilter = "STATUS = 'ACTIVE'";
                DataTable dtNewFilteredTable = dv.ToTable();

                for(int index = 0;index<dtNewFilteredTable.Rows.Count;index++)
                {
                    resumeDataGrid.Rows.Add();
                    resumeDataGrid.Rows[index].Cells[1].Value = dtNewFilteredTable.Rows[index]["USERNAME"];
                    resumeDataGrid.Rows[index].Cells[2].Value = dtNewFilteredTable.Rows[index]["FILENAME"];
                    resumeDataGrid.Rows[index].Cells[4].Value = dtNewFilteredTable.Rows[index]["ID"];
                    
                }
                resumeDataGrid.Columns[0].Width = 20;
            }
            catch (Exception objException)
            {
                m_objLogFile.Error("JobList -> fillResume" + objException.Message + objException.StackTrace);
            }

        }

        /// <summary>
        /// JobListUserCntrl_Load method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void JobListUserCntrl_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The full log is fetched again on every load and replaces the previous table. A
                // null or empty result leaves all three grids untouched.
                m_UserLogList = AppsStorageEngine.GetUserLogList();
                if (m_UserLogList != null && m_UserLogList.Rows.Count > 0)
                {
                    // The order of the fills does not matter, because each one resets the shared
                    // view's filter before copying.
                    fillComplete();
                    fillUnMigrated();
                    fillResume();
                    
                }
            }
            catch (Exception objException)
            {
                
                m_objLogFile.Error("JobList -> JobListUserCntrl_Load" + objException.Message + objException.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Closes the application's main form, not just this control.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            ObjectHolder.obj_MainForm.Close();
        }

        private void btn_Unmigrate_Click(object sender, EventArgs e)
        {
            try
            {
                string strUserLogID = "";
                string strUserName = "";
                string strSource = "";
                bool boolIsUserSelected = false;

                // A new StatusReport is created for each click and shown before the loop, so
                // progress rows appear as each user's migration runs.
                m_objStatusReport = new StatusReport(ObjectHolder.obj_MainForm);
                m_objStatusReport.Show();
                // Sets m_domainName, which every Migrate call below receives. If this fails, the
                // exception lands in this handler's catch and the failure alert is shown.
                getDomainName();
                for (int intCount = 0; intCount < UnmigratedDGV.Rows.Count; intCount++)
                {
                    // A row counts as selected only when its checkbox value is non-null and true.
                    // A box that was never touched has a null value and is skipped.
                    if (((DataGridViewCheckBoxCell)this.UnmigratedDGV.Rows[intCount].Cells[0]) != null && ((DataGridViewCheckBoxCell)this.UnmigratedDGV.Rows[intCount].Cells[0]).Value != null && (bool)((DataGridViewCheckBoxCell)this.UnmigratedDGV.Rows[intCount].Cells[0]).Value)
                    {
                        if (UnmigratedDGV.Rows[intCount].Cells[4].Value != null)
                        {
                            strUserLogID = UnmigratedDGV.Rows[intCount].Cells[4].Value.ToString();
                        }

                        if (UnmigratedDGV.Rows[intCount].Cells[1].Value != null)
                        {
                            strUserName = UnmigratedDGV.Rows[intCount].Cells[1].Value.ToString();
                        }

                        if (UnmigratedDGV.Rows[intCount].Cells[2].Value != null)
                        {
                            strSource = UnmigratedDGV.Rows[intCount].Cells[2].Value.ToString();
                        }
                        boolIsUserSelected = true;
                        // Invoke runs addInitialRow on the thread that owns the status form and
                        // waits for it to finish, so the status line exists before Migrate starts.
                        m_objStatusReport.Invoke(new AddInitialRowDelegate(addInitialRow), new object[] { strSource, strUserName });
                        UnMigratedMails UnMigratedMailsObj = new UnMigratedMails();
                        // Migrations run one user after another on this thread. An exception from
                        // any user ends the loop in the catch, and later checked users are not
                        // processed.
                        UnMigratedMailsObj.Migrate(strUserName, strUserLogID, strSource, m_objStatusReport, m_domainName);
                    }
                }
                // With nothing checked, the empty status form is closed again. Otherwise its OK
                // button is enabled so the user can dismiss it after reading the results.
                if (!boolIsUserSelected)
                {
                    m_objStatusReport.Close();
                    Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Please Select a User to Proceed", Choice.OK, IconType.ERROR);
                    
                }
                else
                {
                    m_objStatusReport.btnOk.Enabled = true;
                    Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Migration to Google Apps Done!!", Choice.OK, IconType.INFORMATION);
                }
            }
            catch (Exception objException)
            {                
                m_objLogFile.Error("JobList -> btn_Unmigrate_Click" +objException.Message + objException.StackTrace);
                // Enabling OK lets the user close the status form even after a failure. The null
                // check covers the case where no StatusReport was ever created.
                if (m_objStatusReport != null)
                    m_objStatusReport.btnOk.Enabled = true;
                Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Migration to Google Apps failed: " + objException.Message, Choice.OK, IconType.ERROR);
            }
        }

        /// <summary>
        /// Validates the credentials of a user against the contacts service
        /// </summary>
        /// <param name="UserName">user name without domain</param>
        /// <param name="password">user password</param>
        /// <returns>true if the credentials are valid</returns>
        private bool ValidateEachUser(string UserName, string password)
        {
            string userName = null;
            try
            {
                // Both parts are trimmed and joined with '@' to form the full account name. The
                // password is trimmed too, so any leading or trailing spaces in it are dropped.
                userName = (UserName.Trim() + "@" + m_domainName.Trim()).Trim();
                ContactsService InitialService = new ContactsService("");
                InitialService.setUserCredentials(userName, password.Trim());
                // Works in two steps. The first service trades the credentials for an
                // authentication token, and a second service carries only that token into a query
                // of the user's default contacts feed.
                string authenticationkey = InitialService.QueryAuthenticationToken();

                userName = null;
                ContactsService service = new ContactsService("");
                service.SetAuthenticationToken(authenticationkey);
                ContactsQuery query = new ContactsQuery(ContactsQuery.CreateContactsUri("default"));
                // The feed itself is not used. Reaching the return means both the login and a real
                // request succeeded, while any exception along the way is logged and yields false.
                ContactsFeed feed = service.Query(query);
                return true;
            }
            catch (Exception Excep)
            {
                m_objLogFile.Error("BulkMigrationCntrl class -> ValidateEachUser() : " + Excep.Message);
                m_objLogFile.Error("BulkMigrationCntrl class -> ValidateEachUser() : " + Excep.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Adds the initial status row of a user
        /// </summary>
        /// <param name="strMailBoxPath">mailbox source</param>
        /// <param name="p_UserName">user name</param>
        private void addInitialRow(string strMailBoxPath, string p_UserName)
        {
            // Counts start as "0" so that a user with no log row, or with blank count columns,
            // still gets a complete status line.
            string strEmailCount = "0";
            string strContactsCount = "0";
            string strCalendarCount = "0";
            string strErrorCount = "0";
            try
            {
                // DoEvents pumps pending window messages so the status form can paint while the
                // synchronous migration holds the UI thread.
                System.Windows.Forms.Application.DoEvents();
                System.Windows.Forms.Application.DoEvents();
                // Looks up the log for this user and source, and reads only the first matching
                // row.
                DataTable dtIndividualUserJobLog = AppsStorageEngine.GetUserLogList(p_UserName, strMailBoxPath);
                if (dtIndividualUserJobLog != null && dtIndividualUserJobLog.Rows.Count > 0)
                {
                    
                        // A DBNull column becomes an empty string through ToString, and the
                        // IsNullOrEmpty check turns that into "0".
                        if (string.IsNullOrEmpty(dtIndividualUserJobLog.Rows[0]["EMAILCOUNT"].ToString()))
                        {
                            strEmailCount = "0";
                        }
                        else
                        {
                            strEmailCount = dtIndividualUserJobLog.Rows[0]["EMAILCOUNT"].ToString();
                        }

                        if (string.IsNullOrEmpty(dtIndividualUserJobLog.Rows[0]["CONTACTSCOUNT"].ToString()))
                        {
                            strContactsCount = "0";
                        }
                        else
                        {
                            strContactsCount = dtIndividualUserJobLog.Rows[0]["CONTACTSCOUNT"].ToString();
                        }

                        if (string.IsNullOrEmpty(dtIndividualUserJobLog.Rows[0]["CALENDARCOUNT"].ToString()))
                        {
                            strCalendarCount = "0";
                        }
                        else
                        {
                            strCalendarCount = dtIndividualUserJobLog.Rows[0]["CALENDARCOUNT"].ToString();
                        }

                        if (string.IsNullOrEmpty(dtIndividualUserJobLog.Rows[0]["ERRORCOUNT"].ToString()))
                        {
                            strErrorCount = "0";
                        }
                        else
                        {
                            strErrorCount = dtIndividualUserJobLog.Rows[0]["ERRORCOUNT"].ToString();
                        }
                    
                }
                System.Windows.Forms.Application.DoEvents();
                // The new status row gets the user, the source, the three stored counts, and zero
                // for each of the last three columns.
                this.m_objStatusReport.grdvwCurrent.Rows.Add(p_UserName, strMailBoxPath, strEmailCount,strContactsCount, strCalendarCount, 0, 0, 0);
                System.Windows.Forms.Application.DoEvents();
            }
            catch (Exception Excep)
            {
                m_objLogFile.Error("FilterUsrCntrl class -> addInitialRow() : " + Excep.Message);
                m_objLogFile.Error("FilterUsrCntrl class -> addInitialRow() : " + Excep.StackTrace);
            }
        }

        private void ResumeMigrateBtn_Click(object sender, EventArgs e)
        {
            try
            {
                string strUserName = "";
                string strSource = "";
                string strPassword = "";
                string strUserLogID = "";
                bool boolIsUserSelected = false;

                m_objStatusReport = new StatusReport(ObjectHolder.obj_MainForm);
                // The resume run makes the DuplicateMail column visible. The unmigrated run leaves
                // it at its default visibility.
                m_objStatusReport.grdvwCurrent.Columns["DuplicateMail"].Visible = true;
                System.Windows.Forms.Application.DoEvents();
                m_objStatusReport.Show();
                getDomainName();
                for (int intCount = 0; intCount < resumeDataGrid.Rows.Count; intCount++)
                {
                    // Uses the same checkbox rule as the unmigrated grid. Here cell 3 supplies the
                    // password and cell 4 the log ID.
                    if (((DataGridViewCheckBoxCell)this.resumeDataGrid.Rows[intCount].Cells[0]) != null && ((DataGridViewCheckBoxCell)this.resumeDataGrid.Rows[intCount].Cells[0]).Value != null && (bool)((DataGridViewCheckBoxCell)this.resumeDataGrid.Rows[intCount].Cells[0]).Value)
                    {
                        // Reads the cell's Value, which is the typed text. CellFormatting changes
                        // only the displayed asterisks.
                        if (resumeDataGrid.Rows[intCount].Cells[3].Value != null)
                        {
                            strPassword = resumeDataGrid.Rows[intCount].Cells[3].Value.ToString();
                        }

                        if (resumeDataGrid.Rows[intCount].Cells[1].Value != null)
                        {
                            strUserName = resumeDataGrid.Rows[intCount].Cells[1].Value.ToString();
                        }
                        if (resumeDataGrid.Rows[intCount].Cells[2].Value != null)
                        {
                            strSource = resumeDataGrid.Rows[intCount].Cells[2].Value.ToString();
                        }
                        if (resumeDataGrid.Rows[intCount].Cells[4].Value != null)
                        {
                            strUserLogID = resumeDataGrid.Rows[intCount].Cells[4].Value.ToString();
                        }
                        boolIsUserSelected = true;
                        System.Windows.Forms.Application.DoEvents();
                        m_objStatusReport.Invoke(new AddInitialRowDelegate(addInitialRow), new object[] { strSource, strUserName });
                        System.Windows.Forms.Application.DoEvents();
                        Resume ResumeObj = new Resume();
                        // Unlike the unmigrated path, this Migrate call receives the password as
                        // well as the user log ID.
                        ResumeObj.Migrate(strUserName, strPassword, strSource, strUserLogID,m_objStatusReport, m_domainName);
                    }
                }
                if (!boolIsUserSelected)
                {
                    m_objStatusReport.Close();
                    Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Please Select a User to Proceed", Choice.OK, IconType.ERROR);

                }
                else
                {
                    m_objStatusReport.btnOk.Enabled = true;
                    Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Migration to Google Apps Done!!", Choice.OK, IconType.INFORMATION);
                }
            }
            catch (Exception objException)
            {
                m_objLogFile.Error("JobList -> btn_Unmigrate_Click" + objException.Message + objException.StackTrace);
                if (m_objStatusReport != null)
                    m_objStatusReport.btnOk.Enabled = true;
                Util.ShowAlert(MessageClass.CompanyName, MessageClass.ProductName, "Migration to Google Apps failed: " + objException.Message, Choice.OK, IconType.ERROR);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            ObjectHolder.obj_MainForm.Close();
        }

        /// <summary>
        /// Reads and decrypts the configured domain name
        /// </summary>
        /// <returns>domain name</returns>
        private string getDomainName()
        {
            // The domain is stored encrypted under the appSettings key "Releam" and decrypted with
            // Util.Decrypt, and the result is kept in m_domainName. A missing key makes ToString
            // throw NullReferenceException, which reaches the calling click handler's catch.
            string strenkey = ConfigurationManager.AppSettings["Releam"].ToString();
            m_domainName = Util.Decrypt(strenkey, true);
            return m_domainName;
        }

        private void resumeDataGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The grid can hand the same TextBox editing control to different columns. The
            // password flag is therefore switched on for column 3 and explicitly off for every
            // other column, so a later edit elsewhere does not stay masked.
            int colIndex = resumeDataGrid.CurrentCell.ColumnIndex;
            TextBox tb = e.Control as TextBox;
            if (tb == null)
                return;
            if (colIndex == 3)
                tb.UseSystemPasswordChar = true;
            else
                tb.UseSystemPasswordChar = false;
            
        }

        private void resumeDataGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // The real value is stored in the row's Tag, and the displayed value becomes one
                // asterisk per character; for example, "secret" shows as six asterisks. The cell's
                // own Value is left unchanged.
                if (e.ColumnIndex == 3 && e.Value != null)
                {
                    resumeDataGrid.Rows[e.RowIndex].Tag = e.Value;

                    //This changes values only. Painting is done separately.
                    e.Value = new string('*', e.Value.ToString().Length);
                }
            }
            catch (Exception Excep)
            {
                m_objLogFile.Error("BulkMigrationCntrl class -> NSfGridView_CellFormatting() : " + Excep.Message);
                m_objLogFile.Error("BulkMigrationCntrl class -> NSfGridView_CellFormatting() : " + Excep.StackTrace);
            }
        }

        private void resumeDataGrid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {

            try
            {

                // Header cells have RowIndex -1 and are left to default painting.
                if (e.ColumnIndex == 3 && e.RowIndex >= 0)
                {
                   

                    //Paint the cell except for the text (foreground painting).
                    e.Paint(e.CellBounds, (DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground));

                    Graphics g = e.Graphics;
                    string actualValue = null;
                    try
                    {
                        // A value that is not a string fails the cast, and the handler returns
                        // before setting Handled.
                        actualValue = (string)e.Value;
                    }
                    catch (Exception Excep)
                    {
                        m_objLogFile.Error("BulkMigrationUsrCntrl class : NSfGridView_CellPainting() : Inner : " + Excep.Message);
                        m_objLogFile.Error("BulkMigrationUsrCntrl class : NSfGridView_CellPainting() : Inner : " + Excep.StackTrace);
                        return;
                    }
                    string toBePainted = "";
                    if (e.RowIndex >= 0)
                        for (int i = 0; i < actualValue.Length; i++)
                            toBePainted += "*";

                    // Draws one asterisk per character in the control's font. Setting Handled
                    // stops the grid from drawing the real text on top.
                    g.DrawString(toBePainted, base.Font, Brushes.Black, e.CellBounds);

                    e.Handled = true;
                }
            }
            catch (Exception Excep)
            {
                m_objLogFile.Error("BulkMigrationUsrCntrl class : NSfGridView_CellPainting() : " + Excep.Message);
                m_objLogFile.Error("BulkMigrationUsrCntrl class : NSfGridView_CellPainting() : " + Excep.StackTrace);
            }
        }

        private void UnmigratedDGV_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Follows the same reuse rule as the resume grid, with column 4 as the masked column
            // here.
            int colIndex = UnmigratedDGV.CurrentCell.ColumnIndex;
            TextBox tb = e.Control as TextBox;
            if (tb == null)
                return;
            if (colIndex == 4)
                tb.UseSystemPasswordChar = true;
            else
                tb.UseSystemPasswordChar = false;
        }

        private void UnmigratedDGV_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
               
                // Mirrors resumeDataGrid_CellPainting, applied to column 4 of this grid.
                if (e.ColumnIndex == 4 && e.RowIndex >= 0)
                {

                    //Paint the cell except for the text (foreground painting).
                    e.Paint(e.CellBounds, (DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground));

                    Graphics g = e.Graphics;
                    string actualValue = null;
                    try
                    {
                        actualValue = (string)e.Value;
                    }
                    catch (Exception Excep)
                    {
                        m_objLogFile.Error("BulkMigrationUsrCntrl class : NSfGridView_CellPainting() : Inner : " + Excep.Message);
                        m_objLogFile.Error("BulkMigrationUsrCntrl class : NSfGridView_CellPainting() : Inner : " + Excep.StackTrace);
                        return;
                    }
                    string toBePainted = "";
                    if (e.RowIndex >= 0)
                        for (int i = 0; i < actualValue.Length; i++)
                            toBePainted += "*";

                    g.DrawString(toBePainted, base.Font, Brushes.Black, e.CellBounds);

                    e.Handled = true;
                }
            }
            catch (Exception Excep)
            {
                m_objLogFile.Error("BulkMigrationUsrCntrl class : NSfGridView_CellPainting() : " + Excep.Message);
                m_objLogFile.Error("BulkMigrationUsrCntrl class : NSfGridView_CellPainting() : " + Excep.StackTrace);
            }
        }

        private void UnmigratedDGV_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Mirrors resumeDataGrid_CellFormatting for column 4. The value is copied to the
                // row's Tag and shown as asterisks, while the cell's own Value stays as it was.
                if (e.ColumnIndex == 4 && e.Value != null)
                {
                    UnmigratedDGV.Rows[e.RowIndex].Tag = e.Value;

                    //This changes values only. Painting is done separately.
                    e.Value = new string('*', e.Value.ToString().Length);
                }
            }
            catch (Exception Excep)
            {
                m_objLogFile.Error("BulkMigrationCntrl class -> NSfGridView_CellFormatting() : " + Excep.Message);
                m_objLogFile.Error("BulkMigrationCntrl class -> NSfGridView_CellFormatting() : " + Excep.StackTrace);
            }
        }
              
    

    }

}
