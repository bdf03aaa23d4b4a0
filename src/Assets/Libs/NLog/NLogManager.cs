using NLog;
using NLog.Config;
using NLog.Targets;

namespace Assets.Libs.NLog {
    /// <summary>
    /// Sets up NLog, in code, for the app's <see cref="Log"/>.
    /// </summary>
    public static class NLogManager {
        /// <summary>
        /// Sends every log entry from Debug up to the file at path (its folder is made when missing),
        /// and also to the console when logToConsole is true. The first entry says when the log began,
        /// so the file is there from the start.
        /// </summary>
        public static void SetupNLog(string path, bool logToConsole) {
            var config = new LoggingConfiguration();
            var fileTarget = new FileTarget("file") {
                FileName = path,
                Layout = "${longdate} ${level:uppercase=true} ${message}${onexception: ${exception:format=tostring}}"
            };
            config.AddRule(LogLevel.Debug, LogLevel.Fatal, fileTarget);
            if (logToConsole) {
                config.AddRule(LogLevel.Debug, LogLevel.Fatal, new ConsoleTarget("console"));
            }
            LogManager.Configuration = config;
            LogManager.GetLogger("App").Info("Log started");
        }
    }
}
