namespace LoggerLib
{
    /// <summary>
    /// ログレベル（下から順に重要度が上がる）
    /// </summary>
    public enum LogLevel
    {
        Warning,
        Error,
    }
}
