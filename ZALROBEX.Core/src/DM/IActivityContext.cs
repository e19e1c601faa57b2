namespace ZALROBEX.Core.DM
{
    /// <summary>
    /// Expose methods of Activity that can be accessed / implemented by other system components
    /// </summary>
   public interface IActivityContext
    {
        /// <summary>
        /// Route IDs are long, while activity IDs are int.
        /// </summary>
        void LogExtraCheckPoint(int activityID, long routeID, string barCode);
		void ConfirmLogExtra(int activityID, long routeID, string barCode);
		void ConfirmLogExtra2(int activityID, long routeID, string barCode);

		/// <summary>
		/// checkPointID and routeCheckPointID are different identifiers; the route one is long.
		/// </summary>
		void AddWifiInfo(int checkPointID, long routeCheckPointID);

		void EditActivity(int Activity_ID, long RouteCheckPointID, bool SetUpActualTime, bool isNewCheckPoint);
	}
}
