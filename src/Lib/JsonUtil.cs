using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorvoLin.Lib;

public static class JsonUtil
{
    /// <summary>
    /// Teste si une string est un json valide ou non
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool IsValidString(string str)
    {
        try
        {
            JToken.Parse(str);
            return true;
        }
        catch (JsonReaderException)
        {
            return false;
        }
    }
}
