/*
 * Holds the check boxes and date pickers that choose what to migrate, and the received-date range.
 * GetFilterOptions copies their current state into a new ExportFilterOptions on each call, and
 * BulkMigrationUsrCntrl reads it when Migrate is clicked. CountTable is created here with four
 * text columns for per-file counts, filled elsewhere.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace LotusToCloud
{
    /// <summary>
    /// The filter step: what to migrate (mail, contacts, calendar, sent and deleted items) and the received-date range.
    /// </summary>
    public partial class FilterUsrCntrl : UserControl
    {
        /// <summary>The migration option, kept by OptionUsrControls.</summary>
        internal static string m_strOptionSelected { get { return OptionUsrControls.m_strOptionSelected; } }

        /// <summary>Counts of each migrated NSF file: file, mails, contacts, calendar entries.</summary>
        public DataTable CountTable = new DataTable();

        internal CheckBox chkMail;
        internal CheckBox chkContacts;
        internal CheckBox chkCalendar;
        internal CheckBox chkSentItems;
        internal CheckBox chkDeletedItems;
        internal CheckBox chkDateFilter;
        internal DateTimePicker dtpReceivedFrom;
        internal DateTimePicker dtpReceivedTo;

        public FilterUsrCntrl()
        {
            InitializeComponent();
            // Columns are added after InitializeComponent and hold strings, since no type is
            // given.
            CountTable.Columns.Add("NsfFile");
            CountTable.Columns.Add("Mails");
            CountTable.Columns.Add("Contacts");
            CountTable.Columns.Add("Calendar");
        }

        /// <summary>The filter options as the user has set them.</summary>
        internal ExportFilterOptions GetFilterOptions()
        {
            ExportFilterOptions filterOptions = new ExportFilterOptions();
            filterOptions.MailSelected = chkMail.Checked;
            filterOptions.ContactSelected = chkContacts.Checked;
            filterOptions.CalendarSelected = chkCalendar.Checked;
            filterOptions.Email_SentItems = chkSentItems.Checked;
            filterOptions.Email_DeletedItems = chkDeletedItems.Checked;
            // Both dates are copied even when this box is unchecked; EmailDateFilter alone tells
            // whether they apply, and nothing checks that From is before To.
            filterOptions.EmailDateFilter = chkDateFilter.Checked;
            filterOptions.Email_ReceivedOn_From = dtpReceivedFrom.Value;
            filterOptions.Email_ReceivedOn_To = dtpReceivedTo.Value;
            return filterOptions;
        }

        private void InitializeComponent()
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            this.chkMail = new CheckBox { Text = "Mail", Checked = true, AutoSize = true };
            this.chkContacts = new CheckBox { Text = "Contacts", Checked = true, AutoSize = true };
            this.chkCalendar = new CheckBox { Text = "Calendar", Checked = true, AutoSize = true };
            this.chkSentItems = new CheckBox { Text = "Sent items", AutoSize = true };
            this.chkDeletedItems = new CheckBox { Text = "Deleted items", AutoSize = true };
            this.chkDateFilter = new CheckBox { Text = "Received from", AutoSize = true };
            this.dtpReceivedFrom = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110 };
            this.dtpReceivedTo = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110 };

            panel.Dock = DockStyle.Fill;
            panel.Controls.AddRange(new Control[] { this.chkMail, this.chkContacts, this.chkCalendar, this.chkSentItems, this.chkDeletedItems,
                this.chkDateFilter, this.dtpReceivedFrom, new Label { Text = "to", AutoSize = true }, this.dtpReceivedTo });
            this.Controls.Add(panel);
            this.Height = 64;
        }
    }
}
