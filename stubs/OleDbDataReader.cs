// Stand-in for System.Data.OleDb's OleDbDataReader, off Windows only: it reads a SQLite result and,
// as Access's Long does, gives whole numbers as System.Int32.
using System.Collections;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbDataReader : DbDataReader
	{
		private readonly SqliteCommand _command;
		private readonly SqliteDataReader _reader;

		internal OleDbDataReader(SqliteCommand command, CommandBehavior behavior)
		{
			_command = command;
			_reader = command.ExecuteReader(behavior);
		}

		internal static object Whole(object value) => value is long ? (int)(long)value : value;
		internal static Type Whole(Type type) => type == typeof(long) ? typeof(int) : type;

		public override int Depth => _reader.Depth;
		public override int FieldCount => _reader.FieldCount;
		public override bool HasRows => _reader.HasRows;
		public override bool IsClosed => _reader.IsClosed;
		public override int RecordsAffected => _reader.RecordsAffected;
		public override object this[int ordinal] => GetValue(ordinal);
		public override object this[string name] => GetValue(GetOrdinal(name));

		public override bool Read() => _reader.Read();
		public override bool NextResult() => _reader.NextResult();
		public override string GetName(int ordinal) => _reader.GetName(ordinal);
		public override int GetOrdinal(string name) => _reader.GetOrdinal(name);
		public override string GetDataTypeName(int ordinal) => _reader.GetDataTypeName(ordinal);
		public override Type GetFieldType(int ordinal) => Whole(_reader.GetFieldType(ordinal));
		public override object GetValue(int ordinal) => Whole(_reader.GetValue(ordinal));
		public override bool IsDBNull(int ordinal) => _reader.IsDBNull(ordinal);
		/// <summary>
		/// The typed getters convert with System.Convert, so GetString on a number gives its text
		/// and GetBoolean on a nonzero number gives true; System.Data.OleDb throws
		/// InvalidCastException when the column holds another type.
		/// </summary>
		public override bool GetBoolean(int ordinal) => Convert.ToBoolean(GetValue(ordinal));
		public override byte GetByte(int ordinal) => Convert.ToByte(GetValue(ordinal));
		public override char GetChar(int ordinal) => Convert.ToChar(GetValue(ordinal));
		public override DateTime GetDateTime(int ordinal) => _reader.GetDateTime(ordinal);
		public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(GetValue(ordinal));
		public override double GetDouble(int ordinal) => Convert.ToDouble(GetValue(ordinal));
		public override float GetFloat(int ordinal) => Convert.ToSingle(GetValue(ordinal));
		public override Guid GetGuid(int ordinal) => _reader.GetGuid(ordinal);
		public override short GetInt16(int ordinal) => Convert.ToInt16(GetValue(ordinal));
		public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal));
		public override long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal));
		public override string GetString(int ordinal) => Convert.ToString(GetValue(ordinal));
		public override IEnumerator GetEnumerator() => new DbEnumerator(this);

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			return _reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			return _reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
		}

		public override int GetValues(object[] values)
		{
			int count = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < count; i++)
			{
				values[i] = GetValue(i);
			}
			return count;
		}

		public override DataTable GetSchemaTable()
		{
			DataTable schema = _reader.GetSchemaTable();
			foreach (DataRow row in schema.Rows)
			{
				row["DataType"] = Whole((Type)row["DataType"]);
			}
			return schema;
		}

		public override void Close()
		{
			_reader.Close();
			_command.Dispose();
		}
	}
}
