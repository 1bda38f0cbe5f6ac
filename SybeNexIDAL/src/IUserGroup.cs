using System.Data;
using SybeNex.Model;

namespace SybeNex.IDAL
{
	/// <summary>
	/// Data access for user groups
	/// </summary>
	public interface IUserGroup
	{
		int Insert(UserGroupInfo oUserGroupInfo);
		UserGroupInfo Get(int userGroupID);
		DataSet GetAll();
		void Update(UserGroupInfo oUserGroupInfo);
		int Delete(int userGroupID);
	}
}
