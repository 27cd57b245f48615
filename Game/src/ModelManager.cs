/*
 * Keeps one IModel per name in a dictionary held by a lazy singleton, and creates a missing model
 * with Activator on first request. The generic overloads key by the type's short name, so
 * GetModel<LoginModel>() and GetModel("LoginModel") share an entry. DisposeInstance calls Destroy
 * on every model and drops the registry, so the next request starts empty.
 */
using System;
using System.Collections.Generic;

public class ModelManager
{
    Dictionary<string, IModel> mModels;
    private static ModelManager mInstance;

    private ModelManager()
    {
        mModels = new Dictionary<string, IModel>();
    }

    public static ModelManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new ModelManager();
        }
        return mInstance;
    }

    public static void DisposeInstance()
    {
        if (mInstance != null)
        {
            mInstance.Dispose();
            mInstance = null;
        }
    }

    public static T GetModel<T>() where T : IModel
    {
        Type type = typeof(T);
        object model = GetInstance().Get(type.Name);
        if (model == null)
        {
            // Needs a public parameterless constructor; the new model is registered before it is
            // returned.
            model = Activator.CreateInstance(type);
            GetInstance().Add(type.Name, model as IModel);
        }
        return (T)model;
    }

    public static void RemoveModel<T>() where T : IModel
    {
        GetInstance().Remove(typeof(T).Name);
    }

    public static IModel GetModel(string name)
    {
        object model = GetInstance().Get(name);
        if (model == null)
        {
            // Type.GetType searches the calling assembly and the core library. An unresolved name
            // gives null, and CreateInstance then throws.
            Type type = Type.GetType(name);
            model = Activator.CreateInstance(type);
            GetInstance().Add(name, model as IModel);
        }
        return (IModel)model;
    }

    public static void RemoveModel(string name)
    {
        GetInstance().Remove(name);
    }

    public void Add(string name, IModel model)
    {
        if (mModels.ContainsKey(name))
        {
            // A duplicate is logged and ignored, and the first model stays.
            Logger.Log("已经存在的Model: " + name);
            return;
        }

        mModels.Add(name, model);
    }

    public void Remove(string name)
    {
        if (mModels.ContainsKey(name))
        {
            mModels.Remove(name);
        }
    }

    public IModel Get(string name)
    {
        if (!mModels.ContainsKey(name))
        {
            return null;
        }
        return mModels[name];
    }

    public void Dispose()
    {
        foreach (KeyValuePair<string, IModel> item in mModels)
        {
            item.Value.Destroy();
        }
        mModels.Clear();
    }
}
