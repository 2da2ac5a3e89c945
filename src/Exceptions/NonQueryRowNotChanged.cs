/*
 * Plain exception type, created empty or with a given message.
 */
namespace TorvoLin.Exceptions;

public class NonQueryRowNotChanged : Exception
{
    public NonQueryRowNotChanged()
    {
    }

    public NonQueryRowNotChanged(string message) : base(message)
    {
    }
}
