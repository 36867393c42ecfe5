// Stand-in for System.Data.OleDb's OleDbCommand, OleDbParameter and OleDbParameterCollection,
// off Windows only: the command runs on the SQLite file behind its OleDbConnection.
// Parameters are positional (?), whatever their names. The Access SQL the project writes is
// turned into SQLite's: SELECT TOP n, "…" string literals, and + beside a string literal joining
// strings.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbCommand : DbCommand
	{
		private readonly OleDbParameterCollection _parameters = new OleDbParameterCollection();

		public OleDbCommand() { }

		public OleDbCommand(string commandText, OleDbConnection connection)
		{
			CommandText = commandText;
			DbConnection = connection;
		}

		public override string CommandText { get; set; }
		/// <summary>
		/// CommandTimeout starts at 0 here and is never applied, unlike System.Data.OleDb, where it
		/// starts at 30 seconds.
		/// </summary>
		public override int CommandTimeout { get; set; }
		/// <summary>
		/// CommandType starts at 0, which names no member, and is ignored, so the text always runs
		/// as SQL; System.Data.OleDb starts at CommandType.Text and honours other values.
		/// </summary>
		public override CommandType CommandType { get; set; }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		protected override DbConnection DbConnection { get; set; }
		protected override DbTransaction DbTransaction { get; set; }
		protected override DbParameterCollection DbParameterCollection => _parameters;

		/// <summary>
		/// Cancel does nothing in this stub, unlike System.Data.OleDb, which tries to stop the
		/// running command.
		/// </summary>
		public override void Cancel() { }

		/// <summary>
		/// Prepare does nothing here, while System.Data.OleDb's Prepare readies the command on the
		/// provider.
		/// </summary>
		public override void Prepare() { }

		protected override DbParameter CreateDbParameter()
		{
			return new OleDbParameter();
		}

		public override int ExecuteNonQuery()
		{
			using (SqliteCommand command = Build())
			{
				return command.ExecuteNonQuery();
			}
		}

		public override object ExecuteScalar()
		{
			using (SqliteCommand command = Build())
			{
				return OleDbDataReader.Whole(command.ExecuteScalar());
			}
		}

		public new OleDbDataReader ExecuteReader()
		{
			return (OleDbDataReader)ExecuteDbDataReader(CommandBehavior.Default);
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return new OleDbDataReader(Build(), behavior);
		}

		private SqliteCommand Build()
		{
			OleDbConnection connection = DbConnection as OleDbConnection;
			if (connection == null || connection.Inner == null)
			{
				throw new InvalidOperationException("The command requires an open connection.");
			}
			SqliteCommand command = connection.Inner.CreateCommand();
			command.CommandText = ToSqlite(CommandText);
			OleDbTransaction transaction = DbTransaction as OleDbTransaction;
			if (transaction != null && transaction.Inner != null)
			{
				command.Transaction = transaction.Inner;
			}
			foreach (DbParameter parameter in _parameters)
			{
				command.Parameters.Add(new SqliteParameter { Value = parameter.Value ?? DBNull.Value });
			}
			return command;
		}

		internal static string ToSqlite(string sql)
		{
			StringBuilder sb = new StringBuilder();
			bool afterLiteral = false;
			for (int i = 0; i < sql.Length; i++)
			{
				char c = sql[i];
				if (c == '\'' || c == '"' || c == '[')
				{
					char close = c == '[' ? ']' : c;
					int end = i + 1;
					while (end < sql.Length && (sql[end] != close || (c != '[' && end + 1 < sql.Length && sql[end + 1] == close)))
					{
						end += sql[end] == close ? 2 : 1;
					}
					string quoted = sql.Substring(i, Math.Min(end + 1, sql.Length) - i);
					bool literal = c != '[';
					if (literal)
					{
						string trimmed = sb.ToString().TrimEnd();
						if (trimmed.EndsWith("+"))
						{
							sb.Length = trimmed.Length - 1;
							sb.Append("||");
						}
						if (c == '"')
						{
							quoted = "'" + quoted.Substring(1, quoted.Length - 2).Replace("\"\"", "\"").Replace("'", "''") + "'";
						}
					}
					sb.Append(quoted);
					afterLiteral = literal;
					i = end;
					continue;
				}
				if (c == '+' && afterLiteral)
				{
					sb.Append("||");
					afterLiteral = false;
					continue;
				}
				afterLiteral &= char.IsWhiteSpace(c);
				sb.Append(c);
			}
			string result = sb.ToString();
			Match top = Regex.Match(result, @"^\s*SELECT\s+TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
			if (top.Success)
			{
				return "SELECT " + result.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
			}
			return result;
		}
	}

	public class OleDbParameter : DbParameter
	{
		public OleDbParameter() { }

		public OleDbParameter(string name, object value)
		{
			ParameterName = name;
			Value = value;
		}

		public override DbType DbType { get; set; }
		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
		public override object Value { get; set; }

		public override void ResetDbType() { }
	}

	public class OleDbParameterCollection : DbParameterCollection
	{
		private readonly List<DbParameter> _items = new List<DbParameter>();

		public override int Count => _items.Count;
		public override object SyncRoot => _items;

		public override int Add(object value)
		{
			_items.Add((DbParameter)value);
			return _items.Count - 1;
		}

		public override void AddRange(Array values)
		{
			foreach (object value in values)
			{
				Add(value);
			}
		}

		public override void Clear() => _items.Clear();
		public override bool Contains(object value) => _items.Contains((DbParameter)value);
		public override bool Contains(string value) => IndexOf(value) >= 0;
		public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
		public override IEnumerator GetEnumerator() => _items.GetEnumerator();
		public override int IndexOf(object value) => _items.IndexOf((DbParameter)value);
		public override int IndexOf(string parameterName) => _items.FindIndex(p => p.ParameterName == parameterName);
		public override void Insert(int index, object value) => _items.Insert(index, (DbParameter)value);
		public override void Remove(object value) => _items.Remove((DbParameter)value);
		public override void RemoveAt(int index) => _items.RemoveAt(index);
		public override void RemoveAt(string parameterName) => _items.RemoveAt(IndexOf(parameterName));
		protected override DbParameter GetParameter(int index) => _items[index];
		protected override DbParameter GetParameter(string parameterName) => _items[IndexOf(parameterName)];
		protected override void SetParameter(int index, DbParameter value) => _items[index] = value;
		protected override void SetParameter(string parameterName, DbParameter value) => _items[IndexOf(parameterName)] = value;
	}
}
