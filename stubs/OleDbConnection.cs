// Stand-in for System.Data.OleDb's OleDbConnection and OleDbTransaction with the Access providers
// Microsoft.Jet.OLEDB.4.0 and Microsoft.ACE.OLEDB.12.0, off Windows only (Mono has no OLE DB).
// One .mdb is one SQLite database file at the connection string's Data Source (Mono.Data.Sqlite).
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection : DbConnection
	{
		private SqliteConnection _inner;
		private string _dataSource = "";

		static OleDbConnection()
		{
			SqliteFunction.RegisterFunction(typeof(AccessStrComp));
			SqliteFunction.RegisterFunction(typeof(AccessStr));
		}

		public OleDbConnection() { }

		public OleDbConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public override string ConnectionString { get; set; }
		public override string Database => "";
		public override string DataSource => _dataSource;
		public override string ServerVersion => "04.00.0000";
		public override ConnectionState State => _inner == null ? ConnectionState.Closed : ConnectionState.Open;
		internal SqliteConnection Inner => _inner;

		/// <summary>The storage file that a connection string names; the file need not exist.</summary>
		internal static string Locate(string connectionString)
		{
			DbConnectionStringBuilder cs = new DbConnectionStringBuilder();
			cs.ConnectionString = connectionString ?? "";
			string provider = Value(cs, "provider").ToLowerInvariant();
			string source = Value(cs, "data source");
			if (provider == "microsoft.jet.oledb.4.0" || provider == "microsoft.ace.oledb.12.0")
			{
				if (source.Length == 0)
				{
					throw new InvalidOperationException("Data Source is not given.");
				}
				return source.Replace('\\', Path.DirectorySeparatorChar);
			}
			throw new InvalidOperationException("The '" + provider + "' provider is not registered on the local machine.");
		}

		private static string Value(DbConnectionStringBuilder cs, string key)
		{
			object value;
			return cs.TryGetValue(key, out value) ? Convert.ToString(value).Trim() : "";
		}

		public override void Open()
		{
			string path = Locate(ConnectionString);
			if (!File.Exists(path))
			{
				// A missing file throws FileNotFoundException here, whereas System.Data.OleDb with
				// the Jet or ACE provider reports it as an OleDbException.
				throw new FileNotFoundException("Could not find file '" + path + "'.", path);
			}
			_inner = new SqliteConnection("Data Source=" + path);
			_inner.Open();
			_dataSource = path;
		}

		public override void Close()
		{
			if (_inner != null)
			{
				_inner.Dispose();
				_inner = null;
			}
		}

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException();
		}

		public new OleDbTransaction BeginTransaction()
		{
			return (OleDbTransaction)BeginDbTransaction(IsolationLevel.ReadCommitted);
		}

		/// <summary>
		/// The requested isolation level is ignored, and every transaction reports ReadCommitted;
		/// System.Data.OleDb passes the level on to the provider.
		/// </summary>
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			if (_inner == null)
			{
				throw new InvalidOperationException("BeginTransaction requires an open connection.");
			}
			return new OleDbTransaction(this, _inner.BeginTransaction());
		}

		protected override DbCommand CreateDbCommand()
		{
			return new OleDbCommand("", this);
		}

		protected override void Dispose(bool disposing)
		{
			Close();
			base.Dispose(disposing);
		}
	}

	public class OleDbTransaction : DbTransaction
	{
		private readonly OleDbConnection _connection;

		internal OleDbTransaction(OleDbConnection connection, SqliteTransaction inner)
		{
			_connection = connection;
			Inner = inner;
		}

		/// <summary>Null once committed or rolled back; commands then run outside it.</summary>
		internal SqliteTransaction Inner { get; private set; }
		public override IsolationLevel IsolationLevel => IsolationLevel.ReadCommitted;
		protected override DbConnection DbConnection => Inner == null ? null : _connection;

		public override void Commit()
		{
			// A second Commit or Rollback finds Inner null and throws NullReferenceException here,
			// where System.Data.OleDb throws InvalidOperationException for a completed
			// transaction.
			Inner.Commit();
			Inner = null;
		}

		public override void Rollback()
		{
			Inner.Rollback();
			Inner = null;
		}
	}

	/// <summary>Access's StrComp(a, b, compare): 0 compares binary, 1 as text; Null when a or b is.</summary>
	[SqliteFunction(Name = "StrComp", Arguments = 3, FuncType = FunctionType.Scalar)]
	internal class AccessStrComp : SqliteFunction
	{
		public override object Invoke(object[] args)
		{
			if (args[0] is DBNull || args[1] is DBNull)
			{
				return DBNull.Value;
			}
			StringComparison mode = Convert.ToInt32(args[2]) == 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			return (long)Math.Sign(string.Compare(Convert.ToString(args[0]), Convert.ToString(args[1]), mode));
		}
	}

	/// <summary>Access's Str(number): a leading space where the number is not negative.</summary>
	[SqliteFunction(Name = "Str", Arguments = 1, FuncType = FunctionType.Scalar)]
	internal class AccessStr : SqliteFunction
	{
		public override object Invoke(object[] args)
		{
			if (args[0] is DBNull)
			{
				return DBNull.Value;
			}
			double number = Convert.ToDouble(args[0], Globalization.CultureInfo.InvariantCulture);
			return (number < 0 ? "" : " ") + number.ToString("R", Globalization.CultureInfo.InvariantCulture);
		}
	}
}
