/*
 * Wraps XML input. The string is loaded into an XmlDocument for XPath lookups, and GetDataObject
 * separately deserializes the raw string into Data with XmlSerializer, which expects a root
 * element matching the Data type.
 */
using System.IO;
using TorvoLin.Datas;
using TorvoLin.Lib;
using System.Xml;
using System.Xml.Serialization;

namespace TorvoLin.Factory.DataProcessor;

public class XmlDataProcessor : DataProcessor
{
    private readonly XmlDocument _document;

    public XmlDataProcessor(string userInput) : base(userInput)
    {
        if (!XmlUtil.IsValidString(userInput))
        {
            throw new ArgumentException("Impossible de convertir l'entrée utilisateur en XML");
        }
        _document = XmlUtil.LoadXmlDocument(userInput);

    }

    /// <summary>
    /// Returns null when the XPath matches no node; otherwise it returns the concatenated text of
    /// the first matching node and its descendants.
    /// </summary>
    public override string? GetStringEntityValue(string path)
    {
        return _document.SelectSingleNode(path)?.InnerText;
    }

    /// <summary>
    /// Example: {"a","b"} becomes "/a/b", an absolute XPath that starts at the document root.
    /// </summary>
    public override string TranslateIntoSpecificPath(string[] path)
    {
        var xmlPath = string.Join("/", path);
        xmlPath = "/" + xmlPath;

        return xmlPath;
    }

    public override Data GetDataObject()
    {
        // Création du serializer XML
        XmlSerializer serializer = new XmlSerializer(typeof(Data));
        Data data = null;

        using (StringReader reader = new StringReader(userInput))
        {
            // Désérialisation du XML en objet Data
            data = (Data)serializer.Deserialize(reader);
        }

        return data;
    }
}
