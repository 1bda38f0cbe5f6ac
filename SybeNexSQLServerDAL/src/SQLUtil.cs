/*
 * Wraps one SqlCommand and one lazily opened SqlConnection so callers can run a SQL Server stored
 * procedure in two steps. First they add named input or output parameters through the AddParameter
 * family, then they call one Execute method with the procedure name. Every Execute method points
 * the shared command at the connection from GetConnection, sets it to StoredProcedure and runs it.
 * The scalar, non-query, DataSet and output-value variants dispose the command and connection in a
 * finally block, while the two reader variants leave them open for the caller. The data classes
 * below create a new instance for each operation.
 */
#region Using Directives
using System; //Exception
using System.Data; //CommandType
using System.Configuration; //ConfigurationSettings
using System.Data.SqlClient; //SqlConnection
using System.Xml; //XmlReader
using System.ComponentModel; //Component
#endregion

namespace SybeNex.SQLServerDAL
{
	public class SQLUtil
	{
		#region Class Specific Enumeration
		/// <summary>
		/// Selects which configured connection string GetConnection applies; SybeNexDB is its only
		/// value.
		/// </summary>
		public enum DatabaseType
		{
			SybeNexDB
		}

		/// <summary>
		/// Type codes that GetParameterType translates to SqlDbType; numbering starts at 1, so a
		/// default-initialized value of 0 matches no member and falls through to the Int default.
		/// </summary>
		public enum ParameterType
		{
			Integer=1,
			Varchar,
			Money,
			Bit,
			Char,
			Decimal,
			SmallDateTime
		}

		#endregion

		#region Class Specific private data types
		/// <summary>
		/// Created and opened on first use by GetConnection and reused for every later call on this
		/// instance; the Execute methods dispose it.
		/// </summary>
		SqlConnection conn;
		/// <summary>
		/// Shared command that collects parameters from every Add call until ClearParameters is
		/// called.
		/// </summary>
		SqlCommand cmd;
		#endregion

		#region Public Methods
		/// <summary>
		/// Gets a SQLDBType
		/// </summary>
		public SqlDbType GetParameterType(ParameterType enumParamType)
		{
			// Maps each ParameterType member to the SqlDbType of the same name, e.g. Varchar gives
			// VarChar; any value outside the enum returns Int.
			switch(enumParamType)
			{
				case ParameterType.Integer:
					return SqlDbType.Int;
				case ParameterType.Varchar:
					return SqlDbType.VarChar;
				case ParameterType.Money:
					return SqlDbType.Money;
				case ParameterType.Bit:
					return SqlDbType.Bit;
				case ParameterType.Char:
					return SqlDbType.Char;
				case ParameterType.Decimal:
					return SqlDbType.Decimal;
				case ParameterType.SmallDateTime:
					return SqlDbType.SmallDateTime;
				default:
					return SqlDbType.Int;
			}
		}
		#endregion

		#region Class Specific Data Members
		/// <summary>
		/// Read from application settings when the instance is constructed; GetConnection copies it
		/// into the connection string.
		/// </summary>
		string sybeNexDBConnString = ConfigurationSettings.AppSettings["SybeNexDBConnString"];
		private bool m_bTrapError= true;
		#endregion

		#region Class Specific Constructor & DeConstructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public SQLUtil()
		{
			// CommandTimeout is in seconds, so 36000 / 3600 gives the ten hours.
			cmd = new SqlCommand();
			cmd.CommandTimeout = 36000; // 10hr
		}

		#endregion

		#region Class Specific Properties
		public bool TrapError
		{
			get{return m_bTrapError;}
			set{m_bTrapError=value;}
		}
		#endregion

		#region Class Specific Private Functions
		/// <summary>
		/// Gets the connection
		/// </summary>
		SqlConnection GetConnection(DatabaseType db)
		{
			// Only the first call builds and opens a connection; later calls return the same
			// object without checking its state, whatever db is passed.
			if(conn == null)
			{
				conn = new SqlConnection();

				if(db==DatabaseType.SybeNexDB)
					conn.ConnectionString = sybeNexDBConnString;

				try 
				{
					conn.Open();
				} 
				catch(Exception e)
				{
					throw e;
				}
			}
			return conn;
		
		}
		#endregion

		#region Class Specific Public Methodss
		/// <summary>
		/// Declared as Decimal with precision 18 and scale 4, which allows up to 14 digits before
		/// the point and 4 after it.
		/// </summary>
		public void AddParameter(string paramName, double val)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			param.SqlDbType = SqlDbType.Decimal;
			param.Precision=18;
			param.Scale=4;
			param.Value = val;
			
			cmd.Parameters.Add(param);
		}

		/// <summary>
		/// Convert.ToByte throws OverflowException for a precision or scale outside 0 to 255.
		/// </summary>
		public void AddParameter(string paramName, double val, int precision, int scale)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			param.SqlDbType = SqlDbType.Decimal;
			param.Precision=Convert.ToByte(precision);
			param.Scale=Convert.ToByte(scale);
			param.Value = val;
			
			cmd.Parameters.Add(param);
		}

		/// <summary>
		/// Same Decimal(18,4) declaration as the double overload, but it takes a decimal directly.
		/// </summary>
		public void AddParameter(string paramName, decimal val)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			param.SqlDbType = SqlDbType.Decimal;
			param.Precision=18;
			param.Scale=4;
			param.Value = val;
			
			cmd.Parameters.Add(param);
		}

		/// <summary>
		/// Declares Text with Size equal to the string length, so a null val throws at val.Length
		/// before any parameter is added.
		/// </summary>
		public void AddTextParameter(string paramName, string val)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			param.SqlDbType = SqlDbType.Text;
			param.Size = val.Length;
			param.Value = val;
			
			cmd.Parameters.Add(param);
		}

		public void AddParameter(string paramName, DateTime _val)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			param.SqlDbType = SqlDbType.DateTime;
			param.Value = _val;		
			
			cmd.Parameters.Add(param);
		}

		/// <summary>
		/// Passing any third argument selects this overload, which declares SmallDateTime; the
		/// two-argument overload above declares DateTime.
		/// </summary>
		public void AddParameter(string paramName, DateTime _val, bool isSmallDateTime)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			param.SqlDbType = SqlDbType.SmallDateTime;
			param.Value = _val;		
			
			cmd.Parameters.Add(param);
		}

		/// <summary>
		/// Declares VarChar with the size the caller gives; User and UserGroup pass 20 or 50.
		/// </summary>
		public void AddParameter(string paramName, string val, int size)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			param.SqlDbType = SqlDbType.VarChar;
			param.Size = size;
			param.Value = val;
			
			cmd.Parameters.Add(param);
		}

		public void AddParameter(string paramName, int val)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			param.SqlDbType = SqlDbType.Int;
			param.Value = val;
			
			cmd.Parameters.Add(param);
		}

		public void AddParameter(string paramName, long val)
		{
			SqlParameter param; 
			param = new SqlParameter();			
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			param.SqlDbType = SqlDbType.BigInt;
			param.Value = val;			
			cmd.Parameters.Add(param);
		}

		/// <summary>
		/// Sends the flag as TinyInt 1 or 0 rather than as Bit.
		/// </summary>
		public void AddParameter(string paramName, bool val)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			param.SqlDbType = SqlDbType.TinyInt;
			param.Value = val==true?1:0;
			
			cmd.Parameters.Add(param);
		}

		/// <summary>
		/// Declares fixed-length Char of the given size; AddCharParameter below builds an identical
		/// parameter.
		/// </summary>
		public void AddParameter(string paramName, string val, int size, bool isChar)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			param.SqlDbType = SqlDbType.Char;
			param.Size = size;
			param.Value = val;
			
			cmd.Parameters.Add(param);
			
		}

		public void AddParameter(string paramName, decimal val, byte precision, byte scale)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			param.SqlDbType = SqlDbType.Decimal;
			
			param.Precision=precision;
			param.Scale=scale;
			param.Value = val;
			
			cmd.Parameters.Add(param);
		}

		/// <summary>
		/// true selects Money and false SmallMoney; the double is passed as the value in both
		/// cases.
		/// </summary>
		public void AddParameter(string paramName, double val, bool isMoney)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			if(isMoney)
				param.SqlDbType = SqlDbType.Money;
			else
				param.SqlDbType = SqlDbType.SmallMoney;
			
			param.Value = val;
			
			cmd.Parameters.Add(param);
		}

		public void AddParameter(string paramName, Guid val)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			param.SqlDbType = SqlDbType.UniqueIdentifier;
			param.Value = val;
			
			cmd.Parameters.Add(param);
		}

		public void AddCharParameter(string paramName, string val, int size, bool isChar)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Input ;
			param.ParameterName=paramName;
			param.SqlDbType = SqlDbType.Char;
			param.Size = size;
			param.Value = val;
			
			cmd.Parameters.Add(param);
			
		}

		/// <summary>
		/// Needed before reusing the command for a different procedure, because parameters
		/// otherwise accumulate on the shared command.
		/// </summary>
		public void ClearParameters()
		{
			cmd.Parameters.Clear();
		}

		/// <summary>
		/// Output parameter declared as VarChar(100), so the procedure's value comes back as text;
		/// UserGroup.Insert reads a numeric ID this way and converts it afterwards.
		/// </summary>
		public void AddOutputParameter(string paramName)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Output ;
			param.ParameterName = paramName;			
			param.SqlDbType = SqlDbType.VarChar;
			param.Size = 100;
						
			cmd.Parameters.Add(param);
		}

		public void AddOutputParameter(string paramName, ParameterType enumParamType, int size)
		{
			SqlParameter param = new SqlParameter();
					
			param.Direction = ParameterDirection.Output;
			param.ParameterName = paramName;
			param.SqlDbType = GetParameterType(enumParamType);
			// A size of zero or less leaves Size unset, which suits fixed-size types such as
			// Integer.
			if(size > 0) param.Size = size;

			cmd.Parameters.Add(param);
		}

		/// <summary>
		/// Reads a parameter's value as text after execution; a database NULL comes back as DBNull,
		/// whose ToString is an empty string.
		/// </summary>
		public string GetParameterValue(string paramName)
		{
			if(cmd.Parameters[paramName] != null)
				return cmd.Parameters[paramName].Value.ToString();
			else
				return "";

		}
		
		/// <summary>
		/// Call only after an Execute method has assigned cmd.Connection, which is null before
		/// that.
		/// </summary>
		public void Close()
		{
			if(cmd.Connection.State != ConnectionState.Closed)
				cmd.Connection.Close();
		}

		/// <summary>
		/// On success the command and connection stay open, so the caller reads the XML and then
		/// calls Close; on failure both are disposed before the exception is rethrown.
		/// </summary>
		public XmlReader ExecuteReader(string storedProc, DatabaseType enumDBType)
		{

			cmd.Connection = GetConnection(enumDBType);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.CommandText = storedProc;

			try 
			{
				return cmd.ExecuteXmlReader();
			} 
			catch (Exception e) 
			{
				cmd.Dispose();
				conn.Dispose();
				throw e;
			}
		}

		public SqlDataReader ExecuteDataReader(string storedProc, DatabaseType enumDBType)
		{

			cmd.Connection = GetConnection(enumDBType);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.CommandText = storedProc;

			try 
			{
				// CloseConnection ties the connection's lifetime to the reader: disposing the
				// reader, as User.Get and UserGroup.Get do with using, closes it.
				return cmd.ExecuteReader(CommandBehavior.CloseConnection);
				
			} 
			catch (Exception e) 
			{
				cmd.Dispose();
				conn.Dispose();
				throw e;
			}
		}

		public object ExecuteScalar(string storedProc, DatabaseType enumDBType)
		{
			cmd.Connection = GetConnection(enumDBType);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.CommandText = storedProc;

			try 
			{
				return cmd.ExecuteScalar();
			} 
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				// Runs on success and failure alike, disposing the command and connection after
				// the value has been obtained.
				cmd.Dispose();
				conn.Dispose();
			}
		}

		/// <summary>
		/// ExecuteNonQuery
		/// </summary>
		public int ExecuteNonQuery(string storedProc, DatabaseType enumDBType)
		{
			cmd.Connection = GetConnection(enumDBType);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.CommandText = storedProc;

			try 
			{
				// Returns the rows-affected count that ExecuteNonQuery reports, which is -1 when
				// the server reports none.
				return cmd.ExecuteNonQuery();
			} 
			catch (Exception e) 
			{
				throw e;
			}
			finally 
			{
				cmd.Dispose();
				conn.Dispose();
			}
		}

		public DataSet ExecuteDataSet(string storedProc, DatabaseType enumDBType)
		{
			cmd.Connection = GetConnection(enumDBType);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.CommandText = storedProc;

			// The adapter uses the connection GetConnection already opened, so Fill leaves it open
			// until the finally block disposes it.
			SqlDataAdapter adapter = new SqlDataAdapter(cmd);

			DataSet ds = new DataSet();
			try
			{
				// Each result set the procedure returns becomes one table in ds.
				adapter.Fill(ds);
				return ds;
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				cmd.Dispose();
				conn.Dispose();
			}
		}

		public string ExecuteScalarWithReturn(string storedProc, string paramName, DatabaseType enumDBType)
		{
			cmd.Connection = GetConnection(enumDBType);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.CommandText = storedProc;

			try 
			{
				// The scalar result is discarded; the call is made for its output parameters,
				// which are read here inside try, before the finally block disposes the command.
				cmd.ExecuteScalar();
				return GetParameterValue(paramName);
			} 
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				cmd.Dispose();
				conn.Dispose();
			}
		}
	#endregion
	}

}
