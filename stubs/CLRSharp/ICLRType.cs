// Stand-in for the L# runtime: a type the runtime knows, from the script library or from the host.
namespace CLRSharp
{
    public interface ICLRType
    {
        System.Type TypeForSystem { get; }

        /// <summary>
        /// The method (".ctor" for a constructor) whose parameter types are exactly these; null when there is none.
        /// </summary>
        IMethod GetMethod(string funcname, MethodParamList types);
    }
}
