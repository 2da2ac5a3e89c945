/*
 * Plain exception type, created empty or with a given message.
 */
namespace TorvoLin.Exceptions.xml;

public class DateFormatException : Exception
{
    public DateFormatException()
    {
    }

    public DateFormatException(string message): base(message)
    {
    }
}
