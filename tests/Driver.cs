using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using NorreRen;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorreRen.Tests
{
    /// <summary>
    /// Drives the converter's window as a user does: stores chosen, a format and an output path
    /// picked, Start pressed, and each message box read and closed.
    /// </summary>
    public sealed class Driver : IDisposable
    {
        public readonly frmMainControl Form = new frmMainControl { blDemo = true, blProfessionalEd = true };
        public readonly string Root = Path.Combine(Path.GetTempPath(), "norreren-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Messages = new List<string>();
        // Message boxes are modal on this thread, so a timer, which ticks in their loop, closes them.
        private readonly System.Windows.Forms.Timer boxCloser = new System.Windows.Forms.Timer { Interval = 20 };

        static Driver()
        {
            // Windows Explorer's stand-in, which the runs start on their output folder.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));
            Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        public Driver()
        {
            Directory.CreateDirectory(Root);
            Form.Show();
            boxCloser.Tick += delegate { CloseMessageBoxes(); };
            boxCloser.Start();
        }

        public T Get<T>(string field)
        {
            return (T)typeof(frmMainControl).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public object Call(string method, params object[] args)
        {
            return typeof(frmMainControl).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(Form, args);
        }

        /// <summary>Writes a store whose root folder holds the folders; gives its path with backslashes.</summary>
        public string WriteStore(string relativePath, string folders)
        {
            string path = Path.Combine(Root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "<store name=\"Personal Folders\"><folder name=\"Top of Personal Folders\">" + folders + "</folder></store>");
            return path.Replace('/', '\\');
        }

        /// <summary>Writes a store and adds it to the run as the browse button does.</summary>
        public string AddStore(string relativePath, string folders)
        {
            string storePath = WriteStore(relativePath, folders);
            Form.srcMboxFiles.Add(storePath);
            if (Form.ListSelectedPath == null)
                Form.ListSelectedPath = new List<string>();
            using (Aspose.Email.Outlook.Pst.PersonalStorage pst = Aspose.Email.Outlook.Pst.PersonalStorage.FromFile(storePath))
                Call("ListFolderPaths", pst.RootFolder, storePath);
            return storePath;
        }

        /// <summary>Presses Browse and, in the dialog, types the file names (quoted, in Root) and
        /// presses Open, through the fields of Mono's file dialog.</summary>
        public void Browse(string fileNames)
        {
            OpenFileDialog dialog = Get<OpenFileDialog>("openFileDialog");
            dialog.InitialDirectory = Root;
            EventHandler choose = null;
            choose = delegate
            {
                ComboBox name = (ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                if (!name.Visible)
                    return;
                boxCloser.Tick -= choose;
                name.Text = fileNames;
                ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).PerformClick();
            };
            boxCloser.Tick += choose;
            Get<Button>("browseButton").PerformClick();
        }

        /// <summary>Picks the format and the output path, presses Start and waits for the run.</summary>
        public void Run(int format, string output)
        {
            Start(format, output);
            Wait();
        }

        public void Start(int format, string output)
        {
            Get<TextBox>("outputPathTextBox").Text = output;
            Get<ComboBox>("formatComboBox").SelectedIndex = format;
            Get<Button>("startButton").PerformClick();
        }

        public void Wait()
        {
            Thread worker = Get<Thread>("workerThread");
            DateTime limit = DateTime.Now.AddMinutes(2);
            while (worker.IsAlive || Application.OpenForms.Count > 1)
            {
                Assert.True(DateTime.Now < limit, "the run did not end");
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Application.DoEvents();
        }

        private void CloseMessageBoxes()
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
            {
                FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text == null || box.Tag != null)
                    continue;
                box.Tag = "closing";
                Messages.Add((string)text.GetValue(box));
                box.BeginInvoke(new MethodInvoker(box.Close));
            }
        }

        /// <summary>A message of the store format: its class, then names and values of its
        /// properties; the name "attachment" adds an attachment of that file name.</summary>
        public static string Message(string messageClass, params string[] namesAndValues)
        {
            XElement message = new XElement("message", new XAttribute("class", messageClass));
            for (int i = 0; i < namesAndValues.Length; i += 2)
                message.Add(namesAndValues[i] == "attachment"
                    ? new XElement("attachment", new XAttribute("name", namesAndValues[i + 1]), Convert.ToBase64String(Encoding.UTF8.GetBytes("content of " + namesAndValues[i + 1])))
                    : new XElement("property", new XAttribute("name", namesAndValues[i]), namesAndValues[i + 1]));
            return message.ToString();
        }

        public static string Folder(string name, string containerClass, params string[] content)
        {
            return "<folder name=\"" + name + "\" class=\"" + containerClass + "\">" + string.Concat(content) + "</folder>";
        }

        public string[] Files(string folder, string pattern)
        {
            return Directory.GetFiles(Path.Combine(Root, folder), pattern, SearchOption.AllDirectories).Select(f => f.Substring(Root.Length + 1)).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        public void Dispose()
        {
            boxCloser.Dispose();
            Form.Dispose();
            Directory.Delete(Root, true);
        }
    }
}
