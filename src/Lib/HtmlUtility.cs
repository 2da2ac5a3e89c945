/*
 * Static HTML helper class exposing GetMailBody, which takes a title and a message.
 */
namespace TorvoLin.Lib;

public class HtmlUtility
{
    public static string GetMailBody(string title, string message)
    {
        return "";
    }
}
