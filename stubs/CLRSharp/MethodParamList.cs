// Stand-in for the L# runtime: the parameter types a method is looked up by.
using System.Collections.Generic;

namespace CLRSharp
{
    /// <summary>
    /// constEmpty returns one shared list; ToSystemTypes gives each entry's System.Type in order.
    /// </summary>
    public class MethodParamList : List<ICLRType>
    {
        private static readonly MethodParamList mEmpty = new MethodParamList();

        public static MethodParamList constEmpty()
        {
            return mEmpty;
        }

        public static MethodParamList Make(params ICLRType[] types)
        {
            MethodParamList list = new MethodParamList();
            list.AddRange(types);
            return list;
        }

        public System.Type[] ToSystemTypes()
        {
            System.Type[] types = new System.Type[Count];
            for (int i = 0; i < Count; i++)
            {
                types[i] = this[i].TypeForSystem;
            }
            return types;
        }
    }
}
