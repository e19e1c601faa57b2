// Stand-in for the Android platform (Mono.Android): java.lang.Exception, a .NET exception here.
namespace Java.Lang
{
    public class Exception : System.Exception
    {
        public Exception() { }

        public Exception(string message) : base(message) { }

        public Exception(string message, System.Exception inner) : base(message, inner) { }
    }
}
