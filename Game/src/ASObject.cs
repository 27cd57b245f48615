using System.Collections.Generic;

/// <summary>
/// String-keyed dynamic object: a request's parameters, an AMF3 object, or a reply's {"data" = message}.
/// Reading a key that is not set gives null.
/// </summary>
public class ASObject : Dictionary<string, object>
{
    public new object this[string key]
    {
        get
        {
            object value;
            TryGetValue(key, out value);
            return value;
        }
        set { base[key] = value; }
    }
}
