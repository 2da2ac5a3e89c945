/*
 * Exception type with no extra members; its message argument may be null.
 */
namespace TorvoLin.Exceptions;

public class CommandeClientInexistanteException : Exception
{
    public CommandeClientInexistanteException()
    {
    }

    public CommandeClientInexistanteException(string? message) : base(message)
    {
    }
}
