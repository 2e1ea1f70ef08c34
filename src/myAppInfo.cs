/*
 * Plain data holders for a product and its files, filled and read by code elsewhere. A product
 * carries a list of files, and each file pairs its online path and hash with its local path and
 * hash, plus how it is installed.
 */
using System.Collections.Generic;

namespace Products_Updater
{
    public enum InstallType { copy, run }

    public class myAppInfo
    {
        public string name;
        public string regKey;
        public string version;
        public string tag;
        public string path;
        public string description;
        public long size;
        public List<myFileInfo> files;
    }

    public class myFileInfo
    {
        public string name;
        public string onlinePath;
        public string onlineHash;
        public string localPath;
        public string localHash;
        public string sub;
        public long size;
        public string certPath;
        public string certPass;
        /// <summary>
        /// An unassigned field holds the enum's first member, copy.
        /// </summary>
        public InstallType installType;
        public string parameters;
    }
}
