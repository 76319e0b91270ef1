/*
 * Defines log severities rising from DEBUG (0) to FATAL (5). The later names are aliases, so
 * ASSERT and ASSERTFAIL equal ERROR (4) and VERBOSE equals DEBUG.
 */
namespace AlreVan.GameCommon
{
    public enum LogLevel
    {
        DEBUG,
        INFO,
        FEATURE_SPECIFIC,
        WARNING,
        ERROR,
        FATAL,
        VERBOSE = DEBUG,
        Info = INFO,
        Information = INFO,
        Warn = WARNING,
        Warning = WARNING,
        Error = ERROR,
        ASSERT = ERROR,
        ASSERTFAIL = ERROR
    }
}
