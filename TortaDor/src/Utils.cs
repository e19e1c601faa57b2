/*
 * Binds the Java class com/dravovia/sdk/Utils, its nested Proximity enum and its
 * RestartCompletedListener interface. Each static method packs its arguments into a JNI argument
 * array, calls the Java static method of the same name through the _members cache, and converts
 * the result. Object arguments are kept alive until the call returns, and returned local
 * references are handed to the runtime to free. Completion of RestartBluetooth comes back through
 * IRestartCompletedListener: the invoker lets managed code call a Java listener, and the
 * implementor turns a Java callback into its Handler event.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Android.Bluetooth;
using Android.Content;

namespace TortaDor
{
    /// <summary>
    /// Managed peer for the Java class com/dravovia/sdk/Utils. DoNotGenerateAcw means no Java
    /// callable wrapper is emitted, so the Java class must already exist in the bound library.
    /// </summary>
    [Register("com/dravovia/sdk/Utils", DoNotGenerateAcw = true)]
    public class Utils : Java.Lang.Object
    {
        /// <summary>
        /// Handle of the Java Utils class as resolved by _members.
        /// </summary>
        internal static new IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Returns the static member cache, so base-class calls resolve methods against
        /// com/dravovia/sdk/Utils rather than java/lang/Object.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public override Java.Interop.JniPeerMembers JniPeerMembers
        {
            get
            {
                return _members;
            }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override IntPtr ThresholdClass
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override Type ThresholdType
        {
            get
            {
                return _members.ManagedPeerType;
            }
        }

        /// <summary>
        /// Wraps an existing Java handle; transfer says whether this peer now owns that reference.
        /// </summary>
        protected Utils(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "()V", "")]
        public unsafe Utils() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Returns early when a Java object is already attached, so that no second Java
            // instance is made.
            if (Handle != IntPtr.Zero)
                return;

            // The Java object is created for the runtime type. SetHandle takes over its local
            // reference, and only then does FinishCreateInstance run the ()V constructor.
            Java.Interop.JniObjectReference peerReference = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            SetHandle(peerReference.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        [Register("beaconFromLeScan", "(Landroid/bluetooth/BluetoothDevice;I[B)Lcom/dravovia/sdk/Beacon;", "")]
        public unsafe static Beacon BeaconFromLeScan(BluetoothDevice p0, int p1, byte[] p2)
        {
            // NewArray copies p2 into a new Java byte array local reference before the call.
            IntPtr intPtr = Android.Runtime.JNIEnv.NewArray(p2);
            try
            {
                Java.Interop.JniArgumentValue* intPtr2 = stackalloc Java.Interop.JniArgumentValue[3];
                // Each peer argument is passed by its Java reference; the finally block keeps p0
                // and p2 alive until the call is over.
                intPtr2[0] = new Java.Interop.JniArgumentValue(p0);
                intPtr2[1] = new Java.Interop.JniArgumentValue(p1);
                intPtr2[2] = new Java.Interop.JniArgumentValue(intPtr);
                // The signature says a BluetoothDevice, an int and a byte array go in and a Beacon
                // comes out.
                Java.Interop.JniObjectReference jniObjectReference = _members.StaticMethods.InvokeObjectMethod("beaconFromLeScan.(Landroid/bluetooth/BluetoothDevice;I[B)Lcom/dravovia/sdk/Beacon;", intPtr2);
                // GetObject finds or creates the managed Beacon peer for the returned handle and,
                // with TransferLocalRef, takes over freeing that local reference.
                object result = Java.Lang.Object.GetObject<Beacon>(jniObjectReference.Handle, JniHandleOwnership.TransferLocalRef);
                return (Beacon)result;
            }
            finally
            {
                // When p2 is null, the copy-back and the deletion are both skipped.
                if (p2 != null)
                {
                    // CopyArray writes the Java array's contents back into p2, so any change made
                    // on the Java side shows up in the caller's array. The local reference is
                    // freed afterwards.
                    Android.Runtime.JNIEnv.CopyArray(intPtr, p2);
                    Android.Runtime.JNIEnv.DeleteLocalRef(intPtr);
                }
                GC.KeepAlive(p0);
                GC.KeepAlive(p2);
            }
        }

        [Register("computeAccuracy", "(Lcom/dravovia/sdk/Beacon;)D", "")]
        public unsafe static double ComputeAccuracy(Beacon p0)
        {
            try
            {
                Java.Interop.JniArgumentValue* intPtr = stackalloc Java.Interop.JniArgumentValue[1];
                intPtr[0] = new Java.Interop.JniArgumentValue(p0);
                // The Java double is returned exactly as the Java method produced it; this side
                // does no rounding and no check.
                double result = _members.StaticMethods.InvokeDoubleMethod("computeAccuracy.(Lcom/dravovia/sdk/Beacon;)D", intPtr);
                return result;
            }
            finally
            {
                GC.KeepAlive(p0);
            }
        }

        [Register("computeProximity", "(Lcom/dravovia/sdk/Beacon;)Lcom/dravovia/sdk/Utils$Proximity;", "")]
        public unsafe static Utils.Proximity ComputeProximity(Beacon p0)
        {
            try
            {
                Java.Interop.JniArgumentValue* intPtr = stackalloc Java.Interop.JniArgumentValue[1];
                intPtr[0] = new Java.Interop.JniArgumentValue(p0);
                // The Java method returns an enum constant as an object reference. The next line
                // maps it onto a Utils.Proximity peer and frees the local reference.
                Java.Interop.JniObjectReference jniObjectReference = _members.StaticMethods.InvokeObjectMethod("computeProximity.(Lcom/dravovia/sdk/Beacon;)Lcom/dravovia/sdk/Utils$Proximity;", intPtr);
                object result = Java.Lang.Object.GetObject<Utils.Proximity>(jniObjectReference.Handle, JniHandleOwnership.TransferLocalRef);
                return (Utils.Proximity)result;
            }
            finally
            {
                GC.KeepAlive(p0);
            }
        }

        [Register("isBeaconInRegion", "(Lcom/dravovia/sdk/Beacon;Lcom/dravovia/sdk/Region;)Z", "")]
        public unsafe static bool IsBeaconInRegion(Beacon p0, Region p1)
        {
            try
            {
                // Two argument slots are used, in the order of the Java signature: the Beacon
                // first, then the Region.
                Java.Interop.JniArgumentValue* intPtr = stackalloc Java.Interop.JniArgumentValue[2];
                intPtr[0] = new Java.Interop.JniArgumentValue(p0);
                intPtr[1] = new Java.Interop.JniArgumentValue(p1);
                bool result = _members.StaticMethods.InvokeBooleanMethod("isBeaconInRegion.(Lcom/dravovia/sdk/Beacon;Lcom/dravovia/sdk/Region;)Z", intPtr);
                return result;
            }
            finally
            {
                // Both peers stay reachable until the call returns, because only their raw handles
                // are in the argument array.
                GC.KeepAlive(p0);
                GC.KeepAlive(p1);
            }
        }

        [Register("normalize16BitUnsignedInt", "(I)I", "")]
        public unsafe static int Normalize16BitUnsignedInt(int p0)
        {
            // p0 crosses as a 32-bit Java int and the result comes back as one. There is no
            // managed check, so any adjustment to the value is left to the Java method.
            Java.Interop.JniArgumentValue* intPtr = stackalloc Java.Interop.JniArgumentValue[1];
            intPtr[0] = new Java.Interop.JniArgumentValue(p0);
            return _members.StaticMethods.InvokeInt32Method("normalize16BitUnsignedInt.(I)I", intPtr);
        }

        [Register("normalizeProximityUUID", "(Ljava/lang/String;)Ljava/lang/String;", "")]
        public unsafe static string NormalizeProximityUUID(string p0)
        {
            // p0 is copied into a Java string local reference, which is deleted in finally after
            // the call.
            IntPtr intPtr = Android.Runtime.JNIEnv.NewString(p0);
            try
            {
                Java.Interop.JniArgumentValue* intPtr2 = stackalloc Java.Interop.JniArgumentValue[1];
                intPtr2[0] = new Java.Interop.JniArgumentValue(intPtr);
                Java.Interop.JniObjectReference jniObjectReference = _members.StaticMethods.InvokeObjectMethod("normalizeProximityUUID.(Ljava/lang/String;)Ljava/lang/String;", intPtr2);
                // GetString builds the managed string from the returned Java string and, because
                // of TransferLocalRef, frees that reference.
                string result = Android.Runtime.JNIEnv.GetString(jniObjectReference.Handle, JniHandleOwnership.TransferLocalRef);
                return result;
            }
            finally
            {
                Android.Runtime.JNIEnv.DeleteLocalRef(intPtr);
            }
        }

        [Register("parseInt", "(Ljava/lang/String;)I", "")]
        public unsafe static int ParseInt(string p0)
        {
            // The text is copied into a Java string and deleted in finally. If the Java method
            // throws, the exception passes through this wrapper after the local reference is
            // released.
            IntPtr intPtr = Android.Runtime.JNIEnv.NewString(p0);
            try
            {
                Java.Interop.JniArgumentValue* intPtr2 = stackalloc Java.Interop.JniArgumentValue[1];
                intPtr2[0] = new Java.Interop.JniArgumentValue(intPtr);
                int result = _members.StaticMethods.InvokeInt32Method("parseInt.(Ljava/lang/String;)I", intPtr2);
                return result;
            }
            finally
            {
                Android.Runtime.JNIEnv.DeleteLocalRef(intPtr);
            }
        }

        [Register("proximityFromAccuracy", "(D)Lcom/dravovia/sdk/Utils$Proximity;", "")]
        public unsafe static Utils.Proximity ProximityFromAccuracy(double p0)
        {
            // No finally block is needed here, because a double holds no Java reference to free or
            // keep alive.
            Java.Interop.JniArgumentValue* intPtr = stackalloc Java.Interop.JniArgumentValue[1];
            intPtr[0] = new Java.Interop.JniArgumentValue(p0);
            // The conversion is the same as in ComputeProximity, done inline: it invokes the
            // method, maps the handle onto a Proximity peer and frees the local reference.
            object result = Java.Lang.Object.GetObject<Utils.Proximity>(_members.StaticMethods.InvokeObjectMethod("proximityFromAccuracy.(D)Lcom/dravovia/sdk/Utils$Proximity;", intPtr).Handle, JniHandleOwnership.TransferLocalRef);
            return (Utils.Proximity)result;
        }

        [Register("restartBluetooth", "(Landroid/content/Context;Lcom/dravovia/sdk/Utils$RestartCompletedListener;)V", "")]
        public unsafe static void RestartBluetooth(Context p0, Utils.IRestartCompletedListener p1)
        {
            try
            {
                Java.Interop.JniArgumentValue* intPtr = stackalloc Java.Interop.JniArgumentValue[2];
                // The argument order matches the Java signature, Context then
                // RestartCompletedListener; both are passed by their Java references.
                intPtr[0] = new Java.Interop.JniArgumentValue(p0);
                intPtr[1] = new Java.Interop.JniArgumentValue(p1);
                _members.StaticMethods.InvokeVoidMethod("restartBluetooth.(Landroid/content/Context;Lcom/dravovia/sdk/Utils$RestartCompletedListener;)V", intPtr);
            }
            finally
            {
                // Keeps the context and the listener reachable until the Java call returns, since
                // only their raw handles were passed.
                GC.KeepAlive(p0);
                GC.KeepAlive(p1);
            }
        }

        /// <summary>
        /// Static cache for the Java Utils class; it resolves every method id string used above.
        /// </summary>
        static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers("com/dravovia/sdk/Utils", typeof(Utils));

        /// <summary>
        /// Managed peer for the Java enum Utils$Proximity. Its only constructor is internal and
        /// wraps an existing handle, so callers obtain instances through the static properties,
        /// ValueOf, Values or the Utils methods.
        /// </summary>
        [Register("com/dravovia/sdk/Utils$Proximity", DoNotGenerateAcw = true)]
        public sealed class Proximity : Java.Lang.Enum
        {
            /// <summary>
            /// Handle of the Java Proximity class as resolved by _members.
            /// </summary>
            internal static new IntPtr class_ref
            {
                get
                {
                    return _members.JniPeerType.PeerReference.Handle;
                }
            }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
            public override Java.Interop.JniPeerMembers JniPeerMembers
            {
                get
                {
                    return _members;
                }
            }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
            protected override IntPtr ThresholdClass
            {
                get
                {
                    return _members.JniPeerType.PeerReference.Handle;
                }
            }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
            protected override Type ThresholdType
            {
                get
                {
                    return _members.ManagedPeerType;
                }
            }

            [Register("FAR")]
            public static Utils.Proximity Far
            {
                get
                {
                    // Each read fetches the FAR static field from Java again. GetObject then maps
                    // the handle onto a Proximity peer and frees the local reference.
                    object result = Java.Lang.Object.GetObject<Utils.Proximity>(_members.StaticFields.GetObjectValue("FAR.Lcom/dravovia/sdk/Utils$Proximity;").Handle, JniHandleOwnership.TransferLocalRef);
                    return (Utils.Proximity)result;
                }
            }

            [Register("IMMEDIATE")]
            public static Utils.Proximity Immediate
            {
                get
                {
                    // Same lookup as Far, reading the IMMEDIATE static field.
                    object result = Java.Lang.Object.GetObject<Utils.Proximity>(_members.StaticFields.GetObjectValue("IMMEDIATE.Lcom/dravovia/sdk/Utils$Proximity;").Handle, JniHandleOwnership.TransferLocalRef);
                    return (Utils.Proximity)result;
                }
            }

            [Register("NEAR")]
            public static Utils.Proximity Near
            {
                get
                {
                    // Same lookup as Far, reading the NEAR static field.
                    object result = Java.Lang.Object.GetObject<Utils.Proximity>(_members.StaticFields.GetObjectValue("NEAR.Lcom/dravovia/sdk/Utils$Proximity;").Handle, JniHandleOwnership.TransferLocalRef);
                    return (Utils.Proximity)result;
                }
            }

            [Register("UNKNOWN")]
            public static Utils.Proximity Unknown
            {
                get
                {
                    // Same lookup as Far, reading the UNKNOWN static field.
                    object result = Java.Lang.Object.GetObject<Utils.Proximity>(_members.StaticFields.GetObjectValue("UNKNOWN.Lcom/dravovia/sdk/Utils$Proximity;").Handle, JniHandleOwnership.TransferLocalRef);
                    return (Utils.Proximity)result;
                }
            }

            /// <summary>
            /// Used by the runtime to wrap enum handles returned from Java; transfer decides who
            /// owns the reference.
            /// </summary>
            internal Proximity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            [Register("valueOf", "(Ljava/lang/String;)Lcom/dravovia/sdk/Utils$Proximity;", "")]
            public unsafe static Utils.Proximity ValueOf(string p0)
            {
                // The name is passed as a Java string local reference and deleted in finally; the
                // Java valueOf method does the matching.
                IntPtr intPtr = Android.Runtime.JNIEnv.NewString(p0);
                try
                {
                    Java.Interop.JniArgumentValue* intPtr2 = stackalloc Java.Interop.JniArgumentValue[1];
                    intPtr2[0] = new Java.Interop.JniArgumentValue(intPtr);
                    Java.Interop.JniObjectReference jniObjectReference = _members.StaticMethods.InvokeObjectMethod("valueOf.(Ljava/lang/String;)Lcom/dravovia/sdk/Utils$Proximity;", intPtr2);
                    object result = Java.Lang.Object.GetObject<Utils.Proximity>(jniObjectReference.Handle, JniHandleOwnership.TransferLocalRef);
                    return (Utils.Proximity)result;
                }
                finally
                {
                    Android.Runtime.JNIEnv.DeleteLocalRef(intPtr);
                }
            }

            [Register("values", "()[Lcom/dravovia/sdk/Utils$Proximity;", "")]
            public unsafe static Utils.Proximity[] Values()
            {
                // Passing a null argument pointer calls the no-argument values(). GetArray then
                // copies the returned Java array into a managed Proximity[] and frees the local
                // reference.
                return (Utils.Proximity[])Android.Runtime.JNIEnv.GetArray(_members.StaticMethods.InvokeObjectMethod("values.()[Lcom/dravovia/sdk/Utils$Proximity;", (Java.Interop.JniArgumentValue*)null).Handle, JniHandleOwnership.TransferLocalRef, typeof(Utils.Proximity));
            }

            /// <summary>
            /// Static cache for the Java Proximity enum class, used by the static properties and
            /// methods above.
            /// </summary>
            static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers("com/dravovia/sdk/Utils$Proximity", typeof(Utils.Proximity));
        }

        /// <summary>
        /// The third Register argument names the invoker type that is used when a Java object
        /// implementing this interface must be seen in managed code as IRestartCompletedListener.
        /// </summary>
        [Register("com/dravovia/sdk/Utils$RestartCompletedListener", "", "TortaDor.Utils/IRestartCompletedListenerInvoker")]
        public interface IRestartCompletedListener : IJavaObject, IDisposable, Java.Interop.IJavaPeerable
        {
            /// <summary>
            /// The connector string names GetOnRestartCompletedHandler, which supplies the native
            /// delegate that Java calls when a managed class implements this method.
            /// </summary>
            [Register("onRestartCompleted", "()V", "GetOnRestartCompletedHandler:TortaDor.Utils/IRestartCompletedListenerInvoker, DravoviaBinding")]
            void OnRestartCompleted();
        }
        /// <summary>
        /// Lets managed code call onRestartCompleted on a Java object that implements the listener.
        /// Calls go through JNI against that object's own runtime class.
        /// </summary>
        [Register("com/dravovia/sdk/Utils$RestartCompletedListener", DoNotGenerateAcw = true)]
        internal class IRestartCompletedListenerInvoker : Java.Lang.Object, Utils.IRestartCompletedListener, IJavaObject, IDisposable, Java.Interop.IJavaPeerable
        {
            /// <summary>
            /// Global reference to the wrapped object's runtime class. It is created in the
            /// constructor, released in Dispose and used for method ID lookups.
            /// </summary>
            IntPtr class_ref;

            /// <summary>
            /// Handle of the Java RestartCompletedListener interface itself, used by Validate for
            /// the instance check.
            /// </summary>
            static IntPtr java_class_ref
            {
                get
                {
                    return _members.JniPeerType.PeerReference.Handle;
                }
            }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
            public override Java.Interop.JniPeerMembers JniPeerMembers
            {
                get
                {
                    return _members;
                }
            }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
            protected override IntPtr ThresholdClass
            {
                get
                {
                    // This returns the wrapped object's concrete class instead of the interface
                    // class, so lookups resolve against the real implementation.
                    return this.class_ref;
                }
            }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
            protected override Type ThresholdType
            {
                get
                {
                    return _members.ManagedPeerType;
                }
            }
            /// <summary>
            /// Finds or creates the managed peer for handle, typed as the listener interface.
            /// </summary>
            public static Utils.IRestartCompletedListener GetObject(IntPtr handle, JniHandleOwnership transfer)
            {
                return Java.Lang.Object.GetObject<Utils.IRestartCompletedListener>(handle, transfer);
            }
            private static IntPtr Validate(IntPtr handle)
            {
                // Validate runs inside the base initializer, before the peer exists. A handle
                // whose object does not implement the Java interface is rejected with
                // InvalidCastException naming its actual class.
                if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                {
                    throw new InvalidCastException(string.Concat("Unable to convert instance of type '", Android.Runtime.JNIEnv.GetClassNameFromInstance(handle), "' to type 'com.dravovia.sdk.Utils.RestartCompletedListener'."));
                }
                return handle;
            }
            protected override void Dispose(bool disposing)
            {
                // Deletes the global class reference once and zeroes the field, so a repeated
                // Dispose skips the deletion.
                if (this.class_ref != IntPtr.Zero)
                    JNIEnv.DeleteGlobalRef(this.class_ref);
                this.class_ref = IntPtr.Zero;
                base.Dispose(disposing);
            }
            public IRestartCompletedListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
            {
                // GetObjectClass returns a local reference, so it is promoted to a global one that
                // outlives this JNI frame, and the local copy is freed.
                IntPtr objectClass = JNIEnv.GetObjectClass(base.Handle);
                this.class_ref = JNIEnv.NewGlobalRef(objectClass);
                JNIEnv.DeleteLocalRef(objectClass);
            }
            static Delegate cb_onRestartCompleted;
            static Delegate GetOnRestartCompletedHandler()
            {
                // The delegate is built once and cached in the static field, which keeps it
                // reachable for as long as Java may call back through it.
                if (cb_onRestartCompleted == null)
                    cb_onRestartCompleted = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_V)n_OnRestartCompleted);
                return cb_onRestartCompleted;
            }

            private static void n_OnRestartCompleted(IntPtr jnienv, IntPtr native__this)
            {
                // This is the entry point for a Java call on a managed listener. It finds the peer
                // for native__this without taking ownership of the reference and forwards the
                // call.
                Utils.IRestartCompletedListener iRestartCompletedListener = Java.Lang.Object.GetObject<Utils.IRestartCompletedListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                iRestartCompletedListener.OnRestartCompleted();
            }

            /// <summary>
            /// The method ID is cached per instance after the first call and resolved against this
            /// object's class, so objects of different classes get their own IDs.
            /// </summary>
            IntPtr id_onRestartCompleted;
            public void OnRestartCompleted()
            {
                if (id_onRestartCompleted == IntPtr.Zero)
                    id_onRestartCompleted = Android.Runtime.JNIEnv.GetMethodID(class_ref, "onRestartCompleted", "()V");
                // Invokes the Java method on the wrapped object with no arguments; a Java
                // exception surfaces through the JNI call.
                Android.Runtime.JNIEnv.CallVoidMethod(base.Handle, id_onRestartCompleted);
            }

            /// <summary>
            /// Static cache for the Java listener interface, used for java_class_ref and
            /// JniPeerMembers.
            /// </summary>
            static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers("com/dravovia/sdk/Utils$RestartCompletedListener", typeof(Utils.IRestartCompletedListenerInvoker));
        }

        /// <summary>
        /// A Java-visible listener object registered under its own Java class name, whose
        /// onRestartCompleted is routed to the Handler field.
        /// </summary>
        [Register("mono/com/dravovia/sdk/Utils_RestartCompletedListenerImplementor")]
        internal sealed class IRestartCompletedListenerImplementor : Java.Lang.Object, Utils.IRestartCompletedListener, IJavaObject, IDisposable, Java.Interop.IJavaPeerable
        {
            object sender;
            /// <summary>
            /// The Java object is created and its ()V constructor run, with empty JValue arrays
            /// meaning no constructor arguments, before sender is stored.
            /// </summary>
            public IRestartCompletedListenerImplementor(object sender) : base(JNIEnv.StartCreateInstance("mono/com/dravovia/sdk/Utils_RestartCompletedListenerImplementor", "()V", new JValue[0]), JniHandleOwnership.TransferLocalRef)
            {
                JNIEnv.FinishCreateInstance(base.Handle, "()V", new JValue[0]);
                this.sender = sender;
            }
            public void OnRestartCompleted()
            {
                // The call is ignored when no handler is attached. Otherwise Handler receives the
                // stored sender and a new empty EventArgs.
                this.Handler?.Invoke(this.sender, new EventArgs());
            }

            internal static bool __IsEmpty(Utils.IRestartCompletedListenerImplementor value)
            {
                // Reports whether every handler has been removed. A null value throws
                // NullReferenceException here, because Handler is read directly.
                return value.Handler == null;
            }
            /// <summary>
            /// Public multicast delegate field; += and -= combine and remove handlers, and
            /// OnRestartCompleted reads it once per callback.
            /// </summary>
            public EventHandler Handler;
        }
    }
}
