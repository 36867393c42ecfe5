// Stand-in for JRO (Microsoft Jet and Replication Objects, a COM library), off Windows only:
// JetEngine.CompactDatabase writes a compacted copy of the source database, the SQLite file that the
// OLE DB stand-in opens, to the destination (VACUUM INTO). Like JRO it fails when the source is
// missing or the destination already exists.
using System.Data.OleDb;
using System.IO;
using Mono.Data.Sqlite;

namespace JRO
{
	public interface JetEngine
	{
		void CompactDatabase(string SourceConnection, string Destconnection);
	}

	public class JetEngineClass : JetEngine
	{
		public void CompactDatabase(string SourceConnection, string Destconnection)
		{
			string target = OleDbConnection.Locate(Destconnection);
			if (File.Exists(target))
			{
				throw new IOException("Database already exists: " + target);
			}
			using (OleDbConnection source = new OleDbConnection(SourceConnection))
			{
				source.Open();
				using (SqliteCommand command = source.Inner.CreateCommand())
				{
					command.CommandText = "VACUUM INTO ?";
					command.Parameters.Add(new SqliteParameter { Value = target });
					command.ExecuteNonQuery();
				}
			}
		}
	}
}
