/*
 * Bit flags for kinds of log, combinable with bitwise OR; None is zero.
 */
using System;

namespace CYDAVIK.Core.Frameworks.V1
{
    [Flags]
    public enum LogType
    {
        None = 0,
        Error = 1,
        Info = 2,
        Warning = 4,
        Exception = 8,
        All = -65537
    };
}
