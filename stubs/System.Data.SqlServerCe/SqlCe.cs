// Stand-in for Microsoft SQL Server Compact's System.Data.SqlServerCe (not to be had here):
// SqlCeConnection, SqlCeCommand and SqlCeDataReader with only the members BigPicturesCheck calls,
// doing the real work on an SQLite database file through Mono.Data.Sqlite.
using System;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : IDisposable
    {
        private readonly SqliteConnection connection;

        public SqlCeConnection(string connectionString)
        {
            // Only the database path is taken; the SQL Server Compact-only keys (buffer and file
            // sizes, password...) mean nothing to SQLite.
            var dataSource = new DbConnectionStringBuilder { ConnectionString = connectionString }["Data Source"];
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = (string)dataSource, FailIfMissing = true }.ConnectionString);
        }

        public void Open() => connection.Open();

        public SqlCeCommand CreateCommand() => new SqlCeCommand(connection.CreateCommand());

        public void Dispose() => connection.Dispose();
    }

    public sealed class SqlCeCommand : IDisposable
    {
        private static readonly Regex NationalLiteral = new Regex(@"(?<![\w'])[Nn]'");
        private readonly SqliteCommand command;

        internal SqlCeCommand(SqliteCommand command) => this.command = command;

        /// <summary>T-SQL text; its national string literals (N'...') become plain SQLite literals.</summary>
        public string CommandText { get; set; }

        public SqlCeDataReader ExecuteReader()
        {
            command.CommandText = NationalLiteral.Replace(CommandText, "'");
            return new SqlCeDataReader(command.ExecuteReader());
        }

        public void Dispose() => command.Dispose();
    }

    public sealed class SqlCeDataReader : IDisposable
    {
        private readonly SqliteDataReader reader;

        internal SqlCeDataReader(SqliteDataReader reader) => this.reader = reader;

        public bool Read() => reader.Read();

        public object GetValue(int ordinal) => reader.GetValue(ordinal);

        public void Dispose() => reader.Dispose();
    }
}
