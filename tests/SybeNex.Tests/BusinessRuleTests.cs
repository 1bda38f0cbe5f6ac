using SybeNex.BLL;
using Xunit;

namespace SybeNex.Tests
{
	/// <summary>
	/// The BLL's own checks, which stop a call before it reaches the data layer
	/// </summary>
	public class BusinessRuleTests
	{
		[Fact]
		public void UserRejectsNoRecordAndEmptyName()
		{
			User oUser = new User();
			Assert.Equal(0, oUser.Insert(null));
			Assert.Null(oUser.Get(""));
			Assert.Equal(0, oUser.Delete(""));
		}

		[Fact]
		public void UserGroupRejectsNegativeID()
		{
			UserGroup oUserGroup = new UserGroup();
			Assert.Null(oUserGroup.Get(-1));
			Assert.Equal(0, oUserGroup.Delete(-1));
		}
	}
}
