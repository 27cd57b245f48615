// Stand-in for the L# runtime: an ICLRType over a System.Type, its members found by reflection (non-public ones too).
using System.Reflection;

namespace CLRSharp
{
    /// <summary>
    /// Wraps a System.Type, finding methods by reflection with exact parameter types; ".ctor" looks
    /// up an instance constructor.
    /// </summary>
    public class CLRType : ICLRType
    {
        private const BindingFlags ALL = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.ExactBinding;

        private System.Type mType;

        public CLRType(System.Type type)
        {
            mType = type;
        }

        public System.Type TypeForSystem
        {
            get { return mType; }
        }

        public IMethod GetMethod(string funcname, MethodParamList types)
        {
            System.Type[] parameters = types.ToSystemTypes();
            MethodBase method;
            if (funcname == ".ctor")
            {
                method = mType.GetConstructor(ALL & ~BindingFlags.Static, null, parameters, null);
            }
            else
            {
                method = mType.GetMethod(funcname, ALL, null, parameters, null);
            }
            return method == null ? null : new CLRMethod(method);
        }
    }
}
