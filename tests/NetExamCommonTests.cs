/*
 * Writes through Log, then reads back Logs/debug.log under the application base directory,
 * checking plain lines and the text written for an exception or for none.
 */
using System;
using System.IO;
using Forward.NetExam.Common;
using Xunit;

namespace NetExam.Tests
{
    public class NetExamCommonTests
    {
        private static string ReadDebugLog()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "debug.log");
            // FileShare.ReadWrite lets the read succeed while the log file is still open for
            // writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(stream).ReadToEnd();
        }

        [Fact]
        public void LogWritesToTheDebugFile()
        {
            // A fresh id tells this run's lines apart from anything already in the file.
            var id = Guid.NewGuid().ToString("N");
            Log.WriteLine("line {0}", id);
            Log.ErrorException("failed " + id, new InvalidOperationException("inner " + id));
            Log.ErrorException("nothing " + id, null);

            var text = ReadDebugLog();
            Assert.Contains(" line " + id, text);
            Assert.Contains("failed " + id + Environment.NewLine + "System.InvalidOperationException: inner " + id, text);
            Assert.Contains("nothing " + id + Environment.NewLine + "<no exception information>", text);
        }
    }
}
