/*
 * Appends a timestamped line to a text file under the configured log path, and does nothing unless
 * that path is set and the day count is positive.
 */
using Norderio.Web.Domain.Settings;
using System;
using System.IO;

namespace Logger
{
    public class Logger : ILogger
    {
        public const string CorrelationIdTag = "x-correlationid";
        readonly string CorrelationId = null;

        public Logger() { }

        public void ToFile(string message) 
        {
            if (string.IsNullOrEmpty(Config.Log.Path) || Config.Log.Days <= 0)
                return;

            DateTime now = DateTime.Now;
            // Without a correlation id, the file name is the call's time to the millisecond; true
            // appends if that file exists.
            using (StreamWriter stream = new StreamWriter($"{Config.Log.Path}{CorrelationId ?? now.ToString("yyyyMMddHHmmssfff")}.txt", true))
            {
                stream.WriteLine($"{now.ToString("dd/MM/yyyy HH:mm:ss.fff")}: {message}");
            }
        }
    }
}
