using Norderio.Web.Domain.Settings;
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace Example
{
    /// <summary>
    /// A request outside IIS that carries the x-correlationid header, unless the id is empty.
    /// </summary>
    public class Request : SimpleWorkerRequest
    {
        readonly string CorrelationId;

        public Request(string correlationId) : base("", "", new StringWriter())
        {
            CorrelationId = correlationId;
        }

        public override string[][] GetUnknownRequestHeaders() => string.IsNullOrEmpty(CorrelationId)
            ? new string[0][] : new[] { new[] { Norderio.Web.Logger.Logger.CorrelationIdTag, CorrelationId } };

        public static void Start(string correlationId) => HttpContext.Current = new HttpContext(new Request(correlationId));
    }

    /// <summary>
    /// Plays the web app's part: Example.exe log-folder/ days correlation-id message [message...]
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            Config.Log.Path = args[0];
            Config.Log.Days = int.Parse(args[1]);
            Request.Start(args[2]);

            var logger = new Norderio.Web.Logger.Logger();
            for (int i = 3; i < args.Length; i++)
                logger.ToFile(args[i]);
            logger.ToFile(new Exception(args[args.Length - 1]));
            new Logger.Logger().ToFile(args[3]);
        }
    }
}
