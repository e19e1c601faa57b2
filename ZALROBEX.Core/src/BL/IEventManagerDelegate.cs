namespace ZALROBEX.Core.BL
{
	/// <summary>
	/// For UI to implement notification handler
	/// </summary>
	public interface IEventManagerDelegate
	{
		/// <summary>
		/// The flags say whether dispatch events, post-order events or both are involved.
		/// </summary>
		void EventUpdated(bool hasDispatchEvent, bool hasPostOrderEvent);
		void EventHighlight(bool hasDispatchEvent, bool hasPostOrderEvent);
		void EventReset();
	}
}
