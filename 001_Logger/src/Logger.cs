namespace Logger
{
    public class Logger : ILogger
    {
        /// <summary>
        /// Const is compiled into callers, so changing it means rebuilding them.
        /// </summary>
        public const string CorrelationIdTag = "x-correlationid";
        readonly string CorrelationId = null;

        public Logger() { }

        public void ToFile(string message) 
        {
        }
    }
}
