/*
 * Downloads each file listed in the server's update info into a temporary folder on a background
 * worker, then installs it into the program's directories one file at a time on the UI thread.
 * Upgrade starts from the form's Load event. It walks the data sets, builds each download URL and
 * the matching temp path, streams the file, and calls DownloadComplete through Invoke.
 * DownloadComplete backs up an existing target once, overwrites it and counts the success in
 * totalCount. When the worker ends, a count that differs from fileCount rolls every backed-up file
 * back and reports the last error, and then the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;

using System.Windows;
using System.Windows.Forms;

using UpdaterLib.Config;
using UpdaterLib.Interop;
using UpdaterLib.Model;
using UpdaterLib.Util;

using HttpUtility = System.Web.HttpUtility;

namespace SolsaNor.Extra
{
    public class UpdateForm : Form
    {
        /// <summary>
        /// Fetched once in the constructor; supplies the URL root, the file tree and the totals
        /// that Upgrade and the completion check rely on.
        /// </summary>
        private UpdateInfo info;
        private SNTVersion version;

        /// <summary>
        /// Counts files installed without error; only DownloadComplete raises it, and the
        /// completion handler compares it with fileCount to decide on a rollback.
        /// </summary>
        private int totalCount;
        private int fileCount;
        /// <summary>
        /// Number shown on the left of the count label; Upgrade starts it at 1.
        /// </summary>
        private int progressCount;
        private object lockThis = new object();

        private DirectoryInfo tempDir;
        private DirectoryInfo backupDir;

        /// <summary>
        /// Maps each backup copy's path to the installed file it was taken from; Restore copies
        /// every key back over its value.
        /// </summary>
        private Dictionary<string, string> backupList;

        private BackgroundWorker worker;
        /// <summary>
        /// Message of the latest download or install exception, shown in the failure box.
        /// </summary>
        private string lastErrorMessage;

        private IContainer components;
        private Label DescriptionLabel;
        private ProgressBar progressBar;
        private Label VersionLabel;
        private Label ProgressCountLabel;
        private Label FileNameLabel;

        /// <summary>
        /// Needs a WPF Application whose resources already hold UpdaterLabel, since the label text
        /// is looked up there. The update info is fetched here, before Load, so Upgrade can read
        /// the counts at once.
        /// </summary>
        public UpdateForm(DirectoryInfo tempDir, DirectoryInfo backupDir, SNTVersion version)
        {
            InitializeComponent();

            this.DescriptionLabel.Text = System.Windows.Application.Current.FindResource("UpdaterLabel") as string;
            this.backupList = new Dictionary<string, string>();

            this.tempDir = tempDir;
            this.backupDir = backupDir;
            this.version = version;
            info = UpdateChecker.GetUpdateInfo();
        }

        /// <summary>
        /// Sets the labels from the fetched info, then runs the whole download-and-install loop on
        /// a BackgroundWorker so the form stays responsive.
        /// </summary>
        private void Upgrade()
        {
            this.VersionLabel.Text = this.version.ToString();

            fileCount = info.GetFileCount();
            progressCount = 1;
            ProgressCountLabel.Text = string.Format("{0}/{1}", progressCount, fileCount);

            // Total size over all files; the progress of each file is measured against this one
            // figure.
            long fileSizeBytes = info.GetFileSize();

            // Cancellation is enabled so that a failure inside DownloadComplete can stop the loop
            // with CancelAsync.
            worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += (e, r) =>
            {
                // The whole pass over all files runs while holding lockThis.
                lock (lockThis)
                {
                    string actionMethod = null;
                    foreach (var item in info.DataSets)
                    {
                        foreach (UpdateSet updateSet in item.DataSet.Values)
                        {
                            foreach (FileSet fileItem in updateSet.FileSets)
                            {
                                foreach (var listInfo in fileItem.Collection)
                                {
                                    // The file set's type selects what DownloadComplete does
                                    // around the copy: REGISTRY unregisters and re-registers an
                                    // ActiveX file, PROCESS kills running processes of the same
                                    // name, NONE only copies. A set of any other type keeps the
                                    // value left by the previous file.
                                    if (fileItem is NormalFileSet)
                                    {
                                        actionMethod = "NONE";
                                    }
                                    else if (fileItem is RegistlFileSet)
                                    {
                                        actionMethod = "REGISTRY";
                                    }
                                    else if (fileItem is ExecutableFileSet)
                                    {
                                        actionMethod = "PROCESS";
                                    }

                                    // Controls belong to the UI thread, so the labels and the bar
                                    // are only set through Invoke.
                                    this.Invoke(new Action(() =>
                                    {
                                        FileNameLabel.Text = listInfo.FileName;
                                    }));

                                    string webUrl = null;
                                    // CUSTOM targets leave the target directory out of the URL.
                                    // For target BIN, path lib and file a.dll the URL is
                                    // {root}/{version}/BIN/lib/a.dll, while a CUSTOM target gives
                                    // {root}/{version}/CUSTOM/lib/a.dll. Each part is path-encoded
                                    // so spaces and similar characters survive in the URL.
                                    if (updateSet.TargetDirectory.StartsWith("CUSTOM"))
                                    {
                                        webUrl = string.Format("{0}/{1}/CUSTOM/{2}/{3}",
                                            info.WebRootURL,
                                            HttpUtility.UrlPathEncode(this.version.ToString()),
                                            HttpUtility.UrlPathEncode(listInfo.FilePath),
                                            HttpUtility.UrlPathEncode(listInfo.FileName));
                                    }
                                    else
                                    {
                                        webUrl = string.Format("{0}/{1}/{2}/{3}/{4}",
                                            info.WebRootURL,
                                            HttpUtility.UrlPathEncode(this.version.ToString()),
                                            HttpUtility.UrlPathEncode(updateSet.TargetDirectory),
                                            HttpUtility.UrlPathEncode(listInfo.FilePath),
                                            HttpUtility.UrlPathEncode(listInfo.FileName));
                                    }

                                    WebResponse resp = null;
                                    try
                                    {
                                        resp = WebRequest.Create(webUrl).GetResponse();
                                    }
                                    catch (Exception ex)
                                    {
                                        // A request failure ends the whole worker at once;
                                        // totalCount then stays below fileCount, so the completion
                                        // handler rolls back the files already installed.
                                        lastErrorMessage = ex.Message;
                                        return;
                                    }
                                    int length = (int)resp.ContentLength;

                                    // The temp layout mirrors the URL layout with backslashes, and
                                    // DownloadComplete rebuilds the same path to find the file.
                                    string filePath = listInfo.FilePath.Replace("/", "\\");
                                    DirectoryInfo dir = null;

                                    if (updateSet.TargetDirectory.StartsWith("CUSTOM"))
                                    {
                                        dir = new DirectoryInfo(string.Format("{0}\\CUSTOM\\{1}", this.tempDir.FullName, filePath));
                                    }
                                    else
                                    {
                                        dir = new DirectoryInfo(string.Format("{0}\\{1}\\{2}", this.tempDir.FullName, updateSet.TargetDirectory, filePath));
                                    }

                                    // Create also builds any missing parent folders.
                                    if (!dir.Exists)
                                    {
                                        dir.Create();
                                    }
                                    // FileMode.Create truncates a file left by an earlier pass in
                                    // the same folder.
                                    FileStream fileStream = new FileStream(string.Format("{0}\\{1}", dir.FullName, listInfo.FileName), FileMode.Create);
                                    int totalDownloadedByte = 0;
                                    int bufferLoop = 0;
                                    // Reads 4096-byte chunks until Read returns 0. Percent is this
                                    // file's bytes so far over fileSizeBytes: 2048 of 8192 gives
                                    // 25. The bar is updated before the zero check, so the final
                                    // empty read still reports the last value.
                                    for (;;)
                                    {
                                        byte[] bufferStream = new byte[4096];
                                        int rByteCnt = resp.GetResponseStream().Read(bufferStream, 0, 4096);
                                        totalDownloadedByte += rByteCnt;
                                        int percent = (int)(((double)totalDownloadedByte / (double)fileSizeBytes) * 100);
                                        this.Invoke(new Action(() =>
                                        {
                                            progressBar.Value = percent;
                                        }));
                                        if (rByteCnt == 0) break;
                                        fileStream.Write(bufferStream, 0, rByteCnt);
                                        bufferLoop++;
                                        if (bufferLoop >= 128) bufferLoop = 0;
                                    }
                                    resp.GetResponseStream().Close();
                                    fileStream.Close();

                                    // Invoke blocks until DownloadComplete has run on the UI
                                    // thread, so a CancelAsync it issued on failure is already
                                    // visible to the check that follows.
                                    this.Invoke(new Action(() => { DownloadComplete(false, updateSet.TargetDirectory, listInfo, actionMethod); }));
                                    if (worker.CancellationPending) return;

                                    // The post-increment shows the current number, then advances
                                    // it for the next file.
                                    this.Invoke(new Action(() => { ProgressCountLabel.Text = string.Format("{0}/{1}", progressCount++, fileCount); }));
                                }
                            }
                        }
                    }
                    // Reached only when the loops finish without an early return; the bar is reset
                    // before completion is raised.
                    this.Invoke(new Action(() => { progressBar.Value = 0; }));
                }
            };

            worker.RunWorkerCompleted += worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the UI thread after the worker ends, whether by finishing, by cancellation or by
        /// an early return.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Any shortfall, from a failed request or a failed install, triggers the rollback; the
            // message puts the localized UpdateFail text first and lastErrorMessage on the next
            // line.
            if (totalCount != fileCount)
            {
                Restore();
                System.Windows.Forms.MessageBox.Show(this, string.Format("{1}\n{0}", lastErrorMessage, System.Windows.Application.Current.FindResource("UpdateFail") as string), System.Windows.Application.Current.FindResource("MError") as string, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            // The form closes in every case, which ends the ShowDialog call that opened it.
            this.Close();
        }

        private void Restore()
        {
            // Only files overwritten during this run are in the list; files the update newly
            // created stay in place.
            foreach (string sourceFile in backupList.Keys)
            {
                File.Copy(sourceFile, backupList[sourceFile], true);
            }
        }

        /// <summary>
        /// Installs one downloaded file by resolving its install directory, copying it there from
        /// the temp folder, and keeping a backup of any file it replaces.
        /// </summary>
        public void DownloadComplete(bool isFail, string targetDirectory, ListModel model, string fileaction)
        {
            try
            {
                string currentDirectory = UpdaterConfig.GetFullDirectoryName(targetDirectory);

                if (fileaction == "REGISTRY")
                {
                    // The existing control is unregistered before it is overwritten and registered
                    // again after the copy.
                    RegisterUtil.UnRegisterActiveX(string.Format("{0}\\{1}", currentDirectory, model.FileName));
                }
                else if (fileaction == "PROCESS")
                {
                    // Kills each running process named after the file without its extension, so
                    // tool.exe matches tool, letting the executable be replaced.
                    Process[] proc = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(model.FileName));
                    foreach (var item in proc)
                    {
                        item.Kill();
                    }
                }

                string filePath = model.FilePath.Replace("/", "\\");
                // A path that is only a separator means the directory root, so it is treated as
                // empty.
                if (filePath.Trim() == "\\") filePath = string.Empty;
                DirectoryInfo dir = null;
                if (targetDirectory.StartsWith("CUSTOM"))
                {
                    dir = new DirectoryInfo(string.Format("{0}\\CUSTOM\\{1}", this.tempDir.FullName, filePath));
                }
                else
                {
                    dir = new DirectoryInfo(string.Format("{0}\\{1}\\{2}", this.tempDir.FullName, targetDirectory, filePath));
                }

                string sourceFilePath = string.Format("{0}\\{1}", dir.FullName, model.FileName);

                string targetFileName = null;

                string targetDirPath = null;
                if (string.IsNullOrEmpty(filePath))
                {
                    targetDirPath = currentDirectory;
                }
                else
                {
                    // The two parts are joined with no separator, so a FilePath of /lib becomes
                    // currentDirectory followed by \lib.
                    targetDirPath = string.Format("{0}{1}", currentDirectory, filePath);
                }
                targetFileName = string.Format("{0}\\{1}", targetDirPath, model.FileName);

                // A missing install folder, with any missing parents, is created before the copy.
                var targetDir = new DirectoryInfo(targetDirPath);
                if (!targetDir.Exists)
                {
                    targetDir.Create();
                }

                bool isExistedFile = File.Exists(targetFileName);
                bool isReadOnly = false;
                bool isHidden = false;
                bool isArchive = false;
                bool isSystem = false;

                // The attributes are recorded and cleared to Normal so a read-only or hidden file
                // can be overwritten; they are set back after the copy.
                if (isExistedFile)
                {
                    isReadOnly = (File.GetAttributes(targetFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                    isHidden = (File.GetAttributes(targetFileName) & FileAttributes.Hidden) == FileAttributes.Hidden;
                    isArchive = (File.GetAttributes(targetFileName) & FileAttributes.Archive) == FileAttributes.Archive;
                    isSystem = (File.GetAttributes(targetFileName) & FileAttributes.System) == FileAttributes.System;
                    File.SetAttributes(targetFileName, FileAttributes.Normal);
                }

                // Backups share one flat folder, so a clash adds a numeric suffix: a.dll, then
                // a.dll.1, a.dll.2 and so on until a free name is found.
                string beforeMove = String.Format("{0}\\{1}", this.backupDir.FullName, model.FileName);
                for (int i = 1; File.Exists(beforeMove); i++)
                {
                    beforeMove = String.Format("{0}\\{1}.{2}", this.backupDir.FullName, model.FileName, i);
                }

                // Only the first overwrite of a target is backed up, so Restore returns the file
                // as it was before the update even if several sets write it.
                if (isExistedFile && !backupList.ContainsValue(targetFileName))
                {
                    File.Copy(targetFileName, beforeMove);
                    backupList.Add(beforeMove, targetFileName);
                }

                // Overwrite is allowed; the temp copy stays where it is.
                File.Copy(sourceFilePath, targetFileName, true);

                if (isExistedFile)
                {
                    // Restores only the four recorded flags; no other attribute of the old file is
                    // put back.
                    File.SetAttributes(targetFileName, (isReadOnly ? FileAttributes.ReadOnly : 0) | (isHidden ? FileAttributes.Hidden : 0) | (isArchive ? FileAttributes.Archive : 0) | (isSystem ? FileAttributes.System : 0));
                }

                if (fileaction == "REGISTRY")
                {
                    RegisterUtil.RegisterActiveX(string.Format("{0}\\{1}", currentDirectory, model.FileName));
                }

                // Counted only after every earlier step has succeeded.
                totalCount++;
            }
            catch (Exception e)
            {
                // Any failure records its message and asks the worker to cancel; totalCount stays
                // short, which later causes the rollback.
                lastErrorMessage = e.Message;
                worker.CancelAsync();
                return;
            }
        }

        private void UpdateForm_Load(object sender, EventArgs e)
        {
            // Upgrade runs from Load so the form is on screen while the worker runs.
            this.Upgrade();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.DescriptionLabel = new Label();
            this.progressBar = new ProgressBar();
            this.VersionLabel = new Label();
            this.ProgressCountLabel = new Label();
            this.FileNameLabel = new Label();
            this.SuspendLayout();
            // 
            // DescriptionLabel
            // 
            this.DescriptionLabel.AutoSize = true;
            this.DescriptionLabel.FlatStyle = FlatStyle.Flat;
            this.DescriptionLabel.ForeColor = System.Drawing.SystemColors.Window;
            this.DescriptionLabel.Location = new System.Drawing.Point(41, 29);
            this.DescriptionLabel.Name = "DescriptionLabel";
            this.DescriptionLabel.Size = new System.Drawing.Size(0, 12);
            this.DescriptionLabel.TabIndex = 0;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(41, 52);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(340, 15);
            this.progressBar.TabIndex = 1;
            // 
            // VersionLabel
            // 
            this.VersionLabel.AutoSize = true;
            this.VersionLabel.ForeColor = System.Drawing.SystemColors.Window;
            this.VersionLabel.Location = new System.Drawing.Point(350, 79);
            this.VersionLabel.Name = "VersionLabel";
            this.VersionLabel.Size = new System.Drawing.Size(31, 12);
            this.VersionLabel.TabIndex = 2;
            this.VersionLabel.Text = "1.0.0";
            // 
            // ProgressCountLabel
            // 
            this.ProgressCountLabel.AutoSize = true;
            this.ProgressCountLabel.ForeColor = System.Drawing.SystemColors.Window;
            this.ProgressCountLabel.Location = new System.Drawing.Point(350, 29);
            this.ProgressCountLabel.Name = "ProgressCountLabel";
            this.ProgressCountLabel.Size = new System.Drawing.Size(39, 12);
            this.ProgressCountLabel.TabIndex = 3;
            this.ProgressCountLabel.Text = "(1/10)";
            // 
            // FileNameLabel
            // 
            this.FileNameLabel.AutoSize = true;
            this.FileNameLabel.ForeColor = System.Drawing.SystemColors.Window;
            this.FileNameLabel.Location = new System.Drawing.Point(124, 29);
            this.FileNameLabel.Name = "FileNameLabel";
            this.FileNameLabel.Size = new System.Drawing.Size(53, 12);
            this.FileNameLabel.TabIndex = 4;
            this.FileNameLabel.Text = "filename";
            // 
            // UpdateForm
            // 
            this.AutoScaleDimensions = new SizeF(7F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ClientSize = new System.Drawing.Size(413, 100);
            this.Controls.Add(this.FileNameLabel);
            this.Controls.Add(this.ProgressCountLabel);
            this.Controls.Add(this.VersionLabel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.DescriptionLabel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "UpdateForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "UpdateForm";
            this.Load += new EventHandler(this.UpdateForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
