/*
 * Gives a non-Unity model two services. The first is a binding to a scripted counterpart type,
 * found by name, whose methods are invoked with object-typed arguments. The second is a name-keyed
 * notification hub. InitLight must run before CallMethod can reach the script: until then mType is
 * null and every call returns null. Observers come in two kinds: persistent delegates combined per
 * name, and one-shot delegates, at most one per name, removed as they fire.
 */
using System.Collections.Generic;
using CLRSharp;

public abstract class Model : IModel
{
    private ICLRType mType;

    /// <summary>
    /// Instance returned by the script's .ctor method; it is the target of every later script
    /// invocation.
    /// </summary>
    public object ctor;

    protected Dictionary<string, NotificationObserver> mObservers;

    protected Dictionary<string, NotificationObserver> mOnceObservers;

    public Model()
    {
        mObservers = new Dictionary<string, NotificationObserver>();
        mOnceObservers = new Dictionary<string, NotificationObserver>();
    }

    #region (lightscript)

    protected void InitLight()
    { 
        // For a class Foo in no namespace the lookup name is SLGLibrary.LFoo. If it is not found,
        // mType stays null and all script calls are skipped.
        mType = ScriptManager.GetType("SLGLibrary.L" + GetType().FullName);
        if (mType != null)
        {
            ctor = CallMethod(".ctor");

            //添加事件
            CallMethod("InitLSharp", this);
        }
    }

    // C#调用脚本函数，脚本一侧需要先定义函数
    protected object CallMethod(string function, object arg = null)
    {
        // Methods are matched by name and signature. A null arg selects a parameterless method;
        // any other value selects a method with one object parameter.
        if (mType != null)
        {
            MethodParamList types;
            object[] args  = null;

            if (arg == null)
            {
                types = MethodParamList.constEmpty();
            }
            else
            {
                types = MethodParamList.Make(ScriptManager.GetType(typeof(object)));
                args  = new object[] {arg};
            }

            IMethod method = mType.GetMethod(function, types);
            if (method != null)
            {
                return method.Invoke(ScriptManager.Instance.context, ctor, args);   
            }
            else
                Logger.Log("不存在 L" + GetType().FullName + "." + function + " 函数");
        }

        return null;
    }

    protected object CallMethod(string function, object[] args)
    {
        if (mType != null)
        {
            MethodParamList types;

            // The lookup always uses a signature of two object parameters, whatever the length of
            // args.
            types = MethodParamList.Make(ScriptManager.GetType(typeof(object)), ScriptManager.GetType(typeof(object)));

            IMethod method = mType.GetMethod(function, types);
            if (method != null)
            {
                return method.Invoke(ScriptManager.Instance.context, ctor, args);
            }
            else
                Logger.Log("不存在 L" + GetType().FullName + "." + function + " 函数");
        }

        return null;
    }

    protected object CallMethod(string function, object arg, object arg1)
    {
        return CallMethod(function, new object[] { arg, arg1 });
    }

    #endregion

    #region(NotificationObserver)
    public void AddObserver(string name, NotificationObserver observer)
    {
        if (!mObservers.ContainsKey(name))
        {
            mObservers.Add(name, observer);
        }
        else
        {
            // Delegate combination appends, so adding the same handler twice makes it run twice
            // per notification.
            mObservers[name] += observer;
        }
    }

    public void RemoveObserver(string name, NotificationObserver observer)
    {
        if (mObservers != null && mObservers.ContainsKey(name))
        {
            mObservers[name] -= observer;
            // When the last handler is removed the delegate becomes null and the key is dropped,
            // so HasObserver reports false again.
            if (mObservers[name] == null)
            {
                mObservers.Remove(name);
            }
        }
    }

    public void RemoveObserver(string name)
    {
        if (mObservers != null && mObservers.ContainsKey(name))
        {
            mObservers.Remove(name);
        }
    }

    public void RemoveAllObserver()
    {
        mObservers.Clear();
    }

    public void AddOnceObserver(string name, NotificationObserver observer)
    {
        if (!mOnceObservers.ContainsKey(name))
        {
            mOnceObservers.Add(name, observer);
        }
        else
        {
            // A second one-shot handler for an existing name is logged and discarded, not
            // combined.
            Logger.Log("Observer already add:" + name);
        }
    }

    public void RemoveOnceObserver(string name)
    {
        if (mOnceObservers.ContainsKey(name))
        {
            mOnceObservers.Remove(name);
        }
    }

    public void NotifyAnObserver(string name, object data = null)
    {
        // Destroy sets the dictionaries to null, so notifying a destroyed model returns without
        // effect.
        if (mObservers == null)
        {
            return;
        }

        if (mObservers.ContainsKey(name))
        {
            mObservers[name](data);
        }

        if (mOnceObservers.ContainsKey(name))
        {
            NotificationObserver once = mOnceObservers[name];
            // Removed before invoking, so the handler can register a new one-shot observer for the
            // same name without it being erased.
            mOnceObservers.Remove(name);
            once(data);
        }
    }

    public bool HasObserver(string name)
    {
        return mObservers.ContainsKey(name);
    }

    public bool HasOnceObserver(string name)
    {
        return mOnceObservers.ContainsKey(name);
    }

    #endregion

    public virtual void Destroy()
    {
        mOnceObservers.Clear();
        mOnceObservers = null;

        mObservers.Clear();
        mObservers = null;
    }
}
