/*
 * Exception whose parameterless constructor gives a French default message asking the caller to
 * connect first.
 */
namespace TorvoLin.Exceptions.Database;

public class ConnexionNonExistanteException : Exception
{
    public ConnexionNonExistanteException()
        : base("Aucune connexion n'a été établie. Veuillez d'abord vous connecter.")
    {
    }

    public ConnexionNonExistanteException(string message) : base(message)
    {
    }
}
