/*
 * Reads three appSettings values from the application's config file when an instance is created; a
 * missing key leaves its field null.
 */
using System.Configuration;

namespace Products_Updater
{
    public class DataConfig
    {
        public string xml_AppInfoPath = ConfigurationManager.AppSettings["xml_AppInfoPath"];
        public string xml_Root = ConfigurationManager.AppSettings["xml_Root"];
        public string defaultReg = ConfigurationManager.AppSettings["defaultReg"];
    }
}
