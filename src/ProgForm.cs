/*
 * Downloads and installs the files of the products in appInfos behind a borderless progress
 * dialog. Load sizes the progress bar to the total file count and starts InstallingThread, which
 * replaces each file through a .tmp download and a .old backup and may install certificates or run
 * the file. The worker changes the label and bar only through Invoke with the two delegates, and
 * reports back through threadStarting and threadResult, which timer1 polls to close the dialog
 * with that result. appInfos must be filled before ShowDialog, with each entry's files list
 * non-null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace Products_Updater
{
    public partial class ProgForm : Form
    {
        /// <summary>
        /// Used with Control.Invoke so that label and progress changes made by the worker thread
        /// run on the UI thread.
        /// </summary>
        delegate void LabelTextDelegate(Label label, string text);
        private void LabelText(Label label, string text)
        {
            label.Text = text;
        }
        delegate void ProgressBarMoveDelegate(ProgressBar progressBar, int v);
        private void ProgressBarMove(ProgressBar progressBar, int increaseValue)
        {
            progressBar.Value += increaseValue;
        }
        private Thread myThread;
        /// <summary>
        /// threadStarting is true from just before the worker starts until its last step, and
        /// timer1 closes the dialog once it reads false. threadResult stays OK unless the worker
        /// catches an exception.
        /// </summary>
        private bool threadStarting = false;
        private DialogResult threadResult = DialogResult.OK;

        public List<myAppInfo> appInfos = new List<myAppInfo>();

        public ProgForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Maximum is the number of files across all products, and the worker adds 1 for each
        /// installed file; products with 3 and 4 files give 7. threadStarting is set before Start,
        /// so the timer can't close the dialog before the worker begins.
        /// </summary>
        private void ProgForm_Load(object sender, EventArgs e)
        {
            int max = 0;
            for (int i = 0; i < this.appInfos.Count; i++)
            {
                max += this.appInfos[i].files.Count;
            }

            this.progressBar.Minimum = 0;
            this.progressBar.Maximum = max;
            this.progressBar.Value = 0;

            myThread = new Thread(new ThreadStart(InstallingThread));
            threadStarting = true;
            myThread.Start();
            timer1.Start();
        }
        /// <summary>
        /// Works through every file in order, retrying each until its download matches or the user
        /// picks Ignore or Abort.
        /// </summary>
        private void InstallingThread()
        {
            try
            {
                foreach (myAppInfo app in this.appInfos)
                {
                    foreach (myFileInfo file in app.files)
                    {
                        DialogResult dResult = DialogResult.Retry;
                        do
                        {
                            // Missing folders, such as a new sub folder, are created before the
                            // download.
                            if (!Directory.Exists(Path.GetDirectoryName(file.localPath)))
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(file.localPath));
                            }

                            string name = Path.GetFileName(file.localPath);
                            string path = file.localPath;
                            string tempPath = path + ".tmp";
                            string oldPath = path + ".old";

                            this.label1.Invoke(new LabelTextDelegate(LabelText), new object[] { this.label1, name });

                            //delete .tmp file
                            if (File.Exists(tempPath))
                            {
                                // Leftovers from an earlier run are deleted so the download and
                                // the rename to .old below don't meet existing files.
                                File.Delete(tempPath);
                            }

                            //delete .old file
                            if (File.Exists(oldPath))
                            {
                                File.Delete(oldPath);
                            }

                            using (WebClient myWebClient = new WebClient())
                            {
                                // The download goes to .tmp, so the installed file is untouched
                                // until the hash matches.
                                myWebClient.DownloadFile(file.onlinePath, tempPath);
                            }

                            //check temp file
                            if (Program.GetFileHash(tempPath) == file.onlineHash)
                            {
                                // The current file is renamed to .old rather than deleted, and it
                                // stays there until the next update of the same file removes it.
                                if (File.Exists(path))
                                {
                                    //rename local file as .old
                                    File.Move(path, oldPath);
                                }

                                //move .tmp file to destination path
                                File.Move(tempPath, path);

                                if (file.certPath != null)
                                {
                                    InstallCertificate(file, path);
                                }
                                if (file.installType == InstallType.run)
                                {
                                    RunApplication(path, file.parameters);
                                }
                                // The bar advances only for installed files, so ignored files
                                // leave it short of Maximum.
                                progressBar.Invoke(new ProgressBarMoveDelegate(ProgressBarMove), new object[] { this.progressBar, 1 });
                                break;
                            }
                            else
                            {
                                // Retry repeats the whole loop for this file, Ignore moves on to
                                // the next file, and Abort leaves the loop and becomes
                                // OperationCanceledException below.
                                dResult = MessageBox.Show(name + " downloading error", "Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
                                if (dResult != DialogResult.Retry)
                                {
                                    break;
                                }
                            }
                        } while (dResult == DialogResult.Retry);

                        if (dResult == DialogResult.Abort)
                        {
                            throw new OperationCanceledException();
                        }
                    }
                }
                // Shown when every file was installed or ignored. Any exception, including a
                // failed download or the abort above, ends the run with an Abort result, and files
                // already replaced stay replaced.
                MessageBox.Show("Install successfully.");
            }
            catch
            {
                threadResult = DialogResult.Abort;

            }
            threadStarting = false;
        }
        /// <summary>
        /// Loads the certificate from the downloaded file, using the password with machine and
        /// persisted key flags when one is given. It is added to the chosen store in CurrentUser,
        /// then in LocalMachine, after removing any entry with the same thumbprint. "root" picks
        /// Root, "intermediate" or "sub" picks CertificateAuthority, and any other value picks the
        /// personal store. Failures are swallowed, and a failure in the CurrentUser step also skips
        /// LocalMachine.
        /// </summary>
        private void InstallCertificate(myFileInfo file, string cf)
        {
            try
            {
                System.Security.Cryptography.X509Certificates.X509Store st = null;
                System.Security.Cryptography.X509Certificates.X509Certificate2 cert;
                if (file.certPass == null)
                    cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(cf);
                else
                    cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(cf, file.certPass, System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.MachineKeySet | System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.PersistKeySet);

                if (file.certPath == "root")
                    st = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.Root, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
                else if (file.certPath == "intermediate" || file.certPath == "sub")
                    st = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.CertificateAuthority, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
                else
                    st = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);

                st.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadWrite);
                if (st.Certificates.Find(System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, cert.Thumbprint, false).Count > 0)
                    st.Remove(cert);
                st.Add(cert);
                st.Close();

                if (file.certPath == "root")
                    st = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.Root, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine);
                else if (file.certPath == "intermediate" || file.certPath == "sub")
                    st = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.CertificateAuthority, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine);
                else
                    st = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine);

                st.Open(System.Security.Cryptography.X509Certificates.OpenFlags.ReadWrite);
                if (st.Certificates.Find(System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, cert.Thumbprint, false).Count > 0)
                    st.Remove(cert);
                st.Add(cert);
                st.Close();
            }
            catch { }
        }
        /// <summary>
        /// Runs the downloaded file elevated from its own folder and waits for it to exit, so the
        /// next file waits too; a failure to start is ignored.
        /// </summary>
        private void RunApplication(string fileName, string parameters)
        {
            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.WorkingDirectory = Path.GetDirectoryName(fileName);
                p.StartInfo.FileName = fileName;
                p.StartInfo.Arguments = parameters;
                p.StartInfo.Verb = "runas";
                p.Start();
                p.WaitForExit();
            }
            catch { }
        }
        /// <summary>
        /// Aborts the worker wherever it is and closes with Cancel, so MainForm skips its
        /// post-install steps.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            myThread.Abort();
            myThread = null;
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Checks for the finished worker every 500 ms and then closes the dialog with the worker's
        /// result.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (threadStarting == false)
            {
                this.timer1.Stop();

                this.DialogResult = threadResult;
                this.Close();
            }

        }
    }
}
