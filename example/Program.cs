/*
 * Builds a fresh survey.mdb with an empty 地籍 table. It then runs accessBrein2's insert, key
 * search, update, delete, SQL search and compaction on that file in turn, so each step sees what
 * the steps before it left. One field list serves every call, and one key object serves first the
 * update and then the delete.
 */
extern alias lib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CSBeFrameworkT.Class;
using MdbConvertAssister;
using OleDbCommand = lib::System.Data.OleDb.OleDbCommand;
using Field = MdbConvertAssister.accessBrein2._CSDb2FiledAndSendData;
using Line = MdbConvertAssister.accessBrein2.CSAssistOneLineWrite;

/// <summary>
/// Does the host's part: makes an empty Access file with one table of survey fields beside itself,
/// then calls accessBrein2 as a caller would and prints what each call returns.
/// </summary>
internal static class Program
{
	private static void Main()
	{
		string mdb = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "survey.mdb");
		string compacted = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "survey_compacted.mdb");
		// Writing zero bytes makes the file exist, which the wrapper's Open needs, and wipes any
		// table a previous run left, so the CREATE TABLE below meets no existing 地籍.
		File.WriteAllBytes(mdb, new byte[0]);
		// CompressOfMDB gives 0 when its destination already exists, so a copy from an earlier run
		// is removed first.
		File.Delete(compacted);
		using (OleDbWrapperT db = new OleDbWrapperT(mdb))
		{
			db.Open();
			db.ExecNonQuery(new OleDbCommand("CREATE TABLE 地籍 (大字 TEXT(50), 地番 TEXT(20), 面積 DOUBLE, 筆数 LONG)", null));
		}

		accessBrein2 brein = new accessBrein2();
		brein.SetDbParameter(mdb, "", "地籍", accessBrein2.DBTYPE_JET, "");
		// m_FldOutIndex runs 0 to 3 in the same order as the values that Row puts into each line.
		List<Field> fields = new List<Field>
		{
			new Field { m_FldName = "大字", m_DB_Fieldtype = Field.DB2_TYPE_TEXT, m_FldOutIndex = 0 },
			new Field { m_FldName = "地番", m_DB_Fieldtype = Field.DB2_TYPE_TEXT, m_FldOutIndex = 1 },
			new Field { m_FldName = "面積", m_DB_Fieldtype = Field.DB2_TYPE_DOUBLE, m_FldOutIndex = 2 },
			new Field { m_FldName = "筆数", m_DB_Fieldtype = Field.DB2_TYPE_INT32, m_FldOutIndex = 3 },
		};
		int err = 0;
		List<StringBuilder> rows = new List<StringBuilder>();

		List<Line> records = new List<Line> { Row("上野", "12-3", 120.5, 1), Row("上野", "12-4", 88.25, 2), Row("下野", "3", 300, 1) };
		Print("InsertDBRecordAll", brein.InsertDBRecordAll(fields, records, ref err), err, null);

		fields[1].m_KensakuKey = true;
		fields[1].m_ValueOfString = "12-3";
		Print("GetAssistDatabaseRecordAllsDB2 (地番 12-3)", brein.GetAssistDatabaseRecordAllsDB2(fields, rows, ref err), err, rows);
		Print("GetAssistDatabaseRecordAllsDB3 (地番 12-3)", brein.GetAssistDatabaseRecordAllsDB3(fields, rows, ref err), err, rows);
		fields[1].m_KensakuKey = false;

		accessBrein2.CSAstDataKeyIO key = new accessBrein2.CSAstDataKeyIO();
		// Only the 地番 part is marked and its m_strData is left unset, so the update matches rows
		// on the 地番 that each new line carries, 12-3 here.
		key.m_bKey[accessBrein2.AST_EXT_CHIBAN] = true;
		Print("UpdateDBRecordAll (12-3)", brein.UpdateDBRecordAll(fields, new List<Line> { Row("上野", "12-3", 250.75, 3) }, key, false, ref err), err, null);

		key.m_strData[accessBrein2.AST_EXT_CHIBAN] = "12-4";
		Print("DeleteDBRecord (12-4)", brein.DeleteDBRecord(new List<accessBrein2.CSAstDataKeyIO> { key }, ref err), err, null);

		// After the update and delete this lists 上野,12-3,250.75,3 and then 下野,3,300,1, because 地番
		// sorts as text and "12-3" comes before "3".
		Print("GetSearchDBRecords", brein.GetSearchDBRecords("SELECT 大字, 地番, 面積, 筆数 FROM 地籍 ORDER BY 地番", rows, ref err), err, rows);
		Console.WriteLine("CompressOfMDB: " + brein.CompressOfMDB(compacted, mdb));
	}

	private static Line Row(string ooaza, string chiban, double menseki, int hissu)
	{
		Line line = new Line();
		line.m_datas.AddRange(new object[] { ooaza, chiban, menseki, hissu });
		return line;
	}

	private static void Print(string job, string result, int err, List<StringBuilder> rows)
	{
		Console.WriteLine(job + ": err_code " + err + (result.Length > 0 ? ", " + result : ""));
		if (rows != null)
		{
			rows.ForEach(row => Console.WriteLine("  " + row));
			// Emptied so that the next call given the same list starts with no rows.
			rows.Clear();
		}
	}
}
