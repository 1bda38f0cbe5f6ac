namespace SybeNex.Model
{
	/// <summary>
	/// A user group, as the data layer reads and writes it
	/// </summary>
	public class UserGroupInfo
	{
		public int UserGroupID { get; set; }
		public string Name { get; set; }
		public bool Active { get; set; }
	}
}
