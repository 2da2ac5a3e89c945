/*
 * Exception whose parameterless constructor gives a French default message saying a transaction is
 * already running and must finish before a new one starts.
 */
namespace TorvoLin.Exceptions.Database;

public class TransactionAlreadyExistException : Exception
{
    public TransactionAlreadyExistException()
        : base("Une transaction est déjà en cours. Veuillez d'abord terminer la transaction en cours avant d'en commencer une nouvelle.")
    {
    }

    public TransactionAlreadyExistException(string message) : base(message)
    {
    }
}
