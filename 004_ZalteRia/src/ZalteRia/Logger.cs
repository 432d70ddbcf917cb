/*
 * A trace listener that writes to its own file through an NLog configuration built here, not the
 * shared one. The constructor sets up a file target that archives by size and by day, and a logger
 * named after the file. Write logs at Info and drops a message identical to the one before it;
 * WriteLine trims and adds a newline, then goes through Write.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.Diagnostics;
using System.IO;

namespace ZalteRia
{
    public class Logger : TraceListener
    {
        readonly NLog.Logger m_logger;
        string m_lastMsg = string.Empty;

        public Logger(string filename = "")
        {
            if (string.IsNullOrEmpty(filename))
                filename = DateTime.Now.ToString("yyyy-MM-dd") + ".log";

            // Step 1. Create configuration object 
            var config = new LoggingConfiguration();

            // Step 2. Create targets and add them to the configuration 
            var fileTarget = new FileTarget();
            config.AddTarget("file", fileTarget);

            // Step 3. Set target properties 
            fileTarget.FileName = filename;
            fileTarget.Layout = "${longdate} ${message}";
            fileTarget.ArchiveAboveSize = 20 * 1024 * 1024; // 20mb
            fileTarget.ArchiveEvery = FileArchivePeriod.Day;
            fileTarget.ArchiveNumbering = ArchiveNumberingMode.Sequence;
            fileTarget.AutoFlush = true;
            fileTarget.CreateDirs = true;

            // Step 4. Define rules
            var rule = new LoggingRule("*", LogLevel.Debug, fileTarget);
            config.LoggingRules.Add(rule);

            // Step 5. Activate the configuration
            string loggerName = Path.GetFileNameWithoutExtension(filename);
            m_logger = new LogFactory(config).GetLogger(loggerName);
        }

        public override void Write(string msg)
        {
            // For example, WriteLine(" done ") called twice logs "done" plus a newline once, since
            // both calls reach Write with the same text.
            if (msg != m_lastMsg)
            {
                m_lastMsg = msg;
                m_logger.Info(msg);
            }
        }

        public override void WriteLine(string message)
        {
            Write(message.Trim() + Environment.NewLine);
        }
    }
}
