/*
 * Maps UserInfo objects to and from the user stored procedures, building a fresh SQLUtil for each
 * operation, adding that operation's parameters and then making one Execute call. Optional fields
 * are sent only when they carry a value, and reads copy each column onto a new UserInfo.
 */
#region Using Directives
using System;
using System.Data;
using System.Data.SqlClient;

using SybeNex.IDAL;
using SybeNex.SQLServerDAL;
using SybeNex.Model;
#endregion

namespace SybeNex.SQLServerDAL
{
	/// <summary>
	/// This class implements the processing for User. It derives from the base IUser interface
	/// </summary>
	public class User:IUser
	{
		public User()
		{
		}

		public int Insert(UserInfo oUserInfo)
		{
			SQLUtil oSql = new SQLUtil();

			oSql.AddParameter("@UserName", oUserInfo.UserName, 20);
			oSql.AddParameter("@Password", oUserInfo.Password, 50);
			
			// A null or empty Email is not sent at all, so no @Email argument reaches the
			// procedure.
			if(oUserInfo.Email!=null && oUserInfo.Email.Length > 0)
				oSql.AddParameter("@Email", oUserInfo.Email, 50);

			// Only a positive group number is sent; 0 or a negative value leaves @UserGroup out.
			if(oUserInfo.UserGroup.ToString()!=null && oUserInfo.UserGroup > 0)
				oSql.AddParameter("@UserGroup", oUserInfo.UserGroup);

			// The bool overload sends this as TinyInt 1 or 0.
			oSql.AddParameter("@Active", oUserInfo.Active);

			return oSql.ExecuteNonQuery("USP_UserInsert", SQLUtil.DatabaseType.SybeNexDB);
		}

		public UserInfo Get(string userName)
		{		
			SQLUtil oSql = new SQLUtil();
			UserInfo oUserInfo = new UserInfo();

			oSql.AddParameter("@UserName", userName, 20);
			
			using (SqlDataReader reader = oSql.ExecuteDataReader("USP_UserGet", SQLUtil.DatabaseType.SybeNexDB))
			{		
				// No matching row returns null rather than an empty UserInfo; the using block
				// still disposes the reader and so closes the connection.
				if(!reader.Read())
					return null;
				// Each column is read in its own try with an empty catch, so a missing column, a
				// NULL or a type mismatch leaves that property as new UserInfo() set it while the
				// remaining columns are still read.
				try{oUserInfo.UserName = reader.GetString(reader.GetOrdinal("UserName")); }catch{}
				try{oUserInfo.Password = reader.GetString(reader.GetOrdinal("Password")); }catch{}
				try{oUserInfo.Email = reader.GetString(reader.GetOrdinal("Email")); }catch{}								
				try{oUserInfo.UserGroup = reader.GetInt32(reader.GetOrdinal("UserGroup")); }catch{}
				try{oUserInfo.Active = reader.GetBoolean(reader.GetOrdinal("Active")); }catch{}
			}

			return oUserInfo;
		}

		public DataSet GetAll()
		{						
			SQLUtil oSql = new SQLUtil();
			return oSql.ExecuteDataSet("USP_UserGetAll", SQLUtil.DatabaseType.SybeNexDB);
		}

		public void Update(UserInfo oUserInfo)
		{
			SQLUtil oSql = new SQLUtil();

			oSql.AddParameter("@UserName", oUserInfo.UserName, 20);
			oSql.AddParameter("@Password", oUserInfo.Password, 50);
			
			if(oUserInfo.Email!=null && oUserInfo.Email.Length > 0)
				oSql.AddParameter("@Email", oUserInfo.Email, 50);

			if(oUserInfo.UserGroup.ToString()!=null && oUserInfo.UserGroup > 0)
				oSql.AddParameter("@UserGroup", oUserInfo.UserGroup);
			
			oSql.AddParameter("@Active", oUserInfo.Active);
			
			// Any value the procedure returns is discarded.
			oSql.ExecuteScalar("USP_UserUpdate", SQLUtil.DatabaseType.SybeNexDB);

		}

		public int Delete(string userName)
		{
			SQLUtil oSql = new SQLUtil();
			oSql.AddParameter("@UserName", userName, 20);
			return oSql.ExecuteNonQuery("USP_UserDelete", SQLUtil.DatabaseType.SybeNexDB);
		}
	}
}
