/*
 * String helpers that provide fallbacks for null or blank values, lenient int parsing, accent and
 * punctuation stripping, and URL decoding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace TorvoLin.Lib;

public static class TextUtil
{
    public static string FormatNonNullEtNonVide(string attendu,string retourSinon)
    {
        string ret;

        // Whitespace-only input also falls back, but non-blank input is returned untrimmed.
        if (attendu != null && attendu.Trim() != "")
        {
            ret = attendu;
        }
        else
        {
            ret =  retourSinon;
        }

        return ret;
    }

    public static T FormatNonNull<T>(T attendu, T retourSinon)
    {
        T ret = retourSinon;
        if (attendu != null)
        {
            ret = attendu;
        }
        return ret;
    }
    
    public static int? ParseNullableInt(object value)
    {
        if (value == null)
            return null;

        // Parses value.ToString(); for example, 42 and "42" both give 42, while "4.2" and "abc"
        // give null.
        if (int.TryParse(value.ToString(), out int result))
            return result;

        return null;
    }
    

    public static string RemoveAccentAndDiatrics(string str)
    {
        Dictionary<List<char>, char> accents = new Dictionary<List<char>, char>();
        string returnStr = str;
        // Blank input is returned unchanged; a null str throws at Trim.
        if(str.Trim() != "")
        {
            accents.Add(new List<char>() {'ç'}, 'c');
            accents.Add(new List<char>() { 'é', 'ê', 'è', 'ë'}, 'e');
            accents.Add(new List<char>() { 'â', 'à' }, 'a');
            accents.Add(new List<char>() { 'î', 'ì','ï' }, 'i');
            accents.Add(new List<char>() { 'û', 'ù','ü'}, 'u');
            // Punctuation, quotes and apostrophes map to a space, so "l'été!" becomes "l ete ".
            accents.Add(new List<char>() { '!', '.', '?', ',', ';', ':', '-', '\"', '(', ')', '<', '>','\''}, ' ');

            foreach (var replacer in accents)
            {
                foreach (var item in replacer.Key)
                {
                    if (returnStr.Contains(item))
                    {
                        returnStr = returnStr.Replace(item, replacer.Value);
                    }

                    // The uppercase form of each character is replaced with the uppercase target,
                    // so É becomes E; for punctuation ToUpper changes nothing, so this check finds
                    // nothing left to replace.
                    if (returnStr.Contains(Char.ToUpper(item)))
                    {
                        returnStr = returnStr.Replace(Char.ToUpper(item), Char.ToUpper(replacer.Value));
                    }
                }
            }
        }

        return returnStr;
    }

    public static string DecoderURL(string URL)
    {
        // Decodes percent escapes and plus signs; for example, "a%20b+c" becomes "a b c".
        return HttpUtility.UrlDecode(URL);
    }
}
