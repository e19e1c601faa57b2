// Stand-in for the Android platform (Mono.Android): java.util.UUID, holding a .NET Guid.
namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        readonly System.Guid value;

        public UUID(System.Guid value) { this.value = value; }

        public static UUID FromString(string name) { return new UUID(System.Guid.Parse(name)); }

        public static UUID RandomUUID() { return new UUID(System.Guid.NewGuid()); }

        public override string ToString() { return value.ToString(); }
    }
}
