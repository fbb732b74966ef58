// Stand-in for Aspose.Email's mail message, its save formats and the mboxrd writer
// (Aspose.Email.Mail, .Formats.Mbox), which need a paid licence. The MIME work is MimeKit's and
// the Outlook MSG work is MsgKit's.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using MimeKit;
using MimeKit.Text;

namespace Aspose.Email.Mail
{
    public enum AppointmentSaveFormat
    {
        Ics
    }

    public class SaveOptions
    {
        public static readonly SaveOptions DefaultEml = new SaveOptions();
        public static readonly SaveOptions DefaultMhtml = new SaveOptions();
        public static readonly SaveOptions DefaultHtml = new SaveOptions();
        public static readonly SaveOptions DefaultMsgUnicode = new SaveOptions();

        private SaveOptions()
        {
        }
    }

    public class MailMessage
    {
        internal MailMessage(MimeMessage mime)
        {
            Mime = mime;
        }

        internal MimeMessage Mime { get; private set; }

        public string Subject
        {
            get { return Mime.Subject ?? ""; }
        }

        /// <summary>
        /// From is a collection here, while in Aspose's MailMessage it is a single MailAddress.
        /// </summary>
        public MailAddressCollection From
        {
            get { return new MailAddressCollection(Mime.From); }
        }

        public MailAddressCollection To
        {
            get { return new MailAddressCollection(Mime.To); }
        }

        public MailAddressCollection CC
        {
            get { return new MailAddressCollection(Mime.Cc); }
        }

        public MailAddressCollection Bcc
        {
            get { return new MailAddressCollection(Mime.Bcc); }
        }

        /// <summary>
        /// Date can only be read here; Aspose's MailMessage.Date can also be set.
        /// </summary>
        public DateTime Date
        {
            get { return Mime.Date.DateTime; }
        }

        public string HtmlBody
        {
            get { return Mime.HtmlBody; }
            set
            {
                BodyBuilder body = new BodyBuilder { TextBody = Mime.TextBody, HtmlBody = value };
                foreach (MimeEntity attachment in Mime.Attachments.ToList())
                    body.Attachments.Add(attachment);
                Mime.Body = body.ToMessageBody();
            }
        }

        public IEnumerable<Attachment> Attachments
        {
            get { return Mime.Attachments.OfType<MimePart>().Select(part => new Attachment(part)).ToList(); }
        }

        /// <summary>The HTML body, or else the text body escaped for HTML.</summary>
        internal string HtmlText
        {
            get { return Mime.HtmlBody ?? "<pre>" + WebUtility.HtmlEncode(Mime.TextBody ?? "") + "</pre>"; }
        }

        public static MailMessage Load(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            MemoryStream eml = new MemoryStream();
            if (data.Length > 3 && data[0] == 0xD0 && data[1] == 0xCF && data[2] == 0x11 && data[3] == 0xE0)
                MsgKit.Converter.ConvertMsgToEml(new MemoryStream(data), eml);
            else
                eml.Write(data, 0, data.Length);
            eml.Position = 0;
            return new MailMessage(MimeMessage.Load(eml));
        }

        public void Save(string path, SaveOptions options)
        {
            if (options == SaveOptions.DefaultHtml)
            {
                File.WriteAllText(path, HtmlText);
            }
            else if (options == SaveOptions.DefaultMhtml)
            {
                MimeEntity body = Mime.Body;
                Mime.Body = new MultipartRelated { Root = new TextPart(TextFormat.Html) { Text = HtmlText } };
                Mime.WriteTo(path);
                Mime.Body = body;
            }
            else if (options == SaveOptions.DefaultMsgUnicode)
            {
                using (MemoryStream eml = new MemoryStream())
                using (FileStream msg = File.Create(path))
                {
                    Mime.WriteTo(eml);
                    eml.Position = 0;
                    MsgKit.Converter.ConvertEmlToMsg(eml, msg);
                }
            }
            else
            {
                Mime.WriteTo(path);
            }
        }
    }

    /// <summary>A message's addresses, whose text reads "Name &lt;address&gt;, address".</summary>
    public class MailAddressCollection
    {
        private readonly InternetAddressList addresses;

        internal MailAddressCollection(InternetAddressList addresses)
        {
            this.addresses = addresses;
        }

        public int Count
        {
            get { return addresses.Count; }
        }

        public override string ToString()
        {
            return string.Join(", ", addresses.Mailboxes.Select(mailbox => string.IsNullOrEmpty(mailbox.Name) || mailbox.Name == mailbox.Address ? mailbox.Address : mailbox.Name + " <" + mailbox.Address + ">"));
        }
    }

    public class Attachment
    {
        private readonly MimePart part;

        internal Attachment(MimePart part)
        {
            this.part = part;
        }

        public string Name
        {
            get { return part.FileName; }
        }

        public void Save(string path)
        {
            using (FileStream stream = File.Create(path))
                part.Content.DecodeTo(stream);
        }
    }
}

namespace Aspose.Email.Formats.Mbox
{
    using Aspose.Email.Mail;

    /// <summary>Appends messages to an mbox file in mboxrd form.</summary>
    public class MboxrdStorageWriter : IDisposable
    {
        private readonly StreamWriter writer;

        public MboxrdStorageWriter(string path, bool append)
        {
            writer = new StreamWriter(path, append, new UTF8Encoding(false)) { NewLine = "\n" };
        }

        public void WriteMessage(MailMessage message)
        {
            MailboxAddress sender = message.Mime.From.Mailboxes.FirstOrDefault();
            DateTime date = message.Date;
            writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "From {0} {1:ddd MMM} {2,2} {1:HH:mm:ss yyyy}",
                sender == null ? "MAILER-DAEMON" : sender.Address, date, date.Day));
            FormatOptions options = FormatOptions.Default.Clone();
            options.NewLineFormat = NewLineFormat.Unix;
            using (MemoryStream text = new MemoryStream())
            {
                message.Mime.WriteTo(options, text);
                foreach (string line in Encoding.UTF8.GetString(text.ToArray()).TrimEnd('\n').Split('\n'))
                    writer.WriteLine(line.TrimStart('>').StartsWith("From ") ? ">" + line : line);
            }
            writer.WriteLine();
        }

        public void Dispose()
        {
            writer.Dispose();
        }
    }
}
