/*
 * Starts a built program from the test output directory through the mono command and returns its
 * exit code. TempDir gives each test its own new scratch directory for the files that program
 * reads or writes.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace NetExam.Tests
{
    /// <summary>Runs a built program of the solution under Mono, as its README does.</summary>
    internal static class ProgramRunner
    {
        public static int Run(string exe, params string[] args)
        {
            var info = new ProcessStartInfo("mono")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            // The program path and each argument are wrapped in double quotes, so a path with
            // spaces stays one argument.
            info.Arguments = "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\"";
            foreach (var arg in args)
                info.Arguments += " \"" + arg + "\"";
            using (var process = Process.Start(info))
            {
                // Both redirected streams are read to the end and thrown away, and only then does
                // the runner wait for the exit.
                process.StandardOutput.ReadToEnd();
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                // The cast keeps the low byte as a signed value, so exit code 1 stays 1 and 255
                // comes back as -1.
                return (sbyte)process.ExitCode;
            }
        }

        public static string TempDir()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call yields a distinct
            // directory; nothing here deletes it.
            var dir = Path.Combine(Path.GetTempPath(), "netexam-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
