using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// Converts a value read from a table or a message to the type of the field it is set on.
/// </summary>
public class TypeHelper
{
    /// <summary>
    /// Numbers and strings convert with the invariant culture; an enum takes its name or number, a
    /// bool "1"/"0" or "true"/"false"; an ASObject fills a new instance of the type and an object[]
    /// a new array or list. Null gives the type's default. A value that can't convert throws.
    /// </summary>
    public static object ChangeType(object value, Type type)
    {
        if (value == null)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
        if (type.IsInstanceOfType(value))
        {
            return value;
        }
        if (type.IsEnum)
        {
            if (value is string)
            {
                return Enum.Parse(type, (string)value, true);
            }
            return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
        }
        if (type == typeof(bool) && value is string)
        {
            string text = ((string)value).Trim();
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }
        if (value is ASObject)
        {
            object instance = Activator.CreateInstance(type);
            ObjectHelper.SetValue(instance, value);
            return instance;
        }
        if (value is object[])
        {
            object[] items = (object[])value;
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(ChangeType(items[i], elementType), i);
                }
                return array;
            }
            object list = Activator.CreateInstance(type);
            ObjectHelper.SetValue(list, value);
            return list;
        }
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}
