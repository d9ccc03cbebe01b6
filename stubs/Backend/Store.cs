// Stand-in for the app's backend (Azure Mobile Apps service + SignalR hub): the rows of every table, kept in one
// SQLite table keyed by (table, id) with the row's JSON. Internal records (accounts, push registrations, feedback...)
// live in the same table under names the /tables routes do not serve.
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
	public class Store
	{
		readonly string _connectionString;
		readonly object _lock = new object();

		public Store(string path)
		{
			_connectionString = new SqliteConnectionStringBuilder { DataSource = path }.ToString();
			Execute("CREATE TABLE IF NOT EXISTS rows (tbl TEXT NOT NULL, id TEXT NOT NULL, json TEXT NOT NULL, PRIMARY KEY (tbl, id))");
		}

		/// <summary>Runs a read-modify-write under one lock, so a version check and its write are not interleaved.</summary>
		public T Locked<T>(Func<T> action)
		{
			lock (_lock)
				return action();
		}

		public List<JObject> All(string table) => Query("SELECT json FROM rows WHERE tbl = $tbl", ("$tbl", table));

		public JObject Get(string table, string id) =>
			Query("SELECT json FROM rows WHERE tbl = $tbl AND id = $id", ("$tbl", table), ("$id", id)).FirstOrDefault();

		public void Put(string table, string id, JObject row)
		{
			lock (_lock)
				Execute("INSERT OR REPLACE INTO rows (tbl, id, json) VALUES ($tbl, $id, $json)",
					("$tbl", table), ("$id", id), ("$json", row.ToString(Formatting.None)));
		}

		public static JToken Parse(string json)
		{
			using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
			return JToken.ReadFrom(reader);
		}

		List<JObject> Query(string sql, params (string, object)[] values)
		{
			using var connection = Open();
			using var command = Command(connection, sql, values);
			using var reader = command.ExecuteReader();
			var rows = new List<JObject>();
			while (reader.Read())
				rows.Add((JObject)Parse(reader.GetString(0)));
			return rows;
		}

		void Execute(string sql, params (string, object)[] values)
		{
			using var connection = Open();
			using var command = Command(connection, sql, values);
			command.ExecuteNonQuery();
		}

		SqliteConnection Open()
		{
			var connection = new SqliteConnection(_connectionString);
			connection.Open();
			return connection;
		}

		static SqliteCommand Command(SqliteConnection connection, string sql, (string, object)[] values)
		{
			var command = connection.CreateCommand();
			command.CommandText = sql;
			foreach (var (name, value) in values)
				command.Parameters.AddWithValue(name, value);
			return command;
		}
	}
}
