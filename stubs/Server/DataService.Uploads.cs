// Stands in for the back office's SOAP data service (ws.asmx): what the devices record in the background (locations, Wi-Fi readings, beacons, panic).
using System.Data;

namespace BackOffice
{
    /// <summary>
    /// Each upload is kept as sent (Store.Append), under the user who sent it.
    /// </summary>
    public partial class DataService
    {
        public bool UpdateXps(DataSet data, string userName, string password)
        {
            User(userName, password);
            store.Append("Xps", data, userName);
            return true;
        }

        public bool UpdateWifiInfo(DataSet data, string userName, string password)
        {
            User(userName, password);
            store.Append("WifiInfo", data, userName);
            return true;
        }

        public bool UploadBeaconLog(DataSet data, string userName, string password)
        {
            User(userName, password);
            store.Append("BeaconLog", data, userName);
            return true;
        }

        public bool UpdatePanicData(DataSet data, string userName, string password)
        {
            User(userName, password);
            store.Append("Panic", data, userName);
            return true;
        }
    }
}
