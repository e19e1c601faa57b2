/*
 * Wraps a Java beacon object so managed code can read its Bluetooth address and proximity UUID.
 * Each property calls the matching Java getter through the class-wide _members table, using the
 * getter's name and JNI signature, and turns the returned string reference into a managed string.
 * Instances are built only around Java objects that already exist, through the handle constructor.
 */
using System;
using Android.Runtime;

namespace TortaDor
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.dravovia.sdk']/class[@name='Beacon']"
	[global::Android.Runtime.Register ("com/dravovia/sdk/Beacon", DoNotGenerateAcw=true)]
	public sealed class Beacon : global::Java.Lang.Object {

		/// <summary>
		/// Built once per class from the JNI class name. Every getter and the class handle below
		/// resolve against this Java class, so the name must match it exactly.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/Beacon", typeof (Beacon));

		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType both report this wrapper's own Java class and managed
		/// type, taken from _members.
		/// </summary>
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

		/// <summary>
		/// Beacons are made only by the SDK when it ranges; the runtime wraps each one it hands over.
		/// </summary>
		internal Beacon (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// The Bluetooth address, as "AA:BB:CC:DD:EE:FF".
		/// </summary>
		public unsafe string MacAddress {
			[global::Android.Runtime.Register ("getMacAddress", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getMacAddress.()Ljava/lang/String;";
				// A nonvirtual call keyed by __id, which is the getter name joined to its JNI
				// signature. The getter takes no arguments, so null is passed.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// TransferLocalRef hands the returned local reference to GetString, which releases
				// it after copying the text.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe string ProximityUUID {
			[global::Android.Runtime.Register ("getProximityUUID", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getProximityUUID.()Ljava/lang/String;";
				// Same call and release steps as MacAddress, using the UUID getter's key.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
