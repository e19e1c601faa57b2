// Stand-in for the Android platform (Mono.Android): the soft keyboard, which is never on screen here.
namespace Android.Views.InputMethods
{
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) { return true; }

        public void ShowSoftInputFromInputMethod(Android.OS.IBinder token, ShowFlags flags) { }

        /// <summary>
        /// Always true here, whatever the view; Android's reports whether the request succeeded.
        /// </summary>
        public bool ShowSoftInput(View view, ShowFlags flags) { return true; }
    }

    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }

    public enum ShowFlags
    {
        Implicit = 1,
        Forced = 2
    }

    public enum ImeAction
    {
        ImeNull = 0,
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6
    }
}
