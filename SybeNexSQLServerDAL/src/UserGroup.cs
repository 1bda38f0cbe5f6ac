/*
 * Maps UserGroupInfo objects to and from the user-group stored procedures, with a new SQLUtil for
 * each operation. Insert differs from the other methods by reading the new group's ID from an
 * output parameter instead of a result set.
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
	/// This class implements the processing for UserGroup. It derives from the base IUserGroup interface
	/// </summary>
	public class UserGroup:IUserGroup
	{
		public UserGroup()
		{
		}

		public int Insert(UserGroupInfo oUserGroupInfo)
		{
			SQLUtil oSql = new SQLUtil();

			// Declared as VarChar(100), so the procedure's value comes back as a string.
			oSql.AddOutputParameter("@UserGroupID");
			oSql.AddParameter("@Name", oUserGroupInfo.Name, 50);
			oSql.AddParameter("@Active", oUserGroupInfo.Active);

			// Convert.ToInt32 parses that string, e.g. "42" gives 42; an empty string from a NULL
			// output throws FormatException.
			return Convert.ToInt32(oSql.ExecuteScalarWithReturn("USP_UserGroupInsert", "@UserGroupID", SQLUtil.DatabaseType.SybeNexDB));
		}

		public UserGroupInfo Get(int userGroupID)
		{				
			SQLUtil oSql = new SQLUtil();
			UserGroupInfo oUserGroupInfo = new UserGroupInfo();

			oSql.AddParameter("@UserGroupID", userGroupID);

			using (SqlDataReader reader = oSql.ExecuteDataReader("USP_UserGroupGet", SQLUtil.DatabaseType.SybeNexDB))
			{		
				// Returns null when the ID matches no row.
				if(!reader.Read())
					return null;
				// Column reads are independent; a failing one leaves its property as the
				// constructor set it.
				try{oUserGroupInfo.UserGroupID = reader.GetInt32(reader.GetOrdinal("UserGroupID")); }catch{}
				try{oUserGroupInfo.Name = reader.GetString(reader.GetOrdinal("Name")); }catch{}
				try{oUserGroupInfo.Active = reader.GetBoolean(reader.GetOrdinal("Active")); }catch{}
			}

			return oUserGroupInfo;
		}

		public DataSet GetAll()
		{						
			SQLUtil oSql = new SQLUtil();
			return oSql.ExecuteDataSet("USP_UserGroupGetAll", SQLUtil.DatabaseType.SybeNexDB);
		}

		public void Update(UserGroupInfo oUserGroupInfo)
		{
			SQLUtil oSql = new SQLUtil();

			oSql.AddParameter("@UserGroupID", oUserGroupInfo.UserGroupID);
			oSql.AddParameter("@Name", oUserGroupInfo.Name, 50);
			oSql.AddParameter("@Active", oUserGroupInfo.Active);

			// The result of ExecuteScalar is not used.
			oSql.ExecuteScalar("USP_UserGroupUpdate", SQLUtil.DatabaseType.SybeNexDB);

		}

		public int Delete(int userGroupID)
		{
			SQLUtil oSql = new SQLUtil();
			oSql.AddParameter("@UserGroupID", userGroupID);
			return oSql.ExecuteNonQuery("USP_UserGroupDelete", SQLUtil.DatabaseType.SybeNexDB);
		}
	}
}
