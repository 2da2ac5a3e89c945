/*
 * Exception type with no extra members, created empty or with a message.
 */
namespace TorvoLin.Exceptions;

public class ClientNonExistantGpcomException : Exception
{
    public ClientNonExistantGpcomException()
    {
    }

    public ClientNonExistantGpcomException(string message): base(message)
    {
    }
}
