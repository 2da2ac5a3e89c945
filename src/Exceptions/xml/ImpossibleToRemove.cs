/*
 * Plain exception type, created empty or with a given message.
 */
namespace TorvoLin.Exceptions.xml;

public class ImpossibleToRemove : Exception
{
    public ImpossibleToRemove()
    {
    }

    public ImpossibleToRemove(string message) : base(message)
    {
    }
}
