// Stand-in for the Android platform (Mono.Android): the JNI calls of the bindings, made on the Java VM
// stand-in of Java.Interop/JavaVM.cs. Local and global references are both entries of its table.
using System;
using Java.Interop;

namespace Android.Runtime
{
    /// <summary>
    /// Each call resolves its handles through the Java VM table and works on the object it finds. A
    /// call that makes a new reference adds an entry to the table, and a call handed ownership of a
    /// handle deletes that handle's entry once it has been read.
    /// </summary>
    public static unsafe class JNIEnv
    {
        public static IntPtr NewGlobalRef(IntPtr jobject) => JavaVM.NewRef(JavaVM.Get(jobject));

        public static void DeleteGlobalRef(IntPtr jobject) => JavaVM.DeleteRef(jobject);

        public static void DeleteLocalRef(IntPtr jobject) => JavaVM.DeleteRef(jobject);

        internal static void Release(IntPtr jobject, JniHandleOwnership transfer)
        {
            if (transfer != JniHandleOwnership.DoNotTransfer)
                JavaVM.DeleteRef(jobject);
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : NewGlobalRef(value.Handle);

        public static IntPtr NewString(string text) => JavaVM.NewRef(JavaVM.NewString(text));

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            if (value == IntPtr.Zero)
                return null;
            var text = (string)JavaVM.Get(value).Value;
            Release(value, transfer);
            return text;
        }

        public static IntPtr GetObjectClass(IntPtr jobject) => JavaVM.NewRef(JavaVM.Get(jobject).Class.ClassObject);

        public static string GetClassNameFromInstance(IntPtr jobject) => (JavaVM.Get(jobject).Class?.Name ?? "java/lang/Class").Replace('/', '.');

        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => JavaVM.IsInstanceOf(JavaVM.Get(obj), (JavaClass)JavaVM.Get(clazz).Value);

        /// <summary>
        /// The class argument is ignored. The id comes from the name and signature alone, so this
        /// lookup never fails here, whereas on Android it can.
        /// </summary>
        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => JavaVM.MethodId(name + "." + signature);

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) => CallVoidMethod(jobject, jmethod, null);

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms)
        {
            var o = JavaVM.Get(jobject);
            JavaVM.Invoke(o.Class, o, JavaVM.MethodKey(jmethod), (JniArgumentValue*)parms);
        }

        /// <summary>
        /// Makes an object of the Java class of a managed implementor; its constructor runs in
        /// FinishCreateInstance.
        /// </summary>
        public static IntPtr StartCreateInstance(string jniClassName, string signature, params JValue[] parms) => JavaVM.NewObject(JavaVM.Class(jniClassName));

        public static void FinishCreateInstance(IntPtr instance, string signature, params JValue[] parms)
        {
            fixed (JValue* args = parms)
                JavaVM.Construct(JavaVM.Get(instance), signature, (JniArgumentValue*)args);
        }

        public static IntPtr NewArray(byte[] array) => array == null ? IntPtr.Zero : JavaVM.NewObject(JavaVM.Class("[B"), array.Clone());

        public static void CopyArray(IntPtr src, byte[] dest) => Array.Copy((byte[])JavaVM.Get(src).Value, dest, dest.Length);

        /// <summary>
        /// A Java array as a managed one: primitives copied, objects as their peers.
        /// </summary>
        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            if (array_ptr == IntPtr.Zero)
                return null;
            var value = (Array)JavaVM.Get(array_ptr).Value;
            var array = Array.CreateInstance(element_type, value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                var item = value.GetValue(i);
                array.SetValue(item is JavaObject ? Java.Lang.Object.GetObject(JavaVM.NewRef((JavaObject)item), JniHandleOwnership.TransferLocalRef, element_type) : item, i);
            }
            Release(array_ptr, transfer);
            return array;
        }
    }
}
