// Stand-in for the Android platform (Mono.Android): java.lang.CharSequence.
namespace Java.Lang
{
    public interface ICharSequence
    {
        int Length();
        char CharAt(int index);
        string ToString();
    }
}
