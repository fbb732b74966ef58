// Stand-in for Aspose.Email's PST store (Aspose.Email.Outlook.Pst), which needs a paid licence.
// A store is a UTF-8 XML file in the plain format that README.md describes, not an Outlook PST:
// <store name> holds one root <folder name class>, folders hold <folder> and <message class>,
// messages hold <property name> and <attachment name> (base64). Every change is written at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Aspose.Email.Outlook.Pst
{
    public enum FileFormatVersion
    {
        Unicode
    }

    public class PersonalStorage : IDisposable
    {
        private readonly string path;
        private readonly XDocument document;

        private PersonalStorage(string path, XDocument document)
        {
            this.path = path;
            this.document = document;
        }

        public static PersonalStorage FromFile(string path)
        {
            using (FileStream stream = File.OpenRead(path))
                return new PersonalStorage(path, XDocument.Load(stream));
        }

        /// <summary>
        /// The version argument is ignored here; Aspose writes the new PST in the format it names.
        /// </summary>
        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            XElement root = new XElement("folder", new XAttribute("name", "Top of Personal Folders"), new XAttribute("class", ""));
            PersonalStorage storage = new PersonalStorage(path, new XDocument(new XElement("store", new XAttribute("name", ""), root)));
            storage.Save();
            return storage;
        }

        public StoreInfo Store
        {
            get { return new StoreInfo(this); }
        }

        public FolderInfo RootFolder
        {
            get { return new FolderInfo(this, document.Root.Element("folder")); }
        }

        public MapiMessage ExtractMessage(MessageInfo messageInfo)
        {
            MapiMessage message = new MapiMessage { MessageClass = (string)messageInfo.Element.Attribute("class") ?? "" };
            foreach (XElement property in messageInfo.Element.Elements("property"))
                message.Properties[(string)property.Attribute("name")] = property.Value;
            foreach (XElement attachment in messageInfo.Element.Elements("attachment"))
                message.Attachments.Add(new MapiAttachment { LongFileName = (string)attachment.Attribute("name"), Data = Convert.FromBase64String(attachment.Value) });
            return message;
        }

        internal XElement StoreElement
        {
            get { return document.Root; }
        }

        internal void Save()
        {
            using (FileStream stream = File.Create(path))
                document.Save(stream);
        }

        /// <summary>
        /// Empty here, while Aspose's Dispose releases the open PST file. This stub keeps no file
        /// open between calls, since every change is saved at once.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class StoreInfo
    {
        private readonly PersonalStorage storage;

        internal StoreInfo(PersonalStorage storage)
        {
            this.storage = storage;
        }

        public void ChangeDisplayName(string displayName)
        {
            storage.StoreElement.SetAttributeValue("name", displayName);
            storage.Save();
        }
    }

    public class FolderInfo
    {
        private readonly PersonalStorage storage;
        private readonly XElement element;

        internal FolderInfo(PersonalStorage storage, XElement element)
        {
            this.storage = storage;
            this.element = element;
        }

        public string DisplayName
        {
            get { return (string)element.Attribute("name") ?? ""; }
        }

        public string ContainerClass
        {
            get { return (string)element.Attribute("class") ?? ""; }
        }

        public int ContentCount
        {
            get { return element.Elements("message").Count(); }
        }

        public bool HasSubFolders
        {
            get { return element.Elements("folder").Any(); }
        }

        public List<FolderInfo> GetSubFolders()
        {
            return element.Elements("folder").Select(folder => new FolderInfo(storage, folder)).ToList();
        }

        public FolderInfo GetSubFolder(string name)
        {
            return GetSubFolders().FirstOrDefault(folder => folder.DisplayName == name);
        }

        public FolderInfo AddSubFolder(string name)
        {
            return AddSubFolder(name, "");
        }

        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            if (GetSubFolder(name) != null)
                throw new InvalidOperationException("A folder named '" + name + "' already exists.");
            XElement folder = new XElement("folder", new XAttribute("name", name), new XAttribute("class", containerClass));
            element.Add(folder);
            storage.Save();
            return new FolderInfo(storage, folder);
        }

        public string AddMessage(MapiMessage message)
        {
            element.Add(new XElement("message", new XAttribute("class", message.MessageClass ?? ""),
                message.Properties.Select(property => new XElement("property", new XAttribute("name", property.Key), property.Value)),
                message.Attachments.Select(attachment => new XElement("attachment", new XAttribute("name", attachment.LongFileName ?? ""), Convert.ToBase64String(attachment.Data)))));
            storage.Save();
            // Gives the folder's message count, where Aspose returns the new message's entry ID.
            return ContentCount.ToString();
        }

        public MessageInfoCollection GetContents(int startIndex, int count)
        {
            MessageInfoCollection contents = new MessageInfoCollection();
            contents.AddRange(element.Elements("message").Skip(startIndex).Take(count).Select(message => new MessageInfo(message)));
            return contents;
        }
    }

    public class MessageInfo
    {
        internal MessageInfo(XElement element)
        {
            Element = element;
        }

        internal XElement Element { get; private set; }
    }

    public class MessageInfoCollection : List<MessageInfo>
    {
    }
}
