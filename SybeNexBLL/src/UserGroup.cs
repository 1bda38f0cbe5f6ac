/*
 * Checks user-group requests the same way: a null object or negative ID gets 0, null or a silent
 * return, and anything else goes to a new data-access object from DALFactory.UserGroup.Create().
 */
using System.Data;
using SybeNex.IDAL;
using SybeNex.DALFactory;
using SybeNex.Model; 

namespace SybeNex.BLL
{	
	public class UserGroup
	{
		public UserGroup()
		{
			
		}
		#region Functions
		public int Insert(UserGroupInfo oUserGroupInfo)
		{
			if(null==oUserGroupInfo)
				return 0;
			else
				return SybeNex.DALFactory.UserGroup.Create().Insert(oUserGroupInfo);
		}
		public UserGroupInfo Get(int userGroupID)
		{
			// Only negative IDs are turned away, so an ID of 0 still goes to storage.
			if(userGroupID<0 )
				return null;
			else
				return SybeNex.DALFactory.UserGroup.Create().Get(userGroupID);
		}		
		public DataSet GetAll()
		{
			return SybeNex.DALFactory.UserGroup.Create().GetAll();
		}
		public void Update(UserGroupInfo oUserGroupInfo)
		{
			if(null==oUserGroupInfo)
				return;
			else
				SybeNex.DALFactory.UserGroup.Create().Update(oUserGroupInfo);
		}
		public int Delete(int userGroupID)
		{
			if(userGroupID<0)
				return 0;
			else
				return SybeNex.DALFactory.UserGroup.Create().Delete(userGroupID);
		}
		#endregion
	}	
}
