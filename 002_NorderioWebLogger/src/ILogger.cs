/*
 * Contract for writing a message, with an optional timestamp, to a log.
 */
using System;

namespace Norderio.Web.Logger
{
    public interface ILogger
    {
        void ToFile(string message);
        void ToFile(DateTime datetime, string Message);
    }
}
