/*
 * Wraps one OleDbConnection to an Access .mdb file, either Data\SysDB.mdb under the program folder
 * or a path the caller gives. The OLE DB provider is chosen from the process bitness. A caller
 * opens the connection with Open and may call BeginTransaction. Each command method then binds the
 * given command to the shared connection and, once a transaction exists, to that transaction.
 * Commit and Rollback act on the stored transaction, and Dispose releases the transaction and then
 * closes and disposes the connection.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace CSBeFrameworkT.Class
{
	/// <summary>
	/// OleDB データベース接続クラスです。
	/// </summary>
	public class OleDbWrapperT : IDisposable
	{
		private OleDbConnection _connection;
		private OleDbTransaction _transaction;
		private bool _disposed;

		private string ConnectionString = "";

		private string _ConnectionProvider = "";

		/// <summary>
		/// 標準接続
		/// </summary>
		public OleDbWrapperT()
		{
			// IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one. The Jet 4.0 OLE DB
			// provider is only available to 32-bit processes, so "8" selects ACE 12.0.
			switch (Convert.ToString(System.IntPtr.Size))
			{
				case "4":	//	32bit
					_ConnectionProvider = "Provider=Microsoft.Jet.OLEDB.4.0;";
					break;
				case "8":	//	64bit
					_ConnectionProvider = "Provider=Microsoft.Ace.OLEDB.12.0;";
					break;
				default:	//	その他
					_ConnectionProvider = "Provider=Microsoft.Jet.OLEDB.4.0;";
					break;
			}
			// Combined, because a host may give BaseDirectory without its trailing separator.
			ConnectionString = _ConnectionProvider + "Data Source=" + System.IO.Path.Combine(GetSystemConfigDirectoryPath(), @"Data\SysDB.mdb");
			// The connection is created closed, so Open must be called before ExecNonQuery,
			// ExecScaler, GetDataTable2 or BeginTransaction.
			_connection = new OleDbConnection(ConnectionString);
		}

		/// <summary>
		/// 指定されたデータベースファイルで接続
		/// </summary>
		/// <param name="DataSourceFilePath">XXXXXX.mdbのフルパス</param>
		public OleDbWrapperT(string DataSourceFilePath)
		{
			switch (Convert.ToString(System.IntPtr.Size))
			{
				case "4":	//	32bit
					_ConnectionProvider = "Provider=Microsoft.Jet.OLEDB.4.0;";
					break;
				case "8":	//	64bit
					_ConnectionProvider = "Provider=Microsoft.Ace.OLEDB.12.0;";
					break;
				default:	//	その他
					_ConnectionProvider = "Provider=Microsoft.Jet.OLEDB.4.0;";
					break;
			}
			// The path is appended as given, e.g. C:\db\a.mdb yields "Provider=...;Data
			// Source=C:\db\a.mdb".
			ConnectionString = _ConnectionProvider + "Data Source=" + DataSourceFilePath;
			_connection = new OleDbConnection(ConnectionString);
		}

		protected void Dispose(bool disposing)
		{
			// Makes a second Dispose do nothing.
			if (!_disposed)
			{
				if(disposing)
				{
					if (_transaction != null)
					{
						_transaction.Dispose();
					}
					if (_connection != null)
					{
						// Close only acts when the state is Open, so disposing a never-opened
						// connection is fine.
						Close();
						_connection.Dispose();
					}
				}
				_disposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public OleDbTransaction BeginTransaction()
		{
			try
			{
				// Needs an open connection. The transaction stays in _transaction, which Commit
				// and Rollback do not clear, and is attached to each later command run through
				// this object.
				_transaction = _connection.BeginTransaction();
				return _transaction;
			}
			catch (Exception)
			{
				// A bare throw rethrows with the original stack trace, as do the other catch
				// blocks here.
				throw;
			}
		}

		public void Close()
		{
			try
			{
				if (_connection != null && _connection.State == ConnectionState.Open)
				{
					_connection.Close();
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		public void Commit()
		{
			try
			{
				if (_transaction != null)
				{
					_transaction.Commit();
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		public int ExecNonQuery(OleDbCommand command)
		{
			try
			{
				// Overwrites any connection the caller set on the command.
				command.Connection = _connection;
				if (_transaction != null)
				{
					command.Transaction = _transaction;
				}
				return command.ExecuteNonQuery();
			}
			catch (Exception)
			{
				throw;
			}
		}

		public object ExecScaler(OleDbCommand command)
		{
			try
			{
				command.Connection = _connection;
				if (_transaction != null)
				{
					command.Transaction = _transaction;
				}
				// ExecuteScalar returns the first column of the first row, or null when there are
				// no rows.
				return command.ExecuteScalar();
			}
			catch (Exception)
			{
				throw;
			}
		}

		public DataTable GetDataTable(OleDbCommand command)
		{
			DataTable dt = new DataTable();

			try
			{
				command.Connection = _connection;
				if (_transaction != null)
				{
					command.Transaction = _transaction;
				}
				OleDbDataAdapter da = new OleDbDataAdapter(command);
				// The builder attaches itself to the adapter when it is constructed, even though
				// the variable is never read.
				OleDbCommandBuilder bd = new OleDbCommandBuilder(da);
				// Fill opens a closed connection itself and closes it again afterwards, so unlike
				// GetDataTable2 this works without Open.
				da.Fill(dt);
				return dt;
			}
			catch (Exception)
			{
				if (dt != null)
				{
					dt.Dispose();
					dt = null;
				}
				throw;
			}
		}

		public DataTable GetDataTable2(OleDbCommand command)
		{
			DataTable dt = new DataTable();
			OleDbDataReader dr = null;
			try
			{
				command.Connection = _connection;
				if (_transaction != null)
				{
					command.Transaction = _transaction;
				}
				dr = command.ExecuteReader();
				// With no rows Load is skipped, so the returned table has no columns as well as no
				// rows.
				if (dr.HasRows)
				{
					dt.Load(dr);
				}
				return dt;
			}
			catch (Exception)
			{
				if (dt != null)
				{
					dt.Dispose();
					dt = null;
				}
				throw;
			}
			finally
			{
				// Load may already have closed the reader, hence the IsClosed check; this runs on
				// success and on failure.
				if (dr != null && dr.IsClosed == false)
				{
					dr.Close();
				}
				dr = null;
			}
		}

		public void Open()
		{
			try
			{
				_connection.Open();
			}
			catch (Exception)
			{
				throw;
			}
		}

		public void Rollback()
		{
			try
			{
				if (_transaction != null)
				{
					_transaction.Rollback();
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		public int Update(DataTable source, OleDbCommand command)
		{
			try
			{
				command.Connection = _connection;
				if (_transaction != null)
				{
					command.Transaction = _transaction;
				}
				OleDbDataAdapter da = new OleDbDataAdapter(command);
				// The builder generates the INSERT, UPDATE and DELETE commands from the SELECT in
				// the command, which needs a primary key or unique column. da.Update returns the
				// number of rows it saved.
				OleDbCommandBuilder bd = new OleDbCommandBuilder(da);
				return da.Update(source);
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// システム配置のフォルダ名を返す
		/// </summary>
		/// <returns>フォルダ名</returns>
		private static string  GetSystemConfigDirectoryPath()
		{
			//	プログラム配置フォルダ
			return System.AppDomain.CurrentDomain.BaseDirectory;
		}

	}
}
