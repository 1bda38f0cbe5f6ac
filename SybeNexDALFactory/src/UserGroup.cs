using SybeNex.IDAL;

namespace SybeNex.DALFactory
{
	/// <summary>
	/// Creates the data-access object for user groups
	/// </summary>
	public class UserGroup
	{
		public static IUserGroup Create()
		{
			return new SybeNex.SQLServerDAL.UserGroup();
		}
	}
}
