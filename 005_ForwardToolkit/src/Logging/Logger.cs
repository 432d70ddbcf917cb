/*
 * Named logger whose level methods each pass itself, the level and the message to LogManager,
 * which forwards them to the listener if one is set.
 */
using Forward.Toolkit.Reflection;
using JetBrains.Annotations;

namespace Forward.Toolkit.Logging
{
    [PublicAPI]
    public class Logger : ILogger
    {
        public Logger([NotNull] string name)
        {
            Name = name;
        }

        /// <summary>
        /// Set once in the constructor; LogManager.GetCurrentClassLogger uses the calling type's
        /// full name.
        /// </summary>
        [NotNull]
        public string Name { get; }

        /// <summary>
        /// Nothing is filtered or formatted here; every call reaches LogManager.
        /// </summary>
        public void Debug([NotNull] string message)
        {
            LogManager.WriteLogMessage(this, ELogEvent.Debug, message);
        }

        public void Info([NotNull] string message)
        {
            LogManager.WriteLogMessage(this, ELogEvent.Info, message);
        }

        public void Warning([NotNull] string message)
        {
            LogManager.WriteLogMessage(this, ELogEvent.Warning, message);
        }

        public void Error([NotNull] string message)
        {
            LogManager.WriteLogMessage(this, ELogEvent.Error, message);
        }

        public void Trace([NotNull] string message)
        {
            LogManager.WriteLogMessage(this, ELogEvent.Trace, message);
        }
    }
}
