using System.Data;
using SybeNex.Model;

namespace SybeNex.IDAL
{
	/// <summary>
	/// Data access for users
	/// </summary>
	public interface IUser
	{
		int Insert(UserInfo oUserInfo);
		UserInfo Get(string userName);
		DataSet GetAll();
		void Update(UserInfo oUserInfo);
		int Delete(string userName);
	}
}
