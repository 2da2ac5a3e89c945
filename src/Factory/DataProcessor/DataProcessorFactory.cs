/*
 * Chooses a processor by trying parsers on the raw content, XML first and then JSON, and throws
 * ArgumentException when neither accepts it. Each check parses the whole content once, and the
 * chosen processor's constructor validates and parses it again.
 */
using TorvoLin.Lib;

namespace TorvoLin.Factory.DataProcessor;

public class DataProcessorFactory
{
    private readonly string _content;

    public DataProcessorFactory(string userInput)
    {
        _content = userInput;
    }

    public IDataProcessor CreateDataProcessor()
    {
        if (XmlUtil.IsValidString(_content))
        {
            
            return new XmlDataProcessor(_content);
        }

        if (JsonUtil.IsValidString(_content))
        {
            
            return new JsonDataProcessor(_content);
        }

        throw new ArgumentException("Le format de données transmis n'est pas pris en charge !");
    }
}
