// Stand-in for the Android platform (Mono.Android): java.lang.String, holding a .NET string.
namespace Java.Lang
{
    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value) { this.value = value ?? ""; }

        public int Length() { return value.Length; }

        public char CharAt(int index) { return value[index]; }

        public override string ToString() { return value; }
    }
}
