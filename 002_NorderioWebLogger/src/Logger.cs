/*
 * Appends timestamped messages or exception text to a per-request text file named after the
 * request's correlation header, then prunes old files from the log folder. Each public overload
 * returns early unless Config.Log has a path and a positive day count, then formats the line and
 * hands it to SaveFile. SaveFile appends the line and calls DeleteOlderFiles. Failures in writing
 * or pruning are caught and dropped, so logging never throws to the caller.
 */
using Norderio.Web.Domain.Settings;
using System;
using System.IO;
using System.Linq;
using System.Web;

namespace Norderio.Web.Logger
{
    public class Logger : ILogger
    {
        public const string CorrelationIdTag = "x-correlationid";
        /// <summary>
        /// Read once when the logger is built, so an instance needs a current HTTP request and
        /// keeps that request's header for all its writes.
        /// </summary>
        readonly string CorrelationID = HttpContext.Current.Request.Headers[CorrelationIdTag];
        public Logger()
        {

        }
        public void ToFile(string message)
        {
            if (string.IsNullOrEmpty(Config.Log.Path) || Config.Log.Days <= 0)
                return;

            ToFile(DateTime.Now, message);
        }

        public void ToFile(Exception Exception)
        {
            if (string.IsNullOrEmpty(Config.Log.Path) || Config.Log.Days <= 0)
                return;

            ToFile(DateTime.Now, Exception);
        }

        public void ToFile(DateTime DateTime, string Message)
        {
            if (string.IsNullOrEmpty(Config.Log.Path) || Config.Log.Days <= 0)
                return;

            // Day comes before month in the stamp, and milliseconds are kept so lines written
            // close together can be told apart.
            SaveFile($"{DateTime.ToString("dd/MM/yyyy HH:mm:ss.fff")}: {Message}");
        }

        public void ToFile(DateTime DateTime, Exception Exception)
        {
            if (string.IsNullOrEmpty(Config.Log.Path) || Config.Log.Days <= 0)
                return;

            SaveFile($"{DateTime.ToString("dd/MM/yyyy HH:mm:ss.fff")}: {Exception.ToString()}");
        }

        void SaveFile(string Message)
        {
            try
            {
                if (string.IsNullOrEmpty(Config.Log.Path) || Config.Log.Days == 0)
                {
                    return;
                }

                string communicationCode = CorrelationID;

                // A missing header, or one with characters not allowed in file names, is replaced
                // by a millisecond timestamp, so each such write gets its own file.
                if (string.IsNullOrEmpty(communicationCode) || communicationCode.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    communicationCode = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                }

                if (string.IsNullOrEmpty(Config.Log.Path) || Config.Log.Days <= 0)
                    return;

                // The path is joined by plain concatenation, so Config.Log.Path must end with a
                // directory separator; header "abc" gives "<Path>abc.txt", which is created or
                // appended to.
                using (var filestream = new FileStream($"{Config.Log.Path}{communicationCode}.txt", FileMode.Append, FileAccess.Write))
                {
                    using (StreamWriter stream = new StreamWriter(filestream))
                    {
                        stream.WriteLine(Message);
                    }
                }

                DeleteOlderFiles();
            }
            catch (Exception)
            {
            }
        }

        private void DeleteOlderFiles()
        {
            try
            {
                string logFolderPath = Config.Log.Path;
                int RequestLogDays = Config.Log.Days;
                if (string.IsNullOrEmpty(logFolderPath) || RequestLogDays == 0)
                {
                    return;
                }

                var dir = new DirectoryInfo(logFolderPath);
                // Every file in the folder, of any extension, is deleted once its creation time is
                // more than Days days ago; with Days 7, files created over a week back are
                // removed.
                var oldFiles = dir.GetFiles().Where(f => f.CreationTime < DateTime.Now.Subtract(TimeSpan.FromDays(RequestLogDays))).ToList();
                oldFiles.ForEach(f => f.Delete());
            }
            catch (Exception)
            {
            }
        }
    }
}
