using UnityEngine;
using CLRSharp;

/// <summary>
/// Holds the L# context: loads the script library and finds its types by name.
/// </summary>
public class ScriptManager
{
    private static ScriptManager mInstance;

    public ScriptContext context;

    private ScriptManager()
    {
        context = new ScriptContext(new LSLogger());
    }

    public static ScriptManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ScriptManager();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Loads the script library from the dll's bytes.
    /// </summary>
    public void LoadLSharp(TextAsset dll)
    {
        context.LoadModule(dll.bytes);
    }

    /// <summary>
    /// The script type of that full name; null when the library has none.
    /// </summary>
    public static ICLRType GetType(string name)
    {
        return Instance.context.GetType(name);
    }

    public static ICLRType GetType(System.Type type)
    {
        return Instance.context.GetType(type);
    }
}
