/*
 * Holds the application's settings: a window string and a most-recently-used keyword list capped
 * at twenty entries, shared through the static Default instance. KeyListUpdate moves or adds a
 * keyword at the front of the list and trims the tail. SaveSetting writes a Settings XML file in
 * App.WorkPath, and LoadSetting reads the same layout back. Both swallow exceptions, so a missing
 * or broken file never stops the program.
 */
using ControlLibrary;

using System.Collections.ObjectModel;
using System.IO;
using System.Xml;

namespace StockCode.Properties
{
    internal sealed class Settings : ViewModelBase
    {
        private const string _strFileName = "Setting.xml";
        /// <summary>
        /// Upper limit of KeyList, enforced after each insert in KeyListUpdate.
        /// </summary>
        private const int MRUCount = 20;

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        private int Version;

        public string MainWindow { get; set; } = string.Empty;
        public ObservableCollection<string> KeyList { get; set; } = [];

        public Settings() { }

        /// <summary>
        /// Key 登録
        /// </summary>
        /// <param name="keyWord"></param>
        public void KeyListUpdate(string keyWord)
        {
            int icount = -1;
            bool found = false;

            foreach (string key in KeyList)
            {
                icount++;
                // Case is ignored, so a keyword differing only in case replaces the old spelling
                // unless the old one is already first.
                if (key.Equals(keyWord, System.StringComparison.OrdinalIgnoreCase))
                {
                    found = true;
                    break;
                }
            }
            // A miss leaves icount at the last index, so without this reset that entry would be
            // removed.
            if (!found) icount = -1;
            // Already at the front, so the list stays unchanged.
            if (icount == 0) return;
            // Example: a keyword at index 3 of five entries is removed here and reinserted at 0,
            // keeping five entries.
            if (0 < icount && icount < KeyList.Count) KeyList.RemoveAt(icount);
            KeyList.Insert(0, keyWord);

            int Count = KeyList.Count;
            // Example: a new keyword added to a full list of 20 gives 21 entries, and one removal
            // at index 20 brings it back to 20.
            if (MRUCount < Count)
            {
                icount = 0;
                while (icount < Count - MRUCount)
                {
                    KeyList.RemoveAt(MRUCount);
                    icount++;
                }
            }
        }

        /// <summary>
        /// 設定保存
        /// </summary>
        public void SaveSetting()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "    ";
            string strFileName = Path.Combine(App.WorkPath, _strFileName);
            // Write errors are caught and ignored, so the caller gets no sign that saving failed.
            try
            {
                using (XmlWriter writer = XmlWriter.Create(strFileName, settings))
                {
                    writer.WriteStartElement("Settings");
                    // The version comes from the running application, not from the Version field
                    // read at load.
                    writer.WriteElementString("Version", $"{App.VerInfo.VersionNum}");
                    writer.WriteElementString("MainWindow", MainWindow);
                    WriteXmlKeyList(writer);
                    writer.WriteEndElement();
                }
            }
            catch { }
        }

        private void WriteXmlKeyList(XmlWriter writer)
        {
            writer.WriteStartElement("KeyList");
            foreach (string keyword in KeyList)
            {
                writer.WriteElementString("KeyWord", keyword);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// 設定読込
        /// </summary>
        public void LoadSetting()
        {
            string fileName = Path.Combine(App.WorkPath, _strFileName);
            try
            {
                using (XmlReader reader = XmlReader.Create(fileName))
                {
                    // The first element met is the root, and GetSettings then consumes everything
                    // up to its end tag.
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                            GetSettings(reader);
                    }
                }
            }
            catch
            {
                // Any read failure, including a missing file, adds one default keyword after
                // whatever entries were already read.
                KeyList.Add("日経平均");
            }
        }

        private void GetSettings(XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Settings")
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "Version":
                            Version = Libs.CheckValue(reader.ReadString(), Version);
                            break;

                        case "MainWindow":
                            MainWindow = Libs.CheckValue(reader.ReadString(), MainWindow);
                            break;

                        case "KeyList":
                            if (reader.NodeType != XmlNodeType.EndElement)
                            ReadXmlKeyList(reader);
                            break;

                        default:
                            break;
                    }
                }

            }
        }

        private void ReadXmlKeyList(XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "KeyList")
                    break;

                if (reader.NodeType == XmlNodeType.Element && "KeyWord" == reader.Name)
                {
                    // Entries are appended in file order, matching the most-recent-first order
                    // SaveSetting wrote; loading neither clears the list nor applies the
                    // twenty-entry limit.
                    KeyList.Add(Libs.CheckValue(reader.ReadString(), string.Empty));
                }
            }
        }

        /// <summary>
        /// Created on first use of the class; Default always returns this same instance.
        /// </summary>
        private static Settings defaultInstance = new Settings();
    }
}
