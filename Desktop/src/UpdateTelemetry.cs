using Serilog;

/// <summary>
/// Logs the steps of a package update: its start (LogStarted, with an optional message) and its failure (LogFailed).
/// </summary>
internal static class UpdateTelemetry
{
    public enum TelemetryLevel
    {
        Information,
    }

    public static void LogStarted(string message, TelemetryLevel level)
    {
        Log.Information("Package update started {Message} ({Level})", message, level);
    }

    public static void LogFailed()
    {
        Log.Error("Package update failed");
    }
}
