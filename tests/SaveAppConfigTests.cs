/*
 * Runs SaveAppConfig.exe on a fresh copy of a small config file and then checks the file's text.
 * Successful runs pass -p path, -k key and -v value, expect exit code 0 and look for exact add
 * elements. The failure cases expect exit code 1 and a file that is either byte-for-byte unchanged
 * or never created.
 */
using System.IO;
using Xunit;

namespace NetExam.Tests
{
    public class SaveAppConfigTests
    {
        /// <summary>
        /// Server has a value and NoValue has none, which covers both update paths; the failure
        /// test compares the file with this exact string.
        /// </summary>
        private const string Config = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <appSettings>
    <add key=""Server"" value=""old"" />
    <add key=""NoValue"" />
  </appSettings>
</configuration>";

        /// <summary>
        /// Each call writes into its own new directory, so no test sees another's edits.
        /// </summary>
        private static string WriteConfig()
        {
            var path = Path.Combine(ProgramRunner.TempDir(), "app.config");
            File.WriteAllText(path, Config);
            return path;
        }

        [Fact]
        public void PresentKeyGetsTheValue()
        {
            var path = WriteConfig();
            Assert.Equal(0, ProgramRunner.Run("SaveAppConfig.exe", "-p", path, "-k", "Server", "-v", "new"));
            var text = File.ReadAllText(path);
            // The match is on exact text, so it fixes attribute order, quoting and the
            // self-closing form; the second check proves the other entry is untouched.
            Assert.Contains("<add key=\"Server\" value=\"new\" />", text);
            Assert.Contains("<add key=\"NoValue\" />", text);
        }

        [Fact]
        public void KeyWithoutValueAttributeGetsOne()
        {
            var path = WriteConfig();
            Assert.Equal(0, ProgramRunner.Run("SaveAppConfig.exe", "-p", path, "-k", "NoValue", "-v", "42"));
            Assert.Contains("<add key=\"NoValue\" value=\"42\" />", File.ReadAllText(path));
        }

        [Fact]
        public void MissingKeyIsAdded()
        {
            var path = WriteConfig();
            Assert.Equal(0, ProgramRunner.Run("SaveAppConfig.exe", "-p", path, "-k", "Missing", "-v", "x"));
            var text = File.ReadAllText(path);
            Assert.Contains("<add key=\"Missing\" value=\"x\" />", text);
            Assert.Contains("<add key=\"Server\" value=\"old\" />", text);
        }

        [Fact]
        public void FailureExitsOneAndLeavesTheFile()
        {
            var path = WriteConfig();
            // Leaving out -v is the failing input, and the file must still equal Config
            // afterwards.
            Assert.Equal(1, ProgramRunner.Run("SaveAppConfig.exe", "-p", path, "-k", "Server"));
            Assert.Equal(Config, File.ReadAllText(path));
        }

        [Fact]
        public void MissingFileExitsOne()
        {
            var path = Path.Combine(ProgramRunner.TempDir(), "none.config");
            Assert.Equal(1, ProgramRunner.Run("SaveAppConfig.exe", "-p", path, "-k", "Server", "-v", "x"));
            // A path that does not exist must not be created by a failed run.
            Assert.False(File.Exists(path));
        }
    }
}
