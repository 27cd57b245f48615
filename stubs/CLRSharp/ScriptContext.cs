// Stand-in for the L# runtime: the context scripts run in; loads script libraries from their bytes and finds their types.
using System.Collections.Generic;
using System.Reflection;

namespace CLRSharp
{
    public class ScriptContext
    {
        private ICLRSharp_Logger mLogger;

        private List<Assembly> mModules = new List<Assembly>();

        private Dictionary<System.Type, ICLRType> mTypes = new Dictionary<System.Type, ICLRType>();

        public ScriptContext(ICLRSharp_Logger logger)
        {
            mLogger = logger;
        }

        /// <summary>
        /// Loads a library assembly from its bytes. It binds to the host's assemblies already loaded.
        /// </summary>
        public void LoadModule(byte[] dll)
        {
            Assembly module = Assembly.Load(dll);
            mModules.Add(module);
            mLogger.Log("LoadModule: " + module.FullName + " (" + module.GetTypes().Length + " types)");
        }

        /// <summary>
        /// A type of the loaded libraries by full name, non-public too; null when none has it.
        /// </summary>
        public ICLRType GetType(string fullname)
        {
            for (int i = mModules.Count - 1; i >= 0; i--)
            {
                System.Type type = mModules[i].GetType(fullname);
                if (type != null)
                {
                    return GetType(type);
                }
            }
            return null;
        }

        public ICLRType GetType(System.Type type)
        {
            ICLRType clrType;
            if (!mTypes.TryGetValue(type, out clrType))
            {
                clrType = new CLRType(type);
                mTypes.Add(type, clrType);
            }
            return clrType;
        }
    }
}
