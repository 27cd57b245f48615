// Stand-in for the L# runtime: an IMethod over a reflected method or constructor; what it throws reaches the caller unwrapped.
using System.Reflection;

namespace CLRSharp
{
    public class CLRMethod : IMethod
    {
        private MethodBase mMethod;

        public CLRMethod(MethodBase method)
        {
            mMethod = method;
        }

        public object Invoke(ScriptContext context, object _this, object[] _params)
        {
            ConstructorInfo ctor = mMethod as ConstructorInfo;
            if (ctor != null)
            {
                return ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, _params, null);
            }
            return mMethod.Invoke(mMethod.IsStatic ? null : _this, BindingFlags.DoNotWrapExceptions, null, _params, null);
        }
    }
}
