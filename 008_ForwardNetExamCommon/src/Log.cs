/*
 * Writes debug and error text to a rolling log file through NLog, configured in code rather than
 * from a config file. The static constructor builds one logger, with its own LogFactory and a
 * single file target, and every public method writes through it. WriteLine logs at Info and
 * ErrorException at Debug; the rule's Debug minimum lets both reach the file.
 */
using System;
using System.IO;
using NLog.Config;
using NLog.Targets;
using NLog.Layouts;

namespace Forward.NetExam.Common
{
    public static class Log
    {
        private static readonly NLog.Logger _debugLogs;

        static Log()
        {
            _debugLogs = CreateFileTargetedLogger("debug");
        }

        /// <summary>
        /// Without a path, name must be a valid file name, so "debug" becomes
        /// ${basedir}/Logs/debug.log, with ${basedir} expanded by NLog; otherwise ArgumentException
        /// is thrown.
        /// </summary>
        private static NLog.Logger CreateFileTargetedLogger(string name, string path = null)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                {
                    throw new ArgumentException("path");
                }

                path = string.Format("${{basedir}}/Logs/{0}.log", name);
            }

            var fileTarget = new FileTarget
            {
                FileName = path,
                Layout = "${longdate} ${message}",
                ArchiveAboveSize = 20 * 1024 * 1024, // 20 MB
                ArchiveEvery = FileArchivePeriod.Day,
                ArchiveNumbering = ArchiveNumberingMode.Date,
                AutoFlush = true,
                CreateDirs = true,
                MaxArchiveFiles = 10
            };

            var config = new LoggingConfiguration();
            config.AddTarget("file", fileTarget);

            var rule = new LoggingRule("*", NLog.LogLevel.Debug, fileTarget);
            config.LoggingRules.Add(rule);

            if (string.IsNullOrWhiteSpace(name))
            {
                name = Path.GetFileNameWithoutExtension(path);
            }
            // A separate factory keeps this logger's configuration apart from the global
            // LogManager's.
            var factory = new NLog.LogFactory(config);
            return factory.GetLogger(name);
        }

        public static NLog.Logger Debug { get { return _debugLogs; } }

        public static void WriteLine(string message, params object[] parameters)
        {
            // Braces in message must be escaped even when no parameters are passed, or
            // string.Format throws FormatException.
            message = string.Format(message, parameters);
            Debug.Info(message);
        }

        public static void ErrorException(string message, Exception exception)
        {
            if (exception == null)
            {
                Debug.Debug(message + Environment.NewLine + "<no exception information>");
                return;
            }

            Debug.Debug(message + Environment.NewLine + exception.ToString());
        }
    }
}
