/*
 * Runs one pass of create, read, update and delete through the business-layer UserGroup and User
 * classes, printing each result. The group is inserted first because the ID it returns becomes
 * both users' UserGroup. PrintUsers runs before and after ben is deleted, so the second list shows
 * only ann.
 */
using System;
using System.Data;
using SybeNex.BLL;
using SybeNex.Model;

namespace SybeNex.Example
{
	/// <summary>
	/// Uses the business layer as a caller would, against the database of App.config
	/// </summary>
	public class Program
	{
		public static void Main()
		{
			UserGroup oUserGroup = new UserGroup();
			User oUser = new User();

			int iGroupID = oUserGroup.Insert(new UserGroupInfo { Name = "Editors", Active = true });
			Console.WriteLine("Created user group: " + iGroupID);

			// A repeat run against tables that still hold ann or ben throws SqlException for the
			// duplicate name, as SecondUserWithSameNameThrows shows.
			Console.WriteLine("Created user ann: " + oUser.Insert(new UserInfo { UserName = "ann", Password = "ann-pw", Email = "ann@example.com", UserGroup = iGroupID, Active = true }));
			Console.WriteLine("Created user ben: " + oUser.Insert(new UserInfo { UserName = "ben", Password = "ben-pw", UserGroup = iGroupID, Active = true }));

			UserInfo oUserInfo = oUser.Get("ann");
			Console.WriteLine("Got ann: " + oUserInfo.UserName + ", " + oUserInfo.Email + ", group " + oUserInfo.UserGroup + ", active " + oUserInfo.Active);
			PrintUsers(oUser);

			oUserInfo.Email = "ann@example.org";
			oUser.Update(oUserInfo);
			Console.WriteLine("Updated ann's email: " + oUser.Get("ann").Email);

			Console.WriteLine("Deleted ben: " + oUser.Delete("ben"));
			PrintUsers(oUser);

			Console.WriteLine("Get with an empty name: " + (oUser.Get("") == null ? "null" : "a user"));
		}

		static void PrintUsers(User oUser)
		{
			Console.WriteLine("Users:");
			// GetAll's first table holds one row per user; ben's unset Email comes back as DBNull,
			// which prints as an empty string.
			foreach(DataRow row in oUser.GetAll().Tables[0].Rows)
				Console.WriteLine("  " + row["UserName"] + ", " + row["Email"] + ", group " + row["UserGroup"]);
		}
	}
}
