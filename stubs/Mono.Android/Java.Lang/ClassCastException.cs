// Stand-in for the Android platform (Mono.Android): java.lang.ClassCastException.
namespace Java.Lang
{
    public class ClassCastException : RuntimeException
    {
        public ClassCastException() { }

        public ClassCastException(string message) : base(message) { }

        public ClassCastException(string message, System.Exception inner) : base(message, inner) { }
    }
}
