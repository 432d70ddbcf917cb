/*
 * Routes log messages from loggers to one listener shared by the whole process and set with
 * SetListener; until a listener is set, messages are dropped. Each level maps to the listener
 * method of the same name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Forward.Toolkit.Reflection;

namespace Forward.Toolkit.Logging
{
    public static class LogManager
    {
        /// <summary>
        /// The lambdas read the field when they are invoked, not when they are built, so a later
        /// SetListener call takes effect for every level.
        /// </summary>
        private static readonly Dictionary<ELogEvent, Action<ILogger, string>> s_logEventDictionary =
            new Dictionary<ELogEvent, Action<ILogger, string>>
            {
                {ELogEvent.Debug, (l, s) => m_listener.Debug(l, s)},
                {ELogEvent.Error, (l, s) => m_listener.Error(l, s)},
                {ELogEvent.Info, (l, s) => m_listener.Info(l, s)},
                {ELogEvent.Trace, (l, s) => m_listener.Trace(l, s)},
                {ELogEvent.Warning, (l, s) => m_listener.Warning(l, s)}
            };

        private static ILogListener m_listener;

        public static void SetListener(ILogListener listener)
        {
            m_listener = listener;
        }

        internal static void WriteLogMessage(ILogger logger, ELogEvent logEvent, string message)
        {
            var l = m_listener;

            if (l == null)
                return;

            // Levels with no entry are ignored.
            if (!s_logEventDictionary.ContainsKey(logEvent))
                return;

            s_logEventDictionary[logEvent](logger, message);
        }

        /// <summary>
        /// Stops the JIT from inlining this method, so it stays its own call frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ILogger GetCurrentClassLogger()
        {
            var type = StaticHelper.GetCallingType();

            return new Logger(type.FullName);
        }
    }
}
