/*
 * xUnit tests that drive accessBrein2 against a new database file per test, made by TestDb with a
 * 地籍 table keyed on 地番. Most tests seed rows through InsertDBRecordAll via Seeded, act, and then
 * read the whole table back through Rows. Rows gives each row as comma-joined values and joins the
 * rows with ';'. Each call is checked both by the string it returns, which is empty on success
 * here, and by the err_code it sets by reference.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MdbConvertAssister;
using Xunit;
using Field = MdbConvertAssister.accessBrein2._CSDb2FiledAndSendData;
using Line = MdbConvertAssister.accessBrein2.CSAssistOneLineWrite;
using Key = MdbConvertAssister.accessBrein2.CSAstDataKeyIO;

public class AccessBrein2Tests
{
	/// <summary>
	/// The primary key on 地番 is what makes a second row with the same 地番 fail in the
	/// duplicate-insert test.
	/// </summary>
	private const string Table = "CREATE TABLE 地籍 (大字 TEXT(50), 地番 TEXT(20) PRIMARY KEY, 面積 DOUBLE, 筆数 LONG)";

	private static accessBrein2 Open(string path)
	{
		accessBrein2 db = new accessBrein2();
		db.SetDbParameter(path, "", "地籍", accessBrein2.DBTYPE_JET, "");
		return db;
	}

	private static List<Field> Fields()
	{
		string[] names = { "大字", "地番", "面積", "筆数" };
		int[] types = { Field.DB2_TYPE_TEXT, Field.DB2_TYPE_TEXT, Field.DB2_TYPE_DOUBLE, Field.DB2_TYPE_INT32 };
		// The types array runs parallel to the names, and m_FldOutIndex gives each field its
		// position in the lines that Row builds.
		return names.Select((name, i) => new Field { m_FldName = name, m_DB_Fieldtype = types[i], m_FldOutIndex = i }).ToList();
	}

	private static Line Row(string ooaza, string chiban, double menseki, int hissu)
	{
		Line line = new Line();
		line.m_datas.AddRange(new object[] { ooaza, chiban, menseki, hissu });
		return line;
	}

	/// <summary>
	/// Update tests pass null as the value, so the key only marks which part to match and the value
	/// comes from each line.
	/// </summary>
	private static Key KeyOf(int part, string value)
	{
		Key key = new Key();
		key.m_bKey[part] = true;
		key.m_strData[part] = value;
		return key;
	}

	/// <summary>A new file holding the table and these rows, put in through InsertDBRecordAll.</summary>
	private static accessBrein2 Seeded(params Line[] rows)
	{
		accessBrein2 db = Open(TestDb.Create(TestDb.NewPath(), Table));
		int err = 0;
		// Asserting the empty result here stops the test at the seed if the insert fails, before
		// any later check can mislead.
		Assert.Equal("", db.InsertDBRecordAll(Fields(), rows.ToList(), ref err));
		return db;
	}

	private static string Rows(accessBrein2 db)
	{
		List<StringBuilder> rows = new List<StringBuilder>();
		int err = 0;
		// Rows sort by 地番 as text, so "10" would come before "2"; the tests use single-digit or
		// zero-padded values so that this order is also numeric order.
		db.GetSearchDBRecords("SELECT 大字, 地番, 面積, 筆数 FROM 地籍 ORDER BY 地番", rows, ref err);
		return string.Join(";", rows);
	}

	[Fact]
	public void TableResetEmptiesTheTable()
	{
		accessBrein2 db = Seeded(Row("上野", "1", 1.5, 1));
		Assert.Equal("", db.TableReset());
		Assert.Equal("", Rows(db));
	}

	[Fact]
	public void GetFieldsGivesNamesAndTypesAndSetAssistDatabaseRecordUsesThem()
	{
		accessBrein2 db = Open(TestDb.Create(TestDb.NewPath(), Table));
		accessBrein2.CSAssistFieldInfos fields = new accessBrein2.CSAssistFieldInfos();
		int err = 0;
		Assert.Equal("", db.GetFields(fields, ref err));
		IEnumerable<string> got = fields.m_datas.Cast<accessBrein2.CSAssistFieldInfoOne>().Select(f => f.m_name + ":" + f.m_type);
		// A LONG column reports System.Int32 and a DOUBLE reports System.Double.
		Assert.Equal(new[] { "大字:System.String", "地番:System.String", "面積:System.Double", "筆数:System.Int32" }, got);

		ArrayList records = new ArrayList();
		// Every value goes in as a string and lands in the table columns in order, so "1.5" and
		// "2" read back as 1.5 and 2.
		foreach (string[] values in new[] { new[] { "上野", "1", "1.5", "2" }, new[] { "下野", "2", "3", "4" } })
		{
			CSAssistSyoyuData record = new CSAssistSyoyuData();
			record.m_OneRecordDatas.AddRange(values);
			records.Add(record);
		}
		Assert.Equal("", db.SetAssistDatabaseRecord(records));
		Assert.Equal("上野,1,1.5,2;下野,2,3,4", Rows(db));
	}

	[Fact]
	public void SetAssistDatabaseRecordAsAddsOneLineAndRefusesOtherTypes()
	{
		accessBrein2 db = Open(TestDb.Create(TestDb.NewPath(), Table));
		accessBrein2.CSAssistOneLineWrite line = new accessBrein2.CSAssistOneLineWrite();
		line.m_datas.Add(new accessBrein2.CSAssistOneLineWriteOfField { m_Head = "地番", m_DB_Fieldtype = "TEXT", m_ValueOfString = "7" });
		line.m_datas.Add(new accessBrein2.CSAssistOneLineWriteOfField { m_Head = "面積", m_DB_Fieldtype = "Double", m_ValueOfDouble = 2.5 });
		line.m_datas.Add(new accessBrein2.CSAssistOneLineWriteOfField { m_Head = "筆数", m_DB_Fieldtype = "integer", m_ValueOfInt32 = 3 });
		int err = 0;
		Assert.Equal("", db.SetAssistDatabaseRecordAs(line, ref err));
		// 大字 was given no value, so the row starts with an empty value: ",7,2.5,3". The type names
		// "TEXT", "Double" and "integer" are all accepted regardless of case.
		Assert.Equal(",7,2.5,3", Rows(db));

		line.m_datas.Add(new accessBrein2.CSAssistOneLineWriteOfField { m_Head = "大字", m_DB_Fieldtype = "date" });
		// One field of type "date" makes the whole call return this error text.
		Assert.Equal("field type error ADS-324d", db.SetAssistDatabaseRecordAs(line, ref err));
	}

	[Fact]
	public void GetAssistDatabaseRecordAllsDB2FindsByKey()
	{
		accessBrein2 db = Seeded(Row("上野", "1", 1.5, 2), Row("下野", "2", 3, 4));
		List<Field> fields = Fields();
		fields[1].m_KensakuKey = true;
		fields[1].m_ValueOfString = "2";
		List<StringBuilder> rows = new List<StringBuilder>();
		int err = 0;
		Assert.Equal("", db.GetAssistDatabaseRecordAllsDB2(fields, rows, ref err));
		Assert.Equal("下野,2,3,4", string.Join(";", rows));

		fields[1].m_ValueOfString = "9";
		rows.Clear();
		// With no matching row the call returns "0件" and adds nothing to rows.
		Assert.Equal("0件", db.GetAssistDatabaseRecordAllsDB2(fields, rows, ref err));
		Assert.Empty(rows);
	}

	[Fact]
	public void GetAssistDatabaseRecordAllsDB3JoinsFieldsWithStr()
	{
		accessBrein2 db = Seeded(Row("上野", "1", 1.5, 2), Row("下野", "2", -3, 4));
		List<Field> fields = Fields();
		fields[3].m_KensakuKey = true;
		fields[3].m_ValueOfInt32 = 4;
		List<StringBuilder> rows = new List<StringBuilder>();
		int err = 0;
		Assert.Equal("", db.GetAssistDatabaseRecordAllsDB3(fields, rows, ref err));
		// The search here is on the integer 筆数 = 4. Str puts a space before a number that is not
		// negative, so 4 shows as " 4" while -3 stays "-3".
		Assert.Equal("下野,2,-3, 4", string.Join(";", rows));
	}

	[Fact]
	public void InsertDBRecordAllNotesADuplicateAndKeepsTheRest()
	{
		accessBrein2 db = Seeded(Row("上野", "1", 1.5, 2));
		int err = 0;
		string result = db.InsertDBRecordAll(Fields(), new List<Line> { Row("下野", "2", 3, 4), Row("中野", "1", 5, 6), Row("北野", "3", 7, 8) }, ref err);
		// The second line repeats 地番 "1": err_code becomes -5, the result lists that 地番 followed
		// by CRLF, and the lines before and after it are still inserted.
		Assert.Equal(-5, err);
		Assert.Equal("1\r\n", result);
		Assert.Equal("上野,1,1.5,2;下野,2,3,4;北野,3,7,8", Rows(db));
	}

	[Fact]
	public void UpdateDBRecordAllOverwritesByKey()
	{
		accessBrein2 db = Seeded(Row("上野", "1", 1.5, 2), Row("下野", "2", 3, 4));
		int err = 0;
		Assert.Equal("", db.UpdateDBRecordAll(Fields(), new List<Line> { Row("西野", "2", 9, 9) }, KeyOf(accessBrein2.AST_EXT_CHIBAN, null), true, ref err));
		Assert.Equal(0, err);
		// The row whose 地番 matches the line's, 2, is overwritten whole, while row 1 is untouched.
		Assert.Equal("上野,1,1.5,2;西野,2,9,9", Rows(db));
	}

	[Fact]
	public void UpdateDBRecordAllRollsBackOnAKeyThatMatchesTwoRows()
	{
		accessBrein2 db = Seeded(Row("上野", "1", 1.5, 2), Row("下野", "2", 3, 4), Row("下野", "3", 5, 6));
		int err = 0;
		List<Line> records = new List<Line> { Row("上野", "1", 8, 8), Row("下野", "2", 9, 9) };
		string result = db.UpdateDBRecordAll(Fields(), records, KeyOf(accessBrein2.AST_EXT_OOAZA, null), true, ref err);
		// 大字 "下野" matches two rows, so err_code becomes -1 and the message quotes the key. The
		// unique 上野 update from the first line is undone as well, leaving the table exactly as
		// seeded.
		Assert.Equal(-1, err);
		Assert.Contains("大字：\"下野\"", result);
		Assert.Equal("上野,1,1.5,2;下野,2,3,4;下野,3,5,6", Rows(db));
	}

	[Fact]
	public void UpdateDBRecordAllOfManyRecordsShowsProgress()
	{
		// 1001 rows with 地番 "0000" to "1000", each 筆数 0; every 筆数 is then set to 1, so a sum of
		// 1001 proves that every row was updated.
		Line[] rows = Enumerable.Range(0, 1001).Select(i => Row("上野", i.ToString("D4"), i, 0)).ToArray();
		accessBrein2 db = Seeded(rows);
		foreach (Line row in rows)
		{
			row.m_datas[3] = 1;
		}
		int err = 0;
		Assert.Equal("", db.UpdateDBRecordAll(Fields(), rows.ToList(), KeyOf(accessBrein2.AST_EXT_CHIBAN, null), false, ref err));
		List<StringBuilder> sum = new List<StringBuilder>();
		db.GetSearchDBRecords("SELECT SUM(筆数) FROM 地籍", sum, ref err);
		// SUM comes back as Int32 through the reader stub, so it prints "1001".
		Assert.Equal("1001", sum[0].ToString());
	}

	[Fact]
	public void DeleteDBRecordRemovesByKeys()
	{
		accessBrein2 db = Seeded(Row("上野", "1", 1.5, 2), Row("下野", "2", 3, 4), Row("北野", "3", 5, 6));
		int err = 0;
		List<Key> keys = new List<Key> { KeyOf(accessBrein2.AST_EXT_CHIBAN, "1"), KeyOf(accessBrein2.AST_EXT_CHIBAN, "3") };
		Assert.Equal("", db.DeleteDBRecord(keys, ref err));
		Assert.Equal("下野,2,3,4", Rows(db));
		// An empty key list returns "NonData".
		Assert.Equal("NonData", db.DeleteDBRecord(new List<Key>(), ref err));
	}

	[Fact]
	public void GetSearchDBRecordsRunsTheGivenSql()
	{
		accessBrein2 db = Seeded(Row("上野", "1", 1.5, 2), Row("下野", "2", 3, 4));
		List<StringBuilder> rows = new List<StringBuilder>();
		int err = 0;
		// TOP 1 with DESC keeps only 地番 "2", 筆数 4 * 10 gives 40, and "件" is a double-quoted string
		// literal, which the command stub turns into SQLite form.
		Assert.Equal("", db.GetSearchDBRecords("SELECT TOP 1 地番, 筆数 * 10, \"件\" FROM 地籍 ORDER BY 地番 DESC", rows, ref err));
		Assert.Equal("2,40,件", string.Join(";", rows));
	}

	[Fact]
	public void CompressOfMDBCopiesOnceToANewFile()
	{
		string source = TestDb.Create(TestDb.NewPath(), Table);
		accessBrein2 db = Open(source);
		int err = 0;
		db.InsertDBRecordAll(Fields(), new List<Line> { Row("上野", "1", 1.5, 2) }, ref err);
		string target = TestDb.NewPath();
		// 1 means the compacted copy was written, and opening it shows the inserted row; a second
		// call onto the now-existing target gives 0.
		Assert.Equal(1, db.CompressOfMDB(target, source));
		Assert.Equal("上野,1,1.5,2", Rows(Open(target)));
		Assert.Equal(0, db.CompressOfMDB(target, source));
	}

	[Fact]
	public void AMissingFileOrNoParametersGiveErrCodeMinusOne()
	{
		int err = 0;
		Open(TestDb.NewPath()).InsertDBRecordAll(Fields(), new List<Line>(), ref err);
		// The file at a new path was never created, so err_code is -1 even though no lines were
		// given.
		Assert.Equal(-1, err);
		err = 0;
		new accessBrein2().GetSearchDBRecords("SELECT 1", new List<StringBuilder>(), ref err);
		// An accessBrein2 whose SetDbParameter was never called also sets -1.
		Assert.Equal(-1, err);
	}

	[Fact]
	public void GetOneRecordReadsTheNewestLogRow()
	{
		string path = TestDb.Create(TestDb.NewPath(), "CREATE TABLE logtable (id LONG, QRDATE DATETIME)",
			"INSERT INTO logtable VALUES (5, '2026-12-01 09:00:00')",
			"INSERT INTO logtable VALUES (7, '2026-12-02 09:00:00')",
			"INSERT INTO logtable VALUES (6, '2026-11-30 09:00:00')");
		accessBrein2 db = new accessBrein2();
		db.SetDbParameter(path, "", "logtable", accessBrein2.DBTYPE_JET, "");
		Assert.Equal("", db.GetOneRecord(0));
		Assert.Equal(1, db.GetRecordCount());
		// id 7 has the latest QRDATE although it was inserted second, so the row is chosen by date
		// and not by insert order.
		Assert.Equal("7,", db.GetRecord(0));
	}
}
