// Stand-in for the Android platform (Mono.Android): java.io.File, a path on this machine.
namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        readonly string path;

        public File(string path) { this.path = path; }

        public File(File parent, string child) { path = System.IO.Path.Combine(parent.path, child); }

        public string AbsolutePath { get { return System.IO.Path.GetFullPath(path); } }

        public string Path { get { return path; } }

        public string Name { get { return System.IO.Path.GetFileName(path); } }

        public bool Exists() { return System.IO.File.Exists(path) || System.IO.Directory.Exists(path); }

        /// <summary>
        /// This always returns true, even when the directory exists, where Java's mkdirs returns
        /// false.
        /// </summary>
        public bool Mkdirs() { System.IO.Directory.CreateDirectory(path); return true; }

        public override string ToString() { return path; }
    }
}
