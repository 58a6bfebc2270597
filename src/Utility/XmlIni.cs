/*
 * Stores string values by section and key in an XML file laid out like an INI file, kept in memory
 * as an XDocument. The constructor loads the file if it exists and otherwise starts an empty
 * XmlIni root. Reads only search the document, while each WriteValue updates it and rewrites the
 * whole file, so the file appears only after the first write. The window helpers store four
 * numbers as one comma-separated value in invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.Linq;

namespace melnolin.Wpf.Utility
{
    /// <summary>
    /// INI ファイルのようにセクションとキーで値を持つ XML ファイル (.xmlini)
    /// &lt;XmlIni&gt;&lt;Section Name="..."&gt;&lt;Key Name="..."&gt;値&lt;/Key&gt;&lt;/Section&gt;&lt;/XmlIni&gt;
    /// </summary>
    public class XmlIni
    {
        string FFileName;
        XDocument FDocument;

        public XmlIni(string fileName)
        {
            // The full path is fixed here, so a later change of the current directory does not
            // change which file is written.
            FFileName = Path.GetFullPath(fileName);
            if (File.Exists(FFileName))
            {
                FDocument = XDocument.Load(FFileName, LoadOptions.PreserveWhitespace);
            }
            else
            {
                FDocument = new XDocument(new XElement("XmlIni"));
            }
        }

        private XElement FindSection(string section)
        {
            // The first Section with a matching Name wins. A Section without a Name casts to null
            // and matches only a null argument.
            return FDocument.Root.Elements("Section").FirstOrDefault(s => (string)s.Attribute("Name") == section);
        }

        private XElement FindKey(XElement sec, string key)
        {
            return sec.Elements("Key").FirstOrDefault(k => (string)k.Attribute("Name") == key);
        }

        /// <summary>
        /// 保存されている文字列、なければ defaultValue
        /// </summary>
        public object ReadValue(string section, string key, object defaultValue)
        {
            XElement sec = FindSection(section);
            XElement elm = (sec == null) ? null : FindKey(sec, key);
            // A found key comes back as its element's text, a string. Only the default can be of
            // another type.
            return (elm == null) ? defaultValue : elm.Value;
        }

        /// <summary>
        /// 値の文字列を保存し（同じキーは置き換える）、すぐにファイルへ書き出す
        /// </summary>
        public void WriteValue(string section, string key, object value)
        {
            XElement sec = FindSection(section);
            if (sec == null)
            {
                sec = new XElement("Section", new XAttribute("Name", section));
                FDocument.Root.Add(sec);
            }
            XElement elm = FindKey(sec, key);
            if (elm == null)
            {
                elm = new XElement("Key", new XAttribute("Name", key));
                sec.Add(elm);
            }
            // Invariant culture stores 1.5 as "1.5" on every system. A null value becomes empty
            // text.
            elm.Value = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            // 改行は文字参照で書き、読み戻しても "\r\n" のまま残す
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineHandling = NewLineHandling.Entitize;
            // XmlWriter.Create replaces the file on each write and throws if the folder does not
            // exist.
            using (XmlWriter writer = XmlWriter.Create(FFileName, settings))
            {
                FDocument.Save(writer);
            }
        }

        /// <summary>
        /// セクションのキーを書かれた順に返す
        /// </summary>
        public List<string> ReadKeys(string section)
        {
            XElement sec = FindSection(section);
            if (sec == null) return new List<string>();
            // Keys come back in document order, which is the order of their first write.
            return sec.Elements("Key").Select(k => (string)k.Attribute("Name")).ToList();
        }

        /// <summary>
        /// 保存された "left,top,width,height" でウィンドウを置く。なければ与えられた値で。
        /// </summary>
        public void SetFormPositionAndSize(Window window, string section, string key,
            double left, double top, double width, double height)
        {
            // A missing key reads as "", which splits into one element, so the passed values are
            // used.
            string[] values = ((string)ReadValue(section, key, "")).Split(',');
            double[] numbers = new double[] { left, top, width, height };
            if (values.Length == 4)
            {
                double[] stored = new double[4];
                bool ok = true;
                for (int i = 0; i < 4; i++)
                {
                    // The &= operator still runs all four TryParse calls. If any of them fails,
                    // every stored value is dropped; for example, "10,20,abc,300" keeps all four
                    // passed values.
                    ok &= double.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out stored[i]);
                }
                if (ok) numbers = stored;
            }
            window.Left = numbers[0];
            window.Top = numbers[1];
            window.Width = numbers[2];
            window.Height = numbers[3];
        }

        /// <summary>
        /// ウィンドウの位置と大きさを "left,top,width,height" で保存する
        /// </summary>
        public void WriteFormPositionAndSize(Window window, string section, string key)
        {
            // Doubles are written with "." decimals, and SetFormPositionAndSize parses them back
            // with the same culture. This call rewrites the file at once.
            WriteValue(section, key, string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}",
                window.Left, window.Top, window.Width, window.Height));
        }
    }
}
