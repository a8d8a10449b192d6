using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Windows.Forms;
using Google.GData.Client;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Runs the program's windows in the test: handlers, alerts, stand-in NSF files and what reached Google Apps.</summary>
    static class Ui
    {
        /// <summary>Runs the action and closes every alert it shows; returns their texts.</summary>
        public static List<string> Alerts(Action action)
        {
            var texts = new List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form.GetType().Name == "MessageBoxForm").ToList())
                {
                    texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.Close();
                }
            };
            timer.Start();
            try
            {
                action();
                Application.DoEvents();
            }
            finally
            {
                timer.Stop();
            }
            return texts;
        }

        /// <summary>Calls a control's own event handler, as its button or event would.</summary>
        public static void Raise(object control, string handler)
        {
            control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { null, EventArgs.Empty });
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Runs SQL on the QUARENOR database; returns the first value it reads.</summary>
        public static object Sql(string sql)
        {
            using (var connection = new MySqlConnection(System.Configuration.ConfigurationManager.AppSettings["ConnectionString"]))
            using (var command = new MySqlCommand(sql, connection))
            {
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        public static string Unique(string name)
        {
            return name + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>The mails (labels, properties and message) that the Google Apps stand-in holds for a user.</summary>
        public static List<string> Mails(string user)
        {
            return Directory.GetFiles(StandIn.UserFolder(user + "@example.com", "mail"), "*.eml").Select(File.ReadAllText).ToList();
        }

        /// <summary>A stand-in NSF file (the XML of stubs/Domino) with the given views.</summary>
        public static string Nsf(string name, params string[] views)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "nsf", name + ".nsf");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "<database>" + string.Concat(views) + "</database>");
            return path;
        }

        public static string View(string name, params string[] documents)
        {
            bool folder = !name.StartsWith("(");
            return "<view name=\"" + name + "\"" + (folder ? " folder=\"true\"" : "") + ">" + string.Concat(documents) + "</view>";
        }

        static int s_NoteId = 1000;

        /// <summary>A document: items as name/value pairs (a DateTime value is a date-time item, a string[] a text list).</summary>
        public static string Doc(params object[] items)
        {
            string xml = "<document id=\"" + (++s_NoteId) + "\">";
            for (int i = 0; i < items.Length; i += 2)
            {
                string name = SecurityElement.Escape((string)items[i]);
                object value = items[i + 1];
                if (name == "attachment")
                    xml += "<attachment name=\"" + ((string[])value)[0] + "\">" + SecurityElement.Escape(((string[])value)[1]) + "</attachment>";
                else if (value is DateTime)
                    xml += "<item name=\"" + name + "\" type=\"datetime\">" + ((DateTime)value).ToString("s") + "</item>";
                else if (value is string[])
                    xml += "<item name=\"" + name + "\">" + string.Concat(((string[])value).Select(v => "<value>" + SecurityElement.Escape(v) + "</value>")) + "</item>";
                else
                    xml += "<item name=\"" + name + "\">" + SecurityElement.Escape(value.ToString()) + "</item>";
            }
            return xml + "</document>";
        }

        public static string Mail(string subject, DateTime delivered, params object[] more)
        {
            return Doc(new object[] { "Form", "Memo", "Subject", subject, "From", "Ann Sender <ann@example.org>", "SendTo", "bob@example.com",
                "DeliveredDate", delivered, "Body", "Body of " + subject }.Concat(more).ToArray());
        }
    }
}
