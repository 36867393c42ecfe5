/*
 * Wraps OLE DB access to one Access table for the assist import and export. A caller first stores
 * the path, table name and database type with SetDbParameter. Most operations then build their
 * connection from those fields through GetConnectionString, open it, run their SQL and close it
 * again. Reads turn each result row into one comma-separated string, appended to a list the caller
 * supplies. Writes bind values by position to "?" placeholders, and the bulk insert, update and
 * delete variants run inside one transaction. GetFields must run before SetAssistDatabaseRecord,
 * because it fills the column-name list that insert depends on.
 */
namespace MdbConvertAssister
{
	using System;
	using System.Data.OleDb;
	using System.Windows.Forms;

	/// <summary>
	/// accessBrein2 の概要の説明
	/// </summary>
	public class accessBrein2
	{
		/// <summary>
		/// Stage marker. TableReset, SetAssistDatabaseRecord and GetOneRecord reset it to 0.
		/// GetOneRecord raises it to 1, 2 and 3 as it passes connection open, query preparation and
		/// reader creation. After a failed GetOneRecord, 0 means the open failed and 2 means the
		/// query failed.
		/// </summary>
		public int m_ErrLevel ;
		/// <summary>
		/// Row count of the last GetOneRecord, returned by GetRecordCount. It stays 0 until
		/// GetOneRecord finishes a read.
		/// </summary>
		private int m_record_count ;
		/// <summary>
		/// Column names of m_TableName in table order. GetFields fills it and
		/// SetAssistDatabaseRecord reads it to build its insert. It is null until GetFields gets
		/// past query execution.
		/// </summary>
		protected System.Collections.ArrayList m_MdbFieldHeadders ;
        /// <summary>
        /// Codes for m_DBType. Only DBTYPE_JET leads to a provider connection string in
        /// GetConnectionString. It is also the only code that gets SQL text in GetFields,
        /// GetOneRecord and GetAssistDatabaseRecordAllsDB2.
        /// </summary>
        public static int DBTYPE_NONDB                = 0 ;
        public static int DBTYPE_JET                = 1 ;
		public static int DBTYPE_SQLSERVER2005    = 2 ;
		public static int DBTYPE_POSTGRESQL        = 3 ;
		
		/// <summary>
		/// Connection and target settings. SetDbParameter writes them and SetDbParameterFree clears
		/// them. Most SQL built here targets m_TableName, and most connections come from
		/// m_SourceDBPath.
		/// </summary>
		private string m_SourceDBPath ;
		private string m_DBName ;
		private string m_TableName ;
		private string m_SerlalField ;
		private int m_DBType ;
		/// <summary>
		/// Strings produced by GetOneRecord, read back by GetArrayRecord and GetRecord. It is null
		/// from construction until GetOneRecord or GetFields replaces it with a new list.
		/// </summary>
		private System.Collections.ArrayList m_OutputArray ;

		public void testFinc() 
		{
			System.Collections.ArrayList wM_MdbFieldHeadders = new System.Collections.ArrayList();
			wM_MdbFieldHeadders.Add( "123" ) ;
		}

		/// <summary>
		/// Accessに対するパラメータを設定する。
		/// ・ソースPath                            ・・・ dbpath          
		/// ・ソースデータベース名                空文字列可・・・ dbname            
		/// ・ソーステーブル名                    ・・・ tablename       
		/// ・ソースデータベースの型            ・・・ dbtype（DBTYPEの条件参照）
		/// ・(入力時)フィールド定義テーブルのキー ・・・ serlalField
		/// </summary>
		/// <param name="dbpath"></param>
		/// <param name="dbname"></param>
		/// <param name="logtable"></param>
		/// <param name="dbtype"></param>
		/// <param name="serlalField"></param>
		public void SetDbParameter( string dbpath , string dbname , string logtable , int dbtype , string serlalField )
		{
			// TableReset and the insert, update, delete and select builders splice the table
			// argument stored in m_TableName straight into their SQL text.
			m_SourceDBPath = dbpath ;
			m_DBName = dbname ;
			m_TableName = logtable ;
			m_DBType = dbtype ;
			m_SerlalField = serlalField ;
		}
		public void SetDbParameterFree()
		{
			// Returning to DBTYPE_NONDB makes GetConnectionString yield an empty string. Later
			// operations then fail at con.Open and report through their open-failure path.
			m_SourceDBPath = "" ;
			m_DBName = "" ;
			m_TableName = "" ;
			m_DBType = DBTYPE_NONDB ;
			m_SerlalField = "" ;
		}

		/// <summary>
		/// 総レコード数取得
		/// </summary>
		/// <returns></returns>
		public int GetRecordCount()
		{
			return m_record_count ;
		}
		public string GetArrayRecord( int index )
		{
			// Valid indexes run from 0 to GetRecordCount() - 1 after GetOneRecord. Until
			// GetOneRecord or GetFields creates m_OutputArray, the list is null and this lookup
			// throws.
			return (string)m_OutputArray[index] ;
		}
		public string GetRecord( int index )
		{
			// Same lookup as GetArrayRecord. An index outside the list makes ArrayList throw
			// ArgumentOutOfRangeException.
			return (string)(m_OutputArray[index]) ;
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public accessBrein2()
		{
			// The object starts as DBTYPE_NONDB with no output list, so SetDbParameter must be
			// called before any operation can connect.
			m_DBType = DBTYPE_NONDB ;
			m_OutputArray = null ;
			m_ErrLevel = 0 ;
			m_record_count = 0 ;
		}

		/// <summary>
		/// コネクションストリングを得る内部専用。
		/// インスタンス変数から作る。
		/// </summary>
		/// <returns></returns>
		private string GetConnectionString()
		{
			string connection_string ;
			// Starts empty, so DBTYPE_NONDB, or any value not matched below, returns an empty
			// connection string.
			connection_string = "" ;		
			if( m_DBType == DBTYPE_JET )
			{
				// The ACE 12.0 OLE DB provider opens the file named by m_SourceDBPath as its Data
				// Source.
				connection_string = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + m_SourceDBPath ;
			}
			else if ( m_DBType == DBTYPE_SQLSERVER2005 )
			{
				connection_string = "!まだ" ;
			}
			else if ( m_DBType == DBTYPE_POSTGRESQL )
			{
				connection_string = "!まだ" ;
			}
			return connection_string ;
		}
		/// <summary>
		/// 更新に向けて、指定テーブルのレコードを全スルー
		/// </summary>
		/// <returns></returns>
		public string TableReset()
		{
			// Resets the stage marker, though nothing later in this method raises it again.
			m_ErrLevel = 0 ;
		
			string err_string ;
			err_string = "" ;

			//コネクション文字列作成
			string connection_string ;
			connection_string = GetConnectionString() ;
			
			//コネクション・データベースオープン
			OleDbConnection con = new OleDbConnection();
			con.ConnectionString = connection_string ;
			try
			{
				con.Open();
			}
			catch( Exception e )
			{
				err_string = e.ToString() ;
				return err_string ;			
			}

			// err_level is never changed, so a failure message always ends with "dameErrlev:0".
			int err_level = 0 ;

			string sql_comand ;
			try
			{
				// There is no WHERE clause, so every row of m_TableName is removed while the table
				// itself stays.
				sql_comand = "delete from " ;
				sql_comand += m_TableName ;			

				OleDbCommand command = null ;
				command = new OleDbCommand(sql_comand ,con );
				command.ExecuteNonQuery();
			}
			catch( Exception e )
			{
				err_string = e.ToString() + "  dameErrlev:" + err_level.ToString() ;
			}
			// Reached both on success and after a failed delete, so the connection is closed
			// before the message returns; the message is empty on success.
			con.Close();
			return err_string ;
		}
		/// <summary>
		/// Accessにテーブルを作りデータをセットする
		/// ASSIST用
		/// </summary>
		/// <param name="pAssistMDBAlls"></param>
		/// <returns></returns>
		public string SetAssistDatabaseRecord( System.Collections.ArrayList pAssistMDBAlls )
		{
			// Clears the stage marker before the inserts begin.
			m_ErrLevel = 0 ;
		
			string err_string ;
			err_string = "" ;

			//コネクション文字列作成
			string connection_string ;
			connection_string = GetConnectionString() ;
			
			//コネクション・データベースオープン
			OleDbConnection con = new OleDbConnection();
			con.ConnectionString = connection_string ;
			try
			{
				con.Open();
			}
			catch( Exception e )
			{
				err_string = e.ToString() ;
				return err_string ;			

			}

			int err_level = 0 ;

			// Rows are inserted one statement at a time without a transaction, so rows written
			// before a failure stay in the table.
			foreach( CSAssistSyoyuData pAssistMDBOne in pAssistMDBAlls )
			{
				try
				{
					OleDbCommand command ;
					command = null ;

					{
						// The column list comes from m_MdbFieldHeadders, so GetFields must have
						// run for the same table. For headers A, B and C this builds "insert into
						// T(A,B,C) values(?,?,?)". The same text is rebuilt for each record.
						int str_count = m_MdbFieldHeadders.Count ;
						string com_init = "" ;
						string com_init2 = "";
						for (int field_index = 0; field_index < str_count; field_index ++)
						{
							if( field_index != 0 )
							{
								com_init += "," ;
								com_init2 += "," ;
							}
							string buff = ((string)(m_MdbFieldHeadders[field_index]));
							com_init += buff;
							com_init2 += "?";
						}
												
						string sql_comand ;

						sql_comand = "insert into " + m_TableName + "(" ;
						sql_comand += com_init;
						sql_comand += ") values(";
						sql_comand += com_init2;
						sql_comand += ")";

						
						command = new OleDbCommand(sql_comand ,con );

						for (int field_index = 0; field_index < str_count; field_index ++)
						{
							string field_name;
							string field_value;
							field_name = (string)m_MdbFieldHeadders[field_index];
							// Values are matched to headers by position and cast to string.
							// m_OneRecordDatas needs at least as many entries as there are
							// headers.
							field_value = (string)(pAssistMDBOne.m_OneRecordDatas[field_index]);			
							// OleDb binds "?" placeholders in the order parameters are added, so
							// the header names given here only label the parameters.
							command.Parameters.Add( new OleDbParameter( field_name , field_value ) ) ;
						}
						command.ExecuteNonQuery();
					}
				}
				catch( Exception e )
				{
					err_string = e.ToString()+ "  dameErrlev:" + err_level.ToString() ;
					// The first failing row stops the loop, and its exception text plus the
					// err_level suffix is returned.
					break;
				}
			}


			con.Close();
			return err_string ;

		}

		/// <summary>
		/// フィールドの情報を得てインスタンスに保持
		/// </summary>
		/// <returns></returns>
		public string GetFields( CSAssistFieldInfos fields , ref int err_code ) 
		{
			

			// Previous contents of fields are discarded first, so a failed call leaves the caller
			// with an empty list.
			fields.Free() ;

			err_code = 0;
			OleDbCommand command = null ;
			string err_string ;
			err_string = "" ;
			string connection_string ;
			connection_string = GetConnectionString() ;
			OleDbConnection con = new OleDbConnection();
			
			// As a side effect, m_OutputArray becomes a new empty list, dropping the results of an
			// earlier GetOneRecord.
			m_OutputArray = new System.Collections.ArrayList();

			con.ConnectionString = connection_string ;
			try
			{
				con.Open();
			}
			catch( Exception e )
			{
				// -1 means the connection did not open. -2 below means the query could not be
				// executed.
				err_code = -1 ;
				return e.ToString() ;
			}

			string sql_comand = "" ;
			if( m_DBType == DBTYPE_JET )
			{
				// TOP 1 keeps the read small. Only the reader's metadata is used below and Read is
				// never called, so names and types come back even when the table has no rows.
				sql_comand = "SELECT top 1 * FROM " + m_TableName ;
			}


			OleDbDataReader dr =null ;
			//コマンドインスタンス作成
			command = new OleDbCommand( sql_comand , con );
			try
			{
				dr = command.ExecuteReader  ();
			}
			catch( Exception e )
			{
				err_code = -2 ;
				con.Close();
				return e.ToString() ;
			}


			// Each column goes into both lists in the same order. The caller gets a
			// CSAssistFieldInfoOne with a .NET type name such as "System.Int32".
			// m_MdbFieldHeadders gets the bare name for SetAssistDatabaseRecord.
			m_MdbFieldHeadders = new System.Collections.ArrayList();
			for( int col = 0 , count = dr.FieldCount ; col < count ; col ++ ) 
			{
				CSAssistFieldInfoOne oneone ;
				oneone = new CSAssistFieldInfoOne() ;

				string fldTypeString;
				fldTypeString = dr.GetFieldType(col).ToString();
				oneone.m_type = fldTypeString ;

				string one ;
				one = dr.GetName(col);
				oneone.m_name = one ;
				fields.m_datas.Add( oneone ) ;
				m_MdbFieldHeadders.Add( one ) ;
			}
			// The reader is closed before the connection, and an empty err_string signals success.
			dr.Close();
			//接続停止
			con.Close();

			return err_string ;
		}

		public string GetOneRecord( int index )
		{
			m_ErrLevel = 0 ;

			OleDbCommand command = null ;
			string err_string ;
			err_string = "" ;
			string connection_string ;
			connection_string = GetConnectionString() ;
            OleDbConnection con = new OleDbConnection();
			
			// The result list is replaced before connecting, so an open failure leaves it empty
			// rather than holding the previous rows.
			m_OutputArray = new System.Collections.ArrayList();

			con.ConnectionString = connection_string ;
			try
			{
				con.Open();
			}
			catch( Exception e )
			{
				return e.ToString() ;
			}
			m_ErrLevel = 1 ;

			string sql_comand = "";
			
			m_ErrLevel = 2 ;
			// m_record_count is cleared before the query, so it reads 0 if the query fails.
			m_record_count = 0 ;

			if( m_DBType == DBTYPE_JET )
			{
                // The table and ordering column are fixed here rather than taken from m_TableName.
                // The row with the greatest QRDATE is requested.
                sql_comand = "select top 1 * from logtable  order by QRDATE DESC";
			}

			
			OleDbDataReader dr =null ;
			//コマンドインスタンス作成
			command = new OleDbCommand(sql_comand ,con );
			try
			{
				dr = command.ExecuteReader  ();
				m_ErrLevel = 3 ;
			}
			catch( Exception e )
			{
				con.Close();
				return e.ToString() ;
			}
			
			while (dr.Read()) 
			{
				string oneone ;
				oneone = "" ;
				// Only column 0 is read, as a 32-bit integer, and stored with a trailing comma: a
				// first-column value of 42 becomes "42,". GetInt32 needs that column to hold a
				// non-null integer.
				oneone += dr.GetInt32(0).ToString();
				oneone += "," ;
				m_OutputArray.Add( oneone ) ;
			}
			// m_record_count mirrors the list size for GetRecordCount.
			m_record_count = m_OutputArray.Count ;
			dr.Close();
			//接続停止
			con.Close();
			return err_string ;
		}
		/// <summary>
		/// アシスト用一時取得書き込みデータ構造体にもとづいて追加
		/// </summary>
		/// <param name="pAssistMDBOne"></param>
		/// <returns></returns>
		public string SetAssistDatabaseRecordAs( CSAssistOneLineWrite pAssistMDBOne , ref int err_code )
		{

			// err_code is 0 on success, -1 when the open fails and -2 when building or running the
			// insert throws.
			err_code = 0;

			string err_string ;
			err_string = "" ;

			//コネクション文字列作成
			string connection_string ;
			connection_string = GetConnectionString() ;
			
			//コネクション・データベースオープン
			OleDbConnection con = new OleDbConnection();
			con.ConnectionString = connection_string ;
			try
			{
				con.Open();
			}
			catch( Exception e )
			{
				err_string = e.ToString() ;
				err_code = -1 ;
				return err_string ;			

			}

			{

				try
				{
					OleDbCommand command ;
					command = null ;

					{
						// Every m_datas element must be a CSAssistOneLineWriteOfField, whose
						// m_Head supplies the column name. Two entries named A and B give "insert
						// into T(A,B) values(?,?)".
						int str_count = pAssistMDBOne.m_datas.Count ;
						string com_init = "" ;
						string com_init2 = "";
						for (int field_index = 0; field_index < str_count; field_index ++)
						{
							if( field_index != 0 )
							{
								com_init += "," ;
								com_init2 += "," ;
							}
							CSAssistOneLineWriteOfField oneone;
							oneone = (CSAssistOneLineWriteOfField)(pAssistMDBOne.m_datas[field_index]) ;
							string buff = oneone.m_Head ;
							com_init += buff;
							com_init2 += "?";
						}
						string sql_comand ;
						sql_comand = "insert into " + m_TableName + "(" ;
						sql_comand += com_init;
						sql_comand += ") values(";
						sql_comand += com_init2;
						sql_comand += ")";
						command = new OleDbCommand(sql_comand ,con );

						for (int field_index = 0; field_index < str_count; field_index ++)
						{
							CSAssistOneLineWriteOfField oneone;
							oneone = (CSAssistOneLineWriteOfField)(pAssistMDBOne.m_datas[field_index]) ;

							string field_name = oneone.m_Head ;
							// The type name is lowered first, so "Integer", "TEXT" or "double"
							// match. The match selects which one of the three value fields is
							// bound; a text field sends m_ValueOfString and ignores the numeric
							// fields.
							string type = oneone.m_DB_Fieldtype.ToLower() ;

							if( type.CompareTo("integer") == 0 )
							{
								command.Parameters.Add( new OleDbParameter( field_name , oneone.m_ValueOfInt32 ) ) ;
							}
							else if( type.CompareTo("text") == 0 )
							{
								command.Parameters.Add( new OleDbParameter( field_name , oneone.m_ValueOfString ) ) ;
							}
							else if( type.CompareTo("double") == 0 )
							{
								command.Parameters.Add( new OleDbParameter( field_name , oneone.m_ValueOfDouble ) ) ;
							}
							else
							{
								// Any other type ends the method before ExecuteNonQuery, so
								// nothing is inserted. This return leaves err_code at 0, so
								// callers need to check the string as well.
								con.Close();
								return "field type error ADS-324d";
							}

						}
						command.ExecuteNonQuery();
					}
				}
				catch( Exception e )
				{
					err_code = -2 ;
					err_string = e.ToString() ;
				}
			}
			con.Close();
			return err_string ;

		}


		/// <summary>
		/// アシスト用、ｶﾗﾑ(ｼﾞｱｲﾌｨｰﾙﾄﾞ)リストを作る
		/// 文字列を連結して、select文に使えるようにする
		/// 最後に、Sendﾘｽﾄﾌﾗｸﾞ==trueのみ行うイテレートは構わず、(要素)を加えた文字列。
		/// </summary>
		/// <param name="pAssistMDBAlls"></param>
		/// <returns></returns>
		public string MakeSelectgetField_MDB( System.Collections.Generic.List<_CSDb2FiledAndSendData> pAssistMDBAlls )
		{
			// Only entries with m_RequestFlag set are listed, in list order. Requested fields A
			// and C give "A,C"; when nothing is requested the result is an empty string. Free sets
			// m_RequestFlag to true, so fields are requested by default.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach( _CSDb2FiledAndSendData wAssistMDBOne in pAssistMDBAlls )
			{
				if( wAssistMDBOne.m_RequestFlag == true )
				{
					if( sb.Length != 0 )
					{
						sb.Append(",") ;
					}
					sb.Append( wAssistMDBOne.m_FldName );
				}
			}
			return( sb.ToString() ) ;
		}

		/// <summary>
		/// アシスト用、ｶﾗﾑ(ｼﾞｱｲﾌｨｰﾙﾄﾞ)リストを作る
		/// 文字列を連結して、AccessのselectのCONE文(文字列を連結する関数)に使えるようにする
		/// 最後に、Sendﾘｽﾄﾌﾗｸﾞ==trueのみ行うイテレートは構わず、(要素)を加えた文字列。
		/// </summary>
		public string MakeSelectgetField_MDB_AS( System.Collections.Generic.List<_CSDb2FiledAndSendData> pAssistMDBAlls )
		{
			//1演算子の最大長制限対応
			int count_over50 = 0 ;
			// Numbers the CONE column aliases, starting at 1.
			int result_index = 1;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach( _CSDb2FiledAndSendData wAssistMDBOne in pAssistMDBAlls )
			{
				if( wAssistMDBOne.m_RequestFlag == true )
				{
					if( sb.Length != 0 )
					{
						// After every 50 requested fields, the current expression is closed as its
						// own aliased column and a new one is opened. Within one expression fields
						// are joined with +","+, so the database returns them as one
						// comma-separated text value.
						if( count_over50 == 50 )
						{
							sb.Append( ") AS CONE"+result_index.ToString()+", (");
							count_over50 = 0 ;
							result_index ++ ;
						}
						else
						{
							sb.Append("+\",\"+");
						}
					}
					else
					{
						sb.Append("(");
					}
					// Non-text fields are wrapped in STR(), so every operand of + is text and the
					// expression concatenates.
					if( wAssistMDBOne.m_DB_Fieldtype != _CSDb2FiledAndSendData.DB2_TYPE_TEXT )
					{
						sb.Append("STR(" + wAssistMDBOne.m_FldName + ")" );
					}
					else
					{
						sb.Append( wAssistMDBOne.m_FldName );
					}
					count_over50 ++;
				}
			}
			if( sb.Length > 0 )
			{
				// Example: requested text A and integer B give (A+","+STR(B)) AS CONE1. With 51
				// requested fields, the 51st starts a second group and the text ends "...F50) AS
				// CONE2"? No: it ends "...F50) AS CONE1, (F51) AS CONE2". An empty input returns
				// "".
				sb.Append( ") AS CONE"+result_index.ToString() );
			}
			return( sb.ToString() ) ;
		}

		/// <summary>
		/// アシスト用、ﾍﾟｰｼﾞの検索条件(ｼﾞｱｲﾌｨｰﾙﾄﾞ)リストを作る
		/// ハードコーディングだが、文字列を連結して、検索文字に使えるようにする
		/// </summary>
		/// <param name="pAssistMDBAlls"></param>
		/// <returns></returns>
		public string MakeWhereField_MDB( System.Collections.Generic.List<_CSDb2FiledAndSendData> pAssistMDBAlls )
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach( _CSDb2FiledAndSendData wAssistMDBOne in pAssistMDBAlls )
			{
				// Only m_KensakuKey entries become conditions, joined by AND. With none, the
				// result is empty and the callers then leave out the WHERE clause.
				if( wAssistMDBOne.m_KensakuKey == true )
				{
					if( sb.Length != 0 )
					{
						sb.Append(" AND " );
					}
					if( wAssistMDBOne.m_DB_Fieldtype == _CSDb2FiledAndSendData.DB2_TYPE_TEXT )
					{
						// Text values are quoted and every single quote is doubled, so a'b becomes
						// (F= 'a''b'). A null value concatenates as nothing and gives (F= '').
						sb.Append("("+wAssistMDBOne.m_FldName + "= '" + ( wAssistMDBOne.m_ValueOfString == null ? null : wAssistMDBOne.m_ValueOfString.Replace( "'" , "''" ) ) + "')" );
					}
					else if( wAssistMDBOne.m_DB_Fieldtype == _CSDb2FiledAndSendData.DB2_TYPE_INT32)
					{
						// Integers are inlined as literals through their default string form, for
						// example (F= 12).
						sb.Append( "("+wAssistMDBOne.m_FldName + "= " + (wAssistMDBOne.m_ValueOfInt32 )+ ")");

					}
					else
					{
						// Any type code other than text and int32 is treated as a double and
						// inlined the same way.
						sb.Append( "("+wAssistMDBOne.m_FldName + "= " + ( wAssistMDBOne.m_ValueOfDouble ) + ")");
					}
				}
			}
			return( sb.ToString() ) ;
		}

        
		/// <summary>
		/// アシスト用ﾍﾟｰｼﾞ表示のためのデータを得る。
		/// </summary>
		/// <param name="pAssistMDBAlls">Db2出力、フィールド、想定データセット</param>
		/// <param name="DbReceives">Db2出力、結果データ、指定数分書き込み</param>
		/// <param name="err_code">エラー有無</param>
		/// <returns>結果文字列、成功しても空文字列始り</returns>
        public string GetAssistDatabaseRecordAllsDB2( System.Collections.Generic.List<_CSDb2FiledAndSendData> pAssistMDBAlls , System.Collections.Generic.List<System.Text.StringBuilder> DbReceives , ref int err_code )
		{
			// err_code is 0 on success or an empty result, -1 when the open fails and -2 when an
			// exception is thrown past the reader step.
			err_code = 0;
			int save_count = 0;

			string err_string ;
			err_string = "" ;

			//コネクション文字列作成
			string connection_string ;
			connection_string = GetConnectionString() ;
			
			//コネクション・データベースオープン
			OleDbConnection con = new OleDbConnection();
			con.ConnectionString = connection_string ;
			try
			{
				con.Open();
			}
			catch( Exception e )
			{
				err_string = e.ToString() ;
				err_code = -1 ;
				return err_string ;			

			}

			{
				try
				{
					OleDbCommand command ;
					command = null ;

					string sql_comand ;
					sql_comand = "" ;
					// Only DBTYPE_JET gets SQL. The statement selects the requested fields from
					// m_TableName, plus a WHERE clause built from the search-key fields when any
					// exist.
					if( m_DBType == DBTYPE_JET )
					{
						sql_comand = "SELECT " + MakeSelectgetField_MDB(pAssistMDBAlls);
						sql_comand = sql_comand+" FROM " + m_TableName ;
						string kensakuString ;
						kensakuString = MakeWhereField_MDB( pAssistMDBAlls );
						if( kensakuString.Length > 0 )
						{
							sql_comand = sql_comand+" where " + kensakuString;
						}
						
					}

					OleDbDataReader dr =null ;
					//コマンドインスタンス作成
					int cols = 0;
					command = new OleDbCommand( sql_comand , con );
					try
					{
						dr = command.ExecuteReader  ();
						// cols is read once, because every row has the same column layout.
						cols = dr.FieldCount;
					}
					catch( Exception e )
					{
						con.Close();
						// This return passes the exception text back and leaves err_code at 0.
						return e.ToString() ;
					}


					while (dr.Read()) 
					{
						System.Text.StringBuilder one_pattern;
						one_pattern = new System.Text.StringBuilder();
						// The builder joins DbReceives before its columns are filled. A row that
						// hits an unsupported type therefore stays in the list half written.
						DbReceives.Add(one_pattern);

						for( int read = 0 ; read < cols ; read ++ ) 
						{
							Type dbr_type ;
							dbr_type = dr.GetFieldType(read) ;

							// Columns are separated by commas and NULLs add nothing, so a row (5,
							// NULL, "x") becomes "5,,x".
							if( read != 0 )
							{
								one_pattern.Append(",");
							}
							string type_s;
							type_s = dbr_type.ToString() ;
							// Only String, Int32 and Double columns are read. A column of any
							// other .NET type, such as DateTime, ends the whole read with the
							// returned message and err_code still 0.
							if( type_s.CompareTo( "System.String" ) == 0 )
							{
								if( dr.IsDBNull(read) == false )
								{
									one_pattern.Append(dr.GetString(read));
								}
							}
							else if(type_s.CompareTo( "System.Int32" ) == 0 )
							{
								if( dr.IsDBNull(read) == false )
								{
									one_pattern.Append(dr.GetInt32(read));
								}
							}
							else if(type_s.CompareTo( "System.Double" ) == 0 )
							{
								if( dr.IsDBNull(read) == false )
								{
									one_pattern.Append(dr.GetDouble(read));
								}
							}
							else
							{
								dr.Close();
								con.Close();
								return "対応しない型のフィールド発見";
							}
						}
						save_count ++ ;
						
					}
					// An empty result is reported by appending "0件" with err_code 0, so a
					// non-empty return does not by itself mean failure.
					if( save_count == 0 )
					{
						err_string += "0件";
					}
				}
				catch( Exception e )
				{
					err_code = -2 ;
					err_string = e.ToString() ;
				}
			}
			con.Close();
			return err_string ;

		}


        /// <summary>
		/// アシスト用ﾍﾟｰｼﾞ表示のためのデータを得る。
		/// </summary>
		/// <param name="pAssistMDBAlls">Db2出力、フィールド、想定データセット</param>
		/// <param name="DbReceives">Db2出力、結果データ、指定数分書き込み</param>
		/// <param name="err_code">エラー有無</param>
		/// <returns>結果文字列、成功しても空文字列始り</returns>
		public string GetAssistDatabaseRecordAllsDB3(System.Collections.Generic.List<_CSDb2FiledAndSendData> pAssistMDBAlls, System.Collections.Generic.List<System.Text.StringBuilder> DbReceives, ref int err_code)
		{
			string err_string = "";
			err_code = 0;
			int save_count = 0;

			System.Data.DataTable dt = new System.Data.DataTable();
			try
			{
				// This path connects through OleDbWrapperT, built from m_SourceDBPath, rather than
				// through GetConnectionString. The using blocks dispose the wrapper and the
				// command once the table has been read.
				using ( CSBeFrameworkT.Class.OleDbWrapperT dataBaseW = new CSBeFrameworkT.Class.OleDbWrapperT( m_SourceDBPath  ) )
				{
					dataBaseW.Open();

					using ( OleDbCommand cmd = new OleDbCommand() )
					{
						try
						{
							//クエリ作り
							System.Text.StringBuilder sb = new System.Text.StringBuilder();
							// Uses the grouped CONE-alias select, so each returned column already
							// holds up to 50 fields joined by commas.
							sb.Append("SELECT " + MakeSelectgetField_MDB_AS(pAssistMDBAlls));
							sb.Append(" FROM " + m_TableName);
							string kensakuString;
							kensakuString = MakeWhereField_MDB(pAssistMDBAlls);
							if (kensakuString.Length > 0)
							{
								sb.Append(" where " + kensakuString);
							}
							cmd.CommandText = sb.ToString();

							//フィールド読込み
							dt = dataBaseW.GetDataTable2(cmd);
						}
						catch (Exception e)
						{
							// A failure while building or running the query is recorded here, and
							// the err_code check below then skips the row loop.
							err_code = -2;
							err_string = e.ToString();
						}
					}
				}

				if (err_code == 0)
				{

					foreach (System.Data.DataRow r in dt.Rows)
					{
						System.Text.StringBuilder one_pattern;
						one_pattern = new System.Text.StringBuilder();
						DbReceives.Add(one_pattern);
						int cols = r.ItemArray.Length;

						for (int read = 0; read < cols; read++)
						{
							if (read != 0)
							{
								one_pattern.Append(",");
							}
							// Convert.ToString turns DBNull into an empty string, and the CONE
							// columns are joined with commas. Each row therefore has the same
							// comma-separated shape that GetAssistDatabaseRecordAllsDB2 produces.
							one_pattern.Append(System.Convert.ToString( r[read]));	
						}
						save_count++;
					}

					if (save_count == 0)
					{
						err_string += "0件";
					}
				}
			}
			catch (Exception e)
			{
				err_code = -2;
				err_string = e.ToString();
			}
			finally
			{
				// The DataTable is disposed on every path, after its rows have been copied into
				// DbReceives.
				dt.Dispose();
				dt = null;
			}

			return err_string ;

		}


        public string InsertDBRecordAll( System.Collections.Generic.List<_CSDb2FiledAndSendData> pAssistMDBAlls , System.Collections.Generic.List<CSAssistOneLineWrite> pAllRecords , ref int err_code )
		{
			err_code = 0;

			string err_string ;
			err_string = "" ;

			//コネクション文字列作成
			string connection_string ;
			connection_string = GetConnectionString() ;
			
			//コネクション・データベースオープン
			OleDbConnection con = new OleDbConnection();
			con.ConnectionString = connection_string ;
			try
			{
				con.Open();
			}
			catch( Exception e )
			{
				err_string = e.ToString() ;
				err_code = -1 ;
				return err_string ;			

			}
			// All inserts share one transaction. Failures of single rows are collected and the
			// remaining rows are still committed. An exception outside the per-row try rolls
			// everything back with -2.
			OleDbTransaction dbtran = con.BeginTransaction();
			int onex ;
			int record_count ;
			int one_record_item_count ;
			
			one_record_item_count = pAssistMDBAlls.Count;
			string comand_buff = "";
			string map_buff = 	"";
			string[] ADODBType_buff;
			// Holds one .NET type name per field. Below, it is used only as the parameter name.
			ADODBType_buff = new string[one_record_item_count];
			try
			{

				OleDbCommand command ;
				command = null ;

				// Columns come from pAssistMDBAlls in list order. Fields A and B give "insert into
				// T(A,B) values(?,?)".
				for (int onex2 = 0; onex2 < one_record_item_count; onex2 ++)
				{
					if( onex2 != 0 )
					{
						comand_buff += "," ;
						map_buff += "," ;
					}
					_CSDb2FiledAndSendData oneone;
					oneone = pAssistMDBAlls[onex2] ;
					string field_name = oneone.m_FldName ;
					comand_buff += field_name;
					map_buff += "?";
					
					if( oneone.m_DB_Fieldtype == _CSDb2FiledAndSendData.DB2_TYPE_TEXT )
					{
						ADODBType_buff[onex2] = "System.String" ;										
					}
					else if( oneone.m_DB_Fieldtype == _CSDb2FiledAndSendData.DB2_TYPE_INT32 )
					{
						ADODBType_buff[onex2] = "System.Int32" ;
					}
					else if( oneone.m_DB_Fieldtype == _CSDb2FiledAndSendData.DB2_TYPE_DOUBLE )
					{
						ADODBType_buff[onex2] = "System.Double" ;
					}
					else
					{
						// An unsupported field type returns before any insert, with err_code 0 and
						// this message as the result.
						con.Close();
						return "対応しない型のフィールド";
					}


				}
				string sql_comand ;
				sql_comand = "insert into " + m_TableName + "(" ;
				sql_comand += comand_buff;
				sql_comand += ") values(";
				sql_comand += map_buff;
				sql_comand += ")";
				// One command is prepared for the whole batch; each record only swaps its
				// parameters.
				command = new OleDbCommand(sql_comand , con );
				command.Transaction = dbtran ;

				record_count = pAllRecords.Count ;

				for (onex = 0; onex < record_count; onex ++)
				{

					{

						CSAssistOneLineWrite pAssistMDBOne ;
						pAssistMDBOne = pAllRecords[onex] ;

						// The parameter count follows each record's own m_datas, whose elements
						// are raw values bound by position to the columns of pAssistMDBAlls. A
						// record with more values than fields indexes past ADODBType_buff, and
						// that exception rolls back the whole batch.
						for (int onex2 = 0, onex2_max = pAssistMDBOne.m_datas.Count ; onex2 < onex2_max; onex2 ++)
						{
								command.Parameters.Add( new OleDbParameter( ADODBType_buff[onex2] , pAssistMDBOne.m_datas[onex2] ) ) ;
						}
					}
					try
					{
						command.ExecuteNonQuery();
					}
					catch( Exception )
					{
						{
							// For a failed row, the value at the position of the field named 地番 is
							// added to the result as one line. When no such field exists, an empty
							// line is added. err_code -5 records that at least one row failed.
							string err_key="";

							for (int onex2 = 0; onex2 < one_record_item_count; onex2 ++)
							{
								_CSDb2FiledAndSendData oneone;
								oneone = pAssistMDBAlls[onex2];
								if ( oneone.m_FldName == "地番" )
								{
									err_key = pAllRecords[onex].m_datas[onex2].ToString() ;
									break;
								}
							}
							string err_key_line;
							err_key_line = err_key + "\r\n" ;
							err_string += err_key_line;
						}

						err_code = -5 ;

					}
					// Parameters are cleared after every row, whether or not it succeeded, so the
					// next record binds from the first placeholder.
					command.Parameters.Clear ();
				}
				dbtran.Commit();
			}
			catch( Exception e )
			{
				dbtran.Rollback();
				err_code = -2 ;
				err_string = e.ToString()  ;
			}
			
			con.Close();
			return err_string ;
		}

		/// <summary>
		/// 地籍調査更新情報を１度だけ読込、オーバーライトし、書込む
		/// </summary>
		/// <param name="pAssistMDBAlls"></param>
		/// <param name="pAllRecords"></param>
		/// <param name="pKey"></param>
		/// <param name="bRollback"></param>
		/// <param name="err_code">
		/// 		-1		かぶりあり、または接続エラー
		///			-2		処理中の例外
		///			-5		UPDATE失敗
		/// </param>
		public string UpdateDBRecordAll( System.Collections.Generic.List<_CSDb2FiledAndSendData> pAssistMDBAlls, System.Collections.Generic.List<CSAssistOneLineWrite> pAllRecords, CSAstDataKeyIO pKey, bool bRollback, ref int err_code)
		{
			err_code = 0;

			string err_string;
			err_string = "";

			//コネクション文字列作成
			string connection_string;
			connection_string = GetConnectionString();

			//コネクション・データベースオープン
			OleDbConnection con = new OleDbConnection();
			con.ConnectionString = connection_string;
			try
			{
				con.Open();
			}
			catch (Exception e)
			{
				err_string = e.ToString();
				err_code = -1;
				return err_string;

			}

			// Every check and update below runs inside this transaction, so a rollback can undo
			// all of them.
			OleDbTransaction dbtran = con.BeginTransaction();
			int record_count;
			int one_record_item_count;

			bool bBetween = false;
			AssAccDriveCS.ProgressForm progress = null;
			// The previous cursor is saved here and restored in the finally block on every exit.
			System.Windows.Forms.Cursor bak_old = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			try
			{
				try
				{
				#region キー解析
				//未設定のキーはマッチしない

				int[] indexs;
				// For each key slot AST_EXT_*, holds the position of that key field inside each
				// record's m_datas.
				indexs = new int[AST_EXT_TOTAL];

				//キー比較用 select count  文のワン・コマンド作り上げ
				string command_head_where2_for_key;
				command_head_where2_for_key = "SELECT COUNT(*) FROM ";
				command_head_where2_for_key += m_TableName;
				
				string command_head_where = " WHERE ";
				if (pKey.m_bKey[AST_EXT_RINHAN] == true)
				{
					// Key conditions are added in a fixed order: 林班, 小班群, 小班, 枝班, 大字, 字, 地番.
					// StrComp with mode 0 compares in binary, so values must match exactly. Every
					// later block that binds key parameters follows this same order.
					command_head_where += "(StrComp(林班, ?, 0) = 0)";
					bBetween = true;
				}
				if (pKey.m_bKey[AST_EXT_SYOUHANGUN] == true)
				{
					if (bBetween == true)
					{
						command_head_where += " AND ";
					}
                    command_head_where += "(StrComp(小班群, ?, 0) = 0)";
                    bBetween = true;
				}
				if (pKey.m_bKey[AST_EXT_SYOUHAN] == true)
				{
					if (bBetween == true)
					{
						command_head_where += " AND ";
					}
                    command_head_where += "(StrComp(小班, ?, 0) = 0)";
                    bBetween = true;
				}
				if (pKey.m_bKey[AST_EXT_EDAHAN] == true)
				{
					if (bBetween == true)
					{
						command_head_where += " AND ";
					}
                    command_head_where += "(StrComp(枝班, ?, 0) = 0)";
                    bBetween = true;
				}
				if (pKey.m_bKey[AST_EXT_OOAZA] == true)
				{
					if (bBetween == true)
					{
						command_head_where += " AND ";
					}
					command_head_where += "(StrComp(大字, ?, 0) = 0)";
					bBetween = true;
				}
				if (pKey.m_bKey[AST_EXT_AZA] == true)
				{
					if (bBetween == true)
					{
						command_head_where += " AND ";
					}
					command_head_where += "(StrComp(字, ?, 0) = 0)";
					bBetween = true;
				}
				if (pKey.m_bKey[AST_EXT_CHIBAN] == true)
				{
					if (bBetween == true)
					{
						command_head_where += " AND ";
					}
					command_head_where += "(StrComp(地番, ?, 0) = 0)";
					bBetween = true;
				}
				// The same WHERE text serves both the COUNT(*) duplicate check and the UPDATE.
				command_head_where2_for_key += command_head_where;



				OleDbCommand command2_for_key;
				command2_for_key = null;

				//select コマンド作成
				// select count .... のテキスト文を作成
				command2_for_key = new OleDbCommand(command_head_where2_for_key, con);

				// GetFieldIndex returns the entry's m_FldOutIndex, not its list position, and -1
				// for a missing name. These indexes are read only for keys whose flag is set, so
				// only those fields must be present.
				indexs[AST_EXT_RINHAN] = GetFieldIndex(pAssistMDBAlls, "林班");
				indexs[AST_EXT_SYOUHANGUN] = GetFieldIndex(pAssistMDBAlls, "小班群");
				indexs[AST_EXT_SYOUHAN] = GetFieldIndex(pAssistMDBAlls, "小班");
				indexs[AST_EXT_EDAHAN] = GetFieldIndex(pAssistMDBAlls, "枝班");
				indexs[AST_EXT_OOAZA] = GetFieldIndex(pAssistMDBAlls, "大字");
				indexs[AST_EXT_AZA] = GetFieldIndex(pAssistMDBAlls, "字");
				indexs[AST_EXT_CHIBAN] = GetFieldIndex(pAssistMDBAlls, "地番");
				#endregion


				#region テーブル解析

				one_record_item_count = pAssistMDBAlls.Count;
				string[] ADODBType_buff;
				ADODBType_buff = new string[one_record_item_count];
				// bBetween is reused here to place commas between the SET items.
				bBetween = false;
				//update 文のワン・コマンド作り上げ
				string command_head;
				command_head = "UPDATE ";
				command_head += m_TableName;
				command_head += " SET ";
				for (int cond_index = 0 ; cond_index < one_record_item_count; cond_index++ )
				{
					_CSDb2FiledAndSendData cond_one;
					cond_one = pAssistMDBAlls[cond_index];
					if (cond_one.m_DB_Fieldtype == _CSDb2FiledAndSendData.DB2_TYPE_TEXT)
					{
						ADODBType_buff[cond_index] = "System.String";
					}
					else if (cond_one.m_DB_Fieldtype == _CSDb2FiledAndSendData.DB2_TYPE_INT32)
					{
						ADODBType_buff[cond_index] = "System.Int32";
					}
					else if (cond_one.m_DB_Fieldtype == _CSDb2FiledAndSendData.DB2_TYPE_DOUBLE)
					{
						ADODBType_buff[cond_index] = "System.Double";
					}
					else
					{
						con.Close();
						return "対応しない型のフィールド";
					}
					if (bBetween == true)
					{
						command_head += ", ";
					}
					command_head += cond_one.m_FldName;
					command_head += " = ?";
					bBetween = true;
				}
				// For fields 林班 and 面積 with only the 林班 key set, command_head becomes "UPDATE T
				// SET 林班 = ?, 面積 = ? WHERE (StrComp(林班, ?, 0) = 0)".
				command_head += command_head_where;

				//コマンドインスタンス作成
				OleDbCommand command;
				command = null;

				//update コマンド作成
				command = new OleDbCommand(command_head, con);
				command.Transaction = dbtran;
				// OleDb requires every command on a connection with a pending transaction to carry
				// that transaction, so both commands get it.
				command2_for_key.Transaction = dbtran;
				#endregion


				#region update文を実行
				{
					record_count = pAllRecords.Count;
                    bool bProgress = false;
					// Above 1000 records a progress window is shown. Its text refreshes every 100
					// records while the bar steps once per record.
					if (record_count > 1000)
					{
                        bProgress = true;
						progress = new AssAccDriveCS.ProgressForm();
						progress.ProgressMax = record_count;
						progress.ProgressMin = 0;
						progress.ProgressStep = 1;
						progress.ProgressValue = 0;
						progress.Comment = "DB更新中";
						progress.Show();
					}

					for (int onex = 0 ; onex < record_count ; onex ++ )
					{ 
						if (bProgress == true)
						{
							if ((onex % 100) == 0)
							{
								progress.stringCount = onex.ToString() + " / " + record_count.ToString();
							}
							progress.PerformStep ();
						}
						CSAssistOneLineWrite pAssistMDBOne;
						pAssistMDBOne = pAllRecords[onex];
						if (pKey.m_bKey[AST_EXT_RINHAN] == true)
						{
							// Each key value is bound in WHERE order. It is typed from its field's
							// entry in ADODBType_buff and taken from the record at that key's
							// index.
							command2_for_key.Parameters.Add(new OleDbParameter(ADODBType_buff[indexs[AST_EXT_RINHAN]], pAssistMDBOne.m_datas[indexs[AST_EXT_RINHAN]]));
						}
						if (pKey.m_bKey[AST_EXT_SYOUHANGUN] == true)
						{
							command2_for_key.Parameters.Add(new OleDbParameter(ADODBType_buff[indexs[AST_EXT_SYOUHANGUN]], pAssistMDBOne.m_datas[indexs[AST_EXT_SYOUHANGUN]]));
						}
						if (pKey.m_bKey[AST_EXT_SYOUHAN] == true)
						{
							command2_for_key.Parameters.Add(new OleDbParameter(ADODBType_buff[indexs[AST_EXT_SYOUHAN]], pAssistMDBOne.m_datas[indexs[AST_EXT_SYOUHAN]]));
						}
						if (pKey.m_bKey[AST_EXT_EDAHAN] == true)
						{
							command2_for_key.Parameters.Add(new OleDbParameter(ADODBType_buff[indexs[AST_EXT_EDAHAN]], pAssistMDBOne.m_datas[indexs[AST_EXT_EDAHAN]]));
						}
						if (pKey.m_bKey[AST_EXT_OOAZA] == true)
						{
							command2_for_key.Parameters.Add(new OleDbParameter(ADODBType_buff[indexs[AST_EXT_OOAZA]], pAssistMDBOne.m_datas[indexs[AST_EXT_OOAZA]]));
						}
						if (pKey.m_bKey[AST_EXT_AZA] == true)
						{
							command2_for_key.Parameters.Add(new OleDbParameter(ADODBType_buff[indexs[AST_EXT_AZA]], pAssistMDBOne.m_datas[indexs[AST_EXT_AZA]]));
						}
						if (pKey.m_bKey[AST_EXT_CHIBAN] == true)
						{
							command2_for_key.Parameters.Add(new OleDbParameter(ADODBType_buff[indexs[AST_EXT_CHIBAN]], pAssistMDBOne.m_datas[indexs[AST_EXT_CHIBAN]]));
						}
						int match_count;

						match_count = (int)command2_for_key.ExecuteScalar();
						// COUNT(*) decides the record. A count of 0 or 1 goes on to the UPDATE,
						// where 0 simply updates nothing. A count above 1 stops the whole loop.
						if (match_count > 1)
						{
							//2件以上ヒットした場合
							err_string = "現在のｷｰ設定で重複ﾚｺｰﾄﾞ発見\nｲﾝﾎﾟｰﾄの上書き処理を中止します。\n\n";
							if (bRollback == false)
							{
								// With bRollback false, onex is the number of records handled
								// before this one, which stay as they are once committed.
								err_string = err_string + "上書き成功数：" + onex + "\n";
							}

							err_string = err_string + "重複個数：" + match_count + "\n";

							//キー表示
							err_string = err_string + "重複ｷｰ\n";
							if (pKey.m_bKey[AST_EXT_RINHAN] == true)
							{
								err_string = err_string + "林班：\"" + pAssistMDBOne.m_datas[indexs[AST_EXT_RINHAN]] + "\"\n";
							}
							if (pKey.m_bKey[AST_EXT_SYOUHANGUN] == true)
							{
								err_string = err_string + "小班群：\"" + pAssistMDBOne.m_datas[indexs[AST_EXT_SYOUHANGUN]] + "\"\n";
							}
							if (pKey.m_bKey[AST_EXT_SYOUHAN] == true)
							{
								err_string = err_string + "小班：\"" + pAssistMDBOne.m_datas[indexs[AST_EXT_SYOUHAN]] + "\"\n";
							}
							if (pKey.m_bKey[AST_EXT_EDAHAN] == true)
							{
								err_string = err_string + "枝班：\"" + pAssistMDBOne.m_datas[indexs[AST_EXT_EDAHAN]] + "\"\n";
							}
							if (pKey.m_bKey[AST_EXT_OOAZA] == true)
							{
								err_string = err_string + "大字：\"" + pAssistMDBOne.m_datas[indexs[AST_EXT_OOAZA]] + "\"\n";
							}
							if (pKey.m_bKey[AST_EXT_AZA] == true)
							{
								err_string = err_string + "字：\"" + pAssistMDBOne.m_datas[indexs[AST_EXT_AZA]] + "\"\n";
							}
							if (pKey.m_bKey[AST_EXT_CHIBAN] == true)
							{
								err_string = err_string + "地番：\"" + pAssistMDBOne.m_datas[indexs[AST_EXT_CHIBAN]] + "\"\n";
							}
							err_code = -1;
							// Both branches break. With bRollback false, earlier updates are
							// committed below. With bRollback true, they are rolled back and the
							// message says no data was changed.
							if( bRollback == false )
							{
								break ;
							}
							err_string = err_string + "\nﾃﾞｰﾀの変更はしておりません。\n";	
							break ; //ﾛｰﾙﾊﾞｯｸする場合は
						}

						// Key parameters are cleared only when the check passes; the duplicate
						// path leaves the loop instead.
						command2_for_key.Parameters.Clear();
						{
							for (int onex2 = 0, onex2_max = pAssistMDBOne.m_datas.Count; onex2 < onex2_max; onex2++)
							{
								// First every record value is bound in SET order, then the key
								// values again for the WHERE clause. This matches the placeholder
								// order of command_head.
								command.Parameters.Add(new OleDbParameter(ADODBType_buff[onex2], pAssistMDBOne.m_datas[onex2]));
							}
							if (pKey.m_bKey[AST_EXT_RINHAN] == true)
							{
								command.Parameters.Add(new OleDbParameter(ADODBType_buff[indexs[AST_EXT_RINHAN]], pAssistMDBOne.m_datas[indexs[AST_EXT_RINHAN]]));
							}
							if (pKey.m_bKey[AST_EXT_SYOUHANGUN] == true)
							{
								command.Parameters.Add(new OleDbParameter(ADODBType_buff[indexs[AST_EXT_SYOUHANGUN]], pAssistMDBOne.m_datas[indexs[AST_EXT_SYOUHANGUN]]));
							}
							if (pKey.m_bKey[AST_EXT_SYOUHAN] == true)
							{
								command.Parameters.Add(new OleDbParameter(ADODBType_buff[indexs[AST_EXT_SYOUHAN]], pAssistMDBOne.m_datas[indexs[AST_EXT_SYOUHAN]]));
							}
							if (pKey.m_bKey[AST_EXT_EDAHAN] == true)
							{
								command.Parameters.Add(new OleDbParameter(ADODBType_buff[indexs[AST_EXT_EDAHAN]], pAssistMDBOne.m_datas[indexs[AST_EXT_EDAHAN]]));
							}
							if (pKey.m_bKey[AST_EXT_OOAZA] == true)
							{
								command.Parameters.Add(new OleDbParameter(ADODBType_buff[indexs[AST_EXT_OOAZA]], pAssistMDBOne.m_datas[indexs[AST_EXT_OOAZA]]));
							}
							if (pKey.m_bKey[AST_EXT_AZA] == true)
							{
								command.Parameters.Add(new OleDbParameter(ADODBType_buff[indexs[AST_EXT_AZA]], pAssistMDBOne.m_datas[indexs[AST_EXT_AZA]]));
							}
							if (pKey.m_bKey[AST_EXT_CHIBAN] == true)
							{
								command.Parameters.Add(new OleDbParameter(ADODBType_buff[indexs[AST_EXT_CHIBAN]], pAssistMDBOne.m_datas[indexs[AST_EXT_CHIBAN]]));
							}
							try
							{
								command.ExecuteNonQuery();
							}
							catch (Exception)
							{
								{
									// As in InsertDBRecordAll, the 地番 value of the failed record
									// becomes one result line. err_code -5 lets the loop continue
									// with the next record.
									string err_key="";

									for (int onex2 = 0; onex2 < one_record_item_count; onex2 ++)
									{
										_CSDb2FiledAndSendData oneone;
										oneone = pAssistMDBAlls[onex2];
										if ( oneone.m_FldName == "地番" )
										{
											err_key = pAllRecords[onex].m_datas[onex2].ToString() ;
											break;
										}
									}
									string err_key_line;
									err_key_line = err_key + "\r\n" ;
									err_string += err_key_line;
								}

								err_code = -5 ;
							}


							command.Parameters.Clear ();

						}							
					}

					// Only a duplicate stop (-1) with bRollback true discards the work. Row
					// failures (-5) and clean runs are committed.
					if (err_code == -1)
					{
						if (bRollback == true)
						{
							dbtran.Rollback();
						}
						else
						{
							dbtran.Commit();
						}
					}
					else
					{
						dbtran.Commit();
					}
				}
				#endregion
				}
				catch (Exception e)
				{
					// Any other exception rolls everything back and returns its text with -2.
					dbtran.Rollback();
					err_code = -2;
					err_string = e.ToString();
				}

			}
			finally
			{
				// Runs on every exit, including the early type-error return. It closes the
				// progress window if it is open and restores the cursor.
				if (progress != null && progress.IsShowing == true)
				{
					progress.Close();
				}
				System.Windows.Forms.Cursor.Current = bak_old;
			}
			con.Close();
			return err_string;
		}

		/// <summary>
		/// キーに一致するレコードを削除する
		/// </summary>
		/// <param name="paKeyIO">削除対象のキーのリスト</param>
		/// <param name="err_code">
		/// 		-1		テーブル接続エラー
		///			-2		処理中の例外
		///			-5		DELETE失敗
		/// </param>
		public string DeleteDBRecord( System.Collections.Generic.List<CSAstDataKeyIO> paKeyIO , ref int err_code )
		{
            // An empty key list returns "NonData" before err_code is assigned, so err_code keeps
            // the value the caller passed in.
            if (paKeyIO.Count == 0)
            {
                return "NonData";
            }
			err_code = 0;

			string err_string ;
			err_string = "" ;

			//コネクション文字列作成
			string connection_string ;
			connection_string = GetConnectionString() ;
			
			//コネクション・データベースオープン
			OleDbConnection con = new OleDbConnection();
			con.ConnectionString = connection_string ;
			try
			{
				con.Open();
			}
			catch( Exception e )
			{
				err_string = e.ToString() ;
				err_code = -1 ;
				return err_string ;

			}

			System.Windows.Forms.Cursor bak_old = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			// All deletes share this transaction, which is committed even when single rows fail.
			OleDbTransaction dbtran = con.BeginTransaction();
			AssAccDriveCS.ProgressForm progress = null ;
			bool bProgress = false;
			int record_count;
			try
			{
				record_count = paKeyIO.Count;
				if (record_count > 1000)
				{
					bProgress = true;
					progress = new AssAccDriveCS.ProgressForm();
					progress.ProgressMax = record_count;
					progress.ProgressMin = 0;
					progress.ProgressStep = 1;
					progress.ProgressValue = 0;
					progress.Comment = "DB削除中";
					progress.Show();
				}

				string sql_comand;
				sql_comand = "DELETE FROM ";
				sql_comand = sql_comand + m_TableName + " ";
				{
					CSAstDataKeyIO paKeyIO_first;
					// The first element's m_bKey alone decides which keys form the WHERE clause.
					// Every element supplies its own m_strData values for those same slots.
					paKeyIO_first = paKeyIO[0];

					string where_string;
					where_string =   " WHERE ";
					string where_buff;
					where_buff = "";
					if (paKeyIO_first.m_bKey[AST_EXT_RINHAN] == true)
					{
						where_buff = "(StrComp(林班, ?, 0) = 0)";
					}
					if (paKeyIO_first.m_bKey[AST_EXT_SYOUHANGUN] == true)
					{
						if (where_buff.Length != 0)
						{
							where_buff += " AND ";
						}
						where_buff += "(StrComp(小班群, ?, 0) = 0)";
					}
					if (paKeyIO_first.m_bKey[AST_EXT_SYOUHAN] == true)
					{
						if (where_buff.Length != 0)
						{
							where_buff += " AND ";
						}
                        where_buff += "(StrComp(小班, ?, 0) = 0)";
					}
					if (paKeyIO_first.m_bKey[AST_EXT_EDAHAN] == true)
					{
						if (where_buff.Length != 0)
						{
							where_buff += " AND ";
						}
                        where_buff += "(StrComp(枝班, ?, 0) = 0)";
					}
					if (paKeyIO_first.m_bKey[AST_EXT_OOAZA] == true)
					{
						if (where_buff.Length != 0)
						{
							where_buff += " AND ";
						}
						where_buff += "(StrComp(大字, ?, 0) = 0)";
					}
					if (paKeyIO_first.m_bKey[AST_EXT_AZA] == true)
					{
						if (where_buff.Length != 0)
						{
							where_buff += " AND ";
						}
						where_buff += "(StrComp(字, ?, 0) = 0)";
					}
					if (paKeyIO_first.m_bKey[AST_EXT_CHIBAN] == true)
					{
						if (where_buff.Length != 0)
						{
							where_buff += " AND ";
						}
						where_buff += "(StrComp(地番, ?, 0) = 0)";
					}
					// With the 大字 and 地番 keys set this gives "DELETE FROM T  WHERE (StrComp(大字, ?,
					// 0) = 0) AND (StrComp(地番, ?, 0) = 0)".
					sql_comand += where_string + where_buff;

					//DELETE文 実行
					OleDbCommand command;
					command = new OleDbCommand(sql_comand, con);
					command.Transaction = dbtran;
					for (int onex = 0 ; onex < record_count ; onex ++ )
					{ 
						CSAstDataKeyIO paKeyIO_one;
						paKeyIO_one = paKeyIO[onex];
						if( bProgress == true )
						{
							if( (onex % 100 ) == 0 )
							{
								progress.stringCount = onex.ToString() + " / " + record_count.ToString() ;
							}
							progress.PerformStep();
						}
						if (paKeyIO_first.m_bKey[AST_EXT_RINHAN] == true)
						{
							// Every key value is bound as a string, in the same order as the WHERE
							// clause was built.
							command.Parameters.Add(new OleDbParameter("System.String", paKeyIO_one.m_strData[AST_EXT_RINHAN]));						
						}
						if (paKeyIO_first.m_bKey[AST_EXT_SYOUHANGUN] == true)
						{
							command.Parameters.Add(new OleDbParameter("System.String", paKeyIO_one.m_strData[AST_EXT_SYOUHANGUN]));
						}
						if (paKeyIO_first.m_bKey[AST_EXT_SYOUHAN] == true)
						{
							command.Parameters.Add(new OleDbParameter("System.String", paKeyIO_one.m_strData[AST_EXT_SYOUHAN]));						
						}
						if (paKeyIO_first.m_bKey[AST_EXT_EDAHAN] == true)
						{
							command.Parameters.Add(new OleDbParameter("System.String", paKeyIO_one.m_strData[AST_EXT_EDAHAN]));						
						}
						if (paKeyIO_first.m_bKey[AST_EXT_OOAZA] == true)
						{
							command.Parameters.Add(new OleDbParameter("System.String", paKeyIO_one.m_strData[AST_EXT_OOAZA]));						
						}
						if (paKeyIO_first.m_bKey[AST_EXT_AZA] == true)
						{
							command.Parameters.Add(new OleDbParameter("System.String", paKeyIO_one.m_strData[AST_EXT_AZA]));						
						}
						if (paKeyIO_first.m_bKey[AST_EXT_CHIBAN] == true)
						{
							command.Parameters.Add(new OleDbParameter("System.String", paKeyIO_one.m_strData[AST_EXT_CHIBAN]));						
						}
						try
						{
							command.ExecuteNonQuery();
						}
						catch( Exception )
						{
							{
								// A failed delete adds the enabled key values of that element,
								// joined by commas, as one line. For example, 大字 A and 地番 123 give
								// "A,123".
								string err_key="";
								if (paKeyIO_first.m_bKey[AST_EXT_RINHAN] == true)
								{
									err_key = paKeyIO_one.m_strData[AST_EXT_RINHAN];						
								}
								if (paKeyIO_first.m_bKey[AST_EXT_SYOUHANGUN] == true)
								{
									if ( err_key.Length != 0 )
									{
										err_key += "," ;
									}
									err_key += paKeyIO_one.m_strData[AST_EXT_SYOUHANGUN];
								}
								if (paKeyIO_first.m_bKey[AST_EXT_SYOUHAN] == true)
								{
									if ( err_key.Length != 0 )
									{
										err_key += "," ;
									}
									err_key += paKeyIO_one.m_strData[AST_EXT_SYOUHAN];						
								}
								if (paKeyIO_first.m_bKey[AST_EXT_EDAHAN] == true)
								{
									if ( err_key.Length != 0 )
									{
										err_key += "," ;
									}
									err_key += paKeyIO_one.m_strData[AST_EXT_EDAHAN];						
								}
								if (paKeyIO_first.m_bKey[AST_EXT_OOAZA] == true )
								{
									if ( err_key.Length != 0 )
									{
										err_key += "," ;
									}
									err_key += paKeyIO_one.m_strData[AST_EXT_OOAZA];						
								}
								if (paKeyIO_first.m_bKey[AST_EXT_AZA] == true)
								{
									if ( err_key.Length != 0 )
									{
										err_key += "," ;
									}
									err_key += paKeyIO_one.m_strData[AST_EXT_AZA];						
								}
								if (paKeyIO_first.m_bKey[AST_EXT_CHIBAN] == true)
								{
									if ( err_key.Length != 0 )
									{
										err_key += "," ;
									}
									err_key += paKeyIO_one.m_strData[AST_EXT_CHIBAN];						
								}
								string err_key_line;
								err_key_line = err_key + "\r\n" ;
								err_string += err_key_line;
							}
							err_code = -5 ;
						}
						command.Parameters.Clear();
					}
					// Rows that did delete are kept, even when other rows failed.
					dbtran.Commit();
					if (err_string.Length != 0 )
					{
						// The heading is added only when at least one row failed, so success
						// returns an empty string.
						err_string = err_string.Insert (0, "削除出来ませんでした。\r\n");
					}
				}
			}
			catch( Exception e )
			{
				dbtran.Rollback();
				err_code = -2 ;
				err_string = e.ToString()  ;
			}
			finally
			{
				// progress exists only when bProgress is set, so that flag guards the IsShowing
				// check.
				if( bProgress == true)
				{
					if (progress.IsShowing == true)
					{
						progress.Close() ;
					}
				}
				System.Windows.Forms.Cursor.Current = bak_old;
			}
			
			con.Close();
			//形成結果
			return err_string ;
		}

		/// <summary>
		/// Accessで指定した結果書き出し機能。
		/// </summary>
		/// <param name="strInSQL"></param>
		/// <param name="DbReceives">1レコードごとにカンマ区切りの文字列を格納するリスト</param>
		/// <param name="err_code">エラーコード</param>
		/// <returns>エラー文字列、無い場合は空文字列または「0件」</returns>
		public string GetSearchDBRecords( string strInSQL , System.Collections.Generic.List<System.Text.StringBuilder> DbReceives , ref int err_code )
		{
			// err_code is 0 on success, -1 when the open fails and -2 when reading throws.
			err_code = 0;
			int save_count = 0;

			string err_string ;
			err_string = "" ;

			//コネクション文字列作成
			string connection_string ;
			connection_string = GetConnectionString() ;
			
			//コネクション・データベースオープン
			OleDbConnection con = new OleDbConnection();
			con.ConnectionString = connection_string ;
			try
			{
				con.Open();
			}
			catch( Exception e )
			{
				err_string = e.ToString() ;
				err_code = -1 ;
				return err_string ;

			}


			try
			{
				// The caller's SQL runs as given on the connection from GetConnectionString;
				// m_TableName plays no part.
				string sql_comand = strInSQL;
				{
					OleDbCommand command ;
					command = null ;

					OleDbDataReader dr =null ;
					//コマンドインスタンス作成
					int cols = 0;
					command = new OleDbCommand(sql_comand ,con );
					try
					{
						dr = command.ExecuteReader  ();
						cols = dr.FieldCount;
					}
					catch( Exception e )
					{
						con.Close();
						return e.ToString() ;
					}
					// Rows are formatted as in GetAssistDatabaseRecordAllsDB2: one comma-separated
					// builder per row, with nothing written for NULLs.
					while (dr.Read()) 
					{
						System.Text.StringBuilder sb_col;
						sb_col = new System.Text.StringBuilder();
						DbReceives.Add (sb_col);

						for( int read = 0 ; read < cols ; read ++ ) 
						{
							Type dbr_type ;
							dbr_type = dr.GetFieldType(read) ;
							
							
							if( read != 0 )
							{
								sb_col.Append(",");
							}
							string type_s;
							type_s = dbr_type.ToString() ;
							if( type_s.CompareTo( "System.String" ) == 0 )
							{
								if( dr.IsDBNull(read) == false )
								{
									sb_col.Append(dr.GetString(read));
								}
							}
							else if(type_s.CompareTo( "System.Int32" ) == 0 )
							{
								if( dr.IsDBNull(read) == false )
								{
									sb_col.Append(dr.GetInt32(read));
								}
							}
							else if(type_s.CompareTo( "System.Double" ) == 0 )
							{
								if( dr.IsDBNull(read) == false )
								{
									sb_col.Append(dr.GetDouble(read));
								}
							}
							else
							{
								dr.Close();
								con.Close();
								// Only String, Int32 and Double columns are supported. Any other
								// type returns this message with err_code 0, leaving the current
								// row partly written in DbReceives.
								return "対応しない型のフィールド発見";
							}
						}
						save_count ++ ;

					}
					if( save_count == 0 )
					{
						// An empty result is flagged by appending "0件" while err_code stays 0.
						err_string += "0件";
					}
				}
			}
			catch( Exception e )
			{
				err_code = -2 ;
				err_string = e.ToString() ;
			}
            
			
			con.Close();

			return err_string ;

		}
		
		/// <summary>
		/// MDBを圧縮する
		/// </summary>
		//戻り値　成功：1 失敗：0
		public int CompressOfMDB(string new_mdb_path, string old_mdb_path)
		{
			int result;
			result = 0;

			try
			{
				JRO.JetEngine jro = new JRO.JetEngineClass();

				string old_mdb_con = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + old_mdb_path;
				string now_mdb_con = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + new_mdb_path;
				// JRO's CompactDatabase writes a compacted copy of old_mdb_path to new_mdb_path.
				// Both sides use the Jet 4.0 provider, not the ACE provider that
				// GetConnectionString uses.
				jro.CompactDatabase(old_mdb_con, now_mdb_con);
				Console.WriteLine("Finished Compacting Database");
				result = 1;
			}
			catch (System.Exception ex)
			{
				// Failures are only written to the console; the caller just sees result 0.
				Console.Write("The following error occurred: " + ex.Message);
			}
			return result ;
		}


		/// <summary>
		/// Linear search for the first entry whose m_FldName equals strName under CompareTo. It
		/// returns that entry's m_FldOutIndex, which is -1 unless the caller set it, or -1 when no
		/// name matches.
		/// </summary>
		public int GetFieldIndex( System.Collections.Generic.List<_CSDb2FiledAndSendData> pAssistMDBAlls , string strName )
		{
			int match_index;
			match_index = -1;
			int index;
			int index_max;
			index_max = pAssistMDBAlls.Count;

            for (index = 0; index < index_max; index++)
            {
                _CSDb2FiledAndSendData wAssistMDBOne;
                wAssistMDBOne = pAssistMDBAlls[index];
                if (wAssistMDBOne.m_FldName.CompareTo(strName) == 0)
                {
                    match_index = wAssistMDBOne.m_FldOutIndex;
                    break;
                }
            }
			return match_index;
		}



        /// <summary>
        /// One column's name and .NET type name, as GetFields reads them from the reader.
        /// </summary>
        public class CSAssistFieldInfoOne
        {
            public string m_name;
            public string m_type;
            public bool m_key;

            public CSAssistFieldInfoOne()
            {
                m_name = "";
                m_type = "";
                m_key = false;
            }
        }

		/// <summary>
		/// Column list handed to GetFields. GetFields empties it with Free and then appends one
		/// CSAssistFieldInfoOne per column.
		/// </summary>
		public class CSAssistFieldInfos
		{
			public System.Collections.ArrayList m_datas;

			public CSAssistFieldInfos()
			{
				m_datas = new System.Collections.ArrayList();
			}
			public void Free()
			{
				m_datas.Clear();
			}
		}

		/// <summary>
		/// One column value for SetAssistDatabaseRecordAs. m_Head names the column, and
		/// m_DB_Fieldtype ("integer", "text" or "double", in any case) picks which m_ValueOf field
		/// is sent.
		/// </summary>
		public class CSAssistOneLineWriteOfField
		{
			public string m_ZokuType ;
			public string m_Head ;//フィールド名

			public string m_DB_Fieldtype;
			
			public string m_ValueOfString ;
			public int m_ValueOfInt32 ;
			public double m_ValueOfDouble ;
			

			public CSAssistOneLineWriteOfField()
			{
				// After Free, m_DB_Fieldtype is empty, which SetAssistDatabaseRecordAs rejects
				// until a type is assigned.
				Free() ;
			}
			public void Free()
			{
				m_ZokuType = "" ;
				m_Head = "" ;
				m_DB_Fieldtype = "";
				m_ValueOfString = "";
				m_ValueOfInt32 = 0 ;
				m_ValueOfDouble = 0.0 ;
			}

		}
		/// <summary>
		/// One record to write. SetAssistDatabaseRecordAs expects m_datas to hold
		/// CSAssistOneLineWriteOfField items. InsertDBRecordAll and UpdateDBRecordAll bind its
		/// elements directly as values, in field order.
		/// </summary>
		public class CSAssistOneLineWrite
		{

			public System.Text.StringBuilder m_StringBuilder;
			public System.Collections.ArrayList m_datas ;

			public CSAssistOneLineWrite()
			{
				m_datas = new System.Collections.ArrayList();
				// Capacity only reserves room for 100 entries; Count stays 0 until values are
				// added.
				m_datas.Capacity = 100;
				m_StringBuilder = null;
			}

			public void Free()
			{
				m_datas.Clear();
				m_StringBuilder = null;			
			}
		}

		/// <summary>
		/// Describes one field for the select, where, insert and update builders. The type code
		/// chooses quoting, STR() wrapping and the parameter type name.
		/// </summary>
		public class _CSDb2FiledAndSendData
		{
			public static int DB2_TYPE_TEXT		= 0 ;
			public static int DB2_TYPE_INT32	= 1 ;
			public static int DB2_TYPE_DOUBLE	= 2 ;

			public bool m_RequestFlag ;
			public bool m_KensakuKey;

			public string m_FldName ;
			public int m_DB_Fieldtype ;
			public string m_ValueOfString ;
			public int m_ValueOfInt32 ;
			public double m_ValueOfDouble ;
			public double m_min ;
			public double m_max ;
			public int m_FldOutIndex;

			public _CSDb2FiledAndSendData(){Free();}

			public void Free()
			{
				// Defaults: requested in the SELECT, not a search key, text type, and
				// m_FldOutIndex -1, so GetFieldIndex returns -1 for this field until the index is
				// set.
				m_RequestFlag = true;
				m_KensakuKey = false ;
				m_FldName = null ;
				m_DB_Fieldtype = DB2_TYPE_TEXT ;
				m_ValueOfString = null ;
				m_ValueOfInt32 = 0 ;
				m_ValueOfDouble = 0.0 ;
				m_min = 99999999.0 ;
				m_max = -99999999.0 ;
				m_FldOutIndex = -1;
			}
		}
		/// <summary>
		/// Slot numbers for the CSAstDataKeyIO arrays and for indexs in UpdateDBRecordAll;
		/// AST_EXT_TOTAL is the array length. The SQL builders use their own fixed key order, which
		/// differs from these slot numbers.
		/// </summary>
		public static int AST_EXT_OOAZA = 0 ;
		public static int AST_EXT_AZA = 1 ;
		public static int AST_EXT_RINHAN = 2 ;
		public static int AST_EXT_SYOUHANGUN = 3 ;
		public static int AST_EXT_SYOUHAN = 4 ;
		public static int AST_EXT_EDAHAN = 5 ;
		public static int AST_EXT_CHIBAN = 6 ;
		public static int AST_EXT_TOTAL  = 7 ;

		/// <summary>
		/// Key flags and string values per slot. A new instance has every flag false and every
		/// value null, so no key is active until one is set.
		/// </summary>
		public class CSAstDataKeyIO
		{
			public bool[] m_bKey;
			public string[] m_strData;
			public CSAstDataKeyIO()
			{
				m_bKey = new bool[AST_EXT_TOTAL];
				m_strData = new string[AST_EXT_TOTAL];
			}
		}
    }
}
