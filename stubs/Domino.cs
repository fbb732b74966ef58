// Stand-in for Lotus Notes (Domino), a host program. A database is a text file at the path that
// CreateFromTemplate names; each saved document appends its items, MIME headers and content,
// embedded file names and folders to it, so that what a run wrote can be read back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Domino
{
    public enum ACLLEVEL
    {
        ACLLEVEL_READER
    }

    public enum EMBED_TYPE
    {
        EMBED_ATTACHMENT
    }

    public class NotesSession
    {
        public string NotesVersion
        {
            get { return "9.0.1"; }
        }

        public bool ConvertMime { get; set; }

        /// <summary>
        /// Empty here, so any password passes; in Notes, Initialize opens the session with the user
        /// ID and throws on a wrong password.
        /// </summary>
        public void Initialize(string password)
        {
        }

        public NotesDatabase GetDatabase(string server, string fileName, bool createOnFail)
        {
            return new NotesDatabase(fileName);
        }

        public NotesStream CreateStream()
        {
            return new NotesStream();
        }
    }

    public class NotesSessionClass : NotesSession
    {
    }

    public class NotesDatabase
    {
        private readonly string path;

        internal NotesDatabase(string path)
        {
            this.path = path;
        }

        public NotesDatabase CreateFromTemplate(string server, string fileName, bool inherit, int maxSize)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            File.WriteAllText(fileName, "database from template " + path + "\n");
            return new NotesDatabase(fileName);
        }

        public void GrantAccess(string name, ACLLEVEL level)
        {
            Append("access " + name + " " + level + "\n");
        }

        public NotesDocument CreateDocument()
        {
            return new NotesDocument(this);
        }

        internal void Append(string text)
        {
            File.AppendAllText(path, text);
        }
    }

    public class NotesDocument
    {
        private readonly NotesDatabase database;
        private readonly List<NotesItem> items = new List<NotesItem>();

        internal NotesDocument(NotesDatabase database)
        {
            this.database = database;
        }

        public NotesItem ReplaceItemValue(string name, object value)
        {
            items.RemoveAll(item => item.Name == name);
            NotesItem replaced = new NotesItem(name, value is DateTime ? ((DateTime)value).ToString("s", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture));
            items.Add(replaced);
            return replaced;
        }

        public NotesMIMEEntity CreateMIMEEntity(string itemName)
        {
            NotesMIMEEntity entity = new NotesMIMEEntity(itemName);
            items.Add(entity);
            return entity;
        }

        public NotesRichTextItem CreateRichTextItem(string name)
        {
            NotesRichTextItem item = new NotesRichTextItem(name);
            items.Add(item);
            return item;
        }

        /// <summary>
        /// Always true here; in Notes this runs the form's formulas and can report that the
        /// document fails them.
        /// </summary>
        public bool ComputeWithForm(bool doDataTypes, bool raiseError)
        {
            return true;
        }

        public bool Save(bool force, bool makeResponse, bool markRead)
        {
            StringBuilder text = new StringBuilder("document\n");
            foreach (NotesItem item in items)
                text.Append("  " + item.Name + ": " + item.Value.Replace("\n", "\n    ") + "\n");
            database.Append(text.ToString());
            return true;
        }

        public void PutInFolder(string folderName, bool createOnFail)
        {
            database.Append("  folder: " + folderName + "\n");
        }
    }

    public class NotesItem
    {
        internal NotesItem(string name, string value)
        {
            Name = name;
            Value = value;
        }

        internal string Name { get; private set; }

        internal virtual string Value { get; private set; }
    }

    public class NotesStream
    {
        internal string Text { get; private set; }

        public bool Open(string path, string charset)
        {
            Text = File.ReadAllText(path);
            return true;
        }

        public void Close()
        {
        }
    }

    public class NotesMIMEEntity : NotesItem
    {
        private readonly StringBuilder headers = new StringBuilder();
        private string content = "";

        internal NotesMIMEEntity(string name) : base(name, "")
        {
        }

        internal override string Value
        {
            get { return "MIME\n" + headers + "\n" + content; }
        }

        public NotesMIMEHeader CreateHeader(string name)
        {
            return new NotesMIMEHeader(name, headers);
        }

        public void SetContentFromBytes(NotesStream stream, string contentType, int encoding)
        {
            content = "Content-Type: " + contentType + "\n" + stream.Text;
        }
    }

    public class NotesMIMEHeader
    {
        private readonly string name;
        private readonly StringBuilder headers;

        internal NotesMIMEHeader(string name, StringBuilder headers)
        {
            this.name = name;
            this.headers = headers;
        }

        public bool SetHeaderVal(string value)
        {
            headers.Append(name + ": " + value + "\n");
            return true;
        }
    }

    public class NotesRichTextItem : NotesItem
    {
        private readonly List<string> embedded = new List<string>();

        internal NotesRichTextItem(string name) : base(name, "")
        {
        }

        internal override string Value
        {
            get { return string.Join("; ", embedded); }
        }

        public NotesEmbeddedObject EmbedObject(EMBED_TYPE type, string className, string source, string name)
        {
            embedded.Add(Path.GetFileName(source.Replace('\\', '/')));
            return new NotesEmbeddedObject();
        }
    }

    public class NotesEmbeddedObject
    {
    }
}
