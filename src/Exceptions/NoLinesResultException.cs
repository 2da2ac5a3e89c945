/*
 * Plain exception type, created empty or with a given message.
 */
namespace TorvoLin.Exceptions;

public class NoLinesResultException : Exception
{
    public NoLinesResultException()
    {
    }

    public NoLinesResultException(string message) : base(message)
    {
    }
}
