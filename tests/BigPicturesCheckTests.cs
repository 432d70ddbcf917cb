/*
 * Runs BigPicturesCheck.exe on a temporary directory holding SQLite files named like SQL Server
 * Compact databases, and checks the value each run returns. The cases are picture length, a
 * missing row, the archive flag, a settings file that names another database, and runs with no
 * database or no argument.
 */
using System.IO;
using Mono.Data.Sqlite;
using Xunit;

namespace NetExam.Tests
{
    public class BigPicturesCheckTests
    {
        /// <summary>
        /// A verbatim string, so the backslashes are part of the stored name the program looks up.
        /// </summary>
        private const string Name = @"Img\Off\01\01_02.jpg";

        /// <summary>
        /// Writes a new SQLite file with one Images row: the given name, a zero-filled blob of
        /// length bytes and the archive flag; the INSERT fills columns by position, so its order
        /// must match the CREATE TABLE.
        /// </summary>
        private static void MakeDatabase(string path, string name, int length, int isArchive = 0)
        {
            using (var conn = new SqliteConnection("Data Source=" + path))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "CREATE TABLE Images (name TEXT, bigImage BLOB, isArchive INTEGER)";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "INSERT INTO Images VALUES (@name, @image, @archive)";
                    cmd.Parameters.AddWithValue("@name", name);
                    cmd.Parameters.AddWithValue("@image", new byte[length]);
                    cmd.Parameters.AddWithValue("@archive", isArchive);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Only the blob length differs between the rows: 380901 bytes gives -2, while 1000 bytes
        /// gives -1.
        /// </summary>
        [Theory]
        [InlineData(380901, -2)]
        [InlineData(1000, -1)]
        public void DatabaseSdfPictureLengthDecides(int length, int expected)
        {
            var dir = ProgramRunner.TempDir();
            MakeDatabase(Path.Combine(dir, "database.sdf"), Name, length);
            Assert.Equal(expected, ProgramRunner.Run("BigPicturesCheck.exe", dir));
        }

        [Fact]
        public void NoMatchingRowIsUnknown()
        {
            var dir = ProgramRunner.TempDir();
            MakeDatabase(Path.Combine(dir, "content.sdf"), @"Img\Off\01\01_03.jpg", 380901);
            Assert.Equal(0, ProgramRunner.Run("BigPicturesCheck.exe", dir));
        }

        /// <summary>
        /// The same archived row is skipped in database.sdf, giving 0, but still counted in
        /// content.sdf, giving -2.
        /// </summary>
        [Fact]
        public void ArchiveFilterAppliesToDatabaseSdfOnly()
        {
            var archived = ProgramRunner.TempDir();
            MakeDatabase(Path.Combine(archived, "database.sdf"), Name, 380901, isArchive: 1);
            Assert.Equal(0, ProgramRunner.Run("BigPicturesCheck.exe", archived));

            var content = ProgramRunner.TempDir();
            MakeDatabase(Path.Combine(content, "content.sdf"), Name, 380901, isArchive: 1);
            Assert.Equal(-2, ProgramRunner.Run("BigPicturesCheck.exe", content));
        }

        [Fact]
        public void SettingsDbPathWinsOverDefaultFiles()
        {
            var dir = ProgramRunner.TempDir();
            MakeDatabase(Path.Combine(dir, "database.sdf"), Name, 1000);
            var other = Path.Combine(dir, "other.db");
            MakeDatabase(other, Name, 380901);
            // The settings file points at other.db, whose large picture decides the result even
            // though database.sdf holds a small one.
            File.WriteAllText(Path.Combine(dir, "NetExamSettings.stts"), "<Settings><DBPath>" + other + "</DBPath></Settings>");
            Assert.Equal(-2, ProgramRunner.Run("BigPicturesCheck.exe", dir));
        }

        [Fact]
        public void NoDatabaseIsSmallAndNoArgumentIsUnknown()
        {
            // An empty directory gives -1, while a run with no directory argument gives 0.
            Assert.Equal(-1, ProgramRunner.Run("BigPicturesCheck.exe", ProgramRunner.TempDir()));
            Assert.Equal(0, ProgramRunner.Run("BigPicturesCheck.exe"));
        }
    }
}
