/*
 * Abstract base for sources that turn a path into content text.
 */
namespace TorvoLin.Factory.OriginProcessor;

public abstract class OriginProcessor : IOriginProcessor
{
    public abstract string GetContent(string path);
}
