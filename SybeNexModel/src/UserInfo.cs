namespace SybeNex.Model
{
	/// <summary>
	/// A user, as the data layer reads and writes it
	/// </summary>
	public class UserInfo
	{
		public string UserName { get; set; }
		public string Password { get; set; }
		public string Email { get; set; }
		public int UserGroup { get; set; }
		public bool Active { get; set; }
	}
}
