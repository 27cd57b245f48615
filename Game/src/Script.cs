/*
 * MonoBehaviour version of Model's script binding. It resolves the scripted type SLGLibrary.L plus
 * its own full name, creates the script instance, and calls InitLSharp with itself. Unlike Model,
 * the binding is made lazily on the first CallMethod if InitLight has not run yet.
 */
using UnityEngine;
using CLRSharp;

//
// 脚本Unity全局类
//

public abstract class Script : MonoBehaviour
{
    private ICLRType mType;

    private object mCtor;

    private bool mIsInitLight = false;

    protected virtual void Start()
    {}

    #region (lightscript)
    protected void InitLight()
    {
        // Set before the lookup so the CallMethod calls inside InitLight do not re-enter it, and
        // so a failed lookup is not retried on later calls.
        mIsInitLight = true;
        mType        = ScriptManager.GetType("SLGLibrary.L" + GetType().FullName);

        if (mType != null)
        {
            mCtor = CallMethod(".ctor");

            //添加事件
            CallMethod("InitLSharp", this);
        }
    }

    // C#调用脚本函数，脚本一侧需要先定义函数
    protected object CallMethod(string function, object arg = null)
    {
        // The first call through any overload binds the type, so script calls work without an
        // explicit InitLight call.
        if (!mIsInitLight)
        {
            InitLight();
        }

        if (mType != null)
        {
            MethodParamList types;
            object[] args = null;

            if (arg == null)
            {
                types = MethodParamList.constEmpty();
            }
            else
            {
                types = MethodParamList.Make(ScriptManager.GetType(typeof(object)));
                args = new object[] { arg };
            }

            IMethod method = mType.GetMethod(function, types);
            if (method != null)
            {
                return method.Invoke(ScriptManager.Instance.context, mCtor, args);
            }
            else
                Logger.Log("不存在 L" + GetType().FullName + "." + function + " 函数");
        }

        return null;
    }

    protected object CallMethod(string function, object[] args)
    {
        if (!mIsInitLight)
        {
            InitLight();
        }

        if (mType != null)
        {
            MethodParamList types;

            // The lookup uses two object parameters whatever the length of args.
            types = MethodParamList.Make(ScriptManager.GetType(typeof(object)), ScriptManager.GetType(typeof(object)));

            IMethod method = mType.GetMethod(function, types);
            if (method != null)
            {
                return method.Invoke(ScriptManager.Instance.context, mCtor, args);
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
}
