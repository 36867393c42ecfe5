/*
 * xUnit tests of OleDbWrapperT on new files holding a 林班 table, covering commit and rollback,
 * reading into DataTables, writing a DataTable back, the default file, and Open on a missing file.
 * Sql builds every command with a null connection, and each is passed to the wrapper only after
 * Open.
 */
extern alias lib;
using System;
using System.Data;
using System.IO;
using CSBeFrameworkT.Class;
using Xunit;
using OleDbCommand = lib::System.Data.OleDb.OleDbCommand;

public class OleDbWrapperTTests
{
	private const string Table = "CREATE TABLE 林班 (林班 TEXT(10) PRIMARY KEY, 面積 DOUBLE)";

	private static OleDbCommand Sql(string text)
	{
		return new OleDbCommand(text, null);
	}

	private static int Count(OleDbWrapperT db)
	{
		// The unboxing cast needs exactly Int32; COUNT(*) arrives as Int32 through the reader
		// stub.
		return (int)db.ExecScaler(Sql("SELECT COUNT(*) FROM 林班"));
	}

	[Fact]
	public void CommitKeepsARowAndRollbackLeavesNone()
	{
		string path = TestDb.Create(TestDb.NewPath(), Table);
		using (OleDbWrapperT db = new OleDbWrapperT(path))
		{
			db.Open();
			db.BeginTransaction();
			Assert.Equal(1, db.ExecNonQuery(Sql("INSERT INTO 林班 VALUES ('1', 2.5)")));
			db.Commit();
		}
		// A second wrapper on the same file sees the committed row, and the rolled-back insert is
		// gone, so the count is 1.
		using (OleDbWrapperT db = new OleDbWrapperT(path))
		{
			db.Open();
			db.BeginTransaction();
			db.ExecNonQuery(Sql("INSERT INTO 林班 VALUES ('2', 3.5)"));
			db.Rollback();
			Assert.Equal(1, Count(db));
		}
	}

	[Fact]
	public void GetDataTableAndGetDataTable2ReturnTheRows()
	{
		using (OleDbWrapperT db = new OleDbWrapperT(TestDb.Create(TestDb.NewPath(), Table, "INSERT INTO 林班 VALUES ('1', 2.5)")))
		{
			db.Open();
			DataTable table = db.GetDataTable(Sql("SELECT * FROM 林班"));
			Assert.Equal(new object[] { "1", 2.5 }, table.Rows[0].ItemArray);
			table = db.GetDataTable2(Sql("SELECT * FROM 林班"));
			Assert.Equal(new object[] { "1", 2.5 }, table.Rows[0].ItemArray);
			table = db.GetDataTable2(Sql("SELECT * FROM 林班 WHERE 林班 = '9'"));
			// When no row matches, GetDataTable2 gives a table with no columns at all.
			Assert.Empty(table.Columns);
		}
	}

	[Fact]
	public void UpdateWritesEditedAndAddedRowsBack()
	{
		using (OleDbWrapperT db = new OleDbWrapperT(TestDb.Create(TestDb.NewPath(), Table, "INSERT INTO 林班 VALUES ('1', 2.5)")))
		{
			db.Open();
			DataTable table = db.GetDataTable(Sql("SELECT * FROM 林班"));
			table.Rows[0]["面積"] = 4.0;
			table.Rows.Add("2", 5.0);
			// 2 counts the edited row and the added row; the sum is 4.0 + 5.0 = 9.0.
			Assert.Equal(2, db.Update(table, Sql("SELECT * FROM 林班")));
			Assert.Equal(9.0, (double)db.ExecScaler(Sql("SELECT SUM(面積) FROM 林班")));
		}
	}

	[Fact]
	public void TheDefaultConstructorOpensDataSysDB()
	{
		string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
		Directory.CreateDirectory(data);
		// The default constructor opens Data/SysDB.mdb under the base directory, so the test
		// creates that file there first.
		TestDb.Create(Path.Combine(data, "SysDB.mdb"), Table, "INSERT INTO 林班 VALUES ('1', 2.5)");
		using (OleDbWrapperT db = new OleDbWrapperT())
		{
			db.Open();
			Assert.Equal(1, Count(db));
		}
	}

	[Fact]
	public void OpenOnAMissingFileThrows()
	{
		using (OleDbWrapperT db = new OleDbWrapperT(TestDb.NewPath()))
		{
			// The constructor alone does not throw; only Open meets the missing file.
			Assert.Throws<FileNotFoundException>(() => db.Open());
		}
	}
}
