/*
 * Exception type with only a parameterless constructor, so it never carries a custom message.
 */
namespace TorvoLin.Exceptions.xml;

public class NotXmlDocument : Exception
{
    public NotXmlDocument()
    {
    }
}
