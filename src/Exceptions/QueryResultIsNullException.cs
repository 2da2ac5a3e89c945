/*
 * Internal exception type (no access modifier), created empty or with a message.
 */
namespace TorvoLin.Exceptions;

class QueryResultIsNullException : Exception
{
    public QueryResultIsNullException()
    {
    }

    public QueryResultIsNullException(string message) : base(message)
    {
    }
}
