// Stand-in for the Google Data client library, which is not served, and for the Google Apps servers,
// which can't be had: what a service is sent is kept in a local folder that stands in for the domain's
// accounts (app setting "GoogleAppsStandInFolder"), one folder per user (user@domain):
//   mail/<n>.eml            each mail item of a batch: "X-GApps-Label:" / "X-GApps-Property:" lines, then its RFC 822 text
//   contacts/, groups/, calendar/<id>.xml   each entry, read back by GetContacts, GetGroups and queries
// Sign-in (credentials, tokens, OAuth keys) is a plain stand-in that takes any credentials.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Google.GData.Client
{
    public enum GDataRequestType { Query, Insert, Update, Delete, Batch }

    public class AtomId
    {
        public string AbsoluteUri { get; set; }
    }

    public class AtomTextConstruct
    {
        public string Text { get; set; }
    }

    public class AtomContent
    {
        public string Content { get; set; }
    }

    public class GDataBatchEntryData
    {
        public string Id { get; set; }
        public GDataBatchStatus Status { get; set; }
    }

    /// <summary>What the server answered for one entry of a batch: 201 when it was created.</summary>
    public class GDataBatchStatus
    {
        public int Code { get; set; }
        public string Reason { get; set; }
    }

    public class AtomEntry
    {
        public AtomEntry()
        {
            Id = new AtomId();
            Title = new AtomTextConstruct();
            Summary = new AtomTextConstruct();
            Content = new AtomContent();
        }

        public AtomId Id { get; set; }
        public AtomTextConstruct Title { get; set; }
        public AtomTextConstruct Summary { get; set; }
        public AtomContent Content { get; set; }
        [XmlIgnore]
        public GDataBatchEntryData BatchData { get; set; }
    }

    public class GDataRequestException : Exception
    {
        public GDataRequestException(string message) : base(message)
        {
            ResponseString = message;
        }

        public string ResponseString { get; private set; }
    }

    public class GOAuthRequestFactory
    {
        public GOAuthRequestFactory(string service, string application)
        {
        }

        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }
    }

    /// <summary>A feed address on behalf of one user of the domain (two-legged OAuth).</summary>
    public class OAuthUri : Uri
    {
        public OAuthUri(string uri, string user, string domain) : base(uri)
        {
            User = user.Contains("@") ? user : user + "@" + domain;
        }

        public string User { get; private set; }
    }

    public class RequestSettings
    {
        public RequestSettings(string application, string user, string password)
        {
            User = user;
        }

        public RequestSettings(string application, string consumerKey, string consumerSecret, string user, string domain)
        {
            User = user.Contains("@") ? user : user + "@" + domain;
        }

        public bool AutoPaging { get; set; }
        internal string User { get; private set; }
    }

    public class Feed<T>
    {
        public Feed(IEnumerable<T> entries)
        {
            Entries = entries.ToList();
        }

        public IEnumerable<T> Entries { get; private set; }
    }

    public class Service
    {
        private string m_User;

        public Service(string application)
        {
        }

        public GOAuthRequestFactory RequestFactory { get; set; }

        public void setUserCredentials(string user, string password)
        {
            m_User = user;
        }

        public string QueryAuthenticationToken()
        {
            return "token:" + m_User;
        }

        public void SetAuthenticationToken(string token)
        {
            m_User = token.Substring("token:".Length);
        }

        public TEntry Insert<TEntry>(Uri feedUri, TEntry entry) where TEntry : AtomEntry
        {
            StandIn.Save(userOf(feedUri), entry);
            return entry;
        }

        public Stream EntrySend(Uri feedUri, AtomEntry entry, GDataRequestType type)
        {
            StandIn.Save(userOf(feedUri), entry);
            return new MemoryStream();
        }

        protected List<T> Entries<T>(Uri feedUri) where T : AtomEntry
        {
            return StandIn.Load<T>(userOf(feedUri));
        }

        // ".../feeds/contacts/<user>/full", ".../calendar/feeds/<user>/private/full"; "default" is the signed-in user.
        private string userOf(Uri feedUri)
        {
            if (feedUri is OAuthUri) return ((OAuthUri)feedUri).User;
            string[] segments = feedUri.AbsolutePath.Split('/');
            int feeds = Array.IndexOf(segments, "feeds");
            string user = Uri.UnescapeDataString(segments[feeds + (segments[feeds + 1].Contains("@") || segments[feeds + 1] == "default" ? 1 : 2)]);
            return user == "default" ? m_User : user;
        }
    }

    /// <summary>The local folder that stands in for the domain's Google Apps accounts.</summary>
    public static class StandIn
    {
        public static string Folder
        {
            get
            {
                string folder = ConfigurationManager.AppSettings["GoogleAppsStandInFolder"] ?? "GoogleApps";
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
            }
        }

        public static string UserFolder(string user, string kind)
        {
            string folder = Path.Combine(Folder, user.ToLowerInvariant(), kind);
            Directory.CreateDirectory(folder);
            return folder;
        }

        internal static void Save(string user, AtomEntry entry)
        {
            string kind = kindOf(entry.GetType());
            if (string.IsNullOrEmpty(entry.Id.AbsoluteUri))
            {
                entry.Id.AbsoluteUri = "https://www.google.com/m8/feeds/" + kind + "/" + Uri.EscapeDataString(user) + "/base/" + Guid.NewGuid().ToString("N");
            }
            string file = Path.Combine(UserFolder(user, kind), entry.Id.AbsoluteUri.Substring(entry.Id.AbsoluteUri.LastIndexOf('/') + 1) + ".xml");
            using (StreamWriter writer = new StreamWriter(file))
            {
                new XmlSerializer(entry.GetType()).Serialize(writer, entry);
            }
        }

        internal static List<T> Load<T>(string user) where T : AtomEntry
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            return Directory.GetFiles(UserFolder(user, kindOf(typeof(T))), "*.xml").OrderBy(file => File.GetLastWriteTimeUtc(file)).ThenBy(file => file)
                .Select(file => { using (StreamReader reader = new StreamReader(file)) return (T)serializer.Deserialize(reader); }).ToList();
        }

        private static string kindOf(Type type)
        {
            return type.Name == "GroupEntry" ? "groups" : type.Name == "EventEntry" ? "calendar" : "contacts";
        }
    }
}
