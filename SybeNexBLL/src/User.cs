/*
 * Checks user requests and hands them to a data-access object that DALFactory.User.Create()
 * supplies anew on each call, so no state carries over between calls.
 */
using System.Data;
using SybeNex.IDAL;
using SybeNex.DALFactory;
using SybeNex.Model; 

namespace SybeNex.BLL
{	
	public class User
	{
		public User()
		{
			
		}
		#region Functions
		public int Insert(UserInfo oUserInfo)
		{
			if(null==oUserInfo)
				return 0;
			else
				return SybeNex.DALFactory.User.Create().Insert(oUserInfo);
		}
		public UserInfo Get(string userName)
		{
			// An empty name returns null without reaching storage, and a null name throws
			// NullReferenceException at this Length check.
			if(userName.Length==0)
				return null;
			else
				return SybeNex.DALFactory.User.Create().Get(userName);
		}		
		public DataSet GetAll()
		{
			return SybeNex.DALFactory.User.Create().GetAll();
		}
		public void Update(UserInfo oUserInfo)
		{
			if(null==oUserInfo)
				return;
			else
				SybeNex.DALFactory.User.Create().Update(oUserInfo);
		}
		public int Delete(string userName)
		{
			if(userName.Length==0)
				return 0;
			else
				return SybeNex.DALFactory.User.Create().Delete(userName);
		}
		#endregion
	}	
}
