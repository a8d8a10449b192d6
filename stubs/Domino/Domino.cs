// Stand-in for Lotus Notes/Domino (Interop.Domino), a host program that can't be had here. A "Notes
// database" is a plain XML file; GetDatabase returns null for a file it can't read, as Notes does for an
// encrypted NSF. The format:
//
//   <database>
//     <view name="($Inbox)">                       a view; folder="true" marks a folder (name "Projects" ...)
//       <document id="101" created="2024-01-02T09:00:00" encrypted="false">
//         <item name="Subject">Hello</item>                                   text
//         <item name="SendTo"><value>bob@example.com</value><value>..</value></item>   text list
//         <item name="DeliveredDate" type="datetime">2024-01-02T10:00:00</item>        date-time
//         <attachment name="notes.txt">content of the attached file</attachment>      ($FILE item)
//       </document>
//     </view>
//   </database>
//
// GetItemValue returns object[]; a missing item gives { "" }. Note IDs are unique in the file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Domino
{
    public class NotesSession
    {
        public void Initialize(string password)
        {
        }

        public NotesDatabase GetDatabase(string server, string path, bool createOnFail)
        {
            try
            {
                return new NotesDatabase(XDocument.Load(path).Root);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class NotesSessionClass : NotesSession
    {
    }

    public class NotesDbDirectory
    {
    }

    public class NotesDatabase
    {
        private readonly List<NotesView> m_Views;

        internal NotesDatabase(XElement root)
        {
            m_Views = root.Elements("view").Select(view => new NotesView(view)).ToList();
        }

        public object Views { get { return m_Views.ToArray(); } }

        public NotesView GetView(string name)
        {
            return m_Views.FirstOrDefault(view => view.Name == name);
        }

        public NotesDocument GetDocumentByID(string noteId)
        {
            return m_Views.SelectMany(view => view.Documents).FirstOrDefault(document => document.NoteID == noteId);
        }
    }

    public class NotesView
    {
        internal readonly List<NotesDocument> Documents;

        internal NotesView(XElement view)
        {
            Name = (string)view.Attribute("name");
            IsFolder = (bool?)view.Attribute("folder") ?? false;
            Documents = view.Elements("document").Select(document => new NotesDocument(document)).ToList();
        }

        public string Name { get; private set; }

        public bool IsFolder { get; private set; }

        public NotesViewEntryCollection AllEntries { get { return new NotesViewEntryCollection(Documents.Count); } }

        public NotesDocument GetFirstDocument()
        {
            return Documents.FirstOrDefault();
        }

        public NotesDocument GetNextDocument(NotesDocument document)
        {
            int index = Documents.FindIndex(each => each.NoteID == document.NoteID);
            return index + 1 < Documents.Count ? Documents[index + 1] : null;
        }
    }

    public class NotesViewEntryCollection
    {
        internal NotesViewEntryCollection(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }

    public class NotesDocument
    {
        private readonly XElement m_Document;

        internal NotesDocument(XElement document)
        {
            m_Document = document;
        }

        public string NoteID { get { return (string)m_Document.Attribute("id"); } }

        public bool IsDeleted { get { return false; } }

        public bool SaveMessageOnSend { get { return false; } }

        public bool IsEncrypted { get { return (bool?)m_Document.Attribute("encrypted") ?? false; } }

        public int Size { get { return m_Document.Value.Length; } }

        public object Created
        {
            get { return m_Document.Attribute("created") == null ? DateTime.MinValue : (DateTime)m_Document.Attribute("created"); }
        }

        public object Items
        {
            get
            {
                List<NotesItem> items = m_Document.Elements("item").Select(item => new NotesItem((string)item.Attribute("name"), values(item))).ToList();
                object[] files = m_Document.Elements("attachment").Select(file => (object)(string)file.Attribute("name")).ToArray();
                if (files.Length > 0) items.Add(new NotesItem("$FILE", files));
                return items.ToArray();
            }
        }

        public object[] GetItemValue(string name)
        {
            XElement item = m_Document.Elements("item").FirstOrDefault(each => string.Equals((string)each.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
            return item == null ? new object[] { "" } : values(item);
        }

        public NotesEmbeddedObject GetAttachment(string name)
        {
            XElement file = m_Document.Elements("attachment").FirstOrDefault(each => (string)each.Attribute("name") == name);
            return file == null ? null : new NotesEmbeddedObject(name, file.Value);
        }

        private static object[] values(XElement item)
        {
            string type = (string)item.Attribute("type");
            IEnumerable<string> texts = item.Elements("value").Any() ? item.Elements("value").Select(value => value.Value) : new[] { item.Value };
            return texts.Select(text => type == "datetime" ? DateTime.Parse(text, CultureInfo.InvariantCulture)
                : type == "number" ? (object)double.Parse(text, CultureInfo.InvariantCulture) : text).ToArray();
        }
    }

    public class NotesItem
    {
        internal NotesItem(string name, object[] values)
        {
            Name = name;
            Values = values;
        }

        public string Name { get; private set; }

        public object[] Values { get; private set; }
    }

    public class NotesEmbeddedObject
    {
        private readonly string m_Content;

        internal NotesEmbeddedObject(string name, string content)
        {
            Name = name;
            m_Content = content;
        }

        public string Name { get; private set; }

        public void ExtractFile(string path)
        {
            File.WriteAllText(path, m_Content);
        }
    }
}
