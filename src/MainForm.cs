/*
 * Builds the list of pending updates when the form loads. It reads an XML manifest, finds each
 * listed product's install folder through the registry, and keeps only files whose local hash
 * differs from the manifest hash. The resulting myAppInfo entries go into appInfos and, once the
 * process runs elevated, into grid rows whose Tag holds each entry. Install passes the checked
 * entries to ProgForm as a modal dialog; on OK it reruns the SSL binding tool, marks the update
 * complete and closes, and closing then offers a reboot if an updated product asked for one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Products_Updater
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Set during loading when a product node marked restart="true" has at least one changed
        /// file; it is read only when the form closes.
        /// </summary>
        private bool restartRequirement = false;
        /// <summary>
        /// Set only after ProgForm returns OK, so the restart prompt never appears after a
        /// cancelled or aborted install.
        /// </summary>
        private bool updateComplited = false;
        /// <summary>
        /// Manifest node selected by dataConfig.xml_Root. It stays null if the file can't be loaded
        /// or the path matches nothing, and then no products are listed.
        /// </summary>
        XmlNode xmlRoot;
        /// <summary>
        /// Supplies the manifest path, root XPath and default registry prefix; it must be set
        /// before the form loads, since Form_Load reads it.
        /// </summary>
        public DataConfig dataConfig;
        /// <summary>
        /// Keeps dgvUpdateList_SelectionChanged quiet while Form_Load is adding rows.
        /// </summary>
        private bool formLoading = true;
        /// <summary>
        /// These write-only setters let the caller change the header text, logo and link without
        /// reaching the controls.
        /// </summary>
        public string Title
        {
            set
            {
                this.lblTitle.Text = value;
            }
        }
        public Bitmap MainLogo
        {
            set
            {
                this.pbLogo.Image = value;
            }
        }
        public string Link
        {
            set
            {
                this.linkLable.Text = value;
            }
        }

        /// <summary>
        /// Products with at least one file to update, in manifest order; filled only by Form_Load.
        /// </summary>
        List<myAppInfo> appInfos = new List<myAppInfo>();

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Writes an information entry to the Windows event log under the source "Product Updater",
        /// prefixed with the running assembly version.
        /// </summary>
        private void Log(object msg)
        {
            System.Diagnostics.EventLog.WriteEntry("Product Updater", "Version:" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString() + "\r\n" + msg.ToString(), System.Diagnostics.EventLogEntryType.Information);
        }
        /// <summary>
        /// Returns the "path" value from the first of CurrentUser, ClassesRoot and LocalMachine
        /// that has the key, with a trailing backslash added, e.g. "C:\Tools" becomes "C:\Tools\".
        /// Returns null when no hive has the key or the key has no "path" value.
        /// </summary>
        private string CheckInstalled(string findByRegPath)
        {
            string findInstalledPath = null;
            Microsoft.Win32.RegistryKey rKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(findByRegPath, false);
            if (rKey == null)
            {
                rKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(findByRegPath, false);
            }
            if (rKey == null)
            {
                rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(findByRegPath, false);
            }
            if (rKey != null)
            {
                findInstalledPath = (string)rKey.GetValue("path");
                rKey.Close();
                if (findInstalledPath != null && findInstalledPath[findInstalledPath.Length - 1] != '\\')
                {
                    findInstalledPath = findInstalledPath + "\\";
                }
            }
            return findInstalledPath;
        }
        private void NidSSLConfig()
        {
            try
            {
                string nidToolLocalRegPath = dataConfig.defaultReg + "nid";

                // On a 32-bit OS the WOW6432Node segment is removed from the registry path.
                if (System.Environment.Is64BitOperatingSystem == false)
                {
                    nidToolLocalRegPath = nidToolLocalRegPath.Replace(@"\WOW6432Node", "");
                }

                string nidToolPath = CheckInstalled(nidToolLocalRegPath);

                if (nidToolPath != null)
                {
                    nidToolPath = nidToolPath + @"httpcfg.exe";

                    System.Diagnostics.Process p = new System.Diagnostics.Process();
                    p.StartInfo.FileName = nidToolPath;
                    p.StartInfo.Verb = "runas";

                    // The same Process object is reused; only Arguments change between the delete
                    // run and the set run.
                    p.StartInfo.Arguments = @"delete ssl -i 0.0.0.0:12000";
                    p.Start();
                    p.WaitForExit();
                    Log("Delete NId SSL configuration completed. " + p.ExitCode.ToString() + " (" + nidToolPath + ")");

                    p.StartInfo.Arguments = @"set ssl -i 0.0.0.0:12000 -h bc0868c92fbd6f0a85401ae6f2f36d757f14a9cb -g {03627576-8865-413f-870b-27010c1a1916}";
                    p.Start();
                    p.WaitForExit();
                    Log("Set NId SSL configuration completed. " + p.ExitCode.ToString() + " (" + nidToolPath + ")");

                    p.Dispose();
                }
                else
                {
                    Log("NId tools not installed. (" + nidToolLocalRegPath + ")");
                }
            }
            catch (Exception e)
            {
                Log("NId SSL configuration failed: " + e.Message);
            }
        }
        /// <summary>
        /// Reads the manifest into appInfos. It then closes when there is nothing to update and
        /// autoClose is set, relaunches elevated when needed, or fills the grid.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            this.Text = this.Text + " - Version:" + System.Reflection.Assembly.GetEntryAssembly().GetName().Version?.ToString();
            Microsoft.Win32.RegistryKey rKey;
            //load xml information
            try
            {
                // Any failure loading or querying the manifest is swallowed and leaves xmlRoot
                // null.
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(this.dataConfig.xml_AppInfoPath);
                xmlRoot = xDoc.SelectSingleNode(this.dataConfig.xml_Root);
            }
            catch { }

            if (xmlRoot != null)
            {
                //read child of root
                foreach (XmlNode xn in xmlRoot.ChildNodes)
                {
                    // Each product node has its own try, so a node that throws, such as one with a
                    // malformed version or size value, is skipped without affecting the rest.
                    try
                    {
                        //get application name
                        string name = (xn.Attributes["name"] == null ? xn.Name : xn.Attributes["name"].Value);
                        // Without a regkey attribute the key is defaultReg followed by the element
                        // name, e.g. element "editor" gives defaultReg + "editor".
                        string readRegKey = xn.Attributes["regkey"] == null ? this.dataConfig.defaultReg + xn.Name : xn.Attributes["regkey"].Value;

                        if (System.Environment.Is64BitOperatingSystem == false)
                        {
                            readRegKey = readRegKey.Replace(@"\WOW6432Node", "");
                        }

                        string version = xn.SelectSingleNode("version") == null ? "0.0.0.0" : xn.SelectSingleNode("version").InnerText;

                        // Hives are tried in the order CurrentUser, LocalMachine, ClassesRoot; a
                        // product with none of these keys is treated as not installed and is not
                        // listed.
                        rKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(readRegKey, false);
                        if (rKey == null)
                        {
                            rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(readRegKey, false);
                        }
                        if (rKey == null)
                        {
                            rKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(readRegKey, false);
                        }
                        if (rKey != null)
                        {
                            string installPath = (string)rKey.GetValue("path");
                            rKey.Close();
                            // A key without "path" gives no folder to write into, so the product
                            // is skipped.
                            if (installPath == null)
                            {
                                continue;
                            }

                            if (installPath[installPath.Length - 1] != '\\')
                            {
                                installPath = installPath + @"\";
                            }

                            //add new app info
                            myAppInfo newApp = new myAppInfo();

                            newApp.name = name;
                            newApp.regKey = readRegKey;

                            newApp.version = version;
                            newApp.tag = xn.Name;

                            newApp.size = 0;
                            newApp.path = installPath;
                            long UpdateSize = 0;

                            newApp.description = "";

                            //read all descriptions
                            foreach (XmlNode xnNode in xn.SelectNodes("description"))
                            {
                                // Unversioned descriptions are prepended with a ';' separator, and
                                // versioned ones are appended only when their v is newer than the
                                // manifest version. For example "Intro", then v="1.2" "Fix" with
                                // version 1.0, gives "Intro;Fix\r\n", which the selection handler
                                // splits into two sections.
                                if (xnNode.Attributes["v"] == null)
                                {
                                    newApp.description = xnNode.InnerText + ";" + newApp.description;
                                }
                                else
                                {
                                    Version v = new Version(xnNode.Attributes["v"].Value);
                                    if (v.CompareTo(Version.Parse(version)) > 0)
                                    {
                                        newApp.description += xnNode.InnerText + "\r\n";
                                    }
                                }
                            }

                            //read all file information
                            foreach (XmlNode xnNode in xn.SelectNodes("path"))
                            {
                                // Entries without a hash can't be compared, so they are never
                                // queued.
                                if (xnNode.Attributes["hash"] == null)
                                    continue;

                                // cpu="x64" entries are dropped on 32-bit Windows and cpu="x86"
                                // entries on 64-bit; entries with no cpu or another value are
                                // kept.
                                if ((xnNode.Attributes["cpu"] != null && xnNode.Attributes["cpu"].Value == "x64" && System.Environment.Is64BitOperatingSystem == false) ||
                                    (xnNode.Attributes["cpu"] != null && xnNode.Attributes["cpu"].Value == "x86" && System.Environment.Is64BitOperatingSystem == true))
                                {
                                    continue;
                                }

                                //create file infomation
                                myFileInfo mFileInfo = new myFileInfo();
                                mFileInfo.onlinePath = xnNode.InnerText;
                                mFileInfo.onlineHash = xnNode.Attributes["hash"].Value;
                                mFileInfo.name = Path.GetFileName(mFileInfo.onlinePath);
                                mFileInfo.sub = xnNode.Attributes["sub"] == null ? "" : xnNode.Attributes["sub"].Value;
                                mFileInfo.size = xnNode.Attributes["size"] == null ? 0 : Convert.ToInt64(xnNode.Attributes["size"].Value);
                                mFileInfo.certPath = xnNode.Attributes["certpath"] == null ? null : xnNode.Attributes["certpath"].Value;
                                mFileInfo.certPass = xnNode.Attributes["certpass"] == null ? null : xnNode.Attributes["certpass"].Value;

                                // The sub folder is joined with a backslash and doubled
                                // backslashes are collapsed: "C:\App\" with sub "" and name
                                // "a.dll" gives "C:\App\\a.dll", then "C:\App\a.dll"; with sub
                                // "bin" it gives "C:\App\bin\a.dll".
                                mFileInfo.localPath = installPath + mFileInfo.sub + "\\" + mFileInfo.name;
                                mFileInfo.localPath = mFileInfo.localPath.Replace(@"\\", @"\");

                                mFileInfo.localHash = "";
                                mFileInfo.installType = InstallType.copy;
                                if (xnNode.Attributes["install"] != null)
                                {
                                    // A value such as "run;/quiet" marks the file to be executed
                                    // after download with parameters "/quiet". Text after a second
                                    // ';' is dropped, and a value not starting with "run" keeps
                                    // the copy type.
                                    if (xnNode.Attributes["install"].Value.StartsWith("run"))
                                    {
                                        mFileInfo.installType = InstallType.run;

                                        //run;"/param1 /param2"
                                        string[] installVal = xnNode.Attributes["install"].Value.Split(';');
                                        if (installVal.Length > 1)
                                            mFileInfo.parameters = installVal[1];
                                        else
                                            mFileInfo.parameters = "";
                                    }
                                }
                                //get local file hash
                                if (File.Exists(mFileInfo.localPath))
                                {
                                    // A missing local file keeps localHash empty, so it differs
                                    // from any non-empty manifest hash and the file is queued. The
                                    // size falls back to the local file length only when the
                                    // manifest gives none.
                                    mFileInfo.localHash = Program.GetFileHash(mFileInfo.localPath);
                                    if (mFileInfo.size == 0)
                                    {
                                        FileInfo FI = new FileInfo(mFileInfo.localPath);
                                        mFileInfo.size = FI.Length;
                                    }
                                }

                                // Only files whose hashes differ are queued, and their sizes add
                                // up to the product size shown in the grid.
                                if (mFileInfo.localHash != mFileInfo.onlineHash)
                                {
                                    if (newApp.files == null)
                                    {
                                        newApp.files = new List<myFileInfo>();
                                    }

                                    newApp.files.Add(mFileInfo);
                                    newApp.size += mFileInfo.size;

                                    if (restartRequirement == false && xn.Attributes["restart"] != null && xn.Attributes["restart"].Value.ToLower() == "true")
                                    {
                                        restartRequirement = true;
                                    }

                                    UpdateSize += newApp.size;
                                }
                            }
                            // A product joins appInfos only if at least one file needs replacing.
                            if (newApp.files != null)
                            {
                                appInfos.Add(newApp);
                            }
                        }
                    }
                    catch { }
                }
            }

            // With nothing to update, the form closes when Program.autoClose is set; otherwise it
            // stays open with Install disabled. This runs before the elevation check, so a
            // non-admin user is asked for elevation only when there is something to install.
            if (appInfos.Count == 0)
            {
                if (Program.autoClose)
                {
                    Close();
                }
                this.btnInstall.Enabled = false;
                formLoading = false;
                return;
            }

            // When not elevated, AdminRelauncher starts an elevated copy and closes this form, so
            // the grid is filled only in the elevated process.
            if (AdminRelauncher(Program.arg) == false)
            {
                foreach (myAppInfo ai in this.appInfos)
                {
                    int i = dgvUpdateList.Rows.Count;
                    this.dgvUpdateList.Rows.Add();
                    dgvUpdateList.Rows[i].Cells["dgUpdate"].Value = true;
                    dgvUpdateList.Rows[i].Cells["dgName"].Value = ai.name;
                    dgvUpdateList.Rows[i].Cells["dgVersion"].Value = ai.version;
                    // Hidden columns hold the node's manifest path and the description used by the
                    // selection handler; Tag keeps the myAppInfo that Install passes on.
                    dgvUpdateList.Rows[i].Cells["dgXMLNode"].Value = dataConfig.xml_Root + "/" + ai.tag;

                    // Bytes are converted to megabytes and rounded to two places: 1572864 gives
                    // "1.5MB".
                    dgvUpdateList.Rows[i].Cells["dgSize"].Value = Math.Round(Convert.ToDouble(ai.size) / 1024 / 1024, 2).ToString() + "MB";
                    dgvUpdateList.Rows[i].Cells["dgDescription"].Value = ai.description;
                    dgvUpdateList.Rows[i].Tag = ai;
                }
                // The loading flag is cleared before the direct call, so the description of the
                // first selected row is drawn.
                formLoading = false;
                dgvUpdateList_SelectionChanged(null, null);
            }

            formLoading = false;
        }
        /// <summary>
        /// Returns true only when the current Windows identity is in the built-in Administrators
        /// role; any exception gives false.
        /// </summary>
        public bool IsUserAdministrator()
        {
            //bool value to hold our return value
            bool isAdmin;
            try
            {
                //get the currently logged in user
                System.Security.Principal.WindowsIdentity user = System.Security.Principal.WindowsIdentity.GetCurrent();
                System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(user);
                isAdmin = principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
            }
            catch
            {
                isAdmin = false;
            }

            return isAdmin;
        }
        /// <summary>
        /// Returns false when already elevated. Otherwise it starts this executable again with the
        /// "runas" verb, the same argument and its own folder as working directory, then closes
        /// this form and returns true. A failed or declined start is swallowed, and the form still
        /// closes.
        /// </summary>
        private bool AdminRelauncher(string argument = "")
        {
            if (!IsUserAdministrator())
            {
                try
                {
                    // Launch itself as administrator 
                    string fileName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;

                    System.Diagnostics.ProcessStartInfo proc = new System.Diagnostics.ProcessStartInfo();
                    proc.UseShellExecute = true;
                    proc.WorkingDirectory = Path.GetFullPath(fileName).Replace(@"\" + Path.GetFileName(fileName), "");
                    proc.FileName = fileName;
                    if (argument != "")
                    {
                        proc.Arguments = argument;
                    }
                    proc.Verb = "runas";

                    System.Diagnostics.Process.Start(proc);
                }
                catch
                {
                }
                this.Close();
                return true;
            }
            return false;
        }
        private void btnQuit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the link text through the shell, so setting Link also changes the target.
            System.Diagnostics.Process.Start(linkLable.Text);
        }

        /// <summary>
        /// Only checked rows are passed, and the cast expects a bool in each checkbox cell, which
        /// Form_Load sets to true for every row. If no row is checked, no dialog is shown.
        /// </summary>
        private void btnInstall_Click(object sender, EventArgs e)
        {
            ProgForm form = new ProgForm();

            for (int i = 0; i < dgvUpdateList.Rows.Count; i++)
            {
                if ((bool)dgvUpdateList.Rows[i].Cells["dgUpdate"].Value == true)
                {
                    form.appInfos.Add((myAppInfo)dgvUpdateList.Rows[i].Tag);
                }
            }
            if (form.appInfos.Count > 0)
            {
                DialogResult dResult = form.ShowDialog();

                // Cancel or Abort leaves updateComplited false and the form open.
                if (dResult == DialogResult.OK)
                {
                    // The SSL binding is refreshed after every successful install, whichever
                    // products were updated.
                    NidSSLConfig();

                    updateComplited = true;
                    this.Close();
                }

            }
        }

        /// <summary>
        /// Shows the selected product as a blank line, its name at 14pt, then each ';' section of
        /// its description. The first section is 12pt and the rest are 10pt, since the size drops
        /// by 2 only while it is above 10. Setting SelectionFont before appending to SelectedText
        /// gives the inserted text that font.
        /// </summary>
        private void dgvUpdateList_SelectionChanged(object sender, EventArgs e)
        {
            if (formLoading == true || dgvUpdateList.SelectedRows.Count == 0)
                return;
            this.rtbDescription.Clear();

            this.rtbDescription.SelectedText += "\r\n";
            this.rtbDescription.SelectionFont = new System.Drawing.Font("Tahoma", 14);
            this.rtbDescription.SelectedText += (string)dgvUpdateList.SelectedRows[0].Cells["dgName"].Value + "\r\n";

            string[] descriptions = ((string)dgvUpdateList.SelectedRows[0].Cells["dgDescription"].Value).Split(';');
            int titrFontSize = 12;
            for (int i = 0; i < descriptions.Length; i++)
            {
                this.rtbDescription.SelectionFont = new System.Drawing.Font("Tahoma", titrFontSize);
                this.rtbDescription.SelectedText += descriptions[i] + "\r\n\r\n";
                if (titrFontSize > 10)
                    titrFontSize -= 2;
            }
        }

        /// <summary>
        /// Offers a reboot only after a completed install that included a restart="true" product;
        /// Yes runs "ShutDown /r".
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (updateComplited && restartRequirement)
            {
                if (MessageBox.Show("restart your computer to install important update\r\nDo you want to restart now ?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    System.Diagnostics.Process.Start("ShutDown", "/r");
                }
            }
        }
    }
}
