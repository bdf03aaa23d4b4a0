using NLog;

namespace Assets.Libs.NLog {
    /// <summary>
    /// The app's log, written through NLog as NLogManager.SetupNLog set it up.
    /// </summary>
    public static class Log {
        private static readonly Logger _logger = LogManager.GetLogger("App");

        public static void Error(string message) {
            _logger.Error(message);
        }
    }
}
