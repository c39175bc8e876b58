/*
 * Declares the contract for writing a log message to a file.
 */
namespace Logger
{
    public interface ILogger {
        void ToFile(string message);
    }
}
