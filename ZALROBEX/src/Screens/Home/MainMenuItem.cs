
/*
 * Main menu entries numbered 1 to 11; no member has value 0.
 */
namespace ZALROBEX.Screens.Home
{
	public enum MainMenuItem
	{
      Activities = 1,
      IR = 2,
      Dispatches = 3,
      PostOrder = 4,
      EntitySearch = 5,
      CPManage = 6,
      About = 7,
      Help = 8,
      Logout = 9,
      AssetManage = 10,
      RosterOnOrOff = 11
	}
}
