/*
 * Starts the Windows Forms app: it joins the command-line arguments into one string, notes whether
 * any argument equals /autoclose in any letter case, and runs a MainForm whose dataConfig comes
 * from the app settings. It also computes a file's SHA-256 as hex text, which can be compared with
 * the hash attributes of the update XML.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Products_Updater
{
    static class Program
    {
        public static string arg = "";
        public static bool autoClose = false;

        [STAThread]
        static void Main(string[] args)
        {
            arg = string.Join(" ", args);
            // ToLower makes the match ignore case, so "/AutoClose" also sets the flag; this is a
            // static, so it keeps its value after the form is gone.
            autoClose = Array.Exists(args, a => a.ToLower() == "/autoclose");

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            MainForm mainForm = new MainForm();
            mainForm.dataConfig = new DataConfig();
            Application.Run(mainForm);
        }

        //SHA-256 of the file in upper-case hex, as in the hash attribute of the update xml
        public static string GetFileHash(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            using (SHA256 sha = SHA256.Create())
            {
                // BitConverter yields dash-separated pairs such as "0A-FF"; once the dashes are
                // removed, the 32-byte digest becomes 64 hex characters.
                return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", "");
            }
        }
    }
}
