/*
 * Builds a Google contact from one row of a contact table and inserts it into the user's contacts
 * feed. The row's columns, joined into a single string, serve as the key for resume. In RESUME
 * mode a row whose key is already stored is skipped, and the key is stored only after the insert
 * succeeds. Names, up to three mail addresses, two phones, an office and a home address are
 * copied, and an empty value adds nothing. After each insert, MigSpeed, when subscribed, receives
 * a contacts-per-second figure.
 */
using System;
using System.Data;
using System.Diagnostics;
using Google.GData.Contacts;
using Google.GData.Extensions;
using QUARENOR.Migration.Cloud;

namespace LotusToCloud
{
    /// <summary>
    /// Migrates the contacts of an NSF file, one contact row at a time, to the Google contacts of the user.
    /// </summary>
    class ContactMigration
    {
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("ContactMigration class");

        /// <summary>
        /// Raised once for each inserted contact, with the NSF path and a rate formatted to two
        /// decimals.
        /// </summary>
        public delegate void UpdateSpeed(string nsfFileName, string speed);
        public event UpdateSpeed MigSpeed;

        /// <summary>
        /// Creates the contact of the row for the user; in RESUME mode a contact already stored is not sent again.
        /// </summary>
        /// <returns>true when the contact was created</returns>
        public bool ProcessContactMigration(DataRow p_objContactRow, string p_UserEmail, ContactsService p_ContactService, string p_strNsfPath, string p_Mode)
        {
            try
            {
                // Every column goes into the key, so a change in any column makes the row count as
                // new on resume.
                string content = string.Join(";", Array.ConvertAll(p_objContactRow.ItemArray, value => value.ToString()));
                if (p_Mode.ToUpper() == "RESUME" && AppsStorageEngine.isDuplicateNonMail(p_UserEmail, content))
                    return false;

                ContactEntry contact = new ContactEntry();
                contact.Name = new Name();
                contact.Name.FullName = p_objContactRow["FullName"].ToString();
                contact.Name.GivenName = p_objContactRow["FirstName"].ToString();
                contact.Name.AdditionalName = p_objContactRow["MiddleName"].ToString();
                contact.Name.FamilyName = p_objContactRow["LastName"].ToString();
                foreach (string column in new string[] { "MailAddress1", "MailAddress2", "MailAddress3" })
                {
                    if (p_objContactRow[column].ToString() != "")
                        contact.Emails.Add(new EMail(p_objContactRow[column].ToString()) { Primary = contact.Emails.Count == 0, Rel = ContactsRelationships.IsWork });
                }
                if (p_objContactRow["OfficePhone"].ToString() != "")
                    contact.Phonenumbers.Add(new PhoneNumber(p_objContactRow["OfficePhone"].ToString()) { Rel = ContactsRelationships.IsWork });
                if (p_objContactRow["HomePhone"].ToString() != "")
                    contact.Phonenumbers.Add(new PhoneNumber(p_objContactRow["HomePhone"].ToString()) { Rel = ContactsRelationships.IsHome });
                // Added when the street or the city is non-empty; a state, zip or country alone
                // adds no office address.
                if (p_objContactRow["OfficeStreetAddress"].ToString() + p_objContactRow["OfficeCity"] != "")
                {
                    contact.PostalAddresses.Add(new StructuredPostalAddress
                    {
                        Street = p_objContactRow["OfficeStreetAddress"].ToString(),
                        City = p_objContactRow["OfficeCity"].ToString(),
                        Region = p_objContactRow["OfficeState"].ToString(),
                        Postcode = p_objContactRow["OfficeZip"].ToString(),
                        Country = p_objContactRow["OfficeCountry"].ToString(),
                        Rel = ContactsRelationships.IsWork
                    });
                }
                if (p_objContactRow["HomeAddress"].ToString() != "")
                    contact.PostalAddresses.Add(new StructuredPostalAddress { FormattedAddress = p_objContactRow["HomeAddress"].ToString(), Rel = ContactsRelationships.IsHome });

                Stopwatch uploadTime = Stopwatch.StartNew();
                p_ContactService.Insert(new Uri(ContactsQuery.CreateContactsUri(p_UserEmail)), contact);
                AppsStorageEngine.StoreNonMail(p_UserEmail, content);
                if (MigSpeed != null)
                    MigSpeed(p_strNsfPath, (1 / Math.Max(uploadTime.Elapsed.TotalSeconds, 0.001)).ToString("0.00"));
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ContactMigration class -> ProcessContactMigration() : " + ex.Message);
                m_objLogFile.Error("ContactMigration class -> ProcessContactMigration() : " + ex.StackTrace);
                // Any failure, including a missing column, ends here and returns false, the same
                // as a skip.
                return false;
            }
        }
    }
}
