/*
 * Converts WPF objects to and from XAML text, in memory or through a file. Saving goes from object
 * through XamlWriter to a string and then to the file; loading goes from file to string, through
 * an XmlDocument, then through XamlReader. Failures in the guarded steps are shown in a message
 * box and then rethrown, so callers still receive the exception.
 */
using System;
using System.Text;

using System.Windows;
using System.Windows.Markup;

namespace melnolin.Wpf.Utility
{
    public class SerializeUtility
    {
        public static void Serialize(object obj, string fileName)
        {
            String xamlStr = Serialize(obj);
            // The writer is created outside the try, so an error opening the file propagates
            // without a message box; false overwrites any existing file.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, false, System.Text.Encoding.UTF8);
            try
            {
                sw.WriteLine(xamlStr);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                throw;
            }
            finally
            {
                sw.Close();
            }
        }

        public static String Serialize(object obj)
        {
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineOnAttributes = false;
            // Fragment conformance lets the writer accept output without document-level checks
            // such as requiring a single root.
            settings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;
            System.Text.StringBuilder sb = new StringBuilder();
            System.Xml.XmlWriter xw = System.Xml.XmlWriter.Create(sb, settings);
            XamlDesignerSerializationManager dsm = new XamlDesignerSerializationManager(xw);

            // Expression mode writes bindings and other expressions as markup rather than as their
            // current evaluated values.
            dsm.XamlWriterMode = XamlWriterMode.Expression;
            try
            {
                System.Windows.Markup.XamlWriter.Save(obj, dsm);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                throw;
            }

            return sb.ToString();
        }

        public static object Deserialize(string fileName, System.Text.Encoding encoding)
        {
            String xamlTxt = string.Empty;
            System.IO.StreamReader sw;
            // A null encoding falls back to UTF-8, the encoding the file overload of Serialize
            // writes.
            if (encoding == null)
                sw = new System.IO.StreamReader(fileName, System.Text.Encoding.UTF8);
            else
                sw = new System.IO.StreamReader(fileName, encoding);

            try
            {
                xamlTxt = sw.ReadToEnd();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                throw;
            }
            finally
            {
                sw.Close();
            }

            Object obj = Deserialize(xamlTxt);
            return obj;
        }

        public static Object Deserialize(string xamlText)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, external resources referenced by the text are not fetched while
            // the XML is parsed.
            doc.XmlResolver = null;
            try
            {
                // Parsing first keeps malformed XML apart from text that is well-formed but fails
                // as XAML in the second step.
                doc.LoadXml(xamlText);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                throw;
            }

            Object ret = null;
            try
            {
                ret = XamlReader.Load(new System.Xml.XmlNodeReader(doc));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                throw;
            }

            return ret;
        }
    }
}
