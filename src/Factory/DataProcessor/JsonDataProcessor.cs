/*
 * Wraps JSON input. The string is parsed once into a JToken for path lookups, while GetDataObject
 * deserializes the raw string again into Root and returns its data member, or null when the
 * deserialized root is null.
 */
using TorvoLin.Datas;
using TorvoLin.Lib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorvoLin.Factory.DataProcessor;

public class JsonDataProcessor : DataProcessor
{
    private readonly JToken _data;

    public JsonDataProcessor(string userInput) : base(userInput)
    {
        if (!JsonUtil.IsValidString(userInput))
        {
            throw new ArgumentException("Impossible de convertir l'entrée utilisateur en JSON");
        }

        _data = JToken.Parse(userInput);
    }

    public override string GetStringEntityValue(string path)
    {
        
        // SelectToken returns null when no token matches, so a missing path yields null rather
        // than an exception.
        var obj = _data.SelectToken(path);

        return obj?.ToString();
    }


    /// <summary>
    /// Example: {"a","b"} becomes "$.a.b", the JSONPath form that SelectToken expects.
    /// </summary>
    public override string TranslateIntoSpecificPath(string[] path)
    {
        var jsonPath = string.Join(".", path);
        jsonPath = "$." + jsonPath;

        return jsonPath;
    }

    public override Data GetDataObject()
    {
        Root? root = JsonConvert.DeserializeObject<Root>(userInput);

        var data = root?.data;

        return data;
    }
}
