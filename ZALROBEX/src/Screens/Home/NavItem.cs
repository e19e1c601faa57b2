namespace ZALROBEX.Screens.Home
{
	/// <summary>
	/// One entry of the home navigation list; the list shows its title.
	/// </summary>
	public class NavItem
	{
		public int Id { get; private set; }

		string title;

		public NavItem(int id, string title)
		{
			Id = id;
			this.title = title;
		}

		public override string ToString()
		{
			return title;
		}
	}
}
