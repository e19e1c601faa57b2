// Stand-in for the Android platform (Mono.Android): the Java peer base, with no Java VM behind it.
namespace Java.Lang
{
    public partial class Object : System.IDisposable
    {
        public virtual void Dispose() { Dispose(true); }
    }
}
