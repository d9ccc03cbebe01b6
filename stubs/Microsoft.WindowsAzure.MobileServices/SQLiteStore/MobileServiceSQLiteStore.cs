// Stand-in for Microsoft.WindowsAzure.MobileServices.SQLiteStore.MobileServiceSQLiteStore (Azure Mobile Apps SQLiteStore):
// the offline store in a SQLite file (Microsoft.Data.Sqlite). Tables are defined from a sample item (one column
// per property, matched case-insensitively; nested objects and arrays kept as JSON text). Every statement runs
// through ExecuteNonQueryInternal / ExecuteQueryInternal, values always as parameters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.WindowsAzure.MobileServices.Query;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.SQLiteStore
{
    public class MobileServiceSQLiteStore : IMobileServiceLocalStore
    {
        private readonly Dictionary<string, TableDefinition> tables = new Dictionary<string, TableDefinition>(StringComparer.OrdinalIgnoreCase);
        private readonly SqliteConnection connection;
        private bool initialized;

        // A name that is not a rooted path is a file in the user's personal folder.
        public MobileServiceSQLiteStore(string fileName)
        {
            string path = Path.IsPathRooted(fileName) ? fileName : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), fileName);
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
        }

        public virtual void DefineTable(string tableName, JObject item)
        {
            if (initialized)
            {
                throw new InvalidOperationException("Cannot define a table after the local store is initialized.");
            }
            var table = new TableDefinition();
            foreach (JProperty property in item.Properties())
            {
                table[property.Name] = new ColumnDefinition(property.Name, property.Value.Type);
            }
            if (!table.ContainsKey(MobileServiceSystemColumns.Id))
            {
                table[MobileServiceSystemColumns.Id] = new ColumnDefinition(MobileServiceSystemColumns.Id, JTokenType.String);
            }
            tables[tableName] = table;
        }

        public virtual Task UpsertAsync(string tableName, IEnumerable<JObject> items, bool ignoreMissingColumns)
        {
            Upsert(tableName, items, ignoreMissingColumns);
            return Task.CompletedTask;
        }

        public Task DeleteAsync(MobileServiceTableQueryDescription query)
        {
            // The query's filter is ignored and every row of the table is deleted, unlike the
            // library, which deletes only the rows the query selects.
            ExecuteNonQueryInternal($"DELETE FROM {Quote(GetTable(query.TableName).Key)}", new Dictionary<string, object>());
            return Task.CompletedTask;
        }

        protected virtual void ExecuteNonQueryInternal(string sql, IDictionary<string, object> parameters)
        {
            lock (connection)
            {
                using (SqliteCommand command = CreateCommand(sql, parameters))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        protected virtual IList<JObject> ExecuteQueryInternal(TableDefinition table, string sql, IDictionary<string, object> parameters)
        {
            var rows = new List<JObject>();
            lock (connection)
            {
                using (SqliteCommand command = CreateCommand(sql, parameters))
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new JObject();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            object value = reader.GetValue(i);
                            if (table.TryGetValue(reader.GetName(i), out ColumnDefinition column))
                            {
                                row[column.Name] = FromStore(value, column);
                            }
                            else
                            {
                                row[reader.GetName(i)] = value is DBNull ? JValue.CreateNull() : new JValue(value);
                            }
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        // Opens the file and creates the defined tables (and the system tables), adding columns missing from an
        // existing file.
        internal void Initialize()
        {
            if (initialized)
            {
                return;
            }
            DefineTable(MobileServiceLocalSystemTables.OperationQueue, new JObject
            {
                ["id"] = "", ["kind"] = 0, ["tableName"] = "", ["itemId"] = "", ["item"] = new JObject(), ["sequence"] = 0
            });
            DefineTable(MobileServiceLocalSystemTables.SyncErrors, new JObject { ["id"] = "" });
            DefineTable(MobileServiceLocalSystemTables.Config, new JObject { ["id"] = "", ["value"] = "" });
            connection.Open();

            var columnInfo = new TableDefinition { { "name", new ColumnDefinition("name", JTokenType.String) } };
            foreach (var table in tables)
            {
                ColumnDefinition id = table.Value[MobileServiceSystemColumns.Id];
                IEnumerable<string> columns = new[] { $"{Quote(id.Name)} {id.StoreType} PRIMARY KEY" }
                    .Concat(table.Value.Values.Where(c => c != id).Select(c => $"{Quote(c.Name)} {c.StoreType}"));
                ExecuteNonQueryInternal($"CREATE TABLE IF NOT EXISTS {Quote(table.Key)} ({string.Join(", ", columns)})", new Dictionary<string, object>());

                var existing = new HashSet<string>(ExecuteQueryInternal(columnInfo, $"PRAGMA table_info({Quote(table.Key)})", new Dictionary<string, object>())
                    .Select(r => (string)r["name"]), StringComparer.OrdinalIgnoreCase);
                foreach (ColumnDefinition column in table.Value.Values.Where(c => !existing.Contains(c.Name)))
                {
                    ExecuteNonQueryInternal($"ALTER TABLE {Quote(table.Key)} ADD COLUMN {Quote(column.Name)} {column.StoreType}", new Dictionary<string, object>());
                }
            }
            initialized = true;
        }

        internal IList<JObject> Read(string tableName)
        {
            var table = GetTable(tableName);
            return ExecuteQueryInternal(table.Value, $"SELECT * FROM {Quote(table.Key)}", new Dictionary<string, object>());
        }

        internal JObject Lookup(string tableName, string id)
        {
            var table = GetTable(tableName);
            return ExecuteQueryInternal(table.Value, $"SELECT * FROM {Quote(table.Key)} WHERE {Quote(MobileServiceSystemColumns.Id)} = @id",
                new Dictionary<string, object> { { "@id", id } }).FirstOrDefault();
        }

        internal void Delete(string tableName, IEnumerable<string> ids)
        {
            var table = GetTable(tableName);
            foreach (string id in ids)
            {
                ExecuteNonQueryInternal($"DELETE FROM {Quote(table.Key)} WHERE {Quote(MobileServiceSystemColumns.Id)} = @id",
                    new Dictionary<string, object> { { "@id", id } });
            }
        }

        // Inserts the row if its id is new, then sets the columns the item has. Keys are matched to columns
        // case-insensitively; where two keys differ only by case, the one spelled as the column wins.
        internal void Upsert(string tableName, IEnumerable<JObject> items, bool ignoreMissingColumns)
        {
            var table = GetTable(tableName);
            foreach (JObject item in items)
            {
                var columns = new List<ColumnDefinition>();
                foreach (JProperty property in item.Properties())
                {
                    if (!table.Value.TryGetValue(property.Name, out ColumnDefinition column))
                    {
                        if (!ignoreMissingColumns)
                        {
                            throw new InvalidOperationException($"Column with name '{property.Name}' is not defined on the local table '{tableName}'.");
                        }
                    }
                    else if (!columns.Contains(column))
                    {
                        columns.Add(column);
                    }
                }

                ColumnDefinition idColumn = table.Value[MobileServiceSystemColumns.Id];
                object id = ToStore(item.GetValue(idColumn.Name, StringComparison.OrdinalIgnoreCase), idColumn);
                if (id == null)
                {
                    throw new ArgumentException($"An item of table '{tableName}' has no id.");
                }
                ExecuteNonQueryInternal($"INSERT OR IGNORE INTO {Quote(table.Key)} ({Quote(idColumn.Name)}) VALUES (@id)",
                    new Dictionary<string, object> { { "@id", id } });

                var parameters = new Dictionary<string, object> { { "@id", id } };
                var assignments = new List<string>();
                foreach (ColumnDefinition column in columns.Where(c => c != idColumn))
                {
                    string name = "@p" + assignments.Count;
                    assignments.Add($"{Quote(column.Name)} = {name}");
                    parameters[name] = ToStore(item.GetValue(column.Name, StringComparison.OrdinalIgnoreCase), column);
                }
                if (assignments.Count > 0)
                {
                    ExecuteNonQueryInternal($"UPDATE {Quote(table.Key)} SET {string.Join(", ", assignments)} WHERE {Quote(idColumn.Name)} = @id", parameters);
                }
            }
        }

        private KeyValuePair<string, TableDefinition> GetTable(string tableName)
        {
            var table = tables.FirstOrDefault(t => string.Equals(t.Key, tableName, StringComparison.OrdinalIgnoreCase));
            if (table.Value == null)
            {
                throw new InvalidOperationException($"Table with name '{tableName}' is not defined.");
            }
            return table;
        }

        private SqliteCommand CreateCommand(string sql, IDictionary<string, object> parameters)
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (var parameter in parameters ?? new Dictionary<string, object>())
            {
                command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
            }
            return command;
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        // JSON value -> SQLite value by the column's type (dates as ISO 8601 text, nested JSON as text).
        private static object ToStore(JToken token, ColumnDefinition column)
        {
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
            {
                return null;
            }
            try
            {
                switch (column.JsonType)
                {
                    case JTokenType.Object:
                    case JTokenType.Array:
                        return token.ToString(Formatting.None);
                    case JTokenType.Boolean:
                        return token.ToObject<bool>() ? 1L : 0L;
                    case JTokenType.Integer:
                        return token.ToObject<long>();
                    case JTokenType.Float:
                        return token.ToObject<double>();
                    case JTokenType.Date:
                        return ToDate(token).ToString("o", CultureInfo.InvariantCulture);
                    case JTokenType.Bytes:
                        return token.ToObject<byte[]>();
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException || e is JsonException)
            {
            }
            if (token.Type == JTokenType.Date)
            {
                return ToDate(token).ToString("o", CultureInfo.InvariantCulture);
            }
            return token is JValue value ? Convert.ToString(value.Value, CultureInfo.InvariantCulture) : token.ToString(Formatting.None);
        }

        private static DateTimeOffset ToDate(JToken token)
        {
            object value = ((JValue)token).Value;
            if (value is DateTimeOffset offset)
            {
                return offset;
            }
            if (value is DateTime dateTime)
            {
                return new DateTimeOffset(dateTime);
            }
            return DateTimeOffset.Parse((string)token, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
        }

        // SQLite value -> JSON value by the column's type.
        private static JToken FromStore(object value, ColumnDefinition column)
        {
            if (value is DBNull)
            {
                return JValue.CreateNull();
            }
            switch (column.JsonType)
            {
                case JTokenType.Object:
                case JTokenType.Array:
                    return MobileServiceClient.ParseJson((string)value) ?? JValue.CreateNull();
                case JTokenType.Boolean:
                    return value is long flag ? new JValue(flag != 0) : new JValue(value);
                case JTokenType.Date:
                    return DateTimeOffset.TryParse(value as string, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTimeOffset date)
                        ? new JValue(date) : new JValue(value);
                default:
                    return new JValue(value);
            }
        }
    }
}
