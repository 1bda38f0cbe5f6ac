using System.Data;
using System.Linq;
using System.Data.SqlClient;
using SybeNex.BLL;
using SybeNex.Model;
using Xunit;

namespace SybeNex.Tests
{
	/// <summary>
	/// Starts the stand-in SQL Server once, on the port of the tests' App.config
	/// </summary>
	public class StandIn
	{
		public StandIn()
		{
			// Start returns once the listener is bound, because accepting runs on a background
			// thread, so tests can connect at once. Background threads also let the test process
			// exit while the server still listens.
			new SybeNex.Stubs.SqlServer().Start(14331);
		}
	}

	/// <summary>
	/// Each job through the BLL, as a caller uses it, against the stand-in
	/// </summary>
	public class JobTests : IClassFixture<StandIn>
	{
		UserGroup oUserGroup = new UserGroup();
		User oUser = new User();

		[Fact]
		public void CreateGroupAndGetItBack()
		{
			int iID = oUserGroup.Insert(new UserGroupInfo { Name = "Admins", Active = true });
			UserGroupInfo oGroup = oUserGroup.Get(iID);
			Assert.True(iID > 0);
			Assert.Equal(iID, oGroup.UserGroupID);
			Assert.Equal("Admins", oGroup.Name);
			Assert.True(oGroup.Active);
		}

		[Fact]
		public void ListGroups()
		{
			oUserGroup.Insert(new UserGroupInfo { Name = "Listed", Active = true });
			Assert.Contains(oUserGroup.GetAll().Tables[0].Rows.Cast<DataRow>(), row => (string)row["Name"] == "Listed");
		}

		[Fact]
		public void UpdateGroup()
		{
			int iID = oUserGroup.Insert(new UserGroupInfo { Name = "Old", Active = true });
			oUserGroup.Update(new UserGroupInfo { UserGroupID = iID, Name = "Renamed", Active = false });
			Assert.Equal("Renamed", oUserGroup.Get(iID).Name);
			Assert.False(oUserGroup.Get(iID).Active);
		}

		[Fact]
		public void DeleteGroup()
		{
			int iID = oUserGroup.Insert(new UserGroupInfo { Name = "Gone", Active = true });
			Assert.Equal(1, oUserGroup.Delete(iID));
			Assert.Equal(0, oUserGroup.Delete(iID));
			Assert.Null(oUserGroup.Get(iID));
		}

		[Fact]
		public void CreateUserAndGetItBack()
		{
			int iGroupID = oUserGroup.Insert(new UserGroupInfo { Name = "Staff", Active = true });
			Assert.Equal(1, oUser.Insert(new UserInfo { UserName = "alice", Password = "secret", Email = "alice@example.com", UserGroup = iGroupID, Active = true }));
			UserInfo oUserInfo = oUser.Get("alice");
			Assert.Equal("alice", oUserInfo.UserName);
			Assert.Equal("secret", oUserInfo.Password);
			Assert.Equal("alice@example.com", oUserInfo.Email);
			Assert.Equal(iGroupID, oUserInfo.UserGroup);
			Assert.True(oUserInfo.Active);
		}

		[Fact]
		public void ListUsers()
		{
			oUser.Insert(new UserInfo { UserName = "bob", Password = "secret", Active = true });
			Assert.Contains(oUser.GetAll().Tables[0].Rows.Cast<DataRow>(), row => (string)row["UserName"] == "bob");
		}

		[Fact]
		public void UpdateUserEmail()
		{
			oUser.Insert(new UserInfo { UserName = "carol", Password = "secret", Email = "old@example.com", Active = true });
			oUser.Update(new UserInfo { UserName = "carol", Password = "secret", Email = "new@example.com", Active = true });
			Assert.Equal("new@example.com", oUser.Get("carol").Email);
		}

		[Fact]
		public void DeleteUser()
		{
			oUser.Insert(new UserInfo { UserName = "dave", Password = "secret", Active = true });
			Assert.Equal(1, oUser.Delete("dave"));
			Assert.Equal(0, oUser.Delete("dave"));
			Assert.Null(oUser.Get("dave"));
		}

		[Fact]
		public void SecondUserWithSameNameThrows()
		{
			oUser.Insert(new UserInfo { UserName = "erin", Password = "secret", Active = true });
			Assert.Throws<SqlException>(() => oUser.Insert(new UserInfo { UserName = "erin", Password = "other", Active = true }));
		}
	}
}
