// Stand-in for Microsoft.WindowsAzure.MobileServices.SQLiteStore.TableDefinition and ColumnDefinition
// (Azure Mobile Apps SQLiteStore): a local table's columns by name (case-insensitive) with their JSON types.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices.SQLiteStore
{
    public class TableDefinition : Dictionary<string, ColumnDefinition>
    {
        internal TableDefinition() : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }

    public class ColumnDefinition
    {
        internal ColumnDefinition(string name, JTokenType jsonType)
        {
            Name = name;
            JsonType = jsonType;
        }

        internal string Name { get; }

        internal JTokenType JsonType { get; }

        internal string StoreType
        {
            get
            {
                switch (JsonType)
                {
                    case JTokenType.Boolean:
                    case JTokenType.Integer:
                        return "INTEGER";
                    case JTokenType.Float:
                        return "REAL";
                    case JTokenType.Bytes:
                        return "BLOB";
                    default:
                        return "TEXT";
                }
            }
        }
    }
}
