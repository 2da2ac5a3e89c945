/*
 * Input-normalizing helpers that substitute fallbacks for null or empty values and parse text
 * leniently.
 */
using System;

namespace TorvoLin.Lib;

public static class InputUtil
{
    public static string? StrReplacement(string? strToCheck, string? replacement)
    {
        if (string.IsNullOrEmpty(strToCheck))
        {
            return replacement;
        }
        else
        {
            return strToCheck;
        }
    }

    public static decimal TryParse(string str)
    {
        decimal dec = default;
        if (!string.IsNullOrWhiteSpace(str))
        {
            // Blank, null or unparsable text yields 0 because the TryParse result is ignored;
            // parsing follows the current culture.
            decimal.TryParse(str, out dec);
        }

        return dec;
    }

    public static string? DecimaReplacement(decimal? decToCheck, string? replacement)
    {
        if (!decToCheck.HasValue)
        {
            return replacement;
        }
        if (decToCheck.ToString() is { } s)
        {
            return s;
        }

        return replacement;
    }

    public static bool StrBoolean(string strToCheck)
    {
        bool boolean = false;
        // Only "oui", in any letter case, gives true; "non", empty or null give false.
        if (!string.IsNullOrEmpty(strToCheck) && strToCheck.ToLower() == "oui")
        {
            boolean = true;
        }
        return boolean;
    }
}
