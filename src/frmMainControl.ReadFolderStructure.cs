/*
 * Exports the messages of a PST folder tree into one of several targets, picked by a numeric
 * saving type. ReadFolderStructure visits one folder at a time and calls itself for each
 * subfolder. Along the way it extends three parallel paths: an output directory path, a tree-path
 * string that is matched against the user's selection list, and a backslash-joined folder-name
 * path that is used for status text and for Notes or rolled-over PST folders. For a selected,
 * non-empty folder it reads messages in pages of 100. Each message is then written as a PST item,
 * MSG, EML, MHTML, HTML, MBOX, PDF, DOC, DOCX, XPS or ICS, or as a Lotus Notes document.
 * AttachmentFileName cleans attachment names before they become file names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Media;
using System.Runtime.InteropServices;

namespace NorreRen
{
    public partial class frmMainControl : System.Windows.Forms.Form
    {
        /// <summary>
        /// Handles one source folder and then recurses into its subfolders. folderPath, strTreePath
        /// and strCurrentFolder arrive describing the parent, and this call extends each one with
        /// this folder before handing it to the children. folderInfo_Write is the PST target folder
        /// used by mode 0. pst is the store that message bodies are extracted from. Form fields
        /// carry shared state across calls and pages, including cancelRequested, blDemo,
        /// ListSelectedPath, pstRolledOver, currentFolderInfo, the Notes databases and
        /// parentFolderName.
        /// </summary>
        public void ReadFolderStructure(int iSavingType, Aspose.Email.Outlook.Pst.FolderInfo folderInfo, Aspose.Email.Outlook.Pst.PersonalStorage pst, Aspose.Email.Outlook.Pst.FolderInfo folderInfo_Write, string folderPath, string strTreePath, string strCurrentFolder)
        {
          // Per-message errors are swallowed further down. What reaches this outer catch are
          // folder-level failures, such as directory creation, paging or MBOX writer setup. Such a
          // failure ends this call, so this folder's remaining messages and all of its subfolders
          // are skipped, while the caller's loop goes on to the siblings.
          try { 
            // Set only for mode 9 when the folder is an appointment folder. It redirects every
            // message of this folder into a combined ICS file instead of separate EML files, and
            // it also suppresses the normal directory creation below.
            bool bl_single_mbox = false;
           
            // Directory that receives the combined appointment ICS in mode 9. It stays empty in
            // every other case.
            string single_mbox_Folder = string.Empty;
                // Created only in mode 4 for a selected folder that has messages, and disposed
                // after the paging loop. The per-message mode 4 branch relies on it being set
                // before the loop starts.
                Aspose.Email.Formats.Mbox.MboxrdStorageWriter mboxwriter = null;
            // The display name drives every path built below: the output directory, the tree-path
            // match and the Notes or PST folder path.
            string folderName = folderInfo.DisplayName;
            // A folder with an empty display name gets a placeholder so that none of the derived
            // paths ends up with an empty segment, such as a double backslash in folderPath.
            if (folderName.Length == 0)
                folderName = "No_Name";

            // Builds the backslash-joined name path. For example, "" plus "Top" gives "Top", and a
            // child call then turns that into "Top\Inbox". No separator is added at the root,
            // because an empty string means this is the first level.
            if (strCurrentFolder.Length > 0)
                strCurrentFolder += "\\";
            strCurrentFolder += folderName;
            // Only the copy shown to the user is shortened; strCurrentFolder itself stays whole
            // for the folder operations below.
            string shortFoldername = strCurrentFolder;
            // Keeps the last 40 characters and marks the cut with "...". A 52-character path loses
            // its first 12 characters and is shown as 43 characters in total. Paths of 40
            // characters or fewer are shown unchanged.
            if (shortFoldername.Length > 40)
            {
                shortFoldername = shortFoldername.Remove(0, shortFoldername.Length - 40);
                shortFoldername = "..." + shortFoldername;
            }
            statusText = shortFoldername;

            
               
              // Builds this folder's node text as name, tab, "Item Count ( N )", for example
              // "Inbox\tItem Count ( 12 )". The selection checks below compare against the strings
              // in ListSelectedPath, so this format has to match theirs exactly or the folder
              // counts as unselected.
              string strFolderName = folderName + "\t" + "Item Count" +" ( " + folderInfo.ContentCount.ToString() + " )" ;
              // Each level adds a leading backslash, so a second-level folder looks like
              // "\Top\tItem Count ( 0 )\Inbox\tItem Count ( 12 )" by the time it is compared.
              strTreePath = strTreePath + "\\" + strFolderName;
               // bl gates folder creation only. Whether messages are exported is decided later by
               // the exact-match flag.
               bool bl = false;

            // The test is a case-insensitive substring match. bl becomes true when this folder is
            // selected itself, or when it lies on the way to a selected folder, because then its
            // tree path is a prefix of that selection. The loop stops at the first hit.
            for (int i = 0; i < ListSelectedPath.Count; i++)
            {
               bl= ListSelectedPath[i].ToLower().Contains(strTreePath.ToLower());
               if (bl)
                 {
                       break;
                   }
               }

                // Mode 0 copies into a PST target through folderInfo_Write. Every other mode works
                // with a disk directory, and mode 10 works with Notes.
                if (iSavingType == 0)
                {
                    // An unselected folder leaves folderInfo_Write unchanged, so any selected
                    // descendants are created under the nearest ancestor that was written.
                    if(bl)
                    {
                        // After a rollover, the caller's folderInfo_Write is dropped in favour of
                        // currentFolderInfo. The whole strCurrentFolder path is then rebuilt
                        // beneath it, so the new target mirrors the source hierarchy from the top.
                        if (pstRolledOver)
                        {
                            try
                            {
                               
                                // The walk starts at currentFolderInfo, and each pass moves
                                // folderInfo_Write one level deeper.
                                folderInfo_Write = currentFolderInfo;
                                string strRemainingPath = strCurrentFolder;
                                int j = 1;
                                // Consumes strRemainingPath one segment per pass. For
                                // "Top\Inbox\Work", the passes handle "Top", then "Inbox", each
                                // found or added as a plain folder. "Work" has no backslash left,
                                // so it falls to the else branch and gets the source folder's
                                // container class.
                                while (j != -1)
                                {
                                    j = strRemainingPath.IndexOf('\\');
                                    if (j != -1)
                                    {
                                        string subfolderName = strRemainingPath.Substring(0, j);
                                        // Reusing an existing subfolder keeps sibling calls, which
                                        // each rebuild the same ancestors, from adding duplicate
                                        // folders.
                                        Aspose.Email.Outlook.Pst.FolderInfo existingFolder = folderInfo_Write.GetSubFolder(subfolderName);
                                        if (existingFolder == null)
                                            folderInfo_Write = folderInfo_Write.AddSubFolder(subfolderName);
                                        else
                                            folderInfo_Write = existingFolder;
                                        // Drops the segment just handled together with its
                                        // backslash, which is why j + 1 characters are removed.
                                        strRemainingPath = strRemainingPath.Remove(0, j + 1);
                                    }
                                    else
                                    {
                                        // The last segment is this folder itself. Only here does
                                        // the container class matter, so the new folder gets the
                                        // same kind as the source folder.
                                        Aspose.Email.Outlook.Pst.FolderInfo existingFolder = folderInfo_Write.GetSubFolder(strRemainingPath);
                                        if (existingFolder == null)
                                        {

                                            // IndexOf(...) == 0 means "starts with", so any
                                            // container class that begins with "IPF.Note" becomes
                                            // a mail folder. The appointment check below needs an
                                            // exact match, and everything else becomes a plain
                                            // folder.
                                            if (folderInfo.ContainerClass.IndexOf("IPF.Note", 0) == 0)
                                            {
                                                Aspose.Email.Outlook.Pst.FolderInfo note = folderInfo_Write.AddSubFolder(strRemainingPath, "IPF.Note");
                                                folderInfo_Write = note;
                                                // The break leaves the while loop. j is not -1 on
                                                // this path, so the loop condition alone would not
                                                // end it.
                                                break;
                                            }

                                            if (folderInfo.ContainerClass == "IPF.Appointment")
                                            {
                                                Aspose.Email.Outlook.Pst.FolderInfo appointment = folderInfo_Write.AddSubFolder(strRemainingPath, "IPF.Appointment");
                                                folderInfo_Write = appointment;
                                                break;
                                            }

                                            Aspose.Email.Outlook.Pst.FolderInfo plainFolder = folderInfo_Write.AddSubFolder(strRemainingPath);
                                            folderInfo_Write = plainFolder;
                                            break;

                                        }
                                        else
                                        {
                                            // If the last segment already exists, it is reused as
                                            // the target. Messages from this folder are then added
                                            // to that existing folder.
                                            folderInfo_Write = existingFolder;
                                            break;
                                        }
                                    }
                                }
                            }
                            catch { }
                        }
                       
                        else
                        {
                            // Without a rollover, the caller has already placed folderInfo_Write
                            // at this folder's parent, so a single subfolder is added using only
                            // this folder's name. It uses the same three-way container-class
                            // choice as the rebuild above.
                            if (folderInfo.ContainerClass.IndexOf("IPF.Note", 0) == 0)
                            {
                                Aspose.Email.Outlook.Pst.FolderInfo note = folderInfo_Write.AddSubFolder(folderName, "IPF.Note");
                                folderInfo_Write = note;
                            }
                            else if (folderInfo.ContainerClass == "IPF.Appointment")
                            {
                                Aspose.Email.Outlook.Pst.FolderInfo appointment = folderInfo_Write.AddSubFolder(folderName, "IPF.Appointment");
                                folderInfo_Write = appointment;
                            }
                            else
                            {
                                Aspose.Email.Outlook.Pst.FolderInfo plainFolder = folderInfo_Write.AddSubFolder(folderName);
                                folderInfo_Write = plainFolder;
                            }
                        }
                    }
                }
                else
                {
                    // folderPath is extended for every folder, selected or not. That way a
                    // selected grandchild still gets its full nested directory path, and
                    // CreateDirectory makes any missing parents.
                    string folderpath_name = folderName;
                    folderPath = folderPath + "\\" + folderpath_name;
                    // Only folders that are selected or lie on the way to a selection get a
                    // directory. Unselected branches leave nothing on disk.
                    if(bl)
                    {
                        try
                        {
                            // In mode 9, appointment folders do not get a normal directory. They
                            // get a separate folder whose name ends in "_mbox_[SINGLE FILE]",
                            // where all their items are gathered into one ICS file.
                            if (iSavingType == 9)
                            {
                                if (folderInfo.ContainerClass == "IPF.Appointment")
                                {
                                    bl_single_mbox = true;
                                    single_mbox_Folder = folderPath;
                                    // The single-file folder name starts from folderPath with any
                                    // occurrence of the strCurrentFolder text removed and its last
                                    // character dropped, and the suffix is then appended.
                                    single_mbox_Folder = single_mbox_Folder.Replace(strCurrentFolder, "");
                                    single_mbox_Folder = single_mbox_Folder.Remove(single_mbox_Folder.Length - 1, 1);
                                    single_mbox_Folder = single_mbox_Folder + "_mbox_[SINGLE FILE]";

                                    // Picks a free name by appending a counter. If the base exists
                                    // and base1 exists too, base2 is used. The counter runs from 1
                                    // to 199; if every candidate exists, base199 is kept and its
                                    // existing directory is reused.
                                    if (Directory.Exists(single_mbox_Folder))
                                    {
                                        string single_mbox_Base = single_mbox_Folder;
                                        for (int i = 1; i < 200; i++)
                                        {
                                            single_mbox_Folder = single_mbox_Base + i.ToString();
                                            if (!Directory.Exists(single_mbox_Folder))
                                                break;
                                        }
                                    }

                                    // Creates the chosen folder unless the counter search ended on
                                    // one that already exists.
                                    if (!Directory.Exists(single_mbox_Folder))
                                        Directory.CreateDirectory(single_mbox_Folder);
                                }
                            }
                        }
                        catch { }

                        // The NSF run (mode 10) writes no folders: its folderPath is empty, so
                        // the folder would be made at the root of the drive.
                        if (!bl_single_mbox && iSavingType != 10)
                          {
                            // CreateDirectory makes every missing parent in folderPath and does
                            // nothing when the directory already exists. Repeated runs, or a child
                            // created before its parent, therefore need no existence check.
                            System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(folderPath);
                          }
                    }
                }

                // This is an exact, case-insensitive match, unlike the substring test that set bl.
                // Only folders the user picked themselves have their messages exported; ancestor
                // folders on the way only get a directory or PST folder.
                bool blStrTreePath = false;
                for (int i = 0; i < ListSelectedPath.Count; i++)
                    if (ListSelectedPath[i].ToLower() == strTreePath.ToLower())
                    {
                        blStrTreePath = true;
                        break;
                    }

                // Empty folders skip paging, MBOX setup and writer disposal entirely, and go
                // straight to the recursion below.
                if (folderInfo.ContentCount > 0 )
                {

                     
                    
                    if ( blStrTreePath)
                    {
                      
                        // Mode 4 keeps one MBOX file per folder, opened before the first page.
                        // Every message of the folder is then appended to it.
                        if (iSavingType == 4 && folderInfo.ContentCount > 0)
                        {
                            String mboxName = string.Empty;

                            // The MBOX file is named after the last directory segment and placed
                            // inside that directory. For example, "C:\Out\Inbox" gives
                            // "C:\Out\Inbox\Inbox.mbox". If folderPath contains no backslash, the
                            // name part is empty and the file becomes "\.mbox" under folderPath.
                            int iLastSlash = folderPath.LastIndexOf('\\');
                            if (iLastSlash != -1)
                                mboxName = folderPath.Substring(iLastSlash + 1);

                            string mboxFileName = folderPath + "\\" + mboxName + ".mbox";
                            mboxwriter = new Aspose.Email.Formats.Mbox.MboxrdStorageWriter(mboxFileName, false);
                        }

                        // Paging example: a ContentCount of 250 reads offsets 0, 100 and 200. The
                        // last page holds 50 items, after which iOffset reaches 300 and the loop
                        // ends.
                        int iCount = folderInfo.ContentCount;
                        // iProcessed counts messages across all pages of this folder and starts
                        // again at 0 in every call. It feeds the status line, the demo limit and
                        // the numeric parts of file names.
                        int iOffset = 0, iProcessed = 0;
                        // Three checks are made before each page: a cancel request, the end of the
                        // folder, and the demo cap of 25 messages. The same checks are repeated
                        // per message below, so a cancel or the cap can also stop partway through
                        // a page.
                        while (!cancelRequested && iOffset < iCount && !(blDemo && iProcessed >= 25))
                        {
                            // CheckPstSize gets folderInfo_Write by reference, so it may swap the
                            // target folder before the next page. The check therefore runs only
                            // between pages of up to 100 messages, not after each message.
                            if (splitPstCheckBox.Checked)
                                CheckPstSize(ref folderInfo_Write, strTreePath, strCurrentFolder, folderInfo);

                            // GetContents returns at most 100 entries starting at iOffset. The
                            // offset is advanced right away, so a short or empty page still moves
                            // the loop toward its end.
                            Aspose.Email.Outlook.Pst.MessageInfoCollection messageInfoCollection = folderInfo.GetContents(iOffset, 100);
                            iOffset += 100;

                            foreach (Aspose.Email.Outlook.Pst.MessageInfo messageInfo in messageInfoCollection)
                            {
                                // Every failure for a single message is swallowed here. That
                                // message is simply left out, and the loop moves on to the next
                                // entry.
                                try
                                {
                                    if (cancelRequested)
                                        break;

                                    // With blDemo set, at most 25 messages per folder are
                                    // processed, whatever the page size.
                                    if (blDemo && iProcessed >= 25)
                                        break;

                                    // The counter is incremented before any work, so numbering
                                    // starts at 1. Fallback names such as "1.msg" and collision
                                    // suffixes such as "_1" use this value.
                                    iProcessed++;
                                    StatusPrintData(iProcessed);

                                    #region ExtractMessage
                                    // Extract each message from the Personal Storage File
                                    Aspose.Email.Outlook.MapiMessage message = pst.ExtractMessage(messageInfo);

                                    // Interpret the message reported in the Personal Storage File
                                    Aspose.Email.Outlook.MailMessageInterpretor interpretor = Aspose.Email.Outlook.MailMessageInterpretorFactory.Instance.GetIntepretor(message.MessageClass);

                                    // The interpreter is chosen by the MAPI message class and
                                    // turns the raw MapiMessage into a MailMessage, which the
                                    // file-based modes use. Mode 0 adds the MapiMessage itself
                                    // instead.
                                    Aspose.Email.Mail.MailMessage mailMessage = interpretor.Interpret(message);

                                    if (iSavingType == 0)
                                    {
                                        try
                                        {
                                            // Adds the message to the current PST target. A failed
                                            // add leaves this message out of the target without
                                            // any notice.
                                            folderInfo_Write.AddMessage(message);

                                        }

                                        catch
                                        {

                                        }

                                    }
                                    else if (iSavingType == 1)
                                    {

                                        string subject_msg = string.Empty;
                                        string strMsgSave = string.Empty;
                                        // Naming scheme shared by the file modes: start from
                                        // BuildMailFileName, add "_" plus iProcessed when the name
                                        // is taken, then test the name with an empty
                                        // create-and-delete probe.
                                        subject_msg = BuildMailFileName(mailMessage, iProcessed);
                                        strMsgSave = folderPath + "\\" + subject_msg + ".msg";
                                        // On a collision, "Subject.msg" becomes "Subject_7.msg"
                                        // for the seventh message, so an existing file is never
                                        // overwritten by this name.
                                        if (File.Exists(strMsgSave))
                                        {
                                            strMsgSave = string.Empty;
                                            strMsgSave = folderPath + "\\" + subject_msg + "_" + iProcessed + ".msg";
                                        }

                                        // The probe creates and immediately closes an empty file.
                                        // If the name cannot be created, for example because of
                                        // characters Windows rejects or a path that is too long,
                                        // the exception is swallowed and the file stays absent.
                                        try
                                        {
                                            File.Create(strMsgSave).Close();
                                        }
                                        catch { }
                                        // A file that the probe created is deleted so that Save
                                        // can write it fresh. If the probe could not create it,
                                        // the plain number is used instead, giving "7.msg" for the
                                        // seventh message.
                                        if (File.Exists(strMsgSave))
                                            File.Delete(strMsgSave);
                                        else
                                        { strMsgSave = folderPath + "\\" + iProcessed + ".msg"; }

                                        // Writes the message as a Unicode MSG file at the chosen
                                        // path.
                                        mailMessage.Save(strMsgSave, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);
                                    }

                                    else if (iSavingType == 3)
                                    {
                                        // Within mode 3, format 7 writes an MHTML file through the
                                        // same naming probe. Any other format takes the HTML path
                                        // with injected header metadata.
                                        if (selectedFormat == 7)
                                        {
                                            string subject_msg = string.Empty;
                                            string strMsgSave = string.Empty;
                                            subject_msg = BuildMailFileName(mailMessage, iProcessed);
                                            strMsgSave = folderPath + "\\" + subject_msg + ".mhtml";
                                            if (File.Exists(strMsgSave))
                                            {
                                                strMsgSave = string.Empty;
                                                strMsgSave = folderPath + "\\" + subject_msg + "_" + iProcessed + ".mhtml";
                                            }

                                            try
                                            {
                                                File.Create(strMsgSave).Close();
                                            }
                                            catch { }
                                            if (File.Exists(strMsgSave))
                                                File.Delete(strMsgSave);
                                            else
                                            { strMsgSave = folderPath + "\\" + iProcessed + ".mhtml"; }
                                            mailMessage.Save(strMsgSave, Aspose.Email.Mail.SaveOptions.DefaultMhtml);
                                            // Skips the remaining branches for this message once
                                            // the MHTML file is written.
                                            continue;
                                        }
                                        else
                                        {
                                            // The HTML path first saves the message as a numbered
                                            // MSG file and reloads it. The reloaded copy then
                                            // supplies the HTML body, the header fields and the
                                            // attachment list. The numbered MSG is deleted once
                                            // the HTML exists.
                                            string tempmsgSave = folderPath + "\\" + iProcessed + ".msg";
                                            mailMessage.Save(tempmsgSave, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);
                                            try
                                            {
                                                Aspose.Email.Mail.MailMessage mailMessage1 = Aspose.Email.Mail.MailMessage.Load(tempmsgSave);
                                                string subject_html = string.Empty;
                                                string strHtmlSave = string.Empty;
                                                // The file name is built from the original message,
                                                // while the content below comes from the reloaded
                                                // copy.
                                                subject_html = BuildMailFileName(mailMessage, iProcessed);
                                                strHtmlSave = folderPath + "\\" + subject_html + ".html";
                                                if (File.Exists(strHtmlSave))
                                                {
                                                    strHtmlSave = string.Empty;
                                                    strHtmlSave = folderPath + "\\" + subject_html + "_" + iProcessed + ".html";
                                                }

                                                try
                                                {
                                                    File.Create(strHtmlSave).Close();
                                                }
                                                catch { }
                                                if (File.Exists(strHtmlSave))
                                                    File.Delete(strHtmlSave);
                                                else
                                                { strHtmlSave = folderPath + "\\" + iProcessed + ".html"; }


                                                // The HTML is first saved under its final name. Its
                                                // bytes are then read back and the file is
                                                // overwritten with the wrapped version.
                                                string strTempmsgSave = strHtmlSave;
                                                mailMessage1.Save(strTempmsgSave, Aspose.Email.Mail.SaveOptions.DefaultHtml);
                                                if (File.Exists(tempmsgSave))
                                                    File.Delete(tempmsgSave);

                                                // The rendered bytes are read before the file is
                                                // replaced, because the same path is rewritten at
                                                // the end of this block.
                                                byte[] htmlBytes = File.ReadAllBytes(strTempmsgSave);


                                                // The attachment names are read from the MAPI form
                                                // of the reloaded message, which exposes the long,
                                                // display and short file names.
                                                Aspose.Email.Outlook.MapiMessage outlookmsg = Aspose.Email.Outlook.MapiMessage.FromMailMessage(mailMessage1);

                                                string attachmentNames = string.Empty;

                                                foreach (Aspose.Email.Outlook.MapiAttachment attachment in outlookmsg.Attachments)
                                                {
                                                    string displayName = string.Empty;
                                                    // Name precedence is long file name, then display
                                                    // name, then short file name. An attachment with
                                                    // none of these keeps an empty name and is left out
                                                    // of the list.
                                                    if (attachment.LongFileName != null)
                                                        displayName = attachment.LongFileName;
                                                    else if (attachment.DisplayName != null)
                                                        displayName = attachment.DisplayName;
                                                    else if (attachment.FileName != null)
                                                        displayName = attachment.FileName;
                                                    // Builds a list like "a.pdf; b.png; " with a
                                                    // trailing separator. It is written as the
                                                    // Email_Attachments meta value.
                                                    if (displayName.Length > 0)
                                                    {
                                                        attachmentNames += displayName;
                                                        attachmentNames += "; ";
                                                    }
                                                }

                                                // The head starts with a UTF-8 charset declaration,
                                                // which matches the UTF-8 encoding used when the
                                                // file is written back.
                                                String strBodyEncoding = "<head>\n<meta content=\"text/html; charset=UTF-8\" http-equiv=Content-Type>";


                                                // Each header field is read in its own try. If a
                                                // property is null, its ToString call throws, and
                                                // only that one meta tag is left out.
                                                try
                                                {
                                                    if (mailMessage1.Date.ToString().Length > 0)
                                                        strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Date\" content=\"" + mailMessage1.Date.ToString() + "\">";
                                                }
                                                catch { }

                                                try
                                                {
                                                    if (mailMessage1.From.ToString().Length > 0)
                                                        strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Sender\" content=\"" + mailMessage1.From.ToString() + "\">";
                                                }
                                                catch { }
                                                try
                                                {
                                                    if (mailMessage1.To.ToString().Length > 0)
                                                        strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_To\" content=\"" + mailMessage1.To.ToString() + "\">";
                                                }
                                                catch { }
                                                try
                                                {
                                                    // CC and Bcc are added only when they hold at least
                                                    // one address, so empty lists add no meta tag.
                                                    if (mailMessage1.CC.Count > 0)
                                                        strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_CC\" content=\"" + mailMessage1.CC.ToString() + "\">";
                                                }
                                                catch { }
                                                try
                                                {
                                                    if (mailMessage1.Bcc.Count > 0)
                                                        strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_Bcc\" content=\"" + mailMessage1.Bcc.ToString() + "\">";
                                                }
                                                catch { }

                                                try
                                                {
                                                    if (mailMessage1.Subject.ToString().Length > 0)
                                                        strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Subject\" content=\"" + mailMessage1.Subject.ToString() + "\">";
                                                }
                                                catch { }

                                                // The attachment meta is added only when at least
                                                // one attachment had a usable name.
                                                if (attachmentNames.Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Attachments\" content=\"" + attachmentNames + "\">";
                                                strBodyEncoding = strBodyEncoding + "\n</head>";

                                                strBodyEncoding = strBodyEncoding + "\n<body>";

                                                // The rendered HTML is decoded as UTF-8 and placed
                                                // after the opening body tag. It follows the head of
                                                // metadata, which describes the message's date,
                                                // sender, recipients, subject and attachments.
                                                strBodyEncoding = strBodyEncoding + System.Text.Encoding.UTF8.GetString(htmlBytes);

                                                strBodyEncoding = strBodyEncoding + "</body>";

                                                // Overwrites the rendered file with the wrapped
                                                // text, encoded as UTF-8 to match the charset meta.
                                                File.WriteAllBytes(strTempmsgSave, System.Text.Encoding.UTF8.GetBytes(strBodyEncoding));
                                                continue;
                                            }
                                            catch { continue; }
                                        }
                                    }
                                    else if (iSavingType == 2)
                                    {

                                        string subject_eml = string.Empty;
                                        string strEmlSave = string.Empty;
                                        subject_eml = BuildMailFileName(mailMessage, iProcessed);
                                        strEmlSave = folderPath + "\\" + subject_eml + ".eml";
                                        // The ".eml.txt" name is checked as well, because format 3
                                        // appends ".txt" below. A collision with either form
                                        // switches to the suffixed name.
                                        if (File.Exists(strEmlSave) || File.Exists(strEmlSave + ".txt"))
                                        {
                                            strEmlSave = string.Empty;
                                            strEmlSave = folderPath + "\\" + subject_eml + "_" + iProcessed + ".eml";
                                        }

                                        try
                                        {
                                            File.Create(strEmlSave).Close();

                                        }
                                        catch { }
                                        if (File.Exists(strEmlSave))
                                            File.Delete(strEmlSave);
                                        else
                                        { strEmlSave = folderPath + "\\" + iProcessed + ".eml"; }

                                        // Format 3 keeps the EML content but saves it with an
                                        // extra ".txt" extension, for example "Subject.eml.txt".
                                        if (selectedFormat == 3)
                                            strEmlSave = strEmlSave + ".txt"; 

                                        mailMessage.Save(strEmlSave, Aspose.Email.Mail.SaveOptions.DefaultEml);

                                    }
                                    else if (iSavingType == 4)
                                    {
                                        // Appends the message to this folder's MBOX file, using
                                        // the writer opened before the paging loop.
                                        mboxwriter.WriteMessage(mailMessage);
                                    }

                                    else if (iSavingType == 5)
                                    {
                                        // PDF mode: the message is saved as a numbered MSG and
                                        // reloaded, rendered to numbered HTML, wrapped with header
                                        // metadata, converted to PDF, and given its attachments
                                        // embedded in the PDF.
                                        string tempmsgSave = folderPath + "\\" + iProcessed + ".msg";
                                        mailMessage.Save(tempmsgSave, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);
                                        try
                                        {
                                            Aspose.Email.Mail.MailMessage mailMessage1 = Aspose.Email.Mail.MailMessage.Load(tempmsgSave);
                                            // The numbered HTML file is scratch space. It is
                                            // deleted at the end of this block, after the PDF has
                                            // been made.
                                            string strtemphtmlSave = folderPath + "\\" + iProcessed + ".html";
                                            mailMessage1.Save(strtemphtmlSave, Aspose.Email.Mail.SaveOptions.DefaultHtml);
                                            if (File.Exists(tempmsgSave))
                                                File.Delete(tempmsgSave);

                                            byte[] htmlBytes = File.ReadAllBytes(strtemphtmlSave);


                                            Aspose.Email.Outlook.MapiMessage outlookmsg = Aspose.Email.Outlook.MapiMessage.FromMailMessage(mailMessage1);

                                            // Only builds the name list for the Email_Attachments
                                            // meta tag. The files themselves are written to disk
                                            // and embedded in the PDF further down.
                                            string attachmentNames = string.Empty;
                                            foreach (Aspose.Email.Outlook.MapiAttachment attachment in outlookmsg.Attachments)
                                            {


                                                string displayName = string.Empty;
                                                if (attachment.LongFileName != null)
                                                    displayName = attachment.LongFileName;
                                                else if (attachment.DisplayName != null)
                                                    displayName = attachment.DisplayName;
                                                else if (attachment.FileName != null)
                                                    displayName = attachment.FileName;

                                                if (displayName.Length > 0)
                                                {
                                                    attachmentNames += displayName;
                                                    attachmentNames += "; ";
                                                }
                                            }


                                            String strBodyEncoding = "<head>\n<meta content=\"text/html; charset=UTF-8\" http-equiv=Content-Type>";

                                     
                                            try
                                            {
                                                if (mailMessage1.Date.ToString().Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Date\" content=\"" + mailMessage1.Date.ToString() + "\">";
                                            }
                                            catch { }

                                            try
                                            {
                                                if (mailMessage1.From.ToString().Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Sender\" content=\"" + mailMessage1.From.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {
                                                if (mailMessage1.To.ToString().Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_To\" content=\"" + mailMessage1.To.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {
                                                if (mailMessage1.CC.Count > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_CC\" content=\"" + mailMessage1.CC.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {
                                                if (mailMessage1.Bcc.Count > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_Bcc\" content=\"" + mailMessage1.Bcc.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {

                                                if (mailMessage1.Subject.ToString().Length > 0)
                                                {
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Subject\" content=\"" + mailMessage1.Subject.ToString() + "\">";
                                                }
                                            }
                                            catch { }

                                            try
                                            {
                                                if (attachmentNames.Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Attachments\" content=\"" + attachmentNames + "\">";
                                            }
                                            catch { }

                                            strBodyEncoding = strBodyEncoding + "\n</head>";
                                            strBodyEncoding = strBodyEncoding + "\n<body>";
                                            strBodyEncoding = strBodyEncoding + System.Text.Encoding.UTF8.GetString(htmlBytes);
                                            strBodyEncoding = strBodyEncoding + "</body>";

                                            File.WriteAllBytes(strtemphtmlSave, System.Text.Encoding.UTF8.GetBytes(strBodyEncoding));

                                            string subject_msg = string.Empty;
                                            string strtemphtmlToPdfSave = string.Empty;

                                            // The final PDF name goes through the same collision
                                            // suffix and create-and-delete probe as the other file
                                            // modes.
                                            subject_msg = BuildMailFileName(mailMessage1, iProcessed);
                                            strtemphtmlToPdfSave = folderPath + "\\" + subject_msg + ".pdf";
                                            if (File.Exists(strtemphtmlToPdfSave))
                                            {
                                                strtemphtmlToPdfSave = string.Empty;
                                                strtemphtmlToPdfSave = folderPath + "\\" + subject_msg + "_" + iProcessed + ".pdf";
                                            }
                                            try
                                            {
                                                File.Create(strtemphtmlToPdfSave).Close();
                                            }
                                            catch { }
                                            if (File.Exists(strtemphtmlToPdfSave))
                                                File.Delete(strtemphtmlToPdfSave);
                                            else
                                            { strtemphtmlToPdfSave = folderPath + "\\" + iProcessed + ".pdf"; }

                                            // With attachments, the PDF is first rendered to a
                                            // fixed scratch file, temp_pdf.pdf, so that the
                                            // stamped copy can take the final name. Without
                                            // attachments, it is rendered straight to the final
                                            // name.
                                            string strPdfOut = strtemphtmlToPdfSave;
                                            if (outlookmsg.Attachments.Count > 0)
                                                strPdfOut = folderPath + "\\" + "temp_pdf" + ".pdf";

                                            NReco.PdfGenerator.HtmlToPdfConverter pdfConverter = new NReco.PdfGenerator.HtmlToPdfConverter();
                                            try
                                            {
                                                // GeneratePdfFromFile takes the HTML input, a null
                                                // cover and the PDF output. Its errors are swallowed
                                                // here, and success is judged only by whether the
                                                // output file exists.
                                                pdfConverter.GeneratePdfFromFile(strtemphtmlSave, null, strPdfOut);
                                            }
                                            catch { }

                                            // If the first render left no file, the HTML is copied
                                            // into the system temp folder and rendered again
                                            // there. The result is copied back to strPdfOut, and
                                            // both temp copies are then deleted. An error in this
                                            // retry escapes to the catch below and skips the
                                            // message.
                                            if (!File.Exists(strPdfOut))
                                            {
                                                string strTempHtmlCopy = Path.GetTempPath();
                                                string strTempPdfCopy = Path.GetTempPath();
                                                strTempPdfCopy = strTempPdfCopy + "temp_pdf" + ".pdf";
                                                strTempHtmlCopy = strTempHtmlCopy + "temp_pdf" + ".html";
                                                if (File.Exists(strtemphtmlSave))
                                                    File.Copy(strtemphtmlSave, strTempHtmlCopy, true);
                                                pdfConverter.GeneratePdfFromFile(strTempHtmlCopy, null, strTempPdfCopy);
                                                if (File.Exists(strTempPdfCopy))
                                                    File.Copy(strTempPdfCopy, strPdfOut, true);
                                                File.Delete(strTempHtmlCopy);
                                                File.Delete(strTempPdfCopy);
                                            }

                                            // The stamping pass runs even when there are no
                                            // attachments. Its scratch output,
                                            // temp_pdf_attachments.pdf, is simply deleted in that
                                            // case.
                                            string strPdfWithAttachments = folderPath + "\\" + "temp_pdf_attachments" + ".pdf";
                                            iTextSharp.text.pdf.PdfReader pdfReader = new iTextSharp.text.pdf.PdfReader(strPdfOut);
                                            FileStream pdfStream = new FileStream(strPdfWithAttachments, FileMode.Create);
                                            // The stamper reads the rendered PDF through pdfReader
                                            // and writes a copy to pdfStream. Its Writer is then
                                            // used to attach files to that copy.
                                            iTextSharp.text.pdf.PdfStamper pdfStamper = new iTextSharp.text.pdf.PdfStamper(pdfReader, pdfStream);
                                            iTextSharp.text.pdf.PdfWriter pdfWriter = pdfStamper.Writer;

                                            foreach (Aspose.Email.Outlook.MapiAttachment attachment in outlookmsg.Attachments)
                                            {
                                                string displayName = string.Empty;
                                                if (attachment.LongFileName != null)
                                                    displayName = attachment.LongFileName;
                                                else if (attachment.DisplayName != null)
                                                    displayName = attachment.DisplayName;
                                                else if (attachment.FileName != null)
                                                    displayName = attachment.FileName;

                                                try
                                                {
                                                    if (displayName != null)
                                                    {
                                                        // Each attachment is saved under its cleaned name in
                                                        // the output folder, embedded as a file attachment,
                                                        // and deleted again. A failure skips only that
                                                        // attachment.
                                                        string strAttachmentPath = folderPath + "\\" + AttachmentFileName(displayName);
                                                        attachment.Save(strAttachmentPath);
                                                        iTextSharp.text.pdf.PdfFileSpecification fileSpec = iTextSharp.text.pdf.PdfFileSpecification.FileEmbedded(pdfWriter, strAttachmentPath, strAttachmentPath, null);
                                                        pdfWriter.AddFileAttachment(strAttachmentPath, fileSpec);
                                                        if (File.Exists(strAttachmentPath))
                                                            File.Delete(strAttachmentPath);
                                                    }
                                                }
                                                catch { }
                                            }
                                            // Closing the stamper completes the stamped PDF in
                                            // strPdfWithAttachments. The copy below relies on that
                                            // file being finished.
                                            pdfStamper.Close();

                                            // When attachments exist, the unstamped scratch PDF is
                                            // deleted and the stamped file is copied to the probed
                                            // final name. Copy is called without overwrite, which
                                            // relies on the probe having left that name free.
                                            if (File.Exists(strPdfWithAttachments) && outlookmsg.Attachments.Count > 0)
                                            {
                                                if (File.Exists(strPdfOut))
                                                    File.Delete(strPdfOut);
                                                File.Copy(strPdfWithAttachments, strtemphtmlToPdfSave);
                                                File.Delete(strPdfWithAttachments);
                                            }
                                            else if (File.Exists(strPdfWithAttachments))
                                                File.Delete(strPdfWithAttachments);

                                            // The wrapped HTML was only an input for the PDF and
                                            // is removed once the PDF exists.
                                            if (File.Exists(strtemphtmlSave))
                                                File.Delete(strtemphtmlSave);
                                            continue;
                                        }
                                        catch { continue; }

                                    }
                                    else if (iSavingType == 6)
                                    {
                                        // DOC mode round-trips through a numbered EML file instead
                                        // of MSG. The reloaded copy feeds both the HTML rendering
                                        // and the header fields.
                                        string strtempemlSave = folderPath + "\\" + iProcessed + ".eml";
                                        mailMessage.Save(strtempemlSave, Aspose.Email.Mail.SaveOptions.DefaultEml);
                                        try
                                        {
                                            Aspose.Email.Mail.MailMessage mailMessage1 = Aspose.Email.Mail.MailMessage.Load(strtempemlSave);
                                            string strtemphtmlSave = folderPath + "\\" + iProcessed + ".html";
                                            mailMessage1.Save(strtemphtmlSave, Aspose.Email.Mail.SaveOptions.DefaultHtml);
                                            if (File.Exists(strtempemlSave))
                                                File.Delete(strtempemlSave);


                                            byte[] htmlBytes = File.ReadAllBytes(strtemphtmlSave);


                                            Aspose.Email.Outlook.MapiMessage outlookmsg = Aspose.Email.Outlook.MapiMessage.FromMailMessage(mailMessage1);

                                            string attachmentNames = string.Empty;
                                            foreach (Aspose.Email.Outlook.MapiAttachment attachment in outlookmsg.Attachments)
                                            {
                                                
                                                string displayName = string.Empty;
                                                if (attachment.LongFileName != null)
                                                    displayName = attachment.LongFileName;
                                                else if (attachment.DisplayName != null)
                                                    displayName = attachment.DisplayName;
                                                else if (attachment.FileName != null)
                                                    displayName = attachment.FileName;


                                                // The name is cleaned for the file system. A name
                                                // that comes back empty gets a placeholder, so every
                                                // attachment produces a file.
                                                displayName = AttachmentFileName(displayName);
                                                if (displayName.Length == 0)
                                                    displayName = "No_Name";
                                                // All messages in this folder share one
                                                // "attachments" subdirectory, which is created the
                                                // first time any message needs it.
                                                string fiPath = folderPath + "\\" +    "attachments";
                                                if (!System.IO.Directory.Exists(fiPath))
                                                    System.IO.Directory.CreateDirectory(fiPath);
                                                string attachmentPath = fiPath + "\\" + displayName;
                                                // A name that is already taken gets the message
                                                // number as a prefix. For example, "report.pdf"
                                                // becomes "7_report.pdf" for the seventh message.
                                                // The prefixed name is also what gets listed in the
                                                // metadata.
                                                if (File.Exists(attachmentPath))
                                                {
                                                    displayName = iProcessed + "_" + displayName;
                                                    attachmentPath = fiPath + "\\" + displayName;
                                                }
                                                attachment.Save(attachmentPath);
                                                // The list records the names as saved, so the
                                                // Email_Attachments meta points at the files
                                                // actually written in the attachments folder.
                                                if (displayName.Length > 0)
                                                {
                                                    attachmentNames += displayName;
                                                    attachmentNames += "; ";
                                                }
                                            }


                                            String strBodyEncoding = "<head>\n<meta content=\"text/html; charset=UTF-8\" http-equiv=Content-Type>";

                                         
                                            try
                                            {
                                                if (mailMessage1.Date.ToString().Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Date\" content=\"" + mailMessage1.Date.ToString() + "\">";
                                            }
                                            catch { }

                                            try
                                            {
                                                if (mailMessage1.From.ToString().Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Sender\" content=\"" + mailMessage1.From.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {
                                                if (mailMessage1.To.ToString().Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_To\" content=\"" + mailMessage1.To.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {
                                                if (mailMessage1.CC.Count > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_CC\" content=\"" + mailMessage1.CC.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {
                                                if (mailMessage1.Bcc.Count > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_Bcc\" content=\"" + mailMessage1.Bcc.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {

                                                if (mailMessage1.Subject.ToString().Length > 0)
                                                {
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Subject\" content=\"" + mailMessage1.Subject.ToString() + "\">";
                                                }
                                            }
                                            catch { }

                                            try
                                            {
                                                if (attachmentNames.Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Attachments\" content=\"" + attachmentNames + "\">";
                                            }
                                            catch { }

                                            strBodyEncoding = strBodyEncoding + "\n</head>";
                                            strBodyEncoding = strBodyEncoding + "\n<body>";
                                            strBodyEncoding = strBodyEncoding + System.Text.Encoding.UTF8.GetString(htmlBytes);
                                            strBodyEncoding = strBodyEncoding + "</body>";

                                            // The wrapped HTML is also set as the reloaded
                                            // message's HTML body. The output file, though, is
                                            // made from the HTML file written on the next line.
                                            mailMessage1.HtmlBody = strBodyEncoding;
                                            File.WriteAllBytes(strtemphtmlSave, System.Text.Encoding.UTF8.GetBytes(strBodyEncoding));

                                            string subject_msg = string.Empty;
                                            string strtemphtmlDocSave = string.Empty;

                                            subject_msg = BuildMailFileName(mailMessage1, iProcessed);
                                            // The final .doc name uses the same collision suffix
                                            // and create-and-delete probe as the other file modes.
                                            strtemphtmlDocSave = folderPath + "\\" + subject_msg + ".doc";
                                            if (File.Exists(strtemphtmlDocSave))
                                            {
                                                strtemphtmlDocSave = string.Empty;
                                                strtemphtmlDocSave = folderPath + "\\" + subject_msg + "_" + iProcessed + ".doc";
                                            }
                                            try
                                            {
                                                File.Create(strtemphtmlDocSave).Close();
                                            }
                                            catch { }
                                            if (File.Exists(strtemphtmlDocSave))
                                                File.Delete(strtemphtmlDocSave);
                                            else
                                            { strtemphtmlDocSave = folderPath + "\\" + iProcessed + ".doc"; }

                                            // Word processors open the HTML document, with its charset and header
                                            // fields, saved as .doc.
                                            File.Copy(strtemphtmlSave, strtemphtmlDocSave);

                                            // The numbered HTML scratch file is deleted once its
                                            // .doc copy exists.
                                            if (File.Exists(strtemphtmlSave))
                                                File.Delete(strtemphtmlSave);
                                            continue;
                                        }
                                        catch { continue; }
                                    }
                                    else if (iSavingType == 7)
                                    {
                                        // DOCX mode follows the same steps as DOC mode, up to and
                                        // including the wrapped HTML. The only difference is the
                                        // final conversion.
                                        string strtempemlSave = folderPath + "\\" + iProcessed + ".eml";
                                        mailMessage.Save(strtempemlSave, Aspose.Email.Mail.SaveOptions.DefaultEml);
                                        try
                                        {
                                            Aspose.Email.Mail.MailMessage mailMessage1 = Aspose.Email.Mail.MailMessage.Load(strtempemlSave);
                                            string strtemphtmlSave = folderPath + "\\" + iProcessed + ".html";
                                            mailMessage1.Save(strtemphtmlSave, Aspose.Email.Mail.SaveOptions.DefaultHtml);
                                            if (File.Exists(strtempemlSave))
                                                File.Delete(strtempemlSave);


                                            byte[] htmlBytes = File.ReadAllBytes(strtemphtmlSave);


                                            Aspose.Email.Outlook.MapiMessage outlookmsg = Aspose.Email.Outlook.MapiMessage.FromMailMessage(mailMessage1);

                                            string attachmentNames = string.Empty;
                                            foreach (Aspose.Email.Outlook.MapiAttachment attachment in outlookmsg.Attachments)
                                            {
                                                
                                                string displayName = string.Empty;
                                                if (attachment.LongFileName != null)
                                                    displayName = attachment.LongFileName;
                                                else if (attachment.DisplayName != null)
                                                    displayName = attachment.DisplayName;
                                                else if (attachment.FileName != null)
                                                    displayName = attachment.FileName;


                                                // Same cleaning, placeholder and number prefix as in
                                                // DOC mode, writing into the shared attachments
                                                // subfolder.
                                                displayName = AttachmentFileName(displayName);
                                                if (displayName.Length == 0)
                                                    displayName = "No_Name";
                                                string fiPath = folderPath + "\\" + 
                                                     "attachments"; 
                                                if (!System.IO.Directory.Exists(fiPath))
                                                    System.IO.Directory.CreateDirectory(fiPath);
                                                string attachmentPath = fiPath + "\\" + displayName;
                                                if (File.Exists(attachmentPath))
                                                {
                                                    displayName = iProcessed + "_" + displayName;
                                                    attachmentPath = fiPath + "\\" + displayName;
                                                }
                                                attachment.Save(attachmentPath);
                                                if (displayName.Length > 0)
                                                {
                                                    attachmentNames += displayName;
                                                    attachmentNames += "; ";
                                                }
                                            }


                                            String strBodyEncoding = "<head>\n<meta content=\"text/html; charset=UTF-8\" http-equiv=Content-Type>";

                                            
                                            try
                                            {
                                                if (mailMessage1.Date.ToString().Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Date\" content=\"" + mailMessage1.Date.ToString() + "\">";
                                            }
                                            catch { }

                                            try
                                            {
                                                if (mailMessage1.From.ToString().Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Sender\" content=\"" + mailMessage1.From.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {
                                                if (mailMessage1.To.ToString().Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_To\" content=\"" + mailMessage1.To.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {
                                                if (mailMessage1.CC.Count > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_CC\" content=\"" + mailMessage1.CC.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {
                                                if (mailMessage1.Bcc.Count > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_Bcc\" content=\"" + mailMessage1.Bcc.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {

                                                if (mailMessage1.Subject.ToString().Length > 0)
                                                {
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Subject\" content=\"" + mailMessage1.Subject.ToString() + "\">";
                                                }
                                            }
                                            catch { }

                                            try
                                            {
                                                if (attachmentNames.Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Attachments\" content=\"" + attachmentNames + "\">";
                                            }
                                            catch { }

                                            strBodyEncoding = strBodyEncoding + "\n</head>";
                                            strBodyEncoding = strBodyEncoding + "\n<body>";
                                            strBodyEncoding = strBodyEncoding + System.Text.Encoding.UTF8.GetString(htmlBytes);
                                            strBodyEncoding = strBodyEncoding + "</body>";

                                            mailMessage1.HtmlBody = strBodyEncoding;
                                            File.WriteAllBytes(strtemphtmlSave, System.Text.Encoding.UTF8.GetBytes(strBodyEncoding));

                                            string subject_msg = string.Empty;
                                            string strtemphtmlDocxSave = string.Empty;
                                            subject_msg = BuildMailFileName(mailMessage1, iProcessed);
                                            // The final DOCX name uses the same collision suffix
                                            // and create-and-delete probe as the other file modes.
                                            strtemphtmlDocxSave = folderPath + "\\" + subject_msg + ".docx";
                                            if (File.Exists(strtemphtmlDocxSave))
                                            {
                                                strtemphtmlDocxSave = string.Empty;
                                                strtemphtmlDocxSave = folderPath + "\\" + subject_msg + "_" + iProcessed + ".docx";
                                            }
                                            try
                                            {
                                                File.Create(strtemphtmlDocxSave).Close();
                                            }
                                            catch { }
                                            if (File.Exists(strtemphtmlDocxSave))
                                                File.Delete(strtemphtmlDocxSave);
                                            else
                                            { strtemphtmlDocxSave = folderPath + "\\" + iProcessed + ".docx"; }


                                            // officeConverter is a form field shared by every
                                            // message and by modes 7 and 8. It converts the
                                            // wrapped HTML file into a DOCX document at the probed
                                            // name.
                                            officeConverter.ConvertFile(strtemphtmlSave, strtemphtmlDocxSave, SautinSoft.UseOffice.eDirection.HTML_to_DOCX);

                                            // The HTML scratch file is removed after the
                                            // conversion. If ConvertFile throws, the catch below
                                            // skips this deletion and the file stays behind.
                                            if (File.Exists(strtemphtmlSave))
                                                File.Delete(strtemphtmlSave);
                                            continue;
                                        }

                                        catch { continue; }
                                    }
                                    else if (iSavingType == 8)
                                    {
                                        // XPS mode prepares the wrapped HTML and the attachments
                                        // folder exactly as the DOCX mode does, and then converts
                                        // to XPS instead.
                                        string strtempemlSave = folderPath + "\\" + iProcessed + ".eml";
                                        mailMessage.Save(strtempemlSave, Aspose.Email.Mail.SaveOptions.DefaultEml);
                                        try
                                        {
                                            Aspose.Email.Mail.MailMessage mailMessage1 = Aspose.Email.Mail.MailMessage.Load(strtempemlSave);
                                            string strtemphtmlSave = folderPath + "\\" + iProcessed + ".html";
                                            mailMessage1.Save(strtemphtmlSave, Aspose.Email.Mail.SaveOptions.DefaultHtml);
                                            if (File.Exists(strtempemlSave))
                                                File.Delete(strtempemlSave);


                                            byte[] htmlBytes = File.ReadAllBytes(strtemphtmlSave);


                                            Aspose.Email.Outlook.MapiMessage outlookmsg = Aspose.Email.Outlook.MapiMessage.FromMailMessage(mailMessage1);

                                            string attachmentNames = string.Empty;
                                            foreach (Aspose.Email.Outlook.MapiAttachment attachment in outlookmsg.Attachments)
                                            {
                                               
                                                string displayName = string.Empty;
                                                if (attachment.LongFileName != null)
                                                    displayName = attachment.LongFileName;
                                                else if (attachment.DisplayName != null)
                                                    displayName = attachment.DisplayName;
                                                else if (attachment.FileName != null)
                                                    displayName = attachment.FileName;

                                                displayName = AttachmentFileName(displayName);
                                                if (displayName.Length == 0)
                                                    displayName = "No_Name";
                                                string fiPath = folderPath + "\\" + "attachments"; 
                                                if (!System.IO.Directory.Exists(fiPath))
                                                    System.IO.Directory.CreateDirectory(fiPath);
                                                string attachmentPath = fiPath + "\\" + displayName;
                                                if (File.Exists(attachmentPath))
                                                {
                                                    displayName = iProcessed + "_" + displayName;
                                                    attachmentPath = fiPath + "\\" + displayName;
                                                }
                                                attachment.Save(attachmentPath);
                                                if (displayName.Length > 0)
                                                {
                                                    attachmentNames += displayName;
                                                    attachmentNames += "; ";
                                                }
                                            }


                                            String strBodyEncoding = "<head>\n<meta content=\"text/html; charset=UTF-8\" http-equiv=Content-Type>";


                                            try
                                            {
                                                if (mailMessage1.Date.ToString().Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Date\" content=\"" + mailMessage1.Date.ToString() + "\">";
                                            }
                                            catch { }

                                            try
                                            {
                                                if (mailMessage1.From.ToString().Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Sender\" content=\"" + mailMessage1.From.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {
                                                if (mailMessage1.To.ToString().Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_To\" content=\"" + mailMessage1.To.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {
                                                if (mailMessage1.CC.Count > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_CC\" content=\"" + mailMessage1.CC.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {
                                                if (mailMessage1.Bcc.Count > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Recepients_Bcc\" content=\"" + mailMessage1.Bcc.ToString() + "\">";
                                            }
                                            catch { }
                                            try
                                            {

                                                if (mailMessage1.Subject.ToString().Length > 0)
                                                {
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Subject\" content=\"" + mailMessage1.Subject.ToString() + "\">";
                                                }
                                            }
                                            catch { }

                                            try
                                            {
                                                if (attachmentNames.Length > 0)
                                                    strBodyEncoding = strBodyEncoding + "\n<meta name=\"Email_Attachments\" content=\"" + attachmentNames + "\">";
                                            }
                                            catch { }

                                            strBodyEncoding = strBodyEncoding + "\n</head>";
                                            strBodyEncoding = strBodyEncoding + "\n<body>";
                                            strBodyEncoding = strBodyEncoding + System.Text.Encoding.UTF8.GetString(htmlBytes);
                                            strBodyEncoding = strBodyEncoding + "</body>";

                                            mailMessage1.HtmlBody = strBodyEncoding;
                                            File.WriteAllBytes(strtemphtmlSave, System.Text.Encoding.UTF8.GetBytes(strBodyEncoding));

                                            string subject_msg = string.Empty;
                                            string strtemphtmlDocxXpsSave = string.Empty;

                                            subject_msg = BuildMailFileName(mailMessage1, iProcessed);
                                            // The final XPS name uses the same collision suffix
                                            // and create-and-delete probe as the other file modes.
                                            strtemphtmlDocxXpsSave = folderPath + "\\" + subject_msg + ".xps";
                                            if (File.Exists(strtemphtmlDocxXpsSave))
                                            {
                                                strtemphtmlDocxXpsSave = string.Empty;
                                                strtemphtmlDocxXpsSave = folderPath + "\\" + subject_msg + "_" + iProcessed + ".xps";
                                            }
                                            try
                                            {
                                                File.Create(strtemphtmlDocxXpsSave).Close();
                                            }
                                            catch { }
                                            if (File.Exists(strtemphtmlDocxXpsSave))
                                                File.Delete(strtemphtmlDocxXpsSave);
                                            else
                                            { strtemphtmlDocxXpsSave = folderPath + "\\" + iProcessed + ".xps"; }


                                            // Uses the same shared converter as DOCX mode, with
                                            // the HTML-to-XPS direction.
                                            officeConverter.ConvertFile(strtemphtmlSave, strtemphtmlDocxXpsSave, SautinSoft.UseOffice.eDirection.HTML_to_XPS);

                                            if (File.Exists(strtemphtmlSave))
                                                File.Delete(strtemphtmlSave);
                                            continue;
                                        }

                                        catch { continue; }
                                    }
                                    else if (iSavingType == 9)
                                    {
                                        string subject_eml = string.Empty;
                                        string strEmlSave = string.Empty;

                                        // Appointment folders that were marked for a single file
                                        // skip the EML naming entirely. Each item is written as a
                                        // temporary ICS file and appended to one combined file.
                                        if (bl_single_mbox)
                                        {
                                            try
                                            {
                                                // The per-item file is numbered, for example
                                                // appointment_7.ics, while the combined file is
                                                // always appointment.ics in the single-file folder.
                                                strEmlSave = single_mbox_Folder + "\\" + "appointment_" + iProcessed + ".ics";
                                                string strIcsAll = string.Empty;
                                                strIcsAll = single_mbox_Folder + "\\" + "appointment" + ".ics";
                                                // The explicit cast throws if the item is not a
                                                // calendar. The catch below then skips that item, so
                                                // only real appointments reach the combined file.
                                                Aspose.Email.Outlook.MapiCalendar calendarItem = (Aspose.Email.Outlook.MapiCalendar)message.ToMapiMessageItem();
                                                if (calendarItem != null)
                                                {
                                                    calendarItem.Save(strEmlSave, Aspose.Email.Mail.AppointmentSaveFormat.Ics);
                                                    try
                                                    {
                                                        byte[] icsBytes = File.ReadAllBytes(strEmlSave);
                                                        string icsText = System.Text.Encoding.UTF8.GetString(icsBytes);
                                                        // AppendAllText creates appointment.ics on the first
                                                        // call and appends to it afterwards. All
                                                        // appointments in the folder end up concatenated in
                                                        // the order they were processed.
                                                        File.AppendAllText(strIcsAll, icsText);
                                                        File.Delete(strEmlSave);
                                                    }
                                                    catch { }
                                                }
                                                // Skips the EML save and the timestamp step below,
                                                // which apply only to the normal branch.
                                                continue;
                                            }
                                            catch { continue; }
                                        }
                                        else
                                        {
                                            // The normal mode 9 branch names EML files with the
                                            // same collision suffix and create-and-delete probe as
                                            // mode 2, without the ".txt" variant.
                                            subject_eml = BuildMailFileName(mailMessage, iProcessed);
                                        strEmlSave = folderPath + "\\" + subject_eml + ".eml";
                                        if (File.Exists(strEmlSave))
                                        {
                                            strEmlSave = string.Empty;
                                            strEmlSave = folderPath + "\\" + subject_eml + "_" + iProcessed + ".eml";
                                        }

                                            try
                                            {
                                                File.Create(strEmlSave).Close();
                                            }
                                            catch { }

                                            if (File.Exists(strEmlSave))
                                                File.Delete(strEmlSave);
                                            else
                                            { strEmlSave = folderPath + "\\" + iProcessed + ".eml"; }
                                        }
                                       

                                        mailMessage.Save(strEmlSave, Aspose.Email.Mail.SaveOptions.DefaultEml);

                                        // The file's last-write time is set to the message date,
                                        // so sorting the exported EML files by time follows the
                                        // mail dates.
                                        DateTime dt = mailMessage.Date;
                                        File.SetLastWriteTime(strEmlSave, dt);
                                    }

                                    else if (iSavingType == 10)
                                    {

                                        // Mode 10 has no output directory, so every scratch file
                                        // (the numbered MSG, the rendered HTML and the
                                        // attachments) goes in the system temp folder.
                                        string strtemppath = Path.GetTempPath();
                                        string strtempmsgSave = strtemppath + "\\" + iProcessed + ".msg";
                                        mailMessage.Save(strtempmsgSave, Aspose.Email.Mail.SaveOptions.DefaultMsgUnicode);
                                        try
                                        {
                                            Aspose.Email.Mail.MailMessage mailMessage1 = Aspose.Email.Mail.MailMessage.Load(strtempmsgSave);
                                            // The HTML rendering is used as the MIME body of mail
                                            // documents. The contact and appointment branches
                                            // below do not read it.
                                            string strtemphtmlSave = strtemppath + "\\resultant"  + iProcessed + ".html";
                                            mailMessage1.Save(strtemphtmlSave, Aspose.Email.Mail.SaveOptions.DefaultHtml);
                                            // Nothing is written to Notes for this message unless
                                            // the HTML rendering produced a file.
                                            if (File.Exists(strtemphtmlSave))
                                            {
                                                    // Contact folders are sent to a separate contacts
                                                    // database, and appointment folders to the mail
                                                    // database as calendar entries. Anything else
                                                    // becomes a mail memo.
                                                    if (folderInfo.ContainerClass == "IPF.Contact")
                                                    {
                                                        try
                                                        {
                                                            // The contacts database is created once and then
                                                            // kept in a field, so later contacts, including
                                                            // those in later folders, reuse it.
                                                            if (contactDatabase == null)
                                                            {
                                                                // GetDatabase is asked for that database file on the
                                                                // local session, with its last argument requesting
                                                                // creation if the open fails. The result serves only
                                                                // as the object used to create the real database
                                                                // from the template at contactNsfPath.
                                                                Domino.NotesDatabase db2 = notesSession.GetDatabase("", "noteformailtest.nsf", true);
                                                                string templateName = contactNsfPath;
                                                                contactDatabase = db2.CreateFromTemplate("", templateName, true, 0);
                                                                // The default ACL entry is given reader access on
                                                                // the new contacts database.
                                                                contactDatabase.GrantAccess("-Default-", Domino.ACLLEVEL.ACLLEVEL_READER);
                                                            }
                                                        }
                                                        catch {
                                                           // If creation fails, a message box is shown.
                                                           // contactDatabase stays null, so the block below is
                                                           // skipped, and each later contact tries the creation
                                                           // again.
                                                           string msgerr =  "Unable to create \"noteformailtest.nsf\" db on your machine... \n" 
               + "MAKE SURE THAT LOTUS NOTES/Admin Client IS INSTALLED IN YOUR MACHINE, AND RESTART ZDBWIZARD. PROCESS WILL STOP NOW . ";
                                                            TopMostMessageBox.Show(msgerr, strMessageBoxCaption,
                                  System.Windows.Forms.MessageBoxButtons.OK);
                                                        }
                                                        try
                                                        {
                                                            if (contactDatabase != null)
                                                            {
                                                                // The explicit cast throws for an item that is not a
                                                                // contact. The outer catch then skips that item.
                                                                Aspose.Email.Outlook.MapiContact contact = (Aspose.Email.Outlook.MapiContact)message.ToMapiMessageItem();
                                                                Domino.NotesDocument doc = contactDatabase.CreateDocument();
                                                                // "First&Last Name"
                                                                {
                                                                    // Form and Type are set first and outside any try,
                                                                    // so every saved contact document at least carries
                                                                    // the Person form.
                                                                    Domino.NotesItem formitem = doc.ReplaceItemValue("Form", "Person");
                                                                    Domino.NotesItem item_type = doc.ReplaceItemValue("Type", "Person");
                                                                    try
                                                                    {
                                                                        doc.ReplaceItemValue("FullName", contact.NameInfo.DisplayName);
                                                                        Domino.NotesItem fullnameitem = doc.ReplaceItemValue("Person", contact.NameInfo.DisplayName);

                                                                        // The display name is split on single spaces and
                                                                        // used below to fill in missing first and last
                                                                        // names.
                                                                        string strfullname = contact.NameInfo.DisplayName.Trim();
                                                                        char[] chSpace = new char[] { ' ' };
                                                                        string[] strNames = strfullname.Split(chSpace);


                                                                        // An empty given name is replaced by the first word
                                                                        // of the display name. For "First Middle Last", that
                                                                        // is "First". If GivenName is null, Trim throws, and
                                                                        // the remaining name items in this try are skipped.
                                                                        string strFirstName = contact.NameInfo.GivenName;
                                                                        if (strFirstName.Trim() == string.Empty && contact.NameInfo.DisplayName.Trim() != string.Empty)
                                                                        {
                                                                            string strfulname = contact.NameInfo.DisplayName.Trim();
                                                                            char[] chuSpace = new char[] { ' ' };
                                                                             strFirstName = strfulname.Split(chuSpace)[0];
                                                                        }
                                                                        Domino.NotesItem firstnameitem = doc.ReplaceItemValue("Firstname", strFirstName);

                                                                        Domino.NotesItem middlenameitem = doc.ReplaceItemValue("Middlename", contact.NameInfo.MiddleName);

                                                                        string strlastname = contact.NameInfo.Surname;
                                                                        // An empty surname is replaced by the second word of
                                                                        // the display name. For "First Middle Last", that is
                                                                        // "Middle". A one-word display name leaves the
                                                                        // surname empty.
                                                                        if (strlastname.Trim() == string.Empty && strNames.Length > 1)
                                                                            strlastname = strNames[1].Trim();
                                                                        
                                                                        Domino.NotesItem lastnameitem = doc.ReplaceItemValue("Lastname", strlastname);


                                                                        
                                                                    }
                                                                    catch { }
                                                                    //"CellPhone"
                                                                    try
                                                                    {
                                                                        // Each item is set in its own try. A missing nested
                                                                        // object, such as an absent work address, makes only
                                                                        // that one item fail.
                                                                        Domino.NotesItem cellphoneitem = doc.ReplaceItemValue("CellPhone", contact.Telephones.MobileTelephoneNumber);
                                                                    }
                                                                    catch { }
                                                                    //"City"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem cityitem = doc.ReplaceItemValue("City", contact.PhysicalAddresses.WorkAddress.City);
                                                                    }
                                                                    catch { }

                                                                    //"EmailAddress"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem emailaddressitem = doc.ReplaceItemValue("EmailAddress", contact.ElectronicAddresses.Email1.EmailAddress);
                                                                    }
                                                                    catch { }
                                                                    //"JobTitle"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem jobtitleitem = doc.ReplaceItemValue("JobTitle", contact.ProfessionalInfo.Title);
                                                                    }
                                                                    catch { }
                                                                    //"JobCompany"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem jobcompanyitem = doc.ReplaceItemValue("JobCompany", contact.ProfessionalInfo.CompanyName);
                                                                    }
                                                                    catch { }
                                                                    // "JobCountry"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem jobcountryitem = doc.ReplaceItemValue("JobCountry", contact.PhysicalAddresses.WorkAddress.Country);
                                                                    }
                                                                    catch { }
                                                                    //"JobZip"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem jobzipitem = doc.ReplaceItemValue("JobZip", contact.PhysicalAddresses.WorkAddress.PostalCode);
                                                                    }
                                                                    catch { }
                                                                    //"JobState"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem jobstateitem = doc.ReplaceItemValue("JobState", contact.PhysicalAddresses.WorkAddress.StateOrProvince);
                                                                    }
                                                                    catch { }
                                                                    //"JobStreetAddress"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem jobstreetaddressitem = doc.ReplaceItemValue("JobStreetAddress", contact.PhysicalAddresses.WorkAddress.Street);
                                                                    }
                                                                    catch { }
                                                                    //"JobFax"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem jobfaxitem = doc.ReplaceItemValue("JobFax", contact.ElectronicAddresses.BusinessFax.FaxNumber);
                                                                    }
                                                                    catch { }
                                                                    //"JobPhoneNumber" 
                                                                    try
                                                                    {
                                                  Domino.NotesItem jobphoneitem = doc.ReplaceItemValue("JobPhoneNumber", contact.Telephones.BusinessTelephoneNumber);
                                                                    }
                                                                    catch { }
                                                                    //"JobDepartment"  
                                                                    try
                                                                    {
                                                                        Domino.NotesItem jobdepartmentitem = doc.ReplaceItemValue("JobDepartment", contact.ProfessionalInfo.DepartmentName);
                                                                    }
                                                                    catch { }
                                                                    //"HCity"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem hcityitem = doc.ReplaceItemValue("HCity", contact.PhysicalAddresses.HomeAddress.City);
                                                                    }
                                                                    catch { }
                                                                    //"HCountry"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem hcountryitem = doc.ReplaceItemValue("HCountry", contact.PhysicalAddresses.HomeAddress.Country);
                                                                    }
                                                                    catch { }
                                                                    //"HomeZip"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem homezipitem = doc.ReplaceItemValue("HomeZip", contact.PhysicalAddresses.HomeAddress.PostalCode);
                                                                    }
                                                                    catch { }
                                                                    //"HState"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem hstateitem = doc.ReplaceItemValue("HState", contact.PhysicalAddresses.HomeAddress.StateOrProvince);
                                                                    }
                                                                    catch { }
                                                                    //"HStreetAddress"           
                                                                    try
                                                                    {
                                                                        Domino.NotesItem hstreetaddressitem = doc.ReplaceItemValue("HStreetAddress", contact.PhysicalAddresses.HomeAddress.Street);
                                                                    }
                                                                    catch { }
                                                                    //"HomeFax"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem homefaxitem = doc.ReplaceItemValue("HomeFax", contact.ElectronicAddresses.HomeFax.FaxNumber);
                                                                    }
                                                                    catch { }

                                                                    //"HomePhone"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem homephoneitem = doc.ReplaceItemValue("HomePhone", contact.Telephones.HomeTelephoneNumber);
                                                                    }
                                                                    catch { }
                                                                    //"PersonalHomePage"
                                                                    try
                                                                    {
                                                                        Domino.NotesItem personalhomepageitem = doc.ReplaceItemValue("PersonalHomePage", contact.PersonalInfo.BusinessHomePage);

                                                                    }
                                                                    catch { }

                                                                    // The document is saved first and then placed in a
                                                                    // folder named by strCurrentFolder, so the
                                                                    // backslash-separated source path is used as the
                                                                    // Notes folder name.
                                                                    doc.Save(true, true, false);
                                                                    doc.PutInFolder(strCurrentFolder, true);
                                                                }
                                                            }
                                                            // Skips the mail memo path below, so a contact is
                                                            // never also written as a memo.
                                                            continue;
                                                        }
                                                        catch{ continue;}
                                                       
                                                    }

                                                    else if (folderInfo.ContainerClass == "IPF.Appointment")
                                                    {
                                                        // Appointments go into the mail database as Calendar
                                                        // documents. Each optional item is set in its own
                                                        // try.
                                                        try
                                                        {

                                                            Aspose.Email.Outlook.MapiCalendar Calendar = (Aspose.Email.Outlook.MapiCalendar)message.ToMapiMessageItem();
                                                            Domino.NotesDocument documentCalendar = mailDatabase.CreateDocument();

                                                            //"Form"
                                                            {
                                                                documentCalendar.ReplaceItemValue("Form", "Calendar");
                                                            }

                                                            //"Type"
                                                            try
                                                            {
                                                                documentCalendar.ReplaceItemValue("Type", "Appointment");
                                                            }
                                                            catch { }

                                                            try
                                                            {
                                                                // The start value is written to four items: the
                                                                // combined date-time, the date, the time and the
                                                                // appointment date. All four get the same DateTime.
                                                                DateTime datetime1 = Convert.ToDateTime(Calendar.StartDate);



                                                                {
                                                                    documentCalendar.ReplaceItemValue("StartDateTime", datetime1);

                                                                    documentCalendar.ReplaceItemValue("StartDate", datetime1);

                                                                    documentCalendar.ReplaceItemValue("StartTime", datetime1);

                                                                    documentCalendar.ReplaceItemValue("AppointmentDate", datetime1);
                                                                }
                                                            }
                                                            catch { }

                                                            try
                                                            {
                                                                // Only the combined end date-time item is set, with
                                                                // no separate end date or time items.
                                                                DateTime datetime2 = Convert.ToDateTime(Calendar.EndDate);
                                                                documentCalendar.ReplaceItemValue("EndDateTime", datetime2);
                                                            }
                                                            catch { }

                                                            //"Subject"

                                                            try
                                                            {
                                                                documentCalendar.ReplaceItemValue("Subject", Calendar.Subject);
                                                            }
                                                            catch { }

                                                            //"Location"

                                                            try
                                                            {
                                                                documentCalendar.ReplaceItemValue("Location", Calendar.Location);
                                                            }
                                                            catch { }
                                                            try
                                                            {
                                                                // Categories and Description are set to empty
                                                                // strings, so these items exist on the document but
                                                                // hold no value.
                                                                documentCalendar.ReplaceItemValue("Categories", "");
                                                            }
                                                            catch { }
                                                            try
                                                            {
                                                                documentCalendar.ReplaceItemValue("Description", "");
                                                            }
                                                            catch { }
                                                            

                                                            try
                                                            {
                                                                documentCalendar.ReplaceItemValue("Body", Calendar.Body);

                                                            }
                                                            catch { }
                                                            // ComputeWithForm runs the Calendar form's logic
                                                            // over the items set above. The document is then
                                                            // saved and filed under strCurrentFolder.
                                                            documentCalendar.ComputeWithForm(true, false);
                                                            documentCalendar.Save(true, false, false);
                                                            documentCalendar.PutInFolder(strCurrentFolder, true);
                                                            // Dropping the reference releases the document
                                                            // object before the loop moves on.
                                                            documentCalendar = null;
                                                            continue;
                                                        }
                                                        catch { continue; }
                                                    }

                                                    // The sender comes from the reloaded copy, while the
                                                    // subject, recipients, date and attachments come
                                                    // from the original interpreted message.
                                                    string sender = mailMessage1.From.ToString();
                                                    string subject = mailMessage.Subject;
                                                    Domino.NotesStream stream = notesSession.CreateStream();
                                                    Domino.NotesDocument document = mailDatabase.CreateDocument();
                                                    // "Form"
                                                    {
                                                        // Every mail document uses the Memo form and keeps
                                                        // its body as a MIME entity named Body.
                                                        document.ReplaceItemValue("Form", "Memo");
                                                    }
                                                    // The Subject, SendTo and From headers are set on
                                                    // the MIME body entity.
                                                    Domino.NotesMIMEEntity mimeEntity = document.CreateMIMEEntity("Body");
                                                    mimeEntity.CreateHeader("Subject").SetHeaderVal(subject);
                                                    mimeEntity.CreateHeader("SendTo").SetHeaderVal(mailMessage.To.ToString());
                                                    mimeEntity.CreateHeader("From").SetHeaderVal(sender);
                                                    // PostedDate is set on the document itself from the
                                                    // message's Date.
                                                    document.ReplaceItemValue("PostedDate", mailMessage.Date);

                                                    // The stream reads the rendered HTML file, and its
                                                    // bytes become the text/html content of the Body
                                                    // entity.
                                                    stream.Open(strtemphtmlSave, "");
                                                    mimeEntity.SetContentFromBytes(stream, "text/html", 0);

                                                    // This is set on the shared session after the MIME
                                                    // body is filled and before the document is saved.
                                                    // It applies to all documents handled through this
                                                    // session.
                                                    notesSession.ConvertMime = true;
                                                    // The attachments go into a separate rich-text item
                                                    // named Attachment, not into the MIME body.
                                                    Domino.NotesRichTextItem attach_stream_RichTextItem = document.CreateRichTextItem("Attachment");
                                                    foreach (Aspose.Email.Mail.Attachment attachment in mailMessage.Attachments)
                                                    {
                                                        try
                                                        {
                                                            // Any "winmail.dat" text is removed from the name
                                                            // and the result is cleaned before joining it to the
                                                            // temp path. GetTempPath ends with a separator, so
                                                            // no backslash is added. Each attachment is saved,
                                                            // embedded and deleted in turn, and a failure skips
                                                            // only that attachment.
                                                            string strAttachmentTemp = strtemppath + AttachmentFileName(attachment.Name.Replace("winmail.dat", ""));
                                                            attachment.Save(strAttachmentTemp);
                                                            attach_stream_RichTextItem.EmbedObject(Domino.EMBED_TYPE.EMBED_ATTACHMENT, "", strAttachmentTemp, "Attachment");
                                                            File.Delete(strAttachmentTemp);
                                                        }
                                                        catch { }
                                                    }
                                                    // The document is saved and then filed under
                                                    // strCurrentFolder, the same way as contacts and
                                                    // calendar entries.
                                                    document.Save(true, true, false);
                                                    document.PutInFolder(strCurrentFolder, true);

                                                    // The stream is closed before the HTML file it
                                                    // opened is deleted. The temp MSG is removed too, so
                                                    // each message leaves no scratch files behind.
                                                    stream.Close();
                                                    File.Delete(strtemphtmlSave);
                                                    File.Delete(strtempmsgSave);

                                            }
                                        }
                                        catch { }
                                    }
                                }
                                catch { }
                                #endregion
                                
                            }
                        }
                        // The MBOX writer is disposed once, after every page of the folder, so the
                        // whole folder goes into a single file. A null check guards it.
                        if (iSavingType == 4)
                        {
                            if(mboxwriter!=null)
                            mboxwriter.Dispose();
                        }
                        
                    }
                }
                // parentFolderName is a form field that each call overwrites. It is empty for a
                // folder with no subfolders and for the top folder, and holds this folder's name
                // before its children are visited.
                if (!folderInfo.HasSubFolders)
                {
                    parentFolderName = string.Empty;
                }
                else
                {
                    parentFolderName = folderName;
                    // The top folder blanks parentFolderName, but both branches then recurse in
                    // the same way.
                    if (parentFolderName ==  "Top of Personal Folders")
                    {
                        parentFolderName = string.Empty;
                           foreach (Aspose.Email.Outlook.Pst.FolderInfo subFolder in folderInfo.GetSubFolders())
                            {
                                // Each child is looked up again by display name through
                                // GetSubFolder, and that handle is what gets passed down.
                                Aspose.Email.Outlook.Pst.FolderInfo folderInf = folderInfo.GetSubFolder(subFolder.DisplayName);
                                // The child receives this folder's extended folderPath,
                                // strTreePath and strCurrentFolder, plus folderInfo_Write as it
                                // now stands, which is this folder's own PST target in mode 0. Its
                                // paths therefore nest one level deeper than this folder's.
                                ReadFolderStructure(iSavingType, folderInf, pst, folderInfo_Write, folderPath, strTreePath, strCurrentFolder);
                            }
                        
                    }
                    else
                    {
                           // Same recursion as above for every folder other than the top one.
                           foreach (Aspose.Email.Outlook.Pst.FolderInfo subFolder in folderInfo.GetSubFolders())
                                    {
                               Aspose.Email.Outlook.Pst.FolderInfo folderInf = folderInfo.GetSubFolder(subFolder.DisplayName);
                               ReadFolderStructure(iSavingType, folderInf, pst, folderInfo_Write, folderPath, strTreePath, strCurrentFolder);
                          }
                    }
                }
          }
            catch (Exception ex)
            {
                // The box shows the full name path of the folder that failed and the exception
                // text. The folder's remaining messages and its subfolders are not processed.
                TopMostMessageBox.Show(strCurrentFolder + "\r\n" + ex.Message, strMessageBoxCaption);
            }
        }

        /// <summary>
        /// Returns a file-name-safe version of an attachment name. Null or empty input is returned
        /// unchanged, so callers that need a name must handle that case themselves, as modes 6 to 8
        /// do with their placeholder.
        /// </summary>
        private static string AttachmentFileName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            // Every character that Path.GetInvalidFileNameChars lists is replaced with an
            // underscore. For example, "a:b?.pdf" becomes "a_b_.pdf". The length never changes.
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            // A name made only of dots and spaces, such as "..", is replaced with a single
            // underscore, because such a name cannot be used as a file.
            if (name.Trim('.', ' ').Length == 0)
                name = "_";
            return name;
        }
    }
}
