// Stand-in for the old Mono.Data.SqliteClient: hands on to Microsoft.Data.Sqlite. The old client read
// every row at once, so a reader left open held nothing; here a command closes its earlier reader
// when its text is set or it runs again.
using System.Data;
using System.Data.Common;

namespace Mono.Data.SqliteClient
{
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        /// <summary>
        /// "URI=file:X" opens the file X, with no pool of connections, as the old client.
        /// </summary>
        public SqliteConnection(string connectionString) : base(connectionString.Replace("URI=file:", "Data Source=") + ";Pooling=False")
        {
        }

        public override Microsoft.Data.Sqlite.SqliteCommand CreateCommand()
        {
            return new SqliteCommand { Connection = this };
        }
    }

    public class SqliteCommand : Microsoft.Data.Sqlite.SqliteCommand
    {
        DbDataReader leitor;

        public override string CommandText
        {
            get { return base.CommandText; }
            set
            {
                leitor?.Dispose();
                base.CommandText = value;
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            leitor?.Dispose();
            return leitor = base.ExecuteDbDataReader(behavior);
        }
    }
}
