// Stand-in for the Android platform (Mono.Android): java.lang.IllegalArgumentException.
namespace Java.Lang
{
    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }

        public IllegalArgumentException(string message) : base(message) { }

        /// <summary>
        /// Any .NET exception can be the cause here, whereas Android's constructor takes only a
        /// Throwable.
        /// </summary>
        public IllegalArgumentException(string message, System.Exception inner) : base(message, inner) { }
    }
}
