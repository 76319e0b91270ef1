namespace AlreVan.GameCommon
{
    public enum LogLevel
    {
        DEBUG,
        INFO,
        FEATURE_SPECIFIC,
        WARNING,
        ERROR,
        FATAL
    }
}
