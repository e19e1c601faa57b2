/*
 * Wraps a Java region object that names a set of beacons by UUID, major and minor. The public
 * constructor creates the Java object: it turns the two strings into JNI local references, passes
 * all four arguments in signature order, binds the new object's handle to this instance, and frees
 * the local references whatever the outcome. The internal constructor only wraps a Java object
 * that already exists.
 */
using System;
using Android.Runtime;

namespace TortaDor
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dravovia.sdk']/class[@name='Region']"
	[global::Android.Runtime.Register ("com/dravovia/sdk/Region", DoNotGenerateAcw=true)]
	public sealed class Region : global::Java.Lang.Object {

		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/Region", typeof (Region));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal Region (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// A region is named by p0 and holds the beacons whose proximity UUID is p1; a null p1, major
		/// (p2) or minor (p3) matches any value.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/Integer;)V", "")]
		public unsafe Region (string p0, string p1, global::Java.Lang.Integer p2, global::Java.Lang.Integer p3)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/Integer;Ljava/lang/Integer;)V";

			// If a handle is already bound, this instance already stands for a Java object.
			// Creating another one would replace it.
			if (Handle != IntPtr.Zero)
				return;

			// Each string becomes a new local reference. The finally block deletes both, even when
			// creation throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [4];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_p0);
				__args [1] = new global::Java.Interop.JniArgumentValue (native_p1);
				// A null Integer is passed as a null Java reference.
				__args [2] = new global::Java.Interop.JniArgumentValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
				__args [3] = new global::Java.Interop.JniArgumentValue (p3 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p3).Handle);
				// The start call builds the Java object from __args. SetHandle must run before the
				// finish call so that call acts on this instance. TransferLocalRef lets the
				// runtime take over the returned local reference.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
				// Keeps p2 and p3 reachable until this point, so they and their handles are not
				// collected while the Java constructor may still read them.
				global::System.GC.KeepAlive (p2);
				global::System.GC.KeepAlive (p3);
			}
		}
	}
}
