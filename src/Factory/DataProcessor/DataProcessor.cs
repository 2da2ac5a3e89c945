/*
 * Abstract base for format-specific processors: it keeps the raw input string so that subclasses
 * can parse it, resolve a path to a value, and deserialize it into Data.
 */
using TorvoLin.Datas;

namespace TorvoLin.Factory.DataProcessor;

public abstract class DataProcessor : IDataProcessor
{
    protected string userInput;

    protected DataProcessor(string userInput)
    {
        this.userInput = userInput;
    }

    public abstract string GetStringEntityValue(string path);

    public abstract string TranslateIntoSpecificPath(string[] path);

    public abstract Data GetDataObject();
}
