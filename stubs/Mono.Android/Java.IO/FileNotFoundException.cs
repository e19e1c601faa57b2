// Stand-in for the Android platform (Mono.Android): java.io.FileNotFoundException, a .NET one here.
namespace Java.IO
{
    public class FileNotFoundException : System.IO.FileNotFoundException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}
