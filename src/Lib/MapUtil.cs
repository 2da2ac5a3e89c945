/*
 * Builds an instance of T from a name-to-value dictionary by looking up each public writable
 * property by name and converting the value with Convert.ChangeType.
 */
using System.Reflection;

namespace TorvoLin.Lib;

public static class MapUtil
{
    public static T MapDictionaryToObject<T>(IDictionary<string, object> dictionary) where T : new()
    {
        T obj = new T();
        var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.CanWrite);

        foreach (var property in properties)
        {
            // Missing keys and null values leave the property at its default value.
            if (dictionary.TryGetValue(property.Name, out var value) && value != null)
            {
                try
                {
                    // Convertir la valeur dans le type de la propriété
                    var convertedValue = Convert.ChangeType(value, property.PropertyType);
                    property.SetValue(obj, convertedValue);
                }
                catch (Exception ex) when (ex is InvalidCastException or FormatException or OverflowException)
                {
                    // A value that cannot be converted is logged to the console and skipped, so
                    // one bad column does not stop the rest of the mapping.
                    Console.WriteLine("Impossible de convertir la valeur pour " + property.Name);
                }
            }
        }

        return obj;
    }
}
