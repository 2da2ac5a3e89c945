/*
 * Plain exception type, created empty or with a given message.
 */
namespace TorvoLin.Exceptions;

public class MdbException : Exception
{
    public MdbException()
    {
    }

    public MdbException(string message): base(message)
    {
    }
}
