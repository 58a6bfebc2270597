/*
 * xUnit tests for XmlIni. Each test gets a fresh temporary folder: the constructor creates it and
 * Dispose deletes it with its contents. The tests check that values with newlines and XML markup
 * come back unchanged after a reload, and that keys keep their write order. They also check that
 * an absent file, section or key gives the default without creating a file, and that writing a key
 * again replaces its value in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using melnolin.Wpf.MathEditor;
using melnolin.Wpf.Utility;
using Xunit;

namespace MathEditor.Tests
{
    // The .xmlini store as MainWindow.SaveToProjectFile, LoadFromProjectFile and OpenProject use it.
    public class XmlIniTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name keeps parallel and repeated runs from sharing files.
        /// </summary>
        readonly string FFolder = Path.Combine(Path.GetTempPath(), "MathEditorTests-" + Guid.NewGuid().ToString("N"));

        public XmlIniTests()
        {
            Directory.CreateDirectory(FFolder);
        }

        public void Dispose()
        {
            Directory.Delete(FFolder, true);
        }

        [Fact]
        public void SavedProjectReadsBackInOrder()
        {
            string file = Path.Combine(FFolder, "Project.xmlini");
            // The values hold quotes, an escaped entity and markup, which must come back as plain
            // text rather than be parsed as XML.
            string[] items =
            {
                "<MathTool Text=\"α &amp; β\" Canvas.Left=\"20\" xmlns=\"clr-namespace:melnolin.Wpf.DrawTools;assembly=MathEditor\" />",
                "<Rectangle Width=\"100\" Height=\"60\" Stroke=\"#FF000000\" />",
                "<LineTool Points=\"0,0 100,0\" />",
            };
            XmlIni writer = new XmlIni(file);
            // The CRLF checks that entitized newlines survive a reload, since an XML reader
            // normalises literal line breaks to LF.
            writer.WriteValue(g.GENERAL_SEC, g.DESCRIPTION_KEY, "二次方程式\r\n の解");
            for (int i = 0; i < items.Length; i++)
            {
                writer.WriteValue(g.XAMLCODE_SEC, string.Format("Item-{0}", i + 1), items[i]);
            }

            // A second instance loads from disk, so the assertions test the file rather than the
            // writer's in-memory document.
            XmlIni reader = new XmlIni(file);
            Assert.Equal("二次方程式\r\n の解", reader.ReadValue(g.GENERAL_SEC, g.DESCRIPTION_KEY, ""));
            List<string> keys = reader.ReadKeys(g.XAMLCODE_SEC);
            Assert.Equal(new[] { "Item-1", "Item-2", "Item-3" }, keys);
            for (int i = 0; i < keys.Count; i++)
            {
                Assert.Equal(items[i], reader.ReadValue(g.XAMLCODE_SEC, keys[i], ""));
            }
        }

        [Fact]
        public void AbsentFileSectionOrKeyGivesTheDefault()
        {
            string file = Path.Combine(FFolder, "Missing.xmlini");
            XmlIni missing = new XmlIni(file);
            Assert.Equal("none", missing.ReadValue(g.GENERAL_SEC, g.DESCRIPTION_KEY, "none"));
            Assert.Empty(missing.ReadKeys(g.XAMLCODE_SEC));
            // Reading never writes, so the file does not exist until the first WriteValue.
            Assert.False(File.Exists(file));

            missing.WriteValue(g.GENERAL_SEC, g.DESCRIPTION_KEY, "text");
            XmlIni ini = new XmlIni(file);
            // After the write, the General section exists but this key does not, so the default
            // comes back.
            Assert.Equal("", ini.ReadValue(g.GENERAL_SEC, g.SAVEASPICTURE_DIR_KEY, ""));
            Assert.Empty(ini.ReadKeys(g.XAMLCODE_SEC));
        }

        [Fact]
        public void WritingAKeyTwiceKeepsOneKeyWithTheNewValue()
        {
            string file = Path.Combine(FFolder, "Settings.xmlini");
            XmlIni ini = new XmlIni(file);
            ini.WriteValue(g.GENERAL_SEC, g.SAVEASPICTURE_DIR_KEY, @"C:\old");
            ini.WriteValue(g.GENERAL_SEC, g.DESCRIPTION_KEY, "text");
            ini.WriteValue(g.GENERAL_SEC, g.SAVEASPICTURE_DIR_KEY, @"C:\new");

            XmlIni reader = new XmlIni(file);
            // The rewritten key keeps its first position instead of moving after Description.
            Assert.Equal(new[] { g.SAVEASPICTURE_DIR_KEY, g.DESCRIPTION_KEY }, reader.ReadKeys(g.GENERAL_SEC));
            Assert.Equal(@"C:\new", reader.ReadValue(g.GENERAL_SEC, g.SAVEASPICTURE_DIR_KEY, ""));
        }
    }
}
