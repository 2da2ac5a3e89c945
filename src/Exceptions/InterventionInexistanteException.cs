/*
 * Exception type with no extra members, created empty or with a message.
 */
namespace TorvoLin.Exceptions;

public class InterventionInexistanteException : Exception
{
    public InterventionInexistanteException()
    {
    }

    public InterventionInexistanteException(string message) : base(message)
    {
    }
}
