/*
 * Contract for reading the text content found at a given path.
 */
namespace TorvoLin.Factory.OriginProcessor
{
    public interface IOriginProcessor
    {
        string GetContent(string path);
    }
}
