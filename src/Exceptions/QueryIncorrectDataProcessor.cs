/*
 * Plain exception type, created empty or with a given message.
 */
namespace TorvoLin.Exceptions;

public class QueryIncorrectDataProcessor : Exception
{
    public QueryIncorrectDataProcessor()
    {
    }

    public QueryIncorrectDataProcessor(string message): base(message)
    {
    }
}
