namespace Norderio.Web.Domain.Settings
{
    /// <summary>
    /// Log settings, set by the app that uses the logger.
    /// </summary>
    public static class Config
    {
        public static class Log
        {
            /// <summary>
            /// The log folder; must end with a directory separator.
            /// </summary>
            public static string Path { get; set; }
            /// <summary>
            /// How many days a log file is kept.
            /// </summary>
            public static int Days { get; set; }
        }
    }
}
