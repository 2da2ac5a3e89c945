using System;
using TorvoLin.Exceptions;
using TorvoLin.Exceptions.xml;

namespace TorvoLin.Lib;

using System.Xml;
using System.IO;
using System.Xml.Schema;

public class XmlUtil
{
    /// <summary>
    /// Returns true only when the file parses as an XSD. An ordinary XML document reaches the
    /// XmlSchemaException branch and gives false.
    /// </summary>
    public static bool IsSchema(string filePath)
    {
        try
        {
            using (StreamReader reader = new StreamReader(filePath))
            {
                XmlSchema schema = XmlSchema.Read(reader, ValidationEventHandler);
                if (schema != null)
                {
                    return true;
                }
                return false;
            }
        }
        catch (FileNotFoundException)
        {
            return false;
        }
        catch (XmlSchemaException)
        {
            return false; // C'est un document XML
        }
    }

    /// <summary>
    /// Turns validation errors into exceptions so the schema read aborts. Warnings are ignored.
    /// </summary>
    private static void ValidationEventHandler(object sender, ValidationEventArgs e)
    {
        if (e.Severity == XmlSeverityType.Error)
        {
            throw new XmlSchemaException(e.Message);
        }
    }
    
    /// <summary>
    /// Checks well-formedness only. No schema is applied. A missing directory throws
    /// DirectoryNotFoundException, which is not caught.
    /// </summary>
    public static bool IsValid(string filePath)
    {
        
        try
        {
            using (XmlReader reader = XmlReader.Create(filePath))
            {
                // Lire tout le document pour vérifier sa validité, mais ne rien faire d'autre.
                while (reader.Read()) { }
            }
            return true; // Le document est valide.
        }
        catch (FileNotFoundException)
        {
            return false;
        }
        catch (XmlException)
        {
            // Si une exception est levée, cela signifie que le document n'est pas valide.
            return false;
        }
    }

    /// <summary>
    /// Well-formedness only. A null argument throws, because only XmlException is caught.
    /// </summary>
    public static bool IsValidString(string xmlContent)
    {
        try
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(xmlContent)))
            {
                while (reader.Read()) { }
            }

            return true;
        }
        catch (XmlException)
        {
            return false;
        }
    }

    /// <summary>
    /// Load errors in the XML or the XSD propagate. Only schema violations return false, and the
    /// first error stops validation.
    /// </summary>
    public static bool ValidateXmlAgainstXsd(string xmlContent, string xsdFilePath)
    {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.LoadXml(xmlContent);

        XmlSchemaSet schemaSet = new XmlSchemaSet();
        schemaSet.Add("", xsdFilePath); // L'espace de noms peut être spécifié si nécessaire.

        xmlDocument.Schemas.Add(schemaSet);

        try
        {
            xmlDocument.Validate((sender, args) =>
            {
                if (args.Severity == XmlSeverityType.Error)
                {
                    throw new XmlSchemaValidationException(args.Message);
                }
            });
            return true;
        }
        catch (XmlSchemaValidationException ex)
        {
            Console.WriteLine("Validation Error: " + ex.Message);
            return false;
        }
    }

    /// <summary>
    /// Créer un fichier XML avec une balise racine donnée.
    /// </summary>
    /// <param name="filePath">Chemin du fichier à créer.</param>
    /// <param name="rootName">Nom de la balise racine.</param>
    public static void CreateXmlDocument(string filePath, string rootName)
    {
        XmlDocument xmlDoc = new XmlDocument();
        XmlDeclaration xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
        xmlDoc.AppendChild(xmlDeclaration);

        XmlElement root = xmlDoc.CreateElement(rootName);
        xmlDoc.AppendChild(root);
        xmlDoc.Save(filePath);
    }
    
    /// <summary>
    /// Charger un document XML à partir de son contenu sous forme de chaîne.
    /// </summary>
    /// <param name="xmlContent">Contenu XML sous forme de chaîne.</param>
    public static XmlDocument LoadXmlDocument(string xmlContent)
    {
        var xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(xmlContent);
        return xmlDoc;
    }

    /// <summary>
    /// Ajouter un élément avec une valeur.
    /// </summary>
    /// <param name="filePath">Chemin du fichier XML.</param>
    /// <param name="parentElement">XPath vers l'élément parent.</param>
    /// <param name="elementName">Nom de l'élément à ajouter.</param>
    /// <param name="elementValue">Valeur de l'élément à ajouter.</param>
    public static void AddElement(string filePath, string parentElement, string elementName, string elementValue)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(filePath);
        XmlNode? parentNode = xmlDoc.SelectSingleNode(parentElement);
        if (parentNode == null)
        {
            throw new ArgumentException($"Parent element '{parentElement}' not found.");
        }

        // An element created with a prefix-free name has no namespace, even when the parent has a
        // default namespace.
        XmlElement newElement = xmlDoc.CreateElement(elementName);
        newElement.InnerText = elementValue;
        parentNode.AppendChild(newElement);
        xmlDoc.Save(filePath);
    }

    /// <summary>
    /// Supprimer un élément.
    /// </summary>
    /// <param name="filePath">Chemin du fichier XML.</param>
    /// <param name="elementPath">XPath vers l'élément à supprimer.</param>
    public static void RemoveElement(string filePath, string elementPath)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(filePath);
        XmlNode? elementNode = xmlDoc.SelectSingleNode(elementPath);
        if (elementNode == null)
        {
            throw new ArgumentException($"Element '{elementPath}' not found.");
        }

        XmlNode? parentNode = elementNode.ParentNode;
        // Only the document node lacks a parent here. The root element's parent is the document,
        // so it can still be removed.
        if (parentNode == null)
        {
           throw new ImpossibleToRemoveException("Vous essayez de supprimer un node sans parent");
        }
        else
        {
            parentNode.RemoveChild(elementNode);
            xmlDoc.Save(filePath);
        }
    }

    /// <summary>
    /// Modifier la valeur d'un élément.
    /// </summary>
    /// <param name="filePath">Chemin du fichier XML.</param>
    /// <param name="elementPath">XPath vers l'élément à modifier.</param>
    /// <param name="newValue">Nouvelle valeur de l'élément.</param>
    public static void UpdateElementValue(string filePath, string elementPath, string newValue)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(filePath);
        XmlNode? elementNode = xmlDoc.SelectSingleNode(elementPath);
        if (elementNode == null)
        {
            throw new ArgumentException($"Element '{elementPath}' not found.");
        }

        elementNode.InnerText = newValue;
        xmlDoc.Save(filePath);
    }

    /// <summary>
    /// Lire la valeur d'un élément.
    /// </summary>
    /// <param name="filePath">Chemin du fichier XML.</param>
    /// <param name="elementPath">XPath vers l'élément dont la valeur doit être lue.</param>
    public static string ReadElementValue(string filePath, string elementPath)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(filePath);
        XmlNode? elementNode = xmlDoc.SelectSingleNode(elementPath);
        if (elementNode == null)
        {
            throw new ArgumentException($"Element '{elementPath}' not found.");
        }

        return elementNode.InnerText;
    }

    /// <summary>
    /// Ajouter un attribut à un élément.
    /// </summary>
    /// <param name="filePath">Chemin du fichier XML.</param>
    /// <param name="elementPath">XPath vers l'élément.</param>
    /// <param name="attributeName">Nom de l'attribut.</param>
    /// <param name="attributeValue">Valeur de l'attribut.</param>
    public static void AddAttribute(string filePath, string elementPath, string attributeName, string attributeValue)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(filePath);
        XmlNode? elementNode = xmlDoc.SelectSingleNode(elementPath);
        if (elementNode == null)
        {
            throw new ArgumentException($"Element '{elementPath}' not found.");
        }

        XmlAttribute attribute = xmlDoc.CreateAttribute(attributeName);
        attribute.Value = attributeValue;
        ((XmlElement)elementNode).SetAttributeNode(attribute);
        xmlDoc.Save(filePath);
    }

    /// <summary>
    /// Supprimer un attribut d'un élément.
    /// </summary>
    /// <param name="filePath">Chemin du fichier XML.</param>
    /// <param name="elementPath">XPath vers l'élément.</param>
    /// <param name="attributeName">Nom de l'attribut.</param>
    public static void RemoveAttribute(string filePath, string elementPath, string attributeName)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(filePath);
        XmlNode? elementNode = xmlDoc.SelectSingleNode(elementPath);
        if (elementNode == null)
        {
            throw new ArgumentException($"Element '{elementPath}' not found.");
        }

        XmlAttribute? attribute = ((XmlElement)elementNode).GetAttributeNode(attributeName);
        if (attribute == null)
        {
            throw new ArgumentException($"Attribute '{attributeName}' not found in element '{elementPath}'.");
        }

        ((XmlElement)elementNode).RemoveAttributeNode(attribute);
        xmlDoc.Save(filePath);
    }
    
    /// <summary>
    /// Update valeur de l'atribut d'un élément
    /// </summary>
    /// <param name="filePath">Chemin du fichier XML.</param>
    /// <param name="elementPath">XPath vers l'élément.</param>
    /// <param name="attributeName">Nom de l'attribut.</param>
    /// <param name="newValue">Nouvelle valeur de l'attribut.</param>
    public static void UpdateAttribute(string filePath, string elementPath, string attributeName, string newValue)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(filePath);
        var elementNode = xmlDoc.SelectSingleNode(elementPath);
        if (elementNode == null)
        {
            throw new ArgumentException($"Element '{elementPath}' not found.");
        }

        var attribute = ((XmlElement)elementNode).GetAttributeNode(attributeName);
        if (attribute == null)
        {
            throw new ArgumentException($"Attribute '{attributeName}' not found in element '{elementPath}'.");
        }

        attribute.Value = newValue;
        xmlDoc.Save(filePath);
    }

    /// <summary>
    /// Lire la valeur d'un attribut d'un élément.
    /// </summary>
    /// <param name="filePath">Chemin du fichier XML.</param>
    /// <param name="elementPath">XPath vers l'élément.</param>
    /// <param name="attributeName">Nom de l'attribut.</param>
    public static string ReadAttributeValue(string filePath, string elementPath, string attributeName)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(filePath);
        XmlNode? elementNode = xmlDoc.SelectSingleNode(elementPath);
        if (elementNode == null)
        {
            throw new ArgumentException($"Element '{elementPath}' not found.");
        }

        XmlAttribute? attribute = ((XmlElement)elementNode).GetAttributeNode(attributeName);
        if (attribute == null)
        {
            throw new ArgumentException($"Attribute '{attributeName}' not found in element '{elementPath}'.");
        }

        return attribute.Value;
    }

    /// <summary>
    /// Lire plusieurs éléments avec une expression XPath.
    /// </summary>
    /// <param name="filePath">Chemin du fichier XML.</param>
    /// <param name="xpath">Expression XPath.</param>
    public static XmlNodeList? SelectNodes(string filePath, string xpath)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(filePath);
        // An empty result throws instead of returning an empty list, so callers cannot rely on a
        // Count of 0.
        XmlNodeList? nodes = xmlDoc.SelectNodes(xpath);
        if (nodes == null || nodes.Count == 0)
        {
            throw new ArgumentException($"No nodes found for XPath '{xpath}'.");
        }

        return nodes;
    }

    /// <summary>
    /// Lire un élément avec une expression XPath.
    /// </summary>
    /// <param name="filePath">Chemin du fichier XML.</param>
    /// <param name="xpath">Expression XPath.</param>
    public static XmlNode SelectSingleNode(string filePath, string xpath)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.Load(filePath);
        XmlNode? node = xmlDoc.SelectSingleNode(xpath);
        if (node == null)
        {
            throw new ArgumentException($"No node found for XPath '{xpath}'.");
        }

        return node;
    }
}
