/*
 * Plain exception type, created empty or with a given message.
 */
namespace TorvoLin.Exceptions;

public class DOException : Exception
{
    public DOException()
    {
    }

    public DOException(string message) : base(message) {}
}
