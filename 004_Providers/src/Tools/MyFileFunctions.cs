using System.IO;
using System.Xml;

namespace Tools
{
    public class MyFileFunctions
    {
        /// <summary>
        /// A reader that accepts what the lists and services send: DTDs are ignored, and so are
        /// comments and white space.
        /// </summary>
        public static XmlReader CreateXmlReader(TextReader reader)
        {
            XmlReaderSettings s = new XmlReaderSettings();
            s.DtdProcessing = DtdProcessing.Ignore;
            s.IgnoreComments = true;
            s.IgnoreWhitespace = true;
            s.CheckCharacters = false;
            s.XmlResolver = null;
            return XmlReader.Create(reader, s);
        }
    }
}
