// Stand-in for the Android platform (Mono.Android): Java collections cross as copies of their items (a
// java.util.ArrayList or HashSet of Java.Interop/JavaVM.cs), not as live views.
using System;
using System.Collections;
using System.Collections.Generic;
using Java.Interop;

namespace Android.Runtime
{
    /// <summary>
    /// Reading goes through JavaVM.Items, with the element type used to wrap objects. Writing
    /// builds a new ArrayList, or a HashSet for sets, from the items and returns a new reference to
    /// it.
    /// </summary>
    public class JavaList
    {
        public static IList FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => JavaVM.Items<object>(handle, transfer, typeof(Java.Lang.Object));

        public static IntPtr ToLocalJniHandle(IList items) => JavaVM.NewRef(JavaVM.NewList("java/util/ArrayList", items));
    }

    public class JavaList<T>
    {
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => JavaVM.Items<T>(handle, transfer, typeof(T));

        public static IntPtr ToLocalJniHandle(IList<T> items) => JavaVM.NewRef(JavaVM.NewList("java/util/ArrayList", items));
    }

    public class JavaCollection<T>
    {
        public static ICollection<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => JavaVM.Items<T>(handle, transfer, typeof(T));

        public static IntPtr ToLocalJniHandle(ICollection<T> items) => JavaVM.NewRef(JavaVM.NewList("java/util/ArrayList", items));
    }

    public class JavaSet
    {
        public static ICollection FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => JavaVM.Items<object>(handle, transfer, typeof(Java.Lang.Object));

        public static IntPtr ToLocalJniHandle(ICollection items) => JavaVM.NewRef(JavaVM.NewList("java/util/HashSet", items));
    }
}
