/*
 * Returns the given path unchanged, treating it as the content itself.
 */
namespace TorvoLin.Factory.OriginProcessor;

public class RawOriginProcessor : OriginProcessor
{
    public override string GetContent(string path)
    {
        return path;
    }
}
