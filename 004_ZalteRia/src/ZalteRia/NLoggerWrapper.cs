/*
 * A static facade that sends formatted messages and exceptions to one NLog logger. The logger is
 * created once in the static constructor and named for this class, so its output follows NLog's
 * global configuration. Log and WriteLine both write at Info; Trace, Warning and Error map to the
 * NLog levels of the same meaning.
 */
using NLog;
using System;

namespace ZalteRia
{
    public static class NLoggerWrapper
    {
        static readonly NLog.Logger _logger;

        static NLoggerWrapper()
        {
            _logger = NLog.LogManager.GetCurrentClassLogger();
        }

        public static void Log(string format, params object[] values)
        {
            // The format string and values are handed to NLog, which does the formatting.
            _logger.Info(format, values);
        }

        public static void WriteLine(string format, params object[] values)
        {
            _logger.Info(format, values);            
        }

        public static void Trace(string format, params object[] values)
        {
            _logger.Trace(format, values);
        }

        public static void Warning(string format, params object[] values)
        {
            _logger.Warn(format, values);
        }

        public static void Error(string format, params object[] values)
        {
            _logger.Error(format, values);
        }

        public static void Exception(Exception ex)
        {
            _logger.Error(ex);
        }

        public static void Info(string message)
        {
            _logger.Info(message);
        }

        public static void Exception(string message, Exception ex)
        {
            _logger.Error(ex, message);
        }
    }
}
