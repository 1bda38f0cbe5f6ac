using SybeNex.IDAL;

namespace SybeNex.DALFactory
{
	/// <summary>
	/// Creates the data-access object for users
	/// </summary>
	public class User
	{
		public static IUser Create()
		{
			return new SybeNex.SQLServerDAL.User();
		}
	}
}
