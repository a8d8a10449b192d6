using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using Google.GData.Client;
using Google.GData.Contacts;
using System.Configuration;
using Google.Contacts;
using Google.GData.Extensions;



namespace LotusToCloud
{
    /// <summary>
    /// Migrates one Notes group row into a Google contact group, then adds its members. A member
    /// matching an existing contact is reused; otherwise a new contact is created.
    /// </summary>
    class ContactGroupMigrataion
    {
        DataRow m_objDataRow = null;
        bool GroupExist = false;
        bool IsInvalidGroupName = false;
        string GroupTitle = null;
        string UserEmail = null;
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("ContactGroupMigration class");
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="f_objDataRow">Contains outlook group related information</param>
        public ContactGroupMigrataion(DataRow f_objDataRow)
        {
            m_objDataRow = f_objDataRow;
        }

        /// <summary>
        /// Method responsible for migrate contact group
        /// </summary>
        /// <param name="UserName">(string) owner of group</param>
        /// <param name="Password">(string) UserPassword</param>
        /// <param name="GoogleContacts">contains value as Google contact Object and group string No</param>
        /// <param name="m_ContactService">Google contacts service object</param>
        /// <returns>StatusLable Text</returns>
        public string ProcessContactGroupMigration(string UserName, string Password, Dictionary<Contact, string> GoogleContacts, ContactsService m_ContactService)
        {
            // Returns "" when the row has no ListName or the members were processed. Returns null
            // when the group could not be found or created, or an exception escapes. Failed member
            // inserts are only logged.
            try
            {
                
                UserEmail = null;
                // Everything from the first '@' on is dropped, so the requests below act as the
                // bare user name on ObjectHolder.DomainName.
                if (UserName.Contains("@"))
                {
                    UserName = UserName.Substring(0, UserName.IndexOf("@"));
                }
                UserEmail = (UserName + "@" + ObjectHolder.DomainName).Trim();

                /* Get the credentials from the app.config file*/
                string ConsumerKey_Key = System.Configuration.ConfigurationManager.AppSettings["ConsumerKey"].ToString();
                // The consumer key and secret are stored encrypted in app settings. A missing
                // setting throws here and the method returns null.
                string ConsumerKey = PrinoVex.Gadgets.Util.Decrypt(ConsumerKey_Key, true);
                string ConsumerSecret_key = System.Configuration.ConfigurationManager.AppSettings["ConsumerSecret"].ToString();
                string ConsumerSecret = PrinoVex.Gadgets.Util.Decrypt(ConsumerSecret_key, true);
                /***********************************************/
                string DomainName = ObjectHolder.DomainName;
                /* Request Settings */
                Google.GData.Client.RequestSettings settings = new Google.GData.Client.RequestSettings("OutlookToGoogleApps", ConsumerKey, ConsumerSecret, UserName, DomainName);
                // AutoPaging lets feeds read through this request, such as the group list, fetch
                // every page rather than only the first.
                settings.AutoPaging = true;

                /* Contact Service Object: Created to create the contact in google */
                ContactsService cService = new ContactsService("OutlookToGoogleApps");
                GOAuthRequestFactory requestFactory = new GOAuthRequestFactory("ContactsService", "OutlookToGoogleApps");
                requestFactory.ConsumerKey = ConsumerKey;
                requestFactory.ConsumerSecret = ConsumerSecret;
                cService.RequestFactory = requestFactory;

                /* Contact request creates a space after creating contact */
                ContactsRequest contactsRequest = new ContactsRequest(settings);

                /* Object of inner created object */
                Google.GData.Contacts.GroupEntry mygrpEntry;

                /* Get the existing group or create a new one */
                mygrpEntry = CreateContactGroup(m_objDataRow, UserName, contactsRequest, cService);
                // IsInvalidGroupName separates an empty list name ("") from a failed lookup or
                // insert (null). This check must come before the plain null check.
                if (mygrpEntry == null && IsInvalidGroupName)
                {
                    return "";
                }
                if (mygrpEntry == null)
                    return null;

                string GrpId = "";
                GrpId = mygrpEntry.Id.AbsoluteUri;

                GroupMembership myGroup = new GroupMembership();
                myGroup.HRef = GrpId;

                string[] Members = null;
                string[] UserEmailMembers = null;
                bool isUserAdded = false;

                /* Create a inner memeber spance to address the names and email*/
                string strMemberValue = "";
                // Members are read only for the NsfToGoogleApps option. Otherwise strMemberValue
                // stays "" and no members are processed.
                if (FilterUsrCntrl.m_strOptionSelected == "NsfToGoogleApps")
                {
                    strMemberValue = m_objDataRow["Members"].ToString();
                    // Both arrays are split from the same string, so UserEmailMembers[i] is the
                    // raw text of Members[i] and the length check below always passes.
                    UserEmailMembers = getMemberList(strMemberValue);
                }
                /* Check the name is available if not */
                if (strMemberValue != "" && strMemberValue != null)
                {
                    Members = getMemberList(strMemberValue);
                    for (int i = 0; i < Members.Length; i++)
                    {
                        if (GoogleContacts != null)
                        {
                            // The first contact whose mapped value equals the member, ignoring
                            // case, gets the group added. The contact value is trimmed but the
                            // member text is not, so a member with surrounding spaces never
                            // matches.
                            foreach (KeyValuePair<Google.Contacts.Contact, string> item in GoogleContacts)
                            {
                                /* Contact List of user write ->  senders UserName */
                                if (item.Value.ToUpper().Trim() == Members[i].ToString().ToUpper())
                                {
                                    /* Add the current member as a group member */
                                    item.Key.GroupMembership.Add(myGroup);

                                    // The update sends the added membership. Only one contact per
                                    // member is updated because of the break.
                                    Google.Contacts.Contact entry = contactsRequest.Update(item.Key);
                                    isUserAdded = true;
                                    break;
                                }
                            }
                        }
                        if (isUserAdded == false)
                        {
                            /* Get the Contact name from the data row */
                            string strMemberName = Members[i];
                            /* Create a contact entry and add a group entry */
                            ContactEntry[] batch_contacts = { new ContactEntry() };
                            /* Replace the Characters which are shown in the mail address */
                            strMemberName = ReplaceCNValue(strMemberName);        
                            // The full name is the member text without its Domino hierarchy. For
                            // example, "CN=Sales Desk/OU=East/O=Org" becomes "Sales Desk".
                            Name name = new Name();
                            name.FullName = strMemberName;
                            batch_contacts[0].Name = name;

                            if (UserEmailMembers != null)
                            {
                                if (UserEmailMembers.Length > i)
                                {
                                    // The address is added as a non-primary "other" email only
                                    // when non-empty. It is the raw member text, not the stripped
                                    // name.
                                    if (UserEmailMembers[i] != "")
                                        batch_contacts[0].Emails.Add(new EMail(UserEmailMembers[i])
                                        {
                                            Primary = false,
                                            Rel = ContactsRelationships.IsOther
                                        });
                                }
                            }

                            // The membership is set before sending, so one insert both creates the
                            // contact and places it in the group.
                            batch_contacts[0].GroupMembership.Add(myGroup);
                            /* Create a contact in google groups using that entry */
                            try
                            {
                                // A failed insert is logged and the loop moves to the next member.
                                // Each created contact is followed by a 3 second pause, so 10 new
                                // members take at least 30 seconds.
                                Stream streamObject = cService.EntrySend(new OAuthUri("https://www.google.com/m8/feeds/contacts/default/full", UserName, DomainName), batch_contacts[0], GDataRequestType.Insert);
                                streamObject.Close();
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.Error("ContactGroupMigration class -> ProcessContactGroupMigration() : " + ex.Message);
                                m_objLogFile.Error("ContactGroupMigration class -> ProcessContactGroupMigration() : " + ex.StackTrace);
                            }
                            /* Sleep untill the current contact has run */

                            System.Threading.Thread.Sleep(3000);
                        }
                        // Reset so each member starts unmatched.
                        isUserAdded = false;
                    }
                }
                return "";
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ContactGroupMigration class -> ProcessContactGroupMigration() : " + ex.Message);
                m_objLogFile.Error("ContactGroupMigration class -> ProcessContactGroupMigration() : " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Method responsible for Replace the Character to Contact Entry
        /// </summary>
        /// <param name="ContactName">(string) String Contact name</param>
        /// <returns>Certain format Contact name</returns>
        /// 
        private string ReplaceCNValue(string ContactName)
        {
            try
            {
                /* Replace the Value if the Domino user name contains CN,O,OU,C symbols */
                if (ContactName.Contains("CN="))
                {
                    // "CN=" is removed wherever it occurs. If "/O=" or "/OU=" is present, the text
                    // is then cut at the first '/'. A name with '/' but neither marker is kept
                    // whole. On any exception the input is returned unchanged.
                    ContactName = ContactName.Replace("CN=", "").Trim();
                }
                if (ContactName.Contains("/O="))
                {
                    ContactName = ContactName.Split('/')[0].ToString();
                }
                if (ContactName.Contains("/OU="))
                {
                    ContactName = ContactName.Split('/')[0].ToString();
                }

                /* Return the Replaced value of domino User name */
                return ContactName;
                     
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ContactGroupMigration class -> ReplaceCNValue() : " + ex.Message);
                m_objLogFile.Error("ContactGroupMigration class -> ReplaceCNValue() : " + ex.StackTrace);

                /* Return contact name if an error is occured */
                return ContactName;
            }
        }

        /// <summary>
        /// Method responsible for get Member list
        /// </summary>
        /// <param name="p_strMembers">Member List contains contacts</param>
        /// <returns>(string[]) return array of strings</returns>
        private string[] getMemberList(string p_strMembers)
        {
            string[] Members = null;

            try
            {                
                    // Empty entries are kept. A trailing ';' or ";;" yields "" members, and spaces
                    // after ';' stay part of the next name.
                    Members = (p_strMembers).Split(';'); 

                    /* Return the String array */
                    return Members;
                
             }
            catch (Exception ex)
            {
              m_objLogFile.Error("ContactMigration class -> getMemberList() : " + ex.Message);
              m_objLogFile.Error("ContactMigration class -> getMemberList() : " + ex.StackTrace);

                /* Return Null if there is an error */
                return null;
            }
        }

        /// <summary>
        /// Method responsible for create contact group
        /// </summary>
        /// <param name="p_objDataRow">Contains Lotus Group Informaton</param>
        /// <param name="UserName">(string) Username(email)</param>
        /// <param name="contactsRequest">Contact requested object</param>
        /// <param name="oAuthService">(object) OAuth Service object</param>
        /// <returns>(object) return GroupEntry type object</returns>
        public GroupEntry CreateContactGroup(DataRow p_objDataRow, string UserName, ContactsRequest contactsRequest, ContactsService oAuthService)
        {
            // Returns the existing group whose title matches ListName, or a newly inserted one.
            // Returns null on an empty ListName (setting IsInvalidGroupName) or on any error.
            try
            {
                string ConsumerKey_Key = System.Configuration.ConfigurationManager.AppSettings["ConsumerKey"].ToString();
                string ConsumerKey = PrinoVex.Gadgets.Util.Decrypt(ConsumerKey_Key, true);
                string ConsumerSecret_key = System.Configuration.ConfigurationManager.AppSettings["ConsumerSecret"].ToString();
                string ConsumerSecret = PrinoVex.Gadgets.Util.Decrypt(ConsumerSecret_key, true);

                /* Define the Setting for OAUTH */
                Google.GData.Client.RequestSettings settings = new Google.GData.Client.RequestSettings("OutlookToGoogleApps", ConsumerKey, ConsumerSecret, UserName, ObjectHolder.DomainName);
                settings.AutoPaging = true;

                // Create the required contacts service.
                /* Create a Group request object */
                ContactsRequest gService = new ContactsRequest(settings);

                /* Run a query for all the groups */
                /* Call the API for the list of all the groups */
                Google.GData.Client.Feed<Google.Contacts.Group> groups = gService.GetGroups();
                /* Get the Group Name from the Datarow */
                string ListName = p_objDataRow["ListName"] as string;
                // The "as string" cast turns DBNull or a non-string value into null, which is
                // treated as an empty name.
                if (string.IsNullOrEmpty(ListName))
                {
                    IsInvalidGroupName = true;
                    return null;
                }

                /* Check the Group existence on Google */
                foreach (Google.Contacts.Group group in groups.Entries)
                {
                    // The title match is exact and case-sensitive, and the first match wins. Every
                    // group is scanned because AutoPaging is on.
                    if (group.Title == ListName)
                    {
                        GroupExist = true;
                        GroupTitle = group.Title.ToString();
                        return group.GroupEntry;
                    }
                }

                /* Create a group for contacts */

                Google.GData.Contacts.GroupEntry entry = new Google.GData.Contacts.GroupEntry();

                entry.Title.Text = p_objDataRow["ListName"] as string;
                // ListDescription, Comment and dspDesc are applied in order, each overwriting the
                // last. A blank or whitespace-only field is skipped, so the last non-blank one
                // wins.
                if (!string.IsNullOrEmpty(p_objDataRow["ListDescription"] as string))
                {
                    if (p_objDataRow["ListDescription"].ToString().Trim() != "")
                    {
                        entry.Summary.Text = p_objDataRow["ListDescription"] as string;
                        entry.Content.Content = p_objDataRow["ListDescription"] as string;
                    }
                }

                if (!string.IsNullOrEmpty(p_objDataRow["Comment"] as string))
                {
                    if (p_objDataRow["Comment"].ToString().Trim() != "")
                    {
                        entry.Summary.Text = p_objDataRow["Comment"] as string;
                        entry.Content.Content = p_objDataRow["Comment"] as string;
                    }
                }

                if (!string.IsNullOrEmpty(p_objDataRow["dspDesc"] as string))
                {
                    if (p_objDataRow["dspDesc"].ToString().Trim() != "")
                    {
                        entry.Summary.Text = p_objDataRow["dspDesc"] as string;
                        entry.Content.Content = p_objDataRow["dspDesc"] as string;
                    }
                }

                Google.GData.Contacts.GroupEntry groupEntry;

                // The group is inserted on the default groups feed through the OAuth service,
                // acting as UserName on ObjectHolder.DomainName.
                groupEntry = oAuthService.Insert(new OAuthUri("https://www.google.com/m8/feeds/groups/default/full", UserName, ObjectHolder.DomainName), entry);

                return groupEntry;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ContactMigration class -> CreateContactGroup() : " + ex.Message);
                m_objLogFile.Error("ContactMigration class -> CreateContactGroup() : " + ex.StackTrace);

                /* Return null if there is an error */
                return null;
            }
        }
    }
}
