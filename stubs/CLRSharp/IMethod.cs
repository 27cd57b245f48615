// Stand-in for the L# runtime: a method of a runtime type, invoked on an object of it.
namespace CLRSharp
{
    public interface IMethod
    {
        /// <summary>
        /// Runs the method on _this (ignored for a static method); a constructor returns the new object.
        /// </summary>
        object Invoke(ScriptContext context, object _this, object[] _params);
    }
}
