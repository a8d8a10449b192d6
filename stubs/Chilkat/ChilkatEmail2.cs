// Stand-in for the Chilkat email COM object (CHILKATMAILLib2), which is not served: the members
// that QUARENOR's Store and LotusToCloud's NSFReader call, doing the MIME work with MimeKit.
using System;
using System.IO;
using System.Linq;
using MimeKit;

namespace CHILKATMAILLib2
{
    public class ChilkatEmail2
    {
        private MimeMessage m_Message = new MimeMessage();
        private BodyBuilder m_Body;

        public string subject { get { return m_Message.Subject; } set { m_Message.Subject = value; } }

        public string Body
        {
            get { return GetPlainTextBody(); }
            set { body().TextBody = value; }
        }

        public string From
        {
            get { return m_Message.From.Count == 0 ? null : m_Message.From[0].ToString(); }
            set { m_Message.From.Clear(); m_Message.From.Add(mailbox(null, value)); }
        }

        public string FromAddress
        {
            get { return m_Message.From.Mailboxes.Select(mailbox => mailbox.Address).FirstOrDefault(); }
        }

        public DateTime LocalDate
        {
            get { return m_Message.Date.LocalDateTime; }
            set { if (value != DateTime.MinValue) m_Message.Date = new DateTimeOffset(value); }
        }

        /// <summary>1: a return receipt is asked of the sender's address (Disposition-Notification-To).</summary>
        public int ReturnReceipt { get; set; }

        public int SendEncrypted { get; set; }

        public int NumTo { get { return m_Message.To.Count; } }

        public int NumCC { get { return m_Message.Cc.Count; } }

        public int NumAttachments { get { return message().Attachments.Count(); } }

        public void AddTo(string friendlyName, string emailAddress)
        {
            m_Message.To.Add(mailbox(friendlyName, emailAddress));
        }

        public void AddMultipleTo(string addressList) { addAll(m_Message.To, addressList); }

        public void AddMultipleCC(string addressList) { addAll(m_Message.Cc, addressList); }

        public void AddMultipleBcc(string addressList) { addAll(m_Message.Bcc, addressList); }

        public void AddPlainTextAlternativeBody(string text) { body().TextBody = text; }

        public void AddHeaderField(string fieldName, string fieldValue)
        {
            if (!string.IsNullOrEmpty(fieldName)) m_Message.Headers.Add(fieldName, fieldValue ?? "");
        }

        public void AddFileAttachment(string path) { body().Attachments.Add(path); }

        public string GetToAddr(int index) { return ((MailboxAddress)m_Message.To[index]).Address; }

        public string GetCcAddr(int index) { return ((MailboxAddress)m_Message.Cc[index]).Address; }

        public string GetAttachmentFilename(int index)
        {
            MimeEntity attachment = message().Attachments.ElementAt(index);
            return attachment is MimePart ? ((MimePart)attachment).FileName : attachment.ContentDisposition?.FileName;
        }

        public string GetPlainTextBody() { return message().TextBody; }

        public string GetMime()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                FormatOptions crlf = FormatOptions.Default.Clone();
                crlf.NewLineFormat = NewLineFormat.Dos;
                message().WriteTo(crlf, stream);
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public int SaveEml(string path)
        {
            File.WriteAllText(path, GetMime());
            return 1;
        }

        public int SetFromMimeText(string mimeText)
        {
            using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(mimeText ?? "")))
            {
                m_Message = MimeMessage.Load(stream);
            }
            m_Body = null;
            return 1;
        }

        private BodyBuilder body()
        {
            return m_Body ?? (m_Body = new BodyBuilder());
        }

        private MimeMessage message()
        {
            if (m_Body != null) m_Message.Body = m_Body.ToMessageBody();
            if (ReturnReceipt == 1 && !string.IsNullOrEmpty(FromAddress)) m_Message.Headers[HeaderId.DispositionNotificationTo] = FromAddress;
            return m_Message;
        }

        // Chilkat takes comma- or semicolon-separated lists; Notes names that are not addresses are kept as given.
        private static void addAll(InternetAddressList list, string addressList)
        {
            foreach (string address in (addressList ?? "").Split(',', ';'))
            {
                if (address.Trim() != "") list.Add(mailbox(null, address.Trim()));
            }
        }

        // A name that is no address (a Notes name, "Unknown Sender") is kept as the display name of an empty address.
        private static MailboxAddress mailbox(string name, string address)
        {
            MailboxAddress parsed;
            if (MailboxAddress.TryParse(address ?? "", out parsed))
            {
                if (!string.IsNullOrEmpty(name)) parsed.Name = name;
                return parsed;
            }
            return new MailboxAddress(string.IsNullOrEmpty(name) ? address : name, "");
        }
    }

    public class ChilkatEmail2Class : ChilkatEmail2
    {
    }
}
