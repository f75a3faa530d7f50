// The project's XML reader (for PList): parses a string, never fetching a DOCTYPE.
using System.IO;
using System.Xml;

public class XmlParser
{
    public XmlElement root;

    public bool Parse(string xml)
    {
        // Reset first so that a failed parse never leaves an earlier document's root behind.
        root = null;
        if (xml == null)
        {
            return false;
        }
        // DTDs are ignored and no resolver is set, so nothing outside the string is read;
        // malformed XML returns false.
        XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null, IgnoreComments = true };
        try
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
            {
                doc.Load(reader);
            }
            root = doc.DocumentElement;
        }
        catch (XmlException)
        {
            return false;
        }
        return root != null;
    }
}
