// Stand-in for the old Mono.Data.SqliteClient: hands on to Microsoft.Data.Sqlite.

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
    }
}
