extern alias lib;
using System.IO;
using CSBeFrameworkT.Class;
using Xunit;
using OleDbCommand = lib::System.Data.OleDb.OleDbCommand;

// The tests share the program folder and show forms: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Makes an Access file as a host program would: an empty file, then its DDL.</summary>
internal static class TestDb
{
	public static string NewPath()
	{
		return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".mdb");
	}

	public static string Create(string path, params string[] statements)
	{
		File.WriteAllBytes(path, new byte[0]);
		using (OleDbWrapperT db = new OleDbWrapperT(path))
		{
			db.Open();
			foreach (string sql in statements)
			{
				db.ExecNonQuery(new OleDbCommand(sql, null));
			}
		}
		return path;
	}
}
