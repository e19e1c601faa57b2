/*
 * Exposes the Java class com/dravovia/sdk/utils/AuthMath to managed code through three static
 * methods. Each method packs its arguments into a JNI argument array, calls the Java static method
 * named by its id string through the shared _members cache, and converts the result back. The id
 * string selects the method by name and JNI signature, so it must match the Java declaration
 * exactly. String arguments become Java local references that are deleted in a finally block.
 * Apart from _members, the class keeps no state of its own.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using TortaDor;

namespace TortaDor.Utility
{
    /// <summary>
    /// Static helpers for the pairing-secret arithmetic. All of the work happens in the Java class
    /// com/dravovia/sdk/utils/AuthMath.
    /// </summary>
    [Register("com/dravovia/sdk/utils/AuthMath", DoNotGenerateAcw=true)]
    public class AuthMath : Java.Lang.Object
    {
        /// <summary>
        /// Handle of the Java class that _members resolves, for code that needs a raw class
        /// reference instead of the member cache.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java object handle; transfer tells the runtime whether this peer now
        /// owns that reference.
        /// </summary>
        protected AuthMath(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        
        [Register (".ctor", "()V", "")]
        public unsafe AuthMath () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
                {
            // If a Java object is already attached, the method returns early so that no second
            // Java instance is created for this peer.
            if (Handle != IntPtr.Zero)
                return;
            Java.Interop.JniObjectReference __objectRef;
            // StartCreateInstance is given the runtime type, so a managed subclass gets its own
            // Java class. SetHandle then takes ownership of the local reference before
            // FinishCreateInstance runs the ()V constructor.
            __objectRef = _members.InstanceMethods.StartCreateInstance ("()V", (((object) this).GetType ()), null);
            SetHandle (__objectRef.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
        }

        [Register ("firstStepSecret", "(J)I", "")]
        public unsafe static int FirstStepSecret (long p0)
        {
            const string __id = "firstStepSecret.(J)I";
            Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [1];
            __args [0] = new Java.Interop.JniArgumentValue (p0);
            var __rm = _members.StaticMethods.InvokeInt32Method (__id, __args);
            return __rm;
        }

        [Register ("randomUnsignedInt", "()J", "")]
        public unsafe static long RandomUnsignedInt ()
        {
            const string __id = "randomUnsignedInt.()J";
            var __rm = _members.StaticMethods.InvokeInt64Method (__id, null);
            return __rm;
        }

        [Register ("secondStepSecret", "(JJLjava/lang/String;)[B", "")]
        public unsafe static byte[] SecondStepSecret (long p0, long p1, string p2)
        {
            const string __id = "secondStepSecret.(JJLjava/lang/String;)[B";
            // NewString copies p2 into a Java string local reference, which the finally block
            // deletes even when the call throws.
            IntPtr native_p2 = JNIEnv.NewString (p2);
            try {
                Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [3];
                __args [0] = new Java.Interop.JniArgumentValue (p0);
                __args [1] = new Java.Interop.JniArgumentValue (p1);
                __args [2] = new Java.Interop.JniArgumentValue (native_p2);
                var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
                // With TransferLocalRef, GetArray copies the returned Java byte array into a new
                // managed byte[] and frees the returned local reference.
                return (byte[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
            } finally {
                JNIEnv.DeleteLocalRef (native_p2);
            }
        }
        
        /// <summary>
        /// Static cache shared by every call above; it resolves the Java class and caches method
        /// IDs by name and signature.
        /// </summary>
        static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/utils/AuthMath", typeof (AuthMath));
    }
}
