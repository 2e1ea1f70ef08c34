/*
 * xUnit tests drive MainForm end to end. Each test registers installed products under a unique
 * current-user registry key, writes an update XML whose files are local file URLs, shows the form,
 * and checks its grid, description box, installed files or message boxes. Install and Click press
 * buttons while a watcher thread answers the windows that open. Each instance owns its own temp
 * folder and key, both removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Products_Updater.Tests
{
    // One class, so that the tests share the display one at a time.
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "products-updater-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The trailing backslash lets key names be appended directly; Dispose trims it before
        /// deleting the tree.
        /// </summary>
        readonly string regBase = @"Software\ProductsUpdaterTests" + Guid.NewGuid().ToString("N") + @"\";
        MainForm form;

        public MainFormTests()
        {
            Directory.CreateDirectory(dir);
            // Off the windows, the pointer crosses none of them: Mono's one hover timer, switched by whichever thread
            // sees the pointer cross a window, would race with the install thread's message boxes.
            Cursor.Position = System.Drawing.Point.Empty;
        }

        public void Dispose()
        {
            // The ?. covers a test that ends before Show ever assigned a form.
            form?.Close();
            // autoClose is static, so a value set by one test would otherwise carry into the next.
            Program.autoClose = false;
            // Passing false means a missing key raises no exception.
            Registry.CurrentUser.DeleteSubKeyTree(regBase.TrimEnd('\\'), false);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ListsTheProductWhoseInstalledFileDiffers()
        {
            File.WriteAllText(Path.Combine(Installed("old"), "a.txt"), "1.0");
            File.WriteAllText(Path.Combine(Installed("same"), "b.txt"), "2.0");
            // Installed a.txt reads "1.0" but the online copy reads "2.0", while b.txt matches, so
            // only Old Product is listed; 1048576 bytes is expected to show as "1MB".
            Show("<old name='Old Product'><version>2.0.0.0</version>" + PathNode(Online("a.txt", "2.0"), "size='1048576'") + "</old>" +
                 "<same><version>2.0.0.0</version>" + PathNode(Online("b.txt", "2.0")) + "</same>");

            DataGridViewRow row = Assert.Single(Rows());
            Assert.Equal(new object[] { true, "Old Product", "2.0.0.0", "1MB" },
                new[] { "dgUpdate", "dgName", "dgVersion", "dgSize" }.Select(c => row.Cells[c].Value));
        }

        [Fact]
        public void SelectingARowShowsItsNameAndNotesInOrder()
        {
            Installed("a");
            Installed("b");
            // The first note is placed after the v='3.0' note in the XML, yet it is expected to
            // come before it, and the v='1.0' note is expected to be left out.
            Show("<a>" + AnyFile + "</a><b name='Product B'><version>2.0.0.0</version>" +
                 "<description v='3.0'>Later</description><description>First</description><description v='1.0'>Older</description>" + AnyFile + "</b>");

            DataGridView grid = Find<DataGridView>(form, "dgvUpdateList");
            // Moving the current cell to row 1 selects product b, whose name and notes then fill
            // the description box.
            grid.CurrentCell = grid.Rows[1].Cells["dgName"];
            string text = Find<RichTextBox>(form, "rtbDescription").Text;
            Assert.Matches(@"Product B\s+First\s+Later", text);
            Assert.DoesNotContain("Older", text);
        }

        [Fact]
        public void InstallReplacesFilesAndKeepsTheOldOnes()
        {
            string installed = Installed("a");
            File.WriteAllText(Path.Combine(installed, "a.txt"), "1.0");
            string unticked = Installed("z");
            Show("<a>" + PathNode(Online("a.txt", "2.0")) + PathNode(Online("b.txt", "help 2.0"), "sub='help'") + "</a><z>" + PathNode(Online("z.txt", "2.0")) + "</z>");
            DataGridView grid = Find<DataGridView>(form, "dgvUpdateList");
            // A descending sort by name puts z first, so unticking row 0 leaves only a to install.
            grid.Sort(grid.Columns["dgName"], System.ComponentModel.ListSortDirection.Descending);
            grid.Rows[0].Cells["dgUpdate"].Value = false; // z, now the first row

            Assert.Equal(new[] { "Install successfully." }, Install());
            Assert.True(form.IsDisposed); // the progress window ended with OK
            Assert.Equal("2.0", File.ReadAllText(Path.Combine(installed, "a.txt")));
            // The replaced file is kept under the old name with ".old" appended.
            Assert.Equal("1.0", File.ReadAllText(Path.Combine(installed, "a.txt.old")));
            // sub='help' puts b.txt into a help subfolder of the product's path.
            Assert.Equal("help 2.0", File.ReadAllText(Path.Combine(installed, "help", "b.txt")));
            Assert.False(File.Exists(Path.Combine(unticked, "z.txt")));

            // a download that fails is no success: the main window stays
            Show("<a><path hash='0'>" + new Uri(Path.Combine(dir, "missing.txt")).AbsoluteUri + "</path></a>");
            Assert.Empty(Install());
            Assert.True(form.Visible);
        }

        [Fact]
        public void WrongDownloadShowsTheErrorAndKeepsTheInstalledFile()
        {
            string installed = Installed("a");
            File.WriteAllText(Path.Combine(installed, "a.txt"), "1.0");
            string next = Installed("b");
            // A hash of '0' can never equal a 64-character SHA-256 text, so a.txt's download
            // counts as wrong.
            Show("<a><path hash='0'>" + Online("a.txt", "2.0") + "</path></a><b>" + PathNode(Online("b.txt", "2.0")) + "</b>");

            Assert.Equal(new[] { "a.txt downloading error" }, Install(DialogResult.Abort)); // Abort ends the whole install
            Assert.Equal("1.0", File.ReadAllText(Path.Combine(installed, "a.txt")));
            // After Abort, product b is never reached.
            Assert.False(File.Exists(Path.Combine(next, "b.txt")));
        }

        [Fact]
        public void CancelStopsTheInstallAndKeepsTheMainWindow()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start(); // takes the connection and never answers
            Installed("a");
            Show("<a><path hash='0'>http://localhost:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/a.txt</path></a>");

            Form progress = null;
            // The handler remembers the last ProgForm seen and clicks any Cancel button it finds;
            // Find returns null for windows without one, and the ?. skips them.
            Click("btnInstall", f => { progress = f as ProgForm ?? progress; Find<Button>(f, "btnCancel")?.PerformClick(); });
            silent.Stop();
            Assert.Equal(DialogResult.Cancel, progress.DialogResult);
            Assert.True(form.Visible);
        }

        [Fact]
        public void AfterInstallingARestartProductClosingAsksToRestart()
        {
            Installed("a");
            Show("<a restart='true'>" + PathNode(Online("a.txt", "2.0")) + "</a>");

            // The restart prompt is expected to be the last message box opened.
            Assert.StartsWith("restart your computer", Install().Last());
        }

        [Fact]
        public void NothingToUpdateDisablesInstallAndAutoCloseCloses()
        {
            File.WriteAllText(Path.Combine(Installed("a"), "a.txt"), "1.0");
            string products = "<a>" + PathNode(Online("a.txt", "1.0")) + "</a>";
            Show(products);
            // Every file already matches its online hash, so there is nothing to install.
            Assert.False(Find<Button>(form, "btnInstall").Enabled);

            form.Close();
            Program.autoClose = true;
            // With autoClose set, the same list with nothing to update is expected to close the
            // form at once.
            Show(products);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void ListingFollowsCpuRegkeyAndPathRules()
        {
            Installed("x64");
            Installed("x86");
            Installed(@"elsewhere\c");
            // This key has no path value.
            Registry.CurrentUser.CreateSubKey(regBase + "nopath").Close();
            // The c product's key sits under elsewhere\ and is found only through its regkey
            // attribute.
            Show("<x64><path hash='0' cpu='x64'>file:///a.txt</path></x64><x86><path hash='0' cpu='x86'>file:///a.txt</path></x86>" +
                 "<c regkey='" + regBase + @"elsewhere\c'>" + AnyFile + "</c><nopath>" + AnyFile + "</nopath>");

            // x64 is expected to be listed and x86 not; nopath is left out for lacking a path.
            Assert.Equal(new[] { "x64", "c" }, Rows().Select(r => r.Cells["dgName"].Value));
        }

        [Fact]
        public void InstallAttributeGivesTypeAndParameters()
        {
            Installed("a");
            Show("<a><path hash='0' install='run;/quiet /norestart'>file:///1.exe</path><path hash='0' install='run'>file:///2.exe</path>" + AnyFile + "</a>");

            // appInfos is private, so it is read by reflection.
            var appInfos = (List<myAppInfo>)typeof(MainForm).GetField("appInfos", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            // 'run;/quiet /norestart' splits into type and parameters; with no parameters, or no
            // install attribute (which gives copy), the parameters part adds nothing.
            Assert.Equal(new[] { "run /quiet /norestart", "run ", "copy " }, appInfos[0].files.Select(f => f.installType + " " + f.parameters));
        }

        const string AnyFile = "<path hash='0'>file:///a.txt</path>";

        // A product's registry key under regBase, whose path is a new folder; returns the folder.
        string Installed(string key)
        {
            // Backslashes become underscores so a nested key name maps to a single folder.
            string path = Path.Combine(dir, "installed", key.Replace('\\', '_'));
            Directory.CreateDirectory(path);
            using (RegistryKey rKey = Registry.CurrentUser.CreateSubKey(regBase + key))
                rKey.SetValue("path", path);
            return path;
        }

        // A file on the "server"; returns its URL.
        string Online(string name, string text)
        {
            string path = Path.Combine(dir, "online", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return new Uri(path).AbsoluteUri;
        }

        static string PathNode(string url, string attributes = "")
        {
            using (SHA256 sha = SHA256.Create())
            {
                // Uses the same upper-case hex format as Program.GetFileHash, so the node matches
                // the file it points to.
                string hash = BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(new Uri(url).LocalPath))).Replace("-", "");
                return "<path hash='" + hash + "' " + attributes + ">" + url + "</path>";
            }
        }

        void Show(string products)
        {
            string xml = Path.Combine(dir, "update.xml");
            File.WriteAllText(xml, "<products>" + products + "</products>", Encoding.UTF8);
            form = new MainForm();
            form.dataConfig = new DataConfig { xml_AppInfoPath = xml, xml_Root = "products", defaultReg = regBase };
            form.Show();
            // The caller must create a new temp dir object otherwise? No: Show replaces form
            // without closing the previous one, so tests close it first when they need to.
            Application.DoEvents(); // lets the new window become the active one, the owner of the dialogs that it opens
        }

        IEnumerable<DataGridViewRow> Rows()
        {
            return Find<DataGridView>(form, "dgvUpdateList").Rows.Cast<DataGridViewRow>();
        }

        static T Find<T>(Form owner, string name) where T : Control
        {
            // Searches nested controls too; the result is null if no control has that name or it
            // is not a T.
            return owner.Controls.Find(name, true).FirstOrDefault() as T;
        }

        // Clicks Install; each message box that opens meanwhile is answered and its text kept.
        List<string> Install(DialogResult answer = DialogResult.Cancel)
        {
            List<string> texts = new List<string>();
            Click("btnInstall", f =>
            {
                // Only windows whose type has a private msgbox_text field count as message boxes;
                // all others are ignored.
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    texts.Add((string)text.GetValue(f));
                    // Setting DialogResult closes a form shown with ShowDialog and returns this
                    // answer to the code that opened it.
                    f.DialogResult = answer;
                }
            });
            return texts;
        }

        // Clicks a button of the main window; each other window that opens until the click returns is handed, on its own thread, to opened.
        void Click(string button, Action<Form> opened)
        {
            // The main form is seeded into the set so it is never handed to opened.
            HashSet<Form> seen = new HashSet<Form> { form };
            bool done = false;
            Thread watcher = new Thread(() =>
            {
                // Polls every 100 ms until the click returns.
                for (; !done; Thread.Sleep(100))
                {
                    try
                    {
                        // ToArray takes a snapshot because windows open and close while the loop
                        // runs; the catch skips a pass in which the collection changed or a handle
                        // was gone. Invoke runs opened on the thread that owns the window.
                        foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                            if (f.Visible && f.IsHandleCreated && seen.Add(f))
                                f.Invoke(opened, f);
                    }
                    catch (InvalidOperationException) { }
                }
            });
            watcher.Start();
            // PerformClick returns only when the click handler does, so every dialog the install
            // opens appears before this returns.
            Find<Button>(form, button).PerformClick();
            done = true;
            // Join makes sure no handler is still running once Click returns.
            watcher.Join();
        }
    }
}
