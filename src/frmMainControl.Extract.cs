/*
 * Exports every store listed in srcMboxFiles by opening it with Aspose.Email's PersonalStorage and
 * passing its root folder, the open store and a per-store output directory to ReadFolderStructure,
 * together with an integer mode. The export methods differ mainly in that mode value. The Docx and
 * Xps methods also start one UseOffice Word session before the loop and close it after. The TarGz
 * method packs each per-store directory into a .tgz archive with Chilkat and deletes the directory
 * once the archive is written. All of them read the shared cancelRequested, srcMboxFiles,
 * outputPathTextBox and blDemo state, and all finish the same way: build a summary from
 * StringTable, call ReSetForm, show message boxes and open the output folder.
 */
using Bootstrap;
using NorreRen;
using SautinSoft;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;


namespace NorreRen
{
    public partial class frmMainControl : System.Windows.Forms.Form
    {
        /// <summary>
        /// Processes srcMboxFiles in list order with mode 1. The whole body sits in one try, so an
        /// exception from any store ends the batch and shows only its message; the summary,
        /// ReSetForm and the folder opening are then not reached.
        /// </summary>
        private void ExtractPstFilesToMsg()
        {
            try
            {
                // The counter is declared outside the loop, but it is read only inside it.
                int i = 0;

                String FileName = "";


                for ( i = 0; i < srcMboxFiles.Count; i++)
                {
                    // cancelRequested is read only at the start of each iteration, so a request
                    // stops the batch before the next store is opened. Stores already exported
                    // keep their output, and the summary below reports the cancel.
                    if (cancelRequested == true)
                    {
                        break;
                    }
                    

                    string strFileNameAft = string.Empty;
                    // The last backslash separates the directory from the store's file name, and
                    // the name keeps its extension: C:\Mail\archive.pst gives archive.pst. A path
                    // with no backslash leaves the name empty, so FileName becomes the output text
                    // plus a trailing backslash.
                    int iLastRdbBefore = srcMboxFiles[i].ToString().LastIndexOf('\\');

                    if (iLastRdbBefore != -1)
                        strFileNameAft = srcMboxFiles[i].ToString().Substring(iLastRdbBefore + 1);
                    // The per-store folder is named after the source file, extension included:
                    // output D:\Out and archive.pst give a folder named D:\Out\archive.pst. The
                    // output text is used untrimmed here, unlike in the summary.
                    FileName = outputPathTextBox.Text + @"\" + strFileNameAft;

                    System.IO.DirectoryInfo localFile;

                    // CreateDirectory also creates missing parent folders and succeeds if the
                    // folder already exists, so a second run into the same output reuses it. The
                    // returned DirectoryInfo is not read afterwards.
                    localFile = System.IO.Directory.CreateDirectory(FileName);

                    Aspose.Email.Outlook.Pst.PersonalStorage pst = null;

                    // The store is opened from the full source path and disposed once
                    // ReadFolderStructure returns, so it stays open only while this one file is
                    // exported.
                    pst = Aspose.Email.Outlook.Pst.PersonalStorage.FromFile(srcMboxFiles[i].ToString());

                    // The arguments are mode 1, the root folder, the open store, null, the
                    // per-store directory, the source path and an empty string. Only the first
                    // value changes between most of the export methods in this file.
                    ReadFolderStructure(1, pst.RootFolder, pst, null, FileName, srcMboxFiles[i].ToString(), "");

                    pst.Dispose();
                }
                

                string mesText;
                // The status text is chosen by whether the loop stopped on cancel, not by how many
                // stores were processed; an empty srcMboxFiles list yields the non-cancel text.
                if (cancelRequested == true)
                {
                    mesText = StringTable.Get(1124);
                }
                else
                    mesText = StringTable.Get(1163);

                // The summary is the status text, followed by a second table entry and the trimmed
                // output path, for example status + label + D:\Out.
                string msg = mesText + string.Concat(StringTable.Get(1232), outputPathTextBox.Text.Trim());

                string FolderName = outputPathTextBox.Text;

                // ReSetForm runs before the message boxes, so the form is already reset while the
                // user reads the summary.
                ReSetForm();

                TopMostMessageBox.Show(msg, strMessageBoxCaption);
                // In demo mode a second message box follows the summary, and it appears only after
                // the first one is closed.
                if (blDemo == true)
                {
                    msg = "Please visit our website here: https://www.BraneVo.example/ Thanks!";
                    TopMostMessageBox.Show(msg, strMessageBoxCaption);
                }

                // Explorer is started only if the untrimmed output folder exists. The @ before the
                // variable name has no effect.
                if (System.IO.Directory.Exists(@FolderName))
                {
                    System.Diagnostics.Process.Start("explorer", FolderName);
                }

                try
                {
                    // The trimmed output text goes through getValidStoragePath and the result is
                    // started as a process. Any exception here is swallowed, so it never reaches
                    // the outer message box.
                    System.Diagnostics.Process.Start(getValidStoragePath(outputPathTextBox.Text.Trim()));
                }
                catch
                { }

            }
            catch (System.Exception ex)
            {
                // Only the exception message is shown. Earlier stores keep their output, and the
                // store being processed when the exception was raised is not disposed by this
                // method.
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Same flow as ExtractPstFilesToMsg with mode 2.
        /// </summary>
        private void ExtractPstFilesToEml()
        {
            // This is the mode 2 variant; its loop, summary and folder opening match the Msg
            // method step for step.
            try
            {
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (cancelRequested == true)
                    {
                        break;
                    }

                    string strFileNameAft = string.Empty;
                    int iLastRdbBefore = srcMboxFiles[i].ToString().LastIndexOf('\\');

                    if (iLastRdbBefore != -1)
                        strFileNameAft = srcMboxFiles[i].ToString().Substring(iLastRdbBefore + 1);

                    String FileName = outputPathTextBox.Text + @"\" + strFileNameAft;

                    System.IO.DirectoryInfo localFile;

                    localFile = System.IO.Directory.CreateDirectory(FileName);


                    Aspose.Email.Outlook.Pst.PersonalStorage pst = null;

                    pst = Aspose.Email.Outlook.Pst.PersonalStorage.FromFile(srcMboxFiles[i].ToString());

                    // Mode 2 is the only difference from the Msg export call.
                    ReadFolderStructure(2, pst.RootFolder, pst, null, FileName, srcMboxFiles[i].ToString(),"");

                    
                    pst.Dispose();
                }
                


                string mesText;
                if (cancelRequested == true)
                {
                    // The same two table entries as in the other methods decide between the cancel
                    // and completion text.
                    mesText = StringTable.Get(1124);
                }
                else
                    mesText = StringTable.Get(1163);


                string msg = mesText + string.Concat(StringTable.Get(1232), outputPathTextBox.Text.Trim());

                string FolderName = outputPathTextBox.Text;

                ReSetForm();

                TopMostMessageBox.Show(msg, strMessageBoxCaption);
                if (blDemo == true)
                {
                    msg = "Please visit our website here: https://www.BraneVo.example/ Thanks!";
                    TopMostMessageBox.Show(msg, strMessageBoxCaption);
                }

                if (System.IO.Directory.Exists(@FolderName))
                {
                    System.Diagnostics.Process.Start("explorer", FolderName);
                }

                try
                {
                    System.Diagnostics.Process.Start(getValidStoragePath(outputPathTextBox.Text.Trim()));
                }
                catch
                { }

            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Runs the same per-store sequence with mode 4. The DirectoryInfo returned by
        /// CreateDirectory is not kept in this variant.
        /// </summary>
        private void ExtractPstFilesToMbox()
        {
            try
            {
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (cancelRequested == true)
                    {
                        break;
                    }

                    string strFileNameAft = string.Empty;
                    int iLastRdbBefore = srcMboxFiles[i].ToString().LastIndexOf('\\');

                    if (iLastRdbBefore != -1)
                        strFileNameAft = srcMboxFiles[i].ToString().Substring(iLastRdbBefore + 1);

                    String FileName = outputPathTextBox.Text + @"\" + strFileNameAft;

                    System.IO.Directory.CreateDirectory(FileName);

                    Aspose.Email.Outlook.Pst.PersonalStorage pst = null;

                    pst = Aspose.Email.Outlook.Pst.PersonalStorage.FromFile(srcMboxFiles[i].ToString());

                    // This call passes mode 4; the other arguments are built the same way as in
                    // the Msg export.
                    ReadFolderStructure(4, pst.RootFolder, pst, null, FileName, srcMboxFiles[i].ToString(),"");


                    pst.Dispose();
                }


                string mesText;
                if (cancelRequested == true)
                {
                    mesText = StringTable.Get(1124);
                }
                else
                    mesText = StringTable.Get(1163);

                string msg = mesText + string.Concat(StringTable.Get(1232), outputPathTextBox.Text.Trim());

                string FolderName = outputPathTextBox.Text;

                ReSetForm();

                TopMostMessageBox.Show(msg, strMessageBoxCaption);

                if (blDemo == true)
                {
                    msg = "Please visit our website here: https://www.BraneVo.example/ Thanks!";
                    TopMostMessageBox.Show(msg, strMessageBoxCaption);
                }

                if (System.IO.Directory.Exists(@FolderName))
                {
                    System.Diagnostics.Process.Start("explorer", FolderName);
                }

                try
                {
                    System.Diagnostics.Process.Start(getValidStoragePath(outputPathTextBox.Text.Trim()));
                }
                catch
                { }

            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Runs the same sequence with mode 5 and the same cancel check at the top of each
        /// iteration.
        /// </summary>
        private void ExtractPstFilesToPdf()
        {
            try
            {
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (cancelRequested == true)
                    {
                        break;
                    }

                    string strFileNameAft = string.Empty;
                    int iLastRdbBefore = srcMboxFiles[i].ToString().LastIndexOf('\\');

                    if (iLastRdbBefore != -1)
                        strFileNameAft = srcMboxFiles[i].ToString().Substring(iLastRdbBefore + 1);

                    String FileName = outputPathTextBox.Text + @"\" + strFileNameAft;

                    System.IO.DirectoryInfo localFile;
                    localFile = System.IO.Directory.CreateDirectory(FileName);

                    Aspose.Email.Outlook.Pst.PersonalStorage pst = null;

                    pst = Aspose.Email.Outlook.Pst.PersonalStorage.FromFile(srcMboxFiles[i].ToString());

                    // This call passes mode 5.
                    ReadFolderStructure(5, pst.RootFolder, pst, null, FileName, srcMboxFiles[i].ToString(),"");


                    pst.Dispose();
                }


                string mesText;
                if (cancelRequested == true)
                {
                    mesText = StringTable.Get(1124);
                }
                else
                    mesText = StringTable.Get(1163);

                string msg = mesText + string.Concat(StringTable.Get(1232), outputPathTextBox.Text.Trim());

                string FolderName = outputPathTextBox.Text;

                ReSetForm();

                TopMostMessageBox.Show(msg, strMessageBoxCaption);
                if (blDemo == true)
                {
                    msg = "Please visit our website here: https://www.BraneVo.example/ Thanks!";
                    TopMostMessageBox.Show(msg, strMessageBoxCaption);
                }

                if (System.IO.Directory.Exists(@FolderName))
                {
                    System.Diagnostics.Process.Start("explorer", FolderName);
                }

                try
                {
                    System.Diagnostics.Process.Start(getValidStoragePath(outputPathTextBox.Text.Trim()));
                }
                catch
                { }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Runs the same sequence with mode 6.
        /// </summary>
        private void ExtractPstFilesToDoc()
        {
            try
            {
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (cancelRequested == true)
                    {
                        break;
                    }

                    string strFileNameAft = string.Empty;
                    int iLastRdbBefore = srcMboxFiles[i].ToString().LastIndexOf('\\');

                    if (iLastRdbBefore != -1)
                        strFileNameAft = srcMboxFiles[i].ToString().Substring(iLastRdbBefore + 1);

                    String FileName = outputPathTextBox.Text + @"\" + strFileNameAft;

                    System.IO.DirectoryInfo localFile;
                    localFile = System.IO.Directory.CreateDirectory(FileName);

                    Aspose.Email.Outlook.Pst.PersonalStorage pst = null;

                    pst = Aspose.Email.Outlook.Pst.PersonalStorage.FromFile(srcMboxFiles[i].ToString());

                    // This call passes mode 6.
                    ReadFolderStructure(6, pst.RootFolder, pst, null, FileName, srcMboxFiles[i].ToString(), "");

                    pst.Dispose();
                }


                string mesText;
                if (cancelRequested == true)
                {
                    mesText = StringTable.Get(1124);
                }
                else
                    mesText = StringTable.Get(1163);

                string msg = mesText + string.Concat(StringTable.Get(1232), outputPathTextBox.Text.Trim());

                string FolderName = outputPathTextBox.Text;

                ReSetForm();

                TopMostMessageBox.Show(msg, strMessageBoxCaption);
                if (blDemo == true)
                {
                    msg = "Please visit our website here: https://www.BraneVo.example/ Thanks!";
                    TopMostMessageBox.Show(msg, strMessageBoxCaption);
                }

                if (System.IO.Directory.Exists(@FolderName))
                {
                    System.Diagnostics.Process.Start("explorer", FolderName);
                }

                try
                {
                    System.Diagnostics.Process.Start(getValidStoragePath(outputPathTextBox.Text.Trim()));
                }
                catch
                { }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Same flow as ExtractPstFilesToEml with mode 7, but Word is started once for the whole
        /// batch and closed after the loop.
        /// </summary>
        private void ExtractPstFilesToDocx()
        {
            try
            {
                try
                {
                    // A new UseOffice instance replaces whatever officeConverter held, and Serial
                    // is set before InitWord is called. Construction errors are swallowed, so
                    // InitWord below still runs in its own try.
                    officeConverter = new UseOffice();
                    officeConverter.Serial = "YOUR-USEOFFICE-SERIAL";
                }
                catch { }

                int i;
                //    Initialize MS Word
                try
                {
                    // InitWord's return value decides whether the batch runs. A value of 4 shows a
                    // message and returns before any store is opened, without ReSetForm or the
                    // summary. Any other value, or an exception caught by the empty catch, lets
                    // the loop proceed.
                    i = officeConverter.InitWord();

                    if (i == 4)
                    {
                        string strMessage = "Trial period expired. Please email to sales@BraneVo.example to request a Full Version.";
                        DialogResult res = TopMostMessageBox.Show(strMessage, strMessageBoxCaption);
                        return;
                    }

                }
                catch
                {
                }

                // The counter is j because i holds the InitWord result. The Word session started
                // above is shared by every store in the batch, not restarted per file.
                for (int j = 0; j < srcMboxFiles.Count; j++)
                {
                    if (cancelRequested == true)
                    {
                        break;
                    }


                    string strFileNameAft = string.Empty;
                    int iLastRdbBefore = srcMboxFiles[j].ToString().LastIndexOf('\\');

                    if (iLastRdbBefore != -1)
                        strFileNameAft = srcMboxFiles[j].ToString().Substring(iLastRdbBefore + 1);

                    String FileName = outputPathTextBox.Text + @"\" + strFileNameAft;

                    System.IO.DirectoryInfo localFile;
                    localFile = System.IO.Directory.CreateDirectory(FileName);

                    Aspose.Email.Outlook.Pst.PersonalStorage pst = null;

                    pst = Aspose.Email.Outlook.Pst.PersonalStorage.FromFile(srcMboxFiles[j].ToString());

                    // This call passes mode 7. The shared Word session is still open at this
                    // point.
                    ReadFolderStructure(7, pst.RootFolder, pst, null, FileName, srcMboxFiles[j].ToString(),"");

                    pst.Dispose();
                }




                try
                {
                    // CloseWord runs once after the loop, whether the loop ended normally or on
                    // cancel, so Word is released before the summary is shown. Errors while
                    // closing are ignored.
                    officeConverter.CloseWord();
                }
                catch
                { }


                string mesText;
                if (cancelRequested == true)
                {
                    mesText = StringTable.Get(1124);
                }
                else
                    mesText = StringTable.Get(1163);

                // The summary and the steps that follow run only when the loop finishes without an
                // exception.
                string msg = mesText + string.Concat(StringTable.Get(1232), outputPathTextBox.Text.Trim());

                string FolderName = outputPathTextBox.Text;

                ReSetForm();


                TopMostMessageBox.Show(msg, strMessageBoxCaption);

                if (blDemo == true)
                {
                    msg = "Please visit our website here: https://www.BraneVo.example/ Thanks!";
                    TopMostMessageBox.Show(msg, strMessageBoxCaption);
                }

                if (System.IO.Directory.Exists(@FolderName))
                {
                    System.Diagnostics.Process.Start("explorer", FolderName);
                }

                try
                {
                    System.Diagnostics.Process.Start(getValidStoragePath(outputPathTextBox.Text.Trim()));
                }
                catch
                { }

            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same as ExtractPstFilesToDocx except for mode 8.
        /// </summary>
        private void ExtractPstFilesToXps()
        {
            try
            {
                try
                {
                    // Like the Docx method, this creates a fresh converter and sets its serial
                    // before Word is started.
                    officeConverter = new UseOffice();
                    officeConverter.Serial = "YOUR-USEOFFICE-SERIAL";
                }
                catch { }

                int i;
                //    Initialize MS Word
                try
                {
                    // A return value of 4 again ends the method before any store is opened; other
                    // values let the loop run.
                    i = officeConverter.InitWord();

                    if (i == 4)
                    {
                        string strMessage = "Trial period expired. Please email to sales@BraneVo.example to request a Full Version.";
                        DialogResult res = TopMostMessageBox.Show(strMessage, strMessageBoxCaption);
                        return;
                    }
                }
                catch
                {
                }

                for (int j = 0; j < srcMboxFiles.Count; j++)
                {
                    if (cancelRequested == true)
                    {
                        break;
                    }

                    string strFileNameAft = string.Empty;
                    int iLastRdbBefore = srcMboxFiles[j].ToString().LastIndexOf('\\');

                    if (iLastRdbBefore != -1)
                        strFileNameAft = srcMboxFiles[j].ToString().Substring(iLastRdbBefore + 1);

                    String FileName = outputPathTextBox.Text + @"\" + strFileNameAft;

                    System.IO.DirectoryInfo localFile;
                    localFile = System.IO.Directory.CreateDirectory(FileName);

                    Aspose.Email.Outlook.Pst.PersonalStorage pst = null;

                    pst = Aspose.Email.Outlook.Pst.PersonalStorage.FromFile(srcMboxFiles[j].ToString());

                    // This call passes mode 8, inside the same Word session as the rest of the
                    // batch.
                    ReadFolderStructure(8, pst.RootFolder, pst, null, FileName, srcMboxFiles[j].ToString(), "");

                    pst.Dispose();
                }

                try
                {
                    // Word is closed once after all stores, and errors while closing are ignored.
                    officeConverter.CloseWord();
                }
                catch
                { }


                string mesText;
                if (cancelRequested == true)
                {
                    mesText = StringTable.Get(1124);
                }
                else
                    mesText = StringTable.Get(1163);

                string msg = mesText + string.Concat(StringTable.Get(1232), outputPathTextBox.Text.Trim());

                string FolderName = outputPathTextBox.Text;

                ReSetForm();

                TopMostMessageBox.Show(msg, strMessageBoxCaption);

                if (blDemo == true)
                {
                    msg = "Please visit our website here: https://www.BraneVo.example/ Thanks!";
                    TopMostMessageBox.Show(msg, strMessageBoxCaption);
                }

                if (System.IO.Directory.Exists(@FolderName))
                {
                    System.Diagnostics.Process.Start("explorer", FolderName);
                }

                try
                {
                    System.Diagnostics.Process.Start(getValidStoragePath(outputPathTextBox.Text.Trim()));
                }
                catch
                { }

            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Exports each store with mode 9 into a staging folder, then archives that folder as a
        /// .tgz next to it. The staging folder is deleted only when the archive was written.
        /// </summary>
        private void ExtractPstFilesToTarGz()
        {
            try
            {
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (cancelRequested == true)
                    {
                        break;
                    }

                    String strFileNameAft = string.Empty;
                    int iLastRdbBefore = srcMboxFiles[i].ToString().LastIndexOf('\\');

                    if (iLastRdbBefore != -1)
                        strFileNameAft = srcMboxFiles[i].ToString().Substring(iLastRdbBefore + 1);

                    // srcPath is the staging folder, for example D:\Out\archive.pst. It is both
                    // the export target and the root added to the archive.
                    string srcPath = outputPathTextBox.Text + @"\" + strFileNameAft;

                    System.IO.DirectoryInfo localFile;
                    localFile = System.IO.Directory.CreateDirectory(srcPath);

                    Aspose.Email.Outlook.Pst.PersonalStorage pst = null;

                    pst = Aspose.Email.Outlook.Pst.PersonalStorage.FromFile(srcMboxFiles[i].ToString());

                    // This call passes mode 9 with the staging folder as the output directory.
                    ReadFolderStructure(9, pst.RootFolder, pst, null, srcPath, srcMboxFiles[i].ToString(), "");

                    // The store is disposed before archiving starts, so the archive covers only
                    // what the export wrote under srcPath.
                    pst.Dispose();

                    // Archiving errors are swallowed per store. A failure leaves that store's
                    // staging folder in place, and the loop moves on to the next file.
                    try
                    {
                        // -1 is reported before archiving and -2 after a successful write.
                        SetArchiveStatus(-1);

                        Chilkat.Tar tar = new Chilkat.Tar();
                        // Each later step runs only if the previous one returned true: unlock,
                        // then adding the folder, then writing the archive.
                        bool blSuccessErr = tar.UnlockComponent("YOUR-CHILKAT-UNLOCK-CODE");

                        if (blSuccessErr == true)
                        {
                            // The tar format is read from StringTable entry 3609 and must be set
                            // before the directory is added and written.
                            tar.WriteFormat = StringTable.Get(3609);
                            // AddDirRoot registers the whole staging folder as the archive's root.
                            blSuccessErr = tar.AddDirRoot(srcPath);

                            if (blSuccessErr == true)
                            {
                                // Only the last dot counts: archive.pst becomes archive, a.b.pst
                                // becomes a.b, and a name with no dot is used unchanged.
                                int idot_position = strFileNameAft.LastIndexOf('.');
                                if (idot_position != -1)
                                    strFileNameAft = strFileNameAft.Remove(idot_position, (strFileNameAft.Length - idot_position));

                                // reportCount is reset before WriteTarGz, so any counting during
                                // the write starts from zero for each archive.
                                reportCount = 0;

                                // Output D:\Out and archive.pst give D:\Out\archive.tgz, beside
                                // the staging folder D:\Out\archive.pst.
                                string strTarGzPath = outputPathTextBox.Text + @"\" + strFileNameAft + ".tgz";
                                blSuccessErr = tar.WriteTarGz(strTarGzPath);

                                if (blSuccessErr == true)
                                {
                                    // The staging folder is deleted recursively only after
                                    // WriteTarGz succeeds, so a failed write keeps the exported
                                    // files on disk.
                                    SetArchiveStatus(-2);
                                    Directory.Delete(srcPath, true);
                                }
                            }
                        }
                    }
                    catch
                    { }
                }


                string mesText;
                if (cancelRequested == true)
                {
                    mesText = StringTable.Get(1124);
                }
                else
                    mesText = StringTable.Get(1163);

                // By this point, archives that succeeded have replaced their staging folders in
                // the output path.
                string msg = mesText + string.Concat(StringTable.Get(1232), outputPathTextBox.Text.Trim());

                string FolderName = outputPathTextBox.Text;

                ReSetForm();

                TopMostMessageBox.Show(msg, strMessageBoxCaption);

                if (blDemo == true)
                {
                    msg = "Please visit our website here: https://www.BraneVo.example/ Thanks!";
                    TopMostMessageBox.Show(msg, strMessageBoxCaption);
                }

                if (System.IO.Directory.Exists(@FolderName))
                {
                    System.Diagnostics.Process.Start("explorer", FolderName);
                }

                try
                {
                    System.Diagnostics.Process.Start(getValidStoragePath(outputPathTextBox.Text.Trim()));
                }
                catch
                { }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Runs the same sequence with mode 3 and the same cancel check and summary.
        /// </summary>
        private void ExtractPstFilesToHtml()
        {
            try
            {
                for (int i = 0; i < srcMboxFiles.Count; i++)
                {
                    if (cancelRequested == true)
                    {
                        break;
                    }

                    string strFileNameAft = string.Empty;
                    int iLastRdbBefore = srcMboxFiles[i].ToString().LastIndexOf('\\');

                    if (iLastRdbBefore != -1)
                        strFileNameAft = srcMboxFiles[i].ToString().Substring(iLastRdbBefore + 1);

                    String FileName = outputPathTextBox.Text + @"\" + strFileNameAft;

                    System.IO.DirectoryInfo localFile;
                    localFile = System.IO.Directory.CreateDirectory(FileName);

                    Aspose.Email.Outlook.Pst.PersonalStorage pst = null;

                    pst = Aspose.Email.Outlook.Pst.PersonalStorage.FromFile(srcMboxFiles[i].ToString());

                    // This call passes mode 3.
                    ReadFolderStructure(3, pst.RootFolder, pst, null, FileName, srcMboxFiles[i].ToString(), "");

                    pst.Dispose();
                }


                string mesText;
                if (cancelRequested == true)
                {
                    mesText = StringTable.Get(1124);
                }
                else
                    mesText = StringTable.Get(1163);

                string msg = mesText + string.Concat(StringTable.Get(1232), outputPathTextBox.Text.Trim());

                string FolderName = outputPathTextBox.Text;

                ReSetForm();

                TopMostMessageBox.Show(msg, strMessageBoxCaption);

                if (blDemo == true)
                {
                    msg = "Please visit our website here: https://www.BraneVo.example/ Thanks!";
                    TopMostMessageBox.Show(msg, strMessageBoxCaption);
                }

                if (System.IO.Directory.Exists(@FolderName))
                {
                    System.Diagnostics.Process.Start("explorer", FolderName);
                }

                try
                {
                    // This runs in its own try like the other methods, so a failed start shows
                    // nothing.
                    System.Diagnostics.Process.Start(getValidStoragePath(outputPathTextBox.Text.Trim()));
                }
                catch
                { }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

        }
    }
}
