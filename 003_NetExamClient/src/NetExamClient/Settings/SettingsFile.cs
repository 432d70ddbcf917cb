/*
 * Describes the settings as a typed DataSet holding one table of rows with a server name, a port
 * and a workplace number. The table overrides the DataTable factory hooks so that every row it
 * creates, loads or clones is a SettingsRow. Callers add rows through AddSettingsRow and read them
 * back through the indexer or by enumerating the table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace NetExamClient.Settings
{
    /// <summary>
    /// Typed DataSet of the client's settings file: one table "Settings" with the server name, its
    /// port and the number of this workplace.
    /// </summary>
    public class SettingsFile : DataSet
    {
        public SettingsFile()
        {
            DataSetName = "SettingsFile";
            // The table is created before it is added to Tables, so Settings and
            // Tables["Settings"] refer to the same object.
            Settings = new SettingsDataTable();
            Tables.Add(Settings);
        }

        public SettingsDataTable Settings { get; }

        public class SettingsDataTable : DataTable, IEnumerable<SettingsRow>
        {
            public SettingsDataTable() : base("Settings")
            {
                Columns.Add("ServerName", typeof(string));
                Columns.Add("Port", typeof(int));
                Columns.Add("WorkPlaceNum", typeof(int));
            }

            /// <summary>
            /// The cast is safe only because NewRowFromBuilder makes every row a SettingsRow.
            /// </summary>
            public SettingsRow this[int index] => (SettingsRow)Rows[index];

            public SettingsRow AddSettingsRow(string serverName, int port, int workPlaceNum)
            {
                // NewRow calls NewRowFromBuilder, so this cast yields a SettingsRow; the values
                // are filled in before Rows.Add, so the row joins the table complete.
                var row = (SettingsRow)NewRow();
                row.ServerName = serverName;
                row.Port = port;
                row.WorkPlaceNum = workPlaceNum;
                Rows.Add(row);
                return row;
            }

            /// <summary>
            /// Cast enumerates lazily over the live Rows collection.
            /// </summary>
            public IEnumerator<SettingsRow> GetEnumerator() => Rows.Cast<SettingsRow>().GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            protected override Type GetRowType() => typeof(SettingsRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new SettingsRow(builder);

            /// <summary>
            /// Clone and Copy create their tables through this override, so copies remain
            /// SettingsDataTable.
            /// </summary>
            protected override DataTable CreateInstance() => new SettingsDataTable();
        }

        public class SettingsRow : DataRow
        {
            internal SettingsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string ServerName
            {
                // On DBNull the as-cast yields null rather than throwing.
                get => this["ServerName"] as string;
                set => this["ServerName"] = value;
            }

            public int Port
            {
                // On a row whose Port is DBNull this cast throws InvalidCastException, unlike
                // ServerName.
                get => (int)this["Port"];
                set => this["Port"] = value;
            }

            public int WorkPlaceNum
            {
                get => (int)this["WorkPlaceNum"];
                set => this["WorkPlaceNum"] = value;
            }
        }
    }
}
