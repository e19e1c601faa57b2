// Stand-in for the Android platform (Mono.Android): java.lang.IllegalStateException.
namespace Java.Lang
{
    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }

        public IllegalStateException(string message) : base(message) { }

        /// <summary>
        /// Any .NET exception can be the cause here, whereas Android's constructor takes only a
        /// Throwable.
        /// </summary>
        public IllegalStateException(string message, System.Exception inner) : base(message, inner) { }
    }
}
