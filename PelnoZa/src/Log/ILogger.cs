namespace PelnoZa.Log
{
    /// <summary>
    /// Per-class log, declared as "static ILogger logger = new Logger(typeof(X))".
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);

        void Error(string message);
    }
}
