
/*
 * Plain exception type, created empty or with a given message.
 */
namespace TorvoLin.Exceptions.Database;

public class DbException : Exception
{
    public DbException()
    {
    }
    

    public DbException(string message): base(message)
    {
    }
}
