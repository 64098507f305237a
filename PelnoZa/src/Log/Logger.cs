using System;
using log4net;

namespace PelnoZa.Log
{
    /// <summary>
    /// Writes to log4net's logger for the given type; where the lines go is up to the host's
    /// log4net configuration.
    /// </summary>
    public class Logger : ILogger
    {
        private readonly ILog log;

        public Logger(Type type)
        {
            log = LogManager.GetLogger(type);
        }

        public void Debug(string message)
        {
            log.Debug(message);
        }

        public void Error(string message)
        {
            log.Error(message);
        }
    }
}
