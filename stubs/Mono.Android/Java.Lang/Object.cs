// Stand-in for the Android platform (Mono.Android): the Java peer base, with no Java VM behind it. Its
// Java object lives in the table of Java.Interop/JavaVM.cs; one made by managed code with the parameterless
// constructor gets its Java object when its Handle is first asked for.
using System;
using System.Reflection;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public partial class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        IntPtr handle;
        bool needsJavaObject;

        public Object()
        {
            needsJavaObject = true;
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            SetHandle(handle, transfer);
        }

        public IntPtr Handle
        {
            get
            {
                if (needsJavaObject)
                {
                    needsJavaObject = false;
                    SetHandle(JavaVM.NewObject(JavaVM.ClassFor(GetType())), JniHandleOwnership.TransferLocalRef);
                }
                return handle;
            }
        }

        public JniObjectReference PeerReference => new JniObjectReference(Handle);

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Keeps a global reference of its own and becomes the Java object's peer if it has none yet.
        /// </summary>
        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            needsJavaObject = false;
            handle = JNIEnv.NewGlobalRef(value);
            JNIEnv.Release(value, transfer);
            var o = JavaVM.Get(handle);
            if (o != null && o.Peer == null)
                o.Peer = this;
        }

        public virtual void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (handle == IntPtr.Zero)
                return;
            var o = JavaVM.Get(handle);
            if (o.Peer == this)
                o.Peer = null;
            JNIEnv.DeleteGlobalRef(handle);
            handle = IntPtr.Zero;
        }

        /// <summary>
        /// Java's equals: the same Java object.
        /// </summary>
        public virtual bool Equals(Object obj)
        {
            return obj != null && JavaVM.Get(obj.Handle) == JavaVM.Get(Handle);
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return (T)GetObject(handle, transfer, typeof(T));
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            return (T)GetObject(handle, transfer, typeof(T));
        }

        /// <summary>
        /// The Java object's peer if it is of that type, else a new wrapper: the type itself, or for an
        /// interface or abstract class its invoker (named in the interface's [Register], or type + "Invoker").
        /// </summary>
        internal static IJavaObject GetObject(IntPtr handle, JniHandleOwnership transfer, Type type)
        {
            if (handle == IntPtr.Zero)
                return null;
            var o = JavaVM.Get(handle);
            if (type.IsInstanceOfType(o.Peer))
            {
                JNIEnv.Release(handle, transfer);
                return o.Peer;
            }
            if (type.IsInterface)
                type = type.Assembly.GetType(type.GetCustomAttribute<RegisterAttribute>(false).Connector.Replace('/', '+'), true);
            else if (type.IsAbstract)
                type = type.Assembly.GetType(type.FullName + "Invoker", true);
            return (IJavaObject)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { handle, transfer }, null);
        }
    }
}
