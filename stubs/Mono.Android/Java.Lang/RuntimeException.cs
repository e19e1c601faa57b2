// Stand-in for the Android platform (Mono.Android): java.lang.RuntimeException.
namespace Java.Lang
{
    public class RuntimeException : Exception
    {
        public RuntimeException() { }

        public RuntimeException(string message) : base(message) { }

        public RuntimeException(string message, System.Exception inner) : base(message, inner) { }
    }
}
