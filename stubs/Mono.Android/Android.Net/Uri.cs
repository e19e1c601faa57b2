// Stand-in for the Android platform (Mono.Android): URIs, network state (as the host sets it) and Wi-Fi (this machine's own address).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) { return new StringUri(uriString); }

        public static Uri FromFile(Java.IO.File file) { return new StringUri("file://" + file.AbsolutePath); }

        public abstract string Scheme { get; }

        public abstract string Path { get; }

        sealed class StringUri : Uri
        {
            readonly string text;

            public StringUri(string text) { this.text = text; }

            public override string Scheme { get { int i = text.IndexOf(':'); return i < 0 ? null : text.Substring(0, i); } }

            public override string Path
            {
                get
                {
                    System.Uri u;
                    // AbsolutePath stays percent-encoded, so a path with a space comes back with
                    // %20 in it, while Android decodes it.
                    return System.Uri.TryCreate(text, System.UriKind.Absolute, out u) ? u.AbsolutePath : text;
                }
            }

            public override string ToString() { return text; }
        }
    }

    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public ConnectivityType Type { get; internal set; }

        public bool IsConnected { get; internal set; }

        public bool IsAvailable { get { return IsConnected; } }

        public string TypeName { get { return Type == ConnectivityType.Wifi ? "WIFI" : "MOBILE"; } }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>Which networks are up (the host may change them): Wi-Fi and mobile data both, by default.</summary>
        public static bool WifiConnected { get; set; } = true;

        public static bool MobileConnected { get; set; } = true;

        public NetworkInfo GetNetworkInfo(ConnectivityType networkType)
        {
            return new NetworkInfo { Type = networkType, IsConnected = networkType == ConnectivityType.Wifi ? WifiConnected : MobileConnected };
        }

        public NetworkInfo ActiveNetworkInfo
        {
            get
            {
                if (WifiConnected) { return GetNetworkInfo(ConnectivityType.Wifi); }
                return MobileConnected ? GetNetworkInfo(ConnectivityType.Mobile) : null;
            }
        }
    }
}

namespace Android.Net.Wifi
{
    public class WifiInfo : Java.Lang.Object
    {
        public string SSID { get; set; }

        public string BSSID { get; set; }

        public int Rssi { get; set; }

        /// <summary>The phone's Wi-Fi address: this machine's first network interface that is up with an IPv4 address.</summary>
        public string MacAddress { get; set; } = string.Join(":", Machine.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("x2")));

        /// <summary>Its IPv4 address as Android gives it: the first byte lowest.</summary>
        public int IpAddress { get; set; } = BitConverter.ToInt32(Address(Machine).GetAddressBytes(), 0);

        static readonly NetworkInterface Machine = FirstInterfaceUp();

        static System.Net.IPAddress Address(NetworkInterface nic)
        {
            return nic.GetIPProperties().UnicastAddresses.Select(a => a.Address).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
        }

        static NetworkInterface FirstInterfaceUp()
        {
            var up = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus != OperationalStatus.Down && Address(n) != null);
            return up.FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback) ?? up.First();
        }
    }

    public class WifiManager : Java.Lang.Object
    {
        /// <summary>The Wi-Fi network the phone is on (the host may change it).</summary>
        public static WifiInfo Connection { get; set; } = new WifiInfo { SSID = "\"office\"", BSSID = "02:00:00:00:00:00", Rssi = -50 };

        /// <summary>
        /// When Wi-Fi is down this gives null, while Android still returns a WifiInfo that names no
        /// network.
        /// </summary>
        public WifiInfo ConnectionInfo { get { return Android.Net.ConnectivityManager.WifiConnected ? Connection : null; } }

        /// <summary>
        /// Wi-Fi counts as enabled only while it is connected; on Android a radio that is on but
        /// joined to no network is still enabled.
        /// </summary>
        public bool IsWifiEnabled { get { return Android.Net.ConnectivityManager.WifiConnected; } }
    }
}
