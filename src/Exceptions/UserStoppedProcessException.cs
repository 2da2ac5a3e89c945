/*
 * Plain exception type, created empty or with a given message.
 */
namespace TorvoLin.Exceptions;

public class UserStoppedProcessException : Exception
{
    public UserStoppedProcessException()
    {
    }

    public UserStoppedProcessException(string message) : base(message)
    {
    }
}
