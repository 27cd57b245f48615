/*
 * Implements the CLRSharp logger by passing every message to NGUIDebug.Log, but only while
 * Config.IsLog is true.
 */
using System;

namespace CLRSharp
{
    /// <summary>
    /// CLRSharp调试器输出类
    /// </summary>
    public class LSLogger : CLRSharp.ICLRSharp_Logger
    {
        public void Log(String str)
        {
            if (Config.IsLog)
            {
                NGUIDebug.Log(str);
            }
        }
        /// <summary>
        /// Errors and warnings go to the same NGUIDebug.Log call as plain messages, so nothing
        /// marks their level.
        /// </summary>
        public void Log_Error(String str)
        {
            if (Config.IsLog)
            {
                NGUIDebug.Log(str);
            }
        }
        public void Log_Warning(String str)
        {
            if (Config.IsLog)
            {
                NGUIDebug.Log(str);
            }
        }
    }
}
