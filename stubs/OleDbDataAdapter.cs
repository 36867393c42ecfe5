// Stand-in for System.Data.OleDb's OleDbDataAdapter and OleDbCommandBuilder, off Windows only:
// System.Data's DbDataAdapter fills and updates through the stand-in's OleDbCommand, and the builder
// writes the insert, update and delete commands (? placeholders) from the select's key columns.
using System.Data.Common;

namespace System.Data.OleDb
{
	public class OleDbDataAdapter : DbDataAdapter
	{
		public OleDbDataAdapter(OleDbCommand selectCommand)
		{
			SelectCommand = selectCommand;
		}

		public event EventHandler<RowUpdatingEventArgs> RowUpdating;

		protected override void OnRowUpdating(RowUpdatingEventArgs value)
		{
			RowUpdating?.Invoke(this, value);
		}
	}

	public class OleDbCommandBuilder : DbCommandBuilder
	{
		public OleDbCommandBuilder(OleDbDataAdapter adapter)
		{
			DataAdapter = adapter;
		}

		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) { }

		protected override string GetParameterName(int parameterOrdinal) => "p" + parameterOrdinal;
		protected override string GetParameterName(string parameterName) => "@" + parameterName;
		protected override string GetParameterPlaceholder(int parameterOrdinal) => "?";

		protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
		{
			if (adapter == DataAdapter)
			{
				((OleDbDataAdapter)adapter).RowUpdating -= Handler;
			}
			else
			{
				((OleDbDataAdapter)adapter).RowUpdating += Handler;
			}
		}

		private void Handler(object sender, RowUpdatingEventArgs e)
		{
			RowUpdatingHandler(e);
		}
	}
}
