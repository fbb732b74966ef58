// Stand-in for Aspose.Email's Outlook items (Aspose.Email.Outlook), which needs a paid licence.
// A MapiMessage is a message class with named properties and attachments, as the store keeps them;
// the interpretor turns it into a MIME message through MimeKit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Mail;
using MimeKit;

namespace Aspose.Email.Outlook
{
    public class MapiMessage
    {
        public MapiMessage()
        {
            Properties = new Dictionary<string, string>();
            Attachments = new List<MapiAttachment>();
        }

        public string MessageClass { get; set; }

        internal Dictionary<string, string> Properties { get; private set; }

        public List<MapiAttachment> Attachments { get; private set; }

        internal string this[string name]
        {
            get
            {
                string value;
                return Properties.TryGetValue(name, out value) ? value : "";
            }
        }

        internal DateTime GetDate(string name)
        {
            DateTime value;
            DateTime.TryParse(this[name], CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
            return value;
        }

        public static MapiMessage FromMailMessage(Aspose.Email.Mail.MailMessage mailMessage)
        {
            MimeMessage mime = mailMessage.Mime;
            MapiMessage message = new MapiMessage { MessageClass = "IPM.Note" };
            message.Properties["Subject"] = mime.Subject ?? "";
            message.Properties["From"] = mime.From.ToString();
            message.Properties["To"] = mime.To.ToString();
            message.Properties["Cc"] = mime.Cc.ToString();
            message.Properties["Bcc"] = mime.Bcc.ToString();
            message.Properties["Date"] = mailMessage.Date.ToString("s", CultureInfo.InvariantCulture);
            message.Properties["Body"] = mime.TextBody ?? "";
            message.Properties["HtmlBody"] = mime.HtmlBody ?? "";
            foreach (MimePart part in mime.Attachments.OfType<MimePart>())
            {
                using (MemoryStream data = new MemoryStream())
                {
                    part.Content.DecodeTo(data);
                    message.Attachments.Add(new MapiAttachment { LongFileName = part.FileName, Data = data.ToArray() });
                }
            }
            return message;
        }

        public object ToMapiMessageItem()
        {
            if (MessageClass == "IPM.Contact")
                return new MapiContact(this);
            if (MessageClass == "IPM.Appointment")
                return new MapiCalendar(this);
            return this;
        }
    }

    public class MapiAttachment
    {
        public string LongFileName { get; set; }

        public string DisplayName { get; set; }

        public string FileName { get; set; }

        internal byte[] Data { get; set; }

        public void Save(string path)
        {
            File.WriteAllBytes(path, Data);
        }
    }

    public class MailMessageInterpretorFactory
    {
        private static readonly MailMessageInterpretorFactory instance = new MailMessageInterpretorFactory();

        public static MailMessageInterpretorFactory Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The message class is ignored, so every class gets the same interpretor, which builds a
        /// plain note; Aspose picks the interpretor by message class.
        /// </summary>
        public MailMessageInterpretor GetIntepretor(string messageClass)
        {
            return new MailMessageInterpretor();
        }
    }

    public class MailMessageInterpretor
    {
        public Aspose.Email.Mail.MailMessage Interpret(MapiMessage message)
        {
            MimeMessage mime = new MimeMessage();
            AddAddresses(mime.From, message["From"]);
            AddAddresses(mime.To, message["To"]);
            AddAddresses(mime.Cc, message["Cc"]);
            AddAddresses(mime.Bcc, message["Bcc"]);
            mime.Subject = message["Subject"];
            if (message["Date"].Length > 0)
                mime.Date = new DateTimeOffset(message.GetDate("Date"));
            BodyBuilder body = new BodyBuilder();
            if (message["Body"].Length > 0)
                body.TextBody = message["Body"];
            if (message["HtmlBody"].Length > 0)
                body.HtmlBody = message["HtmlBody"];
            foreach (MapiAttachment attachment in message.Attachments)
            {
                // An attachment may have no name, which MimeKit's Add(fileName, data) refuses.
                if (string.IsNullOrEmpty(attachment.LongFileName))
                    body.Attachments.Add(new MimePart { Content = new MimeContent(new MemoryStream(attachment.Data)), ContentDisposition = new ContentDisposition(ContentDisposition.Attachment), ContentTransferEncoding = ContentEncoding.Base64 });
                else
                    body.Attachments.Add(attachment.LongFileName, attachment.Data);
            }
            mime.Body = body.ToMessageBody();
            return new Aspose.Email.Mail.MailMessage(mime);
        }

        private static void AddAddresses(InternetAddressList list, string addresses)
        {
            InternetAddressList parsed;
            if (addresses.Length > 0 && InternetAddressList.TryParse(addresses, out parsed))
                list.AddRange(parsed);
        }
    }

    public class MapiCalendar
    {
        internal MapiCalendar(MapiMessage message)
        {
            Subject = message["Subject"];
            Location = message["Location"];
            Body = message["Body"];
            StartDate = message.GetDate("StartDate");
            EndDate = message.GetDate("EndDate");
        }

        public string Subject { get; private set; }

        public string Location { get; private set; }

        public string Body { get; private set; }

        public DateTime StartDate { get; private set; }

        public DateTime EndDate { get; private set; }

        /// <summary>Writes the appointment as an iCalendar file holding one VEVENT.</summary>
        public void Save(string path, AppointmentSaveFormat format)
        {
            // The format argument is ignored and the file is always iCalendar text, whereas Aspose
            // also writes an Outlook MSG file for AppointmentSaveFormat.Msg.
            StringBuilder ics = new StringBuilder();
            ics.Append("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//NorreRen stubs//MapiCalendar//EN\r\nBEGIN:VEVENT\r\n");
            ics.Append("UID:" + Guid.NewGuid() + "\r\n");
            ics.Append("DTSTAMP:" + DateTime.UtcNow.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture) + "\r\n");
            ics.Append("DTSTART:" + StartDate.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture) + "\r\n");
            ics.Append("DTEND:" + EndDate.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture) + "\r\n");
            ics.Append("SUMMARY:" + EscapeText(Subject) + "\r\n");
            ics.Append("LOCATION:" + EscapeText(Location) + "\r\n");
            ics.Append("DESCRIPTION:" + EscapeText(Body) + "\r\n");
            ics.Append("END:VEVENT\r\nEND:VCALENDAR\r\n");
            File.WriteAllText(path, ics.ToString());
        }

        private static string EscapeText(string text)
        {
            return text.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }
    }

    public class MapiContact
    {
        internal MapiContact(MapiMessage message)
        {
            NameInfo = new MapiContactNamePropertySet(message);
            Telephones = new MapiContactTelephonePropertySet(message);
            PhysicalAddresses = new MapiContactPhysicalAddressPropertySet(message);
            ElectronicAddresses = new MapiContactElectronicAddressPropertySet(message);
            ProfessionalInfo = new MapiContactProfessionalPropertySet(message);
            PersonalInfo = new MapiContactPersonalInfoPropertySet(message);
        }

        public MapiContactNamePropertySet NameInfo { get; private set; }

        public MapiContactTelephonePropertySet Telephones { get; private set; }

        public MapiContactPhysicalAddressPropertySet PhysicalAddresses { get; private set; }

        public MapiContactElectronicAddressPropertySet ElectronicAddresses { get; private set; }

        public MapiContactProfessionalPropertySet ProfessionalInfo { get; private set; }

        public MapiContactPersonalInfoPropertySet PersonalInfo { get; private set; }
    }

    public class MapiContactNamePropertySet
    {
        internal MapiContactNamePropertySet(MapiMessage message)
        {
            DisplayName = message["DisplayName"];
            GivenName = message["GivenName"];
            MiddleName = message["MiddleName"];
            Surname = message["Surname"];
        }

        public string DisplayName { get; private set; }

        public string GivenName { get; private set; }

        public string MiddleName { get; private set; }

        public string Surname { get; private set; }
    }

    public class MapiContactTelephonePropertySet
    {
        internal MapiContactTelephonePropertySet(MapiMessage message)
        {
            MobileTelephoneNumber = message["MobileTelephoneNumber"];
            HomeTelephoneNumber = message["HomeTelephoneNumber"];
            BusinessTelephoneNumber = message["BusinessTelephoneNumber"];
        }

        public string MobileTelephoneNumber { get; private set; }

        public string HomeTelephoneNumber { get; private set; }

        public string BusinessTelephoneNumber { get; private set; }
    }

    public class MapiContactPhysicalAddressPropertySet
    {
        internal MapiContactPhysicalAddressPropertySet(MapiMessage message)
        {
            WorkAddress = new MapiContactPhysicalAddress(message, "Work");
            HomeAddress = new MapiContactPhysicalAddress(message, "Home");
        }

        public MapiContactPhysicalAddress WorkAddress { get; private set; }

        public MapiContactPhysicalAddress HomeAddress { get; private set; }
    }

    public class MapiContactPhysicalAddress
    {
        internal MapiContactPhysicalAddress(MapiMessage message, string prefix)
        {
            City = message[prefix + "City"];
            Country = message[prefix + "Country"];
            PostalCode = message[prefix + "PostalCode"];
            StateOrProvince = message[prefix + "StateOrProvince"];
            Street = message[prefix + "Street"];
        }

        public string City { get; private set; }

        public string Country { get; private set; }

        public string PostalCode { get; private set; }

        public string StateOrProvince { get; private set; }

        public string Street { get; private set; }
    }

    public class MapiContactElectronicAddressPropertySet
    {
        internal MapiContactElectronicAddressPropertySet(MapiMessage message)
        {
            Email1 = new MapiContactElectronicAddress(message["Email1"]);
            HomeFax = new MapiContactElectronicAddress(message["HomeFax"]);
            BusinessFax = new MapiContactElectronicAddress(message["BusinessFax"]);
        }

        public MapiContactElectronicAddress Email1 { get; private set; }

        public MapiContactElectronicAddress HomeFax { get; private set; }

        public MapiContactElectronicAddress BusinessFax { get; private set; }
    }

    public class MapiContactElectronicAddress
    {
        /// <summary>
        /// Both fields take the one value, so an e-mail entry also reports it as a fax number and a
        /// fax entry as an e-mail address; in Aspose these are separate properties.
        /// </summary>
        internal MapiContactElectronicAddress(string value)
        {
            EmailAddress = value;
            FaxNumber = value;
        }

        public string EmailAddress { get; private set; }

        public string FaxNumber { get; private set; }
    }

    public class MapiContactProfessionalPropertySet
    {
        internal MapiContactProfessionalPropertySet(MapiMessage message)
        {
            Title = message["Title"];
            CompanyName = message["CompanyName"];
            DepartmentName = message["DepartmentName"];
        }

        public string Title { get; private set; }

        public string CompanyName { get; private set; }

        public string DepartmentName { get; private set; }
    }

    public class MapiContactPersonalInfoPropertySet
    {
        internal MapiContactPersonalInfoPropertySet(MapiMessage message)
        {
            BusinessHomePage = message["BusinessHomePage"];
        }

        public string BusinessHomePage { get; private set; }
    }
}
