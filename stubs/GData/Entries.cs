// Stand-in for the Google Data client library (see Client.cs): the entry types the program builds and reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;

namespace Google.GData.Extensions
{
    public class EMail
    {
        public EMail() { }
        public EMail(string address) { Address = address; }
        public string Address { get; set; }
        public bool Primary { get; set; }
        public string Rel { get; set; }
    }

    public class Name
    {
        public string FullName { get; set; }
        public string GivenName { get; set; }
        public string AdditionalName { get; set; }
        public string FamilyName { get; set; }
    }

    public class PhoneNumber
    {
        public PhoneNumber() { }
        public PhoneNumber(string value) { Value = value; }
        public string Value { get; set; }
        public string Rel { get; set; }
    }

    public class StructuredPostalAddress
    {
        public string Street { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string Postcode { get; set; }
        public string Country { get; set; }
        public string FormattedAddress { get; set; }
        public string Rel { get; set; }
    }

    public class When
    {
        public When() { }
        public When(DateTime start, DateTime end, bool allDay) { StartTime = start; EndTime = end; AllDay = allDay; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool AllDay { get; set; }
    }

    public class Where
    {
        public string ValueString { get; set; }
    }

    public class Recurrence
    {
        public string Value { get; set; }
    }
}

namespace Google.GData.Contacts
{
    public static class ContactsRelationships
    {
        public const string IsHome = "http://schemas.google.com/g/2005#home";
        public const string IsWork = "http://schemas.google.com/g/2005#work";
        public const string IsOther = "http://schemas.google.com/g/2005#other";
    }

    public class GroupMembership
    {
        public string HRef { get; set; }
    }

    public class ContactEntry : AtomEntry
    {
        public ContactEntry()
        {
            Emails = new List<EMail>();
            Phonenumbers = new List<PhoneNumber>();
            PostalAddresses = new List<StructuredPostalAddress>();
            GroupMembership = new List<GroupMembership>();
        }

        public Name Name { get; set; }
        public List<EMail> Emails { get; set; }
        public List<PhoneNumber> Phonenumbers { get; set; }
        public List<StructuredPostalAddress> PostalAddresses { get; set; }
        public List<GroupMembership> GroupMembership { get; set; }
    }

    public class GroupEntry : AtomEntry
    {
    }

    public class ContactsFeed
    {
        public ContactsFeed(IEnumerable<ContactEntry> entries) { Entries = entries.ToList(); }
        public List<ContactEntry> Entries { get; private set; }
    }

    public class ContactsQuery
    {
        public ContactsQuery(string uri) { Uri = new Uri(uri); }
        public Uri Uri { get; private set; }
        public static string CreateContactsUri(string user) { return "https://www.google.com/m8/feeds/contacts/" + user + "/full"; }
    }

    public class ContactsService : Service
    {
        public ContactsService(string application) : base(application) { }

        public ContactsFeed Query(ContactsQuery query) { return new ContactsFeed(Entries<ContactEntry>(query.Uri)); }
    }
}

namespace Google.Contacts
{
    public class Contact
    {
        public Contact(ContactEntry entry) { ContactEntry = entry; }
        public ContactEntry ContactEntry { get; private set; }
        public string Title { get { return ContactEntry.Name != null && ContactEntry.Name.FullName != null ? ContactEntry.Name.FullName : ContactEntry.Title.Text; } }
        public List<GroupMembership> GroupMembership { get { return ContactEntry.GroupMembership; } }
    }

    public class Group
    {
        public Group(GroupEntry entry) { GroupEntry = entry; }
        public GroupEntry GroupEntry { get; private set; }
        public string Title { get { return GroupEntry.Title.Text; } }
    }

    public class ContactsRequest
    {
        private readonly ContactsService m_Service = new ContactsService("");
        private readonly string m_User;

        public ContactsRequest(RequestSettings settings) { m_User = settings.User; }

        public Feed<Contact> GetContacts() { return new Feed<Contact>(StandIn.Load<ContactEntry>(m_User).Select(entry => new Contact(entry))); }

        public Feed<Group> GetGroups() { return new Feed<Group>(StandIn.Load<GroupEntry>(m_User).Select(entry => new Group(entry))); }

        public Contact Update(Contact contact)
        {
            m_Service.Insert(new OAuthUri("https://www.google.com/m8/feeds/contacts/default/full", m_User, ""), contact.ContactEntry);
            return contact;
        }
    }
}

namespace Google.GData.Calendar
{
    public class EventEntry : AtomEntry
    {
        public EventEntry()
        {
            Times = new List<When>();
            Locations = new List<Where>();
        }

        public List<When> Times { get; set; }
        public List<Where> Locations { get; set; }
        public Recurrence Recurrence { get; set; }
    }

    public class CalendarService : Service
    {
        public CalendarService(string application) : base(application) { }
    }
}

namespace Google.GData.Extensions.Apps
{
    public class LabelElement
    {
        public LabelElement(string labelName) { LabelName = labelName; }
        public string LabelName { get; private set; }
    }
}

namespace Google.GData.Apps.Migration
{
    using Google.GData.Extensions.Apps;

    public class MailItemPropertyElement
    {
        public static readonly MailItemPropertyElement DRAFT = new MailItemPropertyElement("IS_DRAFT");
        public static readonly MailItemPropertyElement INBOX = new MailItemPropertyElement("IS_INBOX");
        public static readonly MailItemPropertyElement SENT = new MailItemPropertyElement("IS_SENT");
        public static readonly MailItemPropertyElement STARRED = new MailItemPropertyElement("IS_STARRED");
        public static readonly MailItemPropertyElement TRASH = new MailItemPropertyElement("IS_TRASH");
        public static readonly MailItemPropertyElement UNREAD = new MailItemPropertyElement("IS_UNREAD");

        private MailItemPropertyElement(string value) { Value = value; }
        public string Value { get; private set; }
    }

    public class Rfc822MsgElement
    {
        public Rfc822MsgElement(string message) { Value = message; }
        public string Value { get; private set; }
    }

    public class MailItemEntry : AtomEntry
    {
        public MailItemEntry()
        {
            Labels = new List<LabelElement>();
            MailItemProperties = new List<MailItemPropertyElement>();
        }

        public Rfc822MsgElement Rfc822Msg { get; set; }
        public List<LabelElement> Labels { get; private set; }
        public List<MailItemPropertyElement> MailItemProperties { get; private set; }
    }

    public class MailItemFeed
    {
        public MailItemFeed(IEnumerable<MailItemEntry> entries) { Entries = entries.ToList(); }
        public List<MailItemEntry> Entries { get; private set; }
    }

    public class MailItemService : Service
    {
        private static readonly object s_Lock = new object();

        public MailItemService(string domain, string application) : base(application) { }

        /// <summary>
        /// Keeps each mail item in the user's mail folder, its labels and properties above its message; as the
        /// server does, an entry it refuses (an empty message) gets its error status in the returned feed.
        /// </summary>
        public MailItemFeed Batch(string domain, string user, MailItemEntry[] entries)
        {
            lock (s_Lock)
            {
                string folder = StandIn.UserFolder(user.Contains("@") ? user : user + "@" + domain, "mail");
                foreach (MailItemEntry entry in entries)
                {
                    entry.BatchData = entry.BatchData ?? new GDataBatchEntryData();
                    if (entry.Rfc822Msg == null || string.IsNullOrEmpty(entry.Rfc822Msg.Value))
                    {
                        entry.BatchData.Status = new GDataBatchStatus { Code = 400, Reason = "Bad Request: empty rfc822Msg" };
                        continue;
                    }
                    entry.BatchData.Status = new GDataBatchStatus { Code = 201, Reason = "Created" };
                    string head = string.Concat(entry.Labels.Select(label => "X-GApps-Label: " + label.LabelName + "\r\n"))
                        + string.Concat(entry.MailItemProperties.Select(property => "X-GApps-Property: " + property.Value + "\r\n"));
                    File.WriteAllText(Path.Combine(folder, (Directory.GetFiles(folder, "*.eml").Length + 1) + ".eml"), head + entry.Rfc822Msg.Value);
                }
            }
            return new MailItemFeed(entries);
        }
    }
}
