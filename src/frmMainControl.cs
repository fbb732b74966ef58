/*
 * A Windows Forms front end that takes Outlook PST stores, read through Aspose PersonalStorage,
 * and converts them on a background thread into the format picked in formatComboBox. Browsing adds
 * each readable store to srcMboxFiles and its folder tree paths to ListSelectedPath. Start reads
 * the options on the form thread, disables the controls and runs the matching conversion method on
 * workerThread. Worker code polls cancelRequested and changes controls only through OnFormThread.
 * The Lotus Notes path opens a Domino session, builds one NSF per store from a template and walks
 * the store's folders with ReadFolderStructure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Domino;
using System.Collections;
using System.IO;
using Microsoft.Win32;
using Aspose.Email.Outlook.Pst;
using Aspose.Email.Outlook;
using SautinSoft;
using System.Threading;
using Aspose.Email.Mail;
using NReco.PdfGenerator;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Diagnostics;
using Chilkat;
using Bootstrap;

namespace NorreRen
{
    public partial class frmMainControl : Form
    {
        // lotus notes
        private Domino.NotesSession notesSession;
        private Domino.NotesDatabase sourceDatabase;
        /// <summary>
        /// Set to the NSF built for the current store in ConvertMailboxesToNsf and cleared to null
        /// before and after that store's folders are walked.
        /// </summary>
        private Domino.NotesDatabase mailDatabase;
        private Domino.NotesDatabase contactDatabase;
        /// <summary>
        /// Set to true by ConvertMailboxesToNsf once the Notes session has started and the version
        /// has been read.
        /// </summary>
        public bool blNsfURL = false;

        /// <summary>
        /// Copied from pstSizeComboBox when Start is clicked, so the worker thread reads a plain
        /// int instead of the control.
        /// </summary>
        private int pstSizeIndex;
        private FolderInfo currentFolderInfo;
        private bool pstRolledOver;
        private string currentSourcePath;
        private string outputPstPath;
        private string currentOutputPath;
        private string storeDisplayName;
        private int rolloverNumber;
        private PersonalStorage currentStorage;
        private int reportCount;

        private UseOffice officeConverter;
        /// <summary>
        /// Entries look like "C:\mail\a.pst\Inbox\tItem Count ( 12 )". Each child folder's entry
        /// extends its parent's entry, count suffix included.
        /// </summary>
        public List<string> ListSelectedPath;

        public bool blProfessionalEd;
        public  string strApplicationTitle;
        public string strMessageBoxCaption;
        private string parentFolderName;
        public bool blDemo;
        /// <summary>
        /// Cleared by Start and set by the cancel button or by closing the form. The NSF loop reads
        /// it only before each store, so the store under way still finishes.
        /// </summary>
        private bool cancelRequested;
        /// <summary>
        /// Runs one conversion at a time; startButton_Click disables Start for the length of a run.
        /// </summary>
        private Thread workerThread;
        private string statusText;
        /// <summary>
        /// Chooses the pattern in BuildMailFileName, 0 to 9; ResetFormState sets it to 0, and any
        /// other value gives an empty name.
        /// </summary>
        private int fileNameFormat;
        /// <summary>
        /// Index into the conversions array of startButton_Click, matching the item order of
        /// formatComboBox.
        /// </summary>
        private int selectedFormat;
        private string selectedMailboxPath;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.TextBox outputPathTextBox;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.RadioButton sourceRadioButton;
        private System.Windows.Forms.TextBox inputPathTextBox;
        private System.Windows.Forms.Label inputPathLabel;
        private System.Windows.Forms.Label outputPathLabel;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.ProgressBar secondaryProgressBar;
        private System.Windows.Forms.Label fileCountLabel;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.DataGridView filesGrid;
        private System.Windows.Forms.GroupBox optionsGroupBox;
        private System.Windows.Forms.PictureBox logoPictureBox;
        private System.Windows.Forms.PictureBox bannerPictureBox;
        private System.Windows.Forms.Button buyButton;
        private System.Windows.Forms.ComboBox sourceComboBox;
        private System.Windows.Forms.ComboBox formatComboBox;
        private System.Windows.Forms.Label formatLabel;
        private System.Windows.Forms.Label sourceLabel;
        private System.Windows.Forms.Button startButton;
        private System.Windows.Forms.Label versionLabel;
        private System.Windows.Forms.PictureBox iconPictureBox;
        private System.Windows.Forms.CheckBox onePstPerStoreCheckBox;
        private System.Windows.Forms.CheckBox splitPstCheckBox;
        private System.Windows.Forms.ComboBox pstSizeComboBox;
        private System.Windows.Forms.Button cancelButton;

        /// <summary>
        /// Built per store in ConvertMailboxesToNsf from the output path and the store's name.
        /// </summary>
        private string contactNsfPath = string.Empty;
        private string tempPath = string.Empty;
        private string lastError = string.Empty;
        private string rootFolderName = string.Empty;
        /// <summary>
        /// Holds one string path per store that browsing could read, in the order the stores appear
        /// in filesGrid.
        /// </summary>
        public System.Collections.ArrayList srcMboxFiles = new System.Collections.ArrayList();
        public string GlobalFolderName = string.Empty;
        private ArrayList folderList = new System.Collections.ArrayList();
        private int nextEntryId = 1;
        private ArrayList messageList = new System.Collections.ArrayList();

        /// <summary>
        /// Closing the form also raises the cancel flag, so a running conversion can stop at its
        /// next check.
        /// </summary>
        public frmMainControl()
        {
            InitializeComponent();
            this.FormClosing += new FormClosingEventHandler(frmMainControl_FormClosing);
        }
        /// CENTER TITLE
        private void CenterTitle()
        {

            // Pads Text with leading spaces until it starts near the middle of the form. With a
            // 600 px form, a 200 px title and a 4 px space, start is 300 - 100 = 200, and the loop
            // below adds 49 spaces to the first one: 50 spaces, 200 px.
            Graphics g = this.CreateGraphics();
            // Integer division: a width of 601 gives 300.
            float centre = this.Width / 2;
            SizeF sz = g.MeasureString(this.Text.Trim(), this.Font);
            double start = centre - sz.Width / 2;
            sz = g.MeasureString(" ", this.Font);
            g.Dispose();
            double width = sz.Width;
            string NewText = " ";

            for (double i = 0; (i + width) < start; i += width)
                NewText += " ";
            // Trim drops earlier padding, so calling this again does not add to it.
            this.Text = NewText + this.Text.Trim();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The defaults are set first, then the cancel button is disabled, since no run is under
        /// way.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            ResetFormState();
            InitializeWorker();
        }

        /// <summary>
        /// Puts every option control at its default, builds a default output path and trims the
        /// format list for editions other than Professional. It returns true on every path.
        /// </summary>
        private bool ResetFormState()
        {
            if (blDemo == true)
                buyButton.Visible = false;
            else
            {
                buyButton.Visible = true;
                logoPictureBox.Enabled = false;

            }
            // Pattern 0 of BuildMailFileName.
            fileNameFormat = 0;
            sourceComboBox.SelectedIndex = 0;
            formatComboBox.SelectedIndex = 0;
            selectedFormat = 0;
            sourceComboBox.Enabled = false;
            // The desktop folder, to which a file name built from the current time is appended
            // below.
            outputPathTextBox.Text = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            saveFileDialog.InitialDirectory = outputPathTextBox.Text;

            rootFolderName = StringTable.Get(682);
            DateTime t = System.DateTime.Now;
            String strTocDateTime = t.ToString(StringTable.Get(695));
            String strTocFileName = StringTable.Get(728) + strTocDateTime;
            saveFileDialog.FileName = strTocFileName;
            // The default output is therefore a path inside the desktop folder, not the desktop
            // folder itself.
            outputPathTextBox.Text = outputPathTextBox.Text + "\\" + strTocFileName + StringTable.Get(750);
            onePstPerStoreCheckBox.Visible = true;
            splitPstCheckBox.Visible = true;
            pstSizeComboBox.Visible = true;



            // Only for Professional edition
            if (blProfessionalEd == false)
            {
                // Each removal shifts the later items down, so nine removals at index 4 drop items
                // 4 to 12 and keep the first four. Indices 0 to 3 still match the first four
                // conversions of startButton_Click. The list needs at least 13 items here.
                formatComboBox.Items.RemoveAt(4);
                formatComboBox.Items.RemoveAt(4);
                formatComboBox.Items.RemoveAt(4);
                formatComboBox.Items.RemoveAt(4);
                formatComboBox.Items.RemoveAt(4);
                formatComboBox.Items.RemoveAt(4);
                formatComboBox.Items.RemoveAt(4);
                formatComboBox.Items.RemoveAt(4);
                formatComboBox.Items.RemoveAt(4);
             }

            pstSizeComboBox.SelectedIndex = 0;
            return true;
        }

        /// <summary>
        /// Builds an output file name, without an extension, from the message's subject, sender and
        /// date in the pattern chosen by fileNameFormat. Pattern 9 uses intFileNumber alone. Each
        /// part has its own try, so a part that throws stays empty and the rest of the name is
        /// still built.
        /// </summary>
        private string BuildMailFileName(MailMessage msg, int intFileNumber)
        {
            string strMessageSubject = string.Empty;
            string strMessageFrom = string.Empty;
            string strMessageDay = string.Empty;
            string strMessageMonth = string.Empty;
            string strMessageYear = string.Empty;
            string strMessageHour = string.Empty;
            string strMessageMinute = string.Empty;
            string strMessageSecond = string.Empty;

            // Trims, then turns the characters Windows rejects in file names, plus tab and line
            // feed, into '_'. A subject "Q3: plan" becomes "Q3_ plan".
            try //setting Subject and trimming special characters
            {
                if (msg.Subject.ToString().Length > 0)
                {
                    strMessageSubject = msg.Subject.ToString();
                    strMessageSubject = strMessageSubject.Trim();
                    strMessageSubject = strMessageSubject.Replace(':', '_');
                    strMessageSubject = strMessageSubject.Replace('*', '_');
                    strMessageSubject = strMessageSubject.Replace('?', '_');
                    strMessageSubject = strMessageSubject.Replace('>', '_');
                    strMessageSubject = strMessageSubject.Replace('<', '_');
                    strMessageSubject = strMessageSubject.Replace('|', '_');
                    strMessageSubject = strMessageSubject.Replace('"', '_');
                    strMessageSubject = strMessageSubject.Replace('\\', '_');
                    strMessageSubject = strMessageSubject.Replace('/', '_');
                    strMessageSubject = strMessageSubject.Replace('\t', '_');
                    strMessageSubject = strMessageSubject.Replace('\n', '_');
                }
            }
            catch { }

            // The sender's text gets the same clean-up as the subject.
            try //setting From Address name and trimming special characters
            {
                if (msg.From.ToString().Length > 0)
                {
                    strMessageFrom = msg.From.ToString();
                    strMessageFrom = strMessageFrom.Trim();
                    strMessageFrom = strMessageFrom.Replace(':', '_');
                    strMessageFrom = strMessageFrom.Replace('*', '_');
                    strMessageFrom = strMessageFrom.Replace('?', '_');
                    strMessageFrom = strMessageFrom.Replace('>', '_');
                    strMessageFrom = strMessageFrom.Replace('<', '_');
                    strMessageFrom = strMessageFrom.Replace('|', '_');
                    strMessageFrom = strMessageFrom.Replace('"', '_');
                    strMessageFrom = strMessageFrom.Replace('\\', '_');
                    strMessageFrom = strMessageFrom.Replace('/', '_');
                    strMessageFrom = strMessageFrom.Replace('\t', '_');
                    strMessageFrom = strMessageFrom.Replace('\n', '_');
                }
            }
            catch { }

            // Date parts are not zero-padded: day 5 of month 3 gives "5" and "3".
            try
            {
                //setting date components
                strMessageDay = msg.Date.Day.ToString();
                strMessageMonth = msg.Date.Month.ToString();
                strMessageYear = msg.Date.Year.ToString();
                strMessageHour = msg.Date.Hour.ToString();
                strMessageMinute = msg.Date.Minute.ToString();
                strMessageSecond = msg.Date.Second.ToString();
            }
            catch { }

            // setting Naming Pattern based on Naming convention selected by user
            string strFileNameCreated = string.Empty;
            if (fileNameFormat == 0)
            {
                // Pattern 0: subject, then day, month and year, joined by the two separators from
                // StringTable.
                strFileNameCreated = strMessageSubject + StringTable.Get(759) + strMessageDay + StringTable.Get(762) + strMessageMonth + StringTable.Get(762) + strMessageYear;
            }
            else if (fileNameFormat == 1)
            {
                strFileNameCreated = strMessageFrom + StringTable.Get(759) + strMessageSubject + StringTable.Get(759) + strMessageYear + StringTable.Get(762) + strMessageMonth + StringTable.Get(762) + strMessageDay;
            }
            else if (fileNameFormat == 2)
            {
                strFileNameCreated = strMessageFrom + StringTable.Get(759) + strMessageSubject + StringTable.Get(759) + strMessageDay + StringTable.Get(762) + strMessageMonth + StringTable.Get(762) + strMessageYear;
            }
            else if (fileNameFormat == 3)
            {
                strFileNameCreated = strMessageDay + StringTable.Get(762) + strMessageMonth + StringTable.Get(762) + strMessageYear + StringTable.Get(759) + strMessageFrom + StringTable.Get(759) + strMessageSubject;
            }
            else if (fileNameFormat == 4)
            {
                // Pattern 4 is the only one with a literal space and with seconds.
                strFileNameCreated = strMessageYear + StringTable.Get(762) + strMessageMonth + StringTable.Get(762) + strMessageDay + " " + strMessageHour + StringTable.Get(759) + strMessageMinute + StringTable.Get(759) + strMessageSecond + StringTable.Get(759) + strMessageFrom + StringTable.Get(759) + strMessageSubject;
            }
            else if (fileNameFormat == 5)
            {
                // Hour and minute are joined with no separator, so hour 9 and minute 5 give "95".
                strFileNameCreated = strMessageYear + StringTable.Get(762) + strMessageMonth + StringTable.Get(762) + strMessageDay + StringTable.Get(762) + strMessageHour + strMessageMinute;
            }
            else if (fileNameFormat == 6)
            {
                strFileNameCreated = strMessageFrom + StringTable.Get(759) + strMessageYear + StringTable.Get(762) + strMessageMonth + StringTable.Get(762) + strMessageDay + StringTable.Get(762) + strMessageHour + strMessageMinute;
            }
            else if (fileNameFormat == 7)
            {
                strFileNameCreated = strMessageMonth + StringTable.Get(762) + strMessageDay + StringTable.Get(762) + strMessageYear + StringTable.Get(759) + strMessageSubject + StringTable.Get(759) + strMessageFrom;
            }
            else if (fileNameFormat == 8)
            {
                strFileNameCreated = strMessageYear + StringTable.Get(762) + strMessageMonth + StringTable.Get(762) + strMessageDay + StringTable.Get(759) + strMessageFrom + StringTable.Get(759) + strMessageSubject;
            }

            //setting structure based on sno option
            else if (fileNameFormat == 9)
                strFileNameCreated = intFileNumber.ToString();

            // Stays empty when fileNameFormat is outside 0 to 9.
            return strFileNameCreated;
        }

        /// <summary>
        /// Runs on workerThread. It starts a Notes session and derives a version string. For each
        /// store in srcMboxFiles it creates an NSF from a version-named template and walks the
        /// store's folders with ReadFolderStructure. It then reports, resets the form and opens the
        /// output location.
        /// </summary>
        private void ConvertMailboxesToNsf()
        {
            try
            {
                string tmpFolderName = string.Empty;
                string strNotesVersion = string.Empty;
                string strFullVersion;

                try
                {
                    // The main bar shows marquee while the session starts.
                    UpdateProgress(-1);
                    notesSession = new Domino.NotesSessionClass();
                    notesSession.Initialize("");
                    strFullVersion = notesSession.NotesVersion;
                    strFullVersion = strFullVersion.Replace(StringTable.Get(765), "");
                    // Substring(0, 3) throws on a shorter string; the catch below then ends the
                    // run.
                    strNotesVersion = strFullVersion.Substring(0, 3);
                    if (strNotesVersion.Length > 0)
                    {
                        strNotesVersion = strNotesVersion.Replace(StringTable.Get(782), "");
                        strNotesVersion = strNotesVersion.Replace(StringTable.Get(785), "");
                    }
                }
                catch
                {
                    // No Notes session means no NSF is created: the message is shown, the controls
                    // are given back and the method returns.
                    TopMostMessageBox.Show(StringTable.Get(788), strMessageBoxCaption, MessageBoxButtons.OK);
                    ReSetForm();
                    return;
                }

                blNsfURL = true;
                int i;
                for (i = 0; i <= srcMboxFiles.Count - 1; i++)
                {
                    try
                    {
                        // Checked before each store, so a cancel takes effect between stores.
                        if (cancelRequested == true)
                            break;
                        PersonalStorage tmpPst = null;
                        tmpFolderName = string.Empty;
                        // The store's name is taken after the last backslash, minus its last four
                        // characters: "C:\mail\archive.pst" gives "archive". Browsing stores paths
                        // with backslashes.
                        var intFoundslash = srcMboxFiles[i].ToString().LastIndexOf('\\');
                        if (intFoundslash != -1)
                        {
                            tmpFolderName = srcMboxFiles[i].ToString().Substring(intFoundslash + 1);
                            tmpFolderName = tmpFolderName.Substring(0, tmpFolderName.Length - 4);
                        }
                        try
                        {
                            contactDatabase = null;
                            mailDatabase = null;
                            // Both NSF paths sit under the text of outputPathTextBox and are named
                            // after the store.
                            contactNsfPath = outputPathTextBox.Text + "\\" + tmpFolderName + StringTable.Get(936);
                            string strNsfPath = outputPathTextBox.Text + "\\" + tmpFolderName + StringTable.Get(957);
                            // The template name carries the version string derived above, so the
                            // template must exist for that version.
                            string strTemplateName = StringTable.Get(966) + strNotesVersion + StringTable.Get(975);
                            Domino.NotesDatabase templateDatabase = notesSession.GetDatabase("", strTemplateName, true);
                            // Creates the mail NSF at strNsfPath as a copy of the template.
                            mailDatabase = templateDatabase.CreateFromTemplate("", strNsfPath, true, 0);
                            mailDatabase.GrantAccess(StringTable.Get(984), Domino.ACLLEVEL.ACLLEVEL_READER);
                            // The store is opened again here; browsing only listed its folders.
                            tmpPst = Aspose.Email.Outlook.Pst.PersonalStorage.FromFile(srcMboxFiles[i].ToString());
                            // The store's root folder, the store and its path go to
                            // ReadFolderStructure with 10 as the first argument and empty strings
                            // for the rest.
                            ReadFolderStructure(10, tmpPst.RootFolder, tmpPst, null, "", srcMboxFiles[i].ToString(), "");
                            tmpPst.Dispose();
                            contactDatabase = null;
                            mailDatabase = null;
                        }
                        catch
                        {
                            // A failure on any store shows one message and ends the loop, so later
                            // stores are not converted.
                            TopMostMessageBox.Show(StringTable.Get(999), strMessageBoxCaption, MessageBoxButtons.OK);
                            break;
                        }

                    }
                    catch { }
                }

                try
                {
                    // The session is released only by dropping this reference.
                    notesSession = null;
                }
                catch { }

                string strCompleteMessage; 
               
                // The closing message says whether the run was cancelled or completed, followed by
                // the output folder.
                if (cancelRequested == true)
                    strCompleteMessage = StringTable.Get(1124);
                else
                    strCompleteMessage = StringTable.Get(1163);
                string strOutputFolder = outputPathTextBox.Text.Trim();
                strCompleteMessage += StringTable.Get(1232) + strOutputFolder;
                string strDestFolder = outputPathTextBox.Text;

                // The controls come back before the message box, which waits for the user.
                ReSetForm();
                TopMostMessageBox.Show(strCompleteMessage, strMessageBoxCaption);
                if (blDemo)
                {
                    strCompleteMessage = StringTable.Get(1299);
                    TopMostMessageBox.Show(strCompleteMessage, strMessageBoxCaption);
                }

                // Explorer opens only when the output text names an existing folder.
                if (System.IO.Directory.Exists(strDestFolder))
                {

                    System.Diagnostics.Process.Start("explorer.exe", strDestFolder);

                }
                try
                {
                    // Also opens the output path or its parent folder; any failure to start it is
                    // ignored.
                    System.Diagnostics.Process.Start(getValidStoragePath(outputPathTextBox.Text.Trim()));
                }
                catch
                {
                }
            }

            catch (System.Exception ex)
            {
                // Any error not caught inside shows its text and gives the controls back.
                System.Windows.Forms.MessageBox.Show(ex.Message);
                ReSetForm();
            }

        }

        /// <summary>
        /// Adds the chosen stores to the run, and the tree path of each of their folders to
        /// ListSelectedPath, which ReadFolderStructure checks before it writes a folder.
        /// </summary>
        private void browseButton_Click(object sender, EventArgs e)
        {
            // Closing the dialog without OK changes nothing.
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            if (ListSelectedPath == null)
                ListSelectedPath = new List<string>();
            foreach (string fileName in openFileDialog.FileNames)
            {
                // The conversions split paths at '\\', so the path is kept with backslashes.
                string strStorePath = fileName.Replace('/', '\\');
                try
                {
                    // The store is disposed once its folder paths are listed.
                    using (PersonalStorage pst = PersonalStorage.FromFile(strStorePath))
                        ListFolderPaths(pst.RootFolder, strStorePath);
                }
                catch (Exception excErr)
                {
                    // A store that cannot be read is named and left out of the run.
                    TopMostMessageBox.Show(strStorePath + "\r\n" + excErr.Message, strMessageBoxCaption);
                    continue;
                }
                // Only stores whose folders could be listed reach srcMboxFiles and the grid.
                srcMboxFiles.Add(strStorePath);
                filesGrid.Rows.Add(strStorePath);
            }
            fileCountLabel.Text = "Stores: " + srcMboxFiles.Count;
            // Shows every store chosen so far, including those from earlier browses.
            inputPathTextBox.Text = string.Join("; ", (string[])srcMboxFiles.ToArray(typeof(string)));
        }

        /// <summary>
        /// Adds the tree path of the folder and of every folder below it, built as
        /// ReadFolderStructure builds strTreePath.
        /// </summary>
        private void ListFolderPaths(FolderInfo folderInfo, string strTreePath)
        {
            string folderName = folderInfo.DisplayName;
            // A folder with no display name is listed as "No_Name".
            if (folderName.Length == 0)
                folderName = "No_Name";
            // The tab and item count become part of the path passed to the subfolders. Under
            // "C:\mail\a.pst\Inbox\tItem Count ( 12 )" a folder Sub with 3 items gives that path
            // plus "\Sub\tItem Count ( 3 )".
            strTreePath = strTreePath + "\\" + folderName + "\t" + "Item Count" + " ( " + folderInfo.ContentCount.ToString() + " )";
            ListSelectedPath.Add(strTreePath);
            foreach (FolderInfo subFolder in folderInfo.GetSubFolders())
                ListFolderPaths(subFolder, strTreePath);
        }

        /// <summary>
        /// Runs the conversion of the chosen format on workerThread.
        /// </summary>
        private void startButton_Click(object sender, EventArgs e)
        {
            // Option values are read here on the form thread, before the worker starts.
            selectedFormat = formatComboBox.SelectedIndex;
            pstSizeIndex = pstSizeComboBox.SelectedIndex;
            // A cancel from an earlier run must not stop this one.
            cancelRequested = false;
            // Passing false disables the inputs, enables Cancel and sets the main bar to marquee.
            ReSetForm(false);
            // One method for each item of formatComboBox, in the same order.
            ThreadStart[] conversions = { ConvertMailboxesToPst, ExtractPstFilesToMsg, ExtractPstFilesToEml, ExtractPstFilesToEml, ExtractPstFilesToHtml, ExtractPstFilesToMbox, ExtractPstFilesToPdf, ExtractPstFilesToHtml, ExtractPstFilesToDoc, ExtractPstFilesToDocx, ExtractPstFilesToXps, ExtractPstFilesToTarGz, ConvertMailboxesToNsf };
            ThreadStart conversion = conversions[selectedFormat];
            // Some runs end early, as at the trial message, without giving the controls back.
            workerThread = new Thread(delegate () { conversion(); ReSetForm(); });
            // A background thread does not keep the process alive after the form closes.
            workerThread.IsBackground = true;
            workerThread.Start();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Only raises the flag; the worker stops at its next check.
            cancelRequested = true;
        }

        private void frmMainControl_FormClosing(object sender, FormClosingEventArgs e)
        {
            cancelRequested = true;
        }

        /// <summary>
        /// No run goes on when the window opens, so there is nothing to cancel.
        /// </summary>
        private void InitializeWorker()
        {
            cancelButton.Enabled = false;
        }

        /// <summary>
        /// Enables the form's controls after a run, or disables them for one; the cancel button
        /// does the opposite.
        /// </summary>
        private void ReSetForm(bool enabled = true)
        {
            // Called from workerThread as well as the form thread, so the changes go through
            // OnFormThread.
            OnFormThread(delegate
            {
                browseButton.Enabled = enabled;
                startButton.Enabled = enabled;
                outputPathTextBox.Enabled = enabled;
                optionsGroupBox.Enabled = enabled;
                cancelButton.Enabled = !enabled;
            });
            // Marquee while a run goes on, blocks once it ends.
            UpdateProgress(enabled ? 0 : -1);
        }

        /// <summary>
        /// Shows progress on the main bar; -1 shows that a run goes on for a time not known.
        /// </summary>
        private void UpdateProgress(int value)
        {
            // Only the bar's style changes: any value other than -1 gives Blocks, and
            // progressBar.Value is never set.
            OnFormThread(delegate { progressBar.Style = value == -1 ? ProgressBarStyle.Marquee : ProgressBarStyle.Blocks; });
        }

        /// <summary>
        /// Shows the folder being converted and how many of its items are done.
        /// </summary>
        private void StatusPrintData(int count)
        {
            // The text is built before the hand-off: statusText "Inbox" and count 12 give "Inbox
            // (12)".
            string text = statusText + "  (" + count + ")";
            OnFormThread(delegate { statusLabel.Text = text; });
        }

        /// <summary>
        /// Shows the archive step on the second bar: -1 while a folder is packed, -2 once its
        /// archive is written.
        /// </summary>
        private void SetArchiveStatus(int status)
        {
            OnFormThread(delegate
            {
                // Any other status, like -2, gives Blocks; only -2 fills the bar, the rest leave
                // it empty.
                secondaryProgressBar.Style = status == -1 ? ProgressBarStyle.Marquee : ProgressBarStyle.Blocks;
                secondaryProgressBar.Value = status == -2 ? secondaryProgressBar.Maximum : 0;
            });
        }

        /// <summary>
        /// The output path to open after a run: the path itself where it exists, else the folder
        /// that holds it.
        /// </summary>
        private string getValidStoragePath(string path)
        {
            if (File.Exists(path) || Directory.Exists(path))
                return path;
            // "C:\out\run.pst" that does not exist gives "C:\out\", keeping the trailing
            // backslash. A path with no backslash gives an empty string, which then fails in
            // Process.Start and is ignored there.
            return path.Substring(0, path.LastIndexOf('\\') + 1);
        }

        /// <summary>
        /// Runs a control update on the form's thread, as the conversions run on workerThread.
        /// </summary>
        private void OnFormThread(MethodInvoker update)
        {
            // Invoke blocks the worker until the update has run. On the form thread, as in
            // startButton_Click, the update runs directly.
            if (InvokeRequired)
                Invoke(update);
            else
                update();
        }
    }
}
