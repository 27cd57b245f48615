// Stand-in for the L# runtime: the logger the runtime writes its messages to.
namespace CLRSharp
{
    public interface ICLRSharp_Logger
    {
        void Log(string str);
        void Log_Error(string str);
        void Log_Warning(string str);
    }
}
