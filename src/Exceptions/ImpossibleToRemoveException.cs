/*
 * Plain exception type, created empty or with a given message.
 */
namespace TorvoLin.Exceptions;

public class ImpossibleToRemoveException : Exception
{
    public ImpossibleToRemoveException()
    {
    }

    public ImpossibleToRemoveException(string message) : base(message)
    {
    }
}
