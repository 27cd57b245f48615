/*
 * Component that holds a data object and passes it to CommitData, holding back any change made
 * before Start until Start runs, and lets callers invoke its public instance methods by name
 * through reflection.
 */
using UnityEngine;
using System;
using System.Reflection;

public class UIScriptBehaviour : MonoBehaviour
{
    public TypeEventHandler onTrigger;
    public VoidEventHandler onValidate;

    protected bool mIsStart = false;
    protected bool mInvalidate = false;
    protected object mData;
	// Use this for initialization
	protected virtual void Start () {
        mIsStart = true;
        this.enabled = false;
        this.Validate();
	}

    protected virtual void CommitData()
    {
    }

    public virtual void Validate()
    {
        if (mInvalidate)
        {
            mInvalidate = false;
            this.CommitData();
            if(this.onValidate!=null)
            {
                this.onValidate();
            }
        }
    }

    public virtual void InvalidNow()
    {
        // After Start the commit happens at once and onValidate is not raised; before Start only
        // the flag is set, for Validate to handle.
        if(mIsStart)
        {
            this.CommitData();
        }
        else
        {
            mInvalidate = true;
        }
    }

    public virtual object Data
    {
        get
        {
            return mData;
        }
        set
        {
            mData = value;
            this.InvalidNow();
        }
    }

    /// <summary>
    /// Returns null both when no public instance method has this name and when the found method
    /// returns void.
    /// </summary>
    public object Call(string name)
    {
        BindingFlags flag = BindingFlags.Public|BindingFlags.Instance;
        MethodInfo method = this.GetType().GetMethod(name, flag);
        if(method!=null)
        {
            return method.Invoke(this, null);
        }

        return null;
    }
    public object Call(string name, object parameter)
    {
        // The overload is chosen by the runtime types of the arguments.
        Type[] parameterTypes = new Type[] { parameter.GetType() };
        object[] parameters = new object[] { parameter };
        MethodInfo method = this.GetType().GetMethod(name, parameterTypes);
        if (method != null)
        {
            return method.Invoke(this, parameters);
        }
        return null;
    }

    public object Call(string name, object[] parameters)
    {
        Type[] parameterTypes = new Type[parameters.Length];
        for(int i = 0;i<parameters.Length;i++)
        {
            parameterTypes[i] = parameters[i].GetType();
        }
        MethodInfo method = this.GetType().GetMethod(name,parameterTypes);
        if (method != null)
        {
            return method.Invoke(this, parameters);
        }
        return null;
    }

    public bool IsStart
    {
        get{ return mIsStart; }
    }
}
