/*
 * Copies each source mailbox file, opened as a PST with Aspose.Email, into Unicode PST output. The
 * output is either one shared file with a subfolder per source, or a new file per source.
 * ConvertMailboxesToPst keeps the open output in currentStorage and records outputPstPath,
 * currentOutputPath, storeDisplayName and currentSourcePath before handing each source to
 * ReadFolderStructure. CheckPstSize reads those same fields: once the file on disk passes the
 * chosen limit, it closes currentStorage, opens a numbered successor and rebuilds the folder path,
 * so the caller's write target points into the new file. After the loop the output is closed, the
 * result is reported and the output folder is opened.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Aspose.Email.Outlook.Pst;

namespace NorreRen
{
    public partial class frmMainControl : Form
    {
        /// <summary>
        /// Converts the source mailboxes to Pst
        /// </summary>
        private void ConvertMailboxesToPst()
        {
            try
            {
                // In single-file mode the one output is created here, before the loop, and every
                // source is added to it; per-store mode creates its files inside the loop instead.
                if (onePstPerStoreCheckBox.Checked == false)
                {
                    outputPstPath = outputPathTextBox.Text;
                    currentOutputPath = outputPstPath;

                    storeDisplayName = saveFileDialog.FileName;
                    currentStorage = PersonalStorage.Create(outputPathTextBox.Text.Trim(), FileFormatVersion.Unicode);
                    currentStorage.Store.ChangeDisplayName(storeDisplayName);
                }
                for (int iCountMailboxs = 0; iCountMailboxs < srcMboxFiles.Count; iCountMailboxs++)
                {
                    // A failure inside one mailbox is shown, and the loop moves on to the next
                    // source.
                    try
                    {
                        // pstRolledOver is cleared for each source; CheckPstSize sets it when this
                        // source's output rolls over.
                        pstRolledOver = false;
                        if (cancelRequested == true)
                        {
                            break;
                        }
                        PersonalStorage pst_Read = null;
                        string strFileMailboxName = string.Empty;

                        // The mailbox name is the text after the last backslash with its last four
                        // characters dropped, so "C:\in\box.pst" gives "box"; with no backslash
                        // the name stays empty.
                        int iFoundSlash = srcMboxFiles[iCountMailboxs].ToString().LastIndexOf('\\');
                        if (iFoundSlash != -1)
                        {
                            strFileMailboxName = srcMboxFiles[iCountMailboxs].ToString().Substring(iFoundSlash + 1);
                            strFileMailboxName = strFileMailboxName.Substring(0, strFileMailboxName.Length - 4);
                        }
                        FolderInfo folderInfo_Write = null;
                        if (onePstPerStoreCheckBox.Checked == true)
                        {
                            if (currentStorage != null)
                            {
                                // Closes the previous source's output file before this source's
                                // file is opened.
                                currentStorage.Dispose();
                            }
                            string strFileTemp = outputPathTextBox.Text.Substring(0, outputPathTextBox.Text.Length - 4) + "_" + strFileMailboxName + ".pst";
                            // Each pass appends "_" and i to the name built so far, so the
                            // suffixes accumulate: with output "C:\x\out.pst" and mailbox "box",
                            // the tries are "C:\x\out_box_0.pst", then "C:\x\out_box_0_1.pst", and
                            // so on, stopping at the first name with no existing file; after 100
                            // tries the last name is kept.
                            for (int i = 0; i < 100; i++)
                            {
                                strFileMailboxName = strFileMailboxName + "_" + i.ToString();
                                strFileTemp = outputPathTextBox.Text.Substring(0, outputPathTextBox.Text.Length - 4) + "_" + strFileMailboxName + ".pst";

                                if (!File.Exists(strFileTemp))
                                {
                                    break;
                                }
                            }
                            // The store display name carries the same suffixed mailbox name as the
                            // file.
                            string strFileDisplayNameTemp = saveFileDialog.FileName + "_" + strFileMailboxName;
                            outputPstPath = strFileTemp;
                            currentOutputPath = outputPstPath;

                            storeDisplayName = strFileDisplayNameTemp;
                            currentStorage = PersonalStorage.Create(strFileTemp.Trim(), FileFormatVersion.Unicode);
                            currentStorage.Store.ChangeDisplayName(strFileDisplayNameTemp);
                            // In per-store mode the source's folders are written straight under
                            // the new file's root.
                            folderInfo_Write = currentStorage.RootFolder;
                        }
                        else
                        {
                            // If adding a subfolder named after the mailbox throws, the loop index
                            // is appended and the add is tried once more; a second failure falls
                            // to the per-mailbox catch.
                            try
                            {
                                folderInfo_Write = currentStorage.RootFolder.AddSubFolder(strFileMailboxName);
                            }
                            catch
                            {
                                strFileMailboxName = strFileMailboxName + "_" + iCountMailboxs.ToString();
                                folderInfo_Write = currentStorage.RootFolder.AddSubFolder(strFileMailboxName);
                            }
                        }
                        // Set before the copy so that CheckPstSize, called during it, can rebuild
                        // the mailbox folder name after a rollover.
                        currentSourcePath = srcMboxFiles[iCountMailboxs].ToString();
                        pst_Read = PersonalStorage.FromFile(srcMboxFiles[iCountMailboxs].ToString());
                        // ReadFolderStructure walks the source from its root and writes into
                        // folderInfo_Write; the source is closed after it returns without
                        // throwing.
                        ReadFolderStructure(0, pst_Read.RootFolder, pst_Read, folderInfo_Write, "", srcMboxFiles[iCountMailboxs].ToString(), "");
                        pst_Read.Dispose();
                    }
                    catch (Exception excErr)
                    {
                        TopMostMessageBox.Show(srcMboxFiles[iCountMailboxs] + "\r\n" + excErr.Message, strMessageBoxCaption);
                    }
                }
                // Closes whichever output is open last, including one opened by a rollover.
                if (currentStorage != null)
                {
                    currentStorage.Dispose();
                }

                string strResult;
                if (cancelRequested == true)
                    strResult = "Operation Undertaken";
                else
                    strResult = "Conversion Ready";

                string strOutputPath = outputPathTextBox.Text.Trim();
                // The reported path is a label built from the typed path: in per-store or split
                // mode its last four characters become "_01.pst", so "C:\x\out.pst" is shown as
                // "C:\x\out_01.pst".
                if (onePstPerStoreCheckBox.Checked == true || splitPstCheckBox.Checked == true)
                {
                    strOutputPath = strOutputPath.Substring(0, strOutputPath.Length - 4);
                    strOutputPath = strOutputPath + "_01.pst";
                }
                strResult = strResult + "\r\n" + "Output Path = " + strOutputPath;
                string strOutputFolder = string.Empty;
                // The output folder is the typed path up to and including its last backslash, such
                // as "C:\x\"; with no backslash it stays empty, Directory.Exists is false and no
                // Explorer window opens.
                int iLastSlash = outputPathTextBox.Text.LastIndexOf('\\');
                if (iLastSlash != -1)
                {
                    strOutputFolder = outputPathTextBox.Text.Substring(0);
                    strOutputFolder = strOutputFolder.Remove(iLastSlash + 1);
                }
                ReSetForm();
                TopMostMessageBox.Show(strResult, strMessageBoxCaption);
                if (blDemo)
                {
                    strResult = "We suggest you to download full Mbox2Pst Converter To Convert.";

                    TopMostMessageBox.Show(strResult, strMessageBoxCaption);
                }
                if (Directory.Exists(strOutputFolder))
                {
                    Process.Start("explorer", strOutputFolder);
                }

                // Any exception from starting the storage path is ignored, so the result message
                // already shown stands.
                try
                {
                    Process.Start(getValidStoragePath(outputPathTextBox.Text.Trim()));

                }
                catch
                { }

            }
            catch (Exception excErr1)
            {
                // Reports failures outside the per-mailbox handler, such as creating the single
                // shared output, and returns the form to its idle state.
                MessageBox.Show(excErr1.Message);
                ReSetForm();
            }
        }

        /// <summary>
        /// Checks that the PST file keeps within the chosen size, and past it goes on in a new file
        /// </summary>
        public void CheckPstSize(ref FolderInfo folderInfo_Write, string strTreePath, string strCurrentFolder, FolderInfo folderInfo)
        {
            try
            {
                // Measures currentOutputPath, which after a rollover is the newest numbered file
                // rather than outputPstPath; the limit must be strictly exceeded to roll over.
                FileInfo fileInfo = new FileInfo(currentOutputPath);
                // 2147483648 is 2 GiB. Any pstSizeIndex other than 0, 1 or 2 keeps this
                // default.
                long maxlen = 2147483648;
                if (pstSizeIndex == 0)
                {
                    maxlen = 2147483648; //2GB
                }
                else if (pstSizeIndex == 1)
                    maxlen = 5368709120; //5GB 
                else if (pstSizeIndex == 2)
                    maxlen = 10737418240; //10GB

                if (fileInfo.Length > maxlen)
                {
                    // rolloverNumber is only incremented here, so numbering continues from earlier
                    // rollovers.
                    pstRolledOver = true;
                    rolloverNumber++;
                    currentStorage.Dispose();
                    string strValue = outputPstPath;
                    // The name is always derived from outputPstPath, not from the previous
                    // rollover, so numbers do not nest. For example, "C:\x\out_box_0.pst" with
                    // rolloverNumber 2 gives "C:\x\out_box_0_2.pst".
                    strValue = strValue.Remove(strValue.Length - 4, 4);
                    strValue = strValue + "_" + rolloverNumber.ToString() + ".pst";
                    currentOutputPath = strValue;
                    currentStorage = PersonalStorage.Create(strValue, FileFormatVersion.Unicode);
                    string strValueDisplayName = storeDisplayName + "_" + rolloverNumber.ToString();
                    currentStorage.Store.ChangeDisplayName(strValueDisplayName);

                    string strFileMailboxName = string.Empty;
                    // Rebuilds the mailbox name from currentSourcePath by the same rule
                    // ConvertMailboxesToPst uses, so the new file gets a matching top folder.
                    int iFoundSlash = currentSourcePath.LastIndexOf('\\');
                    if (iFoundSlash != -1)
                    {
                        strFileMailboxName = currentSourcePath.Substring(iFoundSlash + 1);
                        strFileMailboxName = strFileMailboxName.Substring(0, strFileMailboxName.Length - 4);
                    }
                    // A failure to add the mailbox folder is ignored and leaves folderInfo_Write
                    // and currentFolderInfo unchanged.
                    try
                    {
                        FolderInfo mailboxFolder = currentStorage.RootFolder.AddSubFolder(strFileMailboxName);
                        folderInfo_Write = mailboxFolder;
                        currentFolderInfo = folderInfo_Write;
                    }
                    catch { }
                    try
                    {
                        // Recreates strCurrentFolder under the mailbox folder one
                        // backslash-separated segment at a time, reusing a subfolder that exists
                        // and adding one that does not. For "Inbox\Projects", "Inbox" is fetched
                        // or added, then "Projects" becomes the write target. Because
                        // folderInfo_Write is passed by ref, the caller goes on writing into this
                        // folder of the new file.
                        string subString = strCurrentFolder;
                        int iFoundFolder = 1;
                        while (iFoundFolder != -1)
                        {
                            iFoundFolder = subString.IndexOf('\\');
                            if (iFoundFolder != -1)
                            {
                                string subfolderName = subString.Substring(0, iFoundFolder);
                                FolderInfo existingFolder = folderInfo_Write.GetSubFolder(subfolderName);
                                if (existingFolder == null)
                                    folderInfo_Write = folderInfo_Write.AddSubFolder(subfolderName);
                                else
                                    folderInfo_Write = existingFolder;
                                subString = subString.Remove(0, iFoundFolder + 1);
                            }
                            else
                            {
                                FolderInfo currentMailFolder = folderInfo_Write.GetSubFolder(subString);
                                if (currentMailFolder == null)
                                {
                                    // Only the last segment takes a container class from the
                                    // source folder: a ContainerClass starting with "IPF.Contact"
                                    // gives a contact folder, an exact "IPF.Appointment" gives a
                                    // calendar folder, and anything else gives a plain folder.
                                    if (folderInfo.ContainerClass.IndexOf("IPF.Contact", 0) == 0)
                                    {
                                        FolderInfo currMailFolder = folderInfo_Write.AddSubFolder(subString, "IPF.Contact");
                                        folderInfo_Write = currMailFolder;
                                        break;
                                    }
                                    if (folderInfo.ContainerClass == "IPF.Appointment")
                                    {
                                        FolderInfo currMailFolder = folderInfo_Write.AddSubFolder(subString, "IPF.Appointment");
                                        folderInfo_Write = currMailFolder;
                                        break;
                                    }
                                    FolderInfo plainFolder = folderInfo_Write.AddSubFolder(subString);
                                    folderInfo_Write = plainFolder;
                                    break;
                                }
                                else
                                {
                                    folderInfo_Write = currentMailFolder;
                                    // Every path through the last segment breaks, so the loop ends
                                    // once the final folder is set.
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    { }

                }

            }
            catch
            { };
        }
    }
}
