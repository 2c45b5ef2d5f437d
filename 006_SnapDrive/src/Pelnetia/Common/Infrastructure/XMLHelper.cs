/*
 * Reads and writes the values of the direct child elements of an XML file's root, reloading the
 * file on every call through LoadFile. Each public method logs its entry and exit, and logs and
 * then rethrows any failure.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using SnapDrive.Pelnetia.Common.Logging;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    public class XMLHelper
    {
        public static XElement GetXMLElement(string fileName, string name)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                XElement root = LoadFile(fileName);
                // The string converts to an XName with no namespace, so only an unqualified child
                // with that exact name matches; if none does, the result is null.
                return root.Elements().FirstOrDefault(x => x.Name == name);
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static string GetElementValue(string fileName, string name)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                XElement root = LoadFile(fileName);
                XElement element = root.Elements().FirstOrDefault(x => x.Name == name);
                // Value joins the text of all descendants; a missing element gives an empty string
                // rather than null.
                return element == null ? string.Empty : element.Value;
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex);
                throw ex;
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        public static void SetXMLValue(string fileName, string elementName, string value)
        {
            PelnetiaLogger.LogBeginFunction();
            try
            {
                try
                {
                    XElement root = LoadFile(fileName);
                    // A missing element throws NullReferenceException here; it is logged and
                    // rethrown before Save runs, so the file is left unchanged.
                    root.Elements().FirstOrDefault(x => x.Name == elementName).SetValue(value);
                    root.Save(fileName);
                }
                catch (Exception ex)
                {
                    PelnetiaLogger.LogError(ex);
                    throw ex;
                }
            }
            finally
            {
                PelnetiaLogger.LogEndFunction();
            }
        }

        private static XElement LoadFile(string fileName)
        {
            // A document with a DOCTYPE declaration is rejected with an XmlException instead of
            // having its DTD processed.
            var settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                IgnoreWhitespace = true
            };
            // Disposing the reader closes the file before returning, so SetXMLValue can then save
            // to the same path.
            using (XmlReader reader = XmlReader.Create(fileName, settings))
            {
                return XElement.Load(reader);
            }
        }
    }
}
