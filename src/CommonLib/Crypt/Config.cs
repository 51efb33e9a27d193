using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CommonLib.Crypt
{
    /// <summary>
    /// 运行配置: named values kept across runs in CommonLib.config.xml in the working folder,
    /// as &lt;Config&gt;&lt;Item Key="..." Value="..."/&gt;...&lt;/Config&gt;.
    /// </summary>
    public static class Config
    {
        private const string FileName = "CommonLib.config.xml";
        private static readonly object fileLock = new object();

        /// <summary>
        /// The value of the key; "" when the key (or the file) is missing.
        /// </summary>
        public static string ReadConfig(string key)
        {
            lock (fileLock)
            {
                XElement item = Load().Elements("Item").FirstOrDefault(e => (string)e.Attribute("Key") == key);
                return item == null ? string.Empty : ((string)item.Attribute("Value") ?? string.Empty);
            }
        }

        /// <summary>
        /// Sets the key's value and saves the file.
        /// </summary>
        public static void WriteConfig(string key, string value)
        {
            lock (fileLock)
            {
                XElement root = Load();
                XElement item = root.Elements("Item").FirstOrDefault(e => (string)e.Attribute("Key") == key);
                if (item == null)
                {
                    item = new XElement("Item", new XAttribute("Key", key));
                    root.Add(item);
                }
                item.SetAttributeValue("Value", value ?? string.Empty);
                root.Save(FileName);
            }
        }

        private static XElement Load()
        {
            if (!File.Exists(FileName)) return new XElement("Config");
            return XElement.Load(FileName);
        }
    }
}
