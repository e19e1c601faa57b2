// Stand-in for the Android platform (Mono.Android): the phone's default sounds (named, never played).
namespace Android.Media
{
    public enum RingtoneType
    {
        Ringtone = 1,
        Notification = 2,
        Alarm = 4,
        All = 7
    }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) { return Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant()); }
    }
}
