using Android.Runtime;
using Java.Interop;

namespace TortaDor.Service
{
	/// <summary>
	/// Scan timing settings: the length of a scan period and the wait time between scans.
	/// </summary>
	[Register ("com/dravovia/sdk/service/ScanPeriodData", DoNotGenerateAcw = true)]
	public sealed class ScanPeriodData : global::Java.Lang.Object, global::Android.OS.IParcelable
	{

		/// <summary>
		/// Field for CREATOR.
		/// </summary>
		[Register ("CREATOR")]
		public static global::Android.OS.IParcelableCreator Creator {
			get { return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelableCreator> (_members.StaticFields.GetObjectValue ("CREATOR.Landroid/os/Parcelable$Creator;").Handle, JniHandleOwnership.TransferLocalRef); }
		}

		/// <summary>
		/// Field for scanPeriodMillis.
		/// </summary>
		[Register ("scanPeriodMillis")]
		public long ScanPeriodMillis {
			// "J" is the JNI signature for long. Reads and writes go straight to the Java field
			// with no range check here, so zero or negative values are stored as given.
			get { return _members.InstanceFields.GetInt64Value ("scanPeriodMillis.J", this); }
			set { _members.InstanceFields.SetValue ("scanPeriodMillis.J", this, value); }
		}

		/// <summary>
		/// Field for waitTimeMillis.
		/// </summary>
		[Register ("waitTimeMillis")]
		public long WaitTimeMillis {
			// Same direct field access as ScanPeriodMillis, with no managed copy of the value.
			get { return _members.InstanceFields.GetInt64Value ("waitTimeMillis.J", this); }
			set { _members.InstanceFields.SetValue ("waitTimeMillis.J", this, value); }
		}

		internal static new global::System.IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		override protected global::System.IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		override protected global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal ScanPeriodData (global::System.IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register (".ctor", "(JJ)V", "")]
		public unsafe ScanPeriodData (long p0, long p1) : base (global::System.IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Which long is the scan period and which is the wait time is decided by the Java
			// constructor, in the order given.
			const string __id = "(JJ)V";

			if (Handle != global::System.IntPtr.Zero)
				return;

			// No finally or KeepAlive is needed here. Both arguments are primitive longs, so there
			// is no reference to free or keep alive.
			var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new global::Java.Interop.JniArgumentValue (p0);
			__args [1] = new global::Java.Interop.JniArgumentValue (p1);
			// The handle is set before FinishCreateInstance so the managed object is bound to the
			// Java instance before construction completes.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/service/ScanPeriodData", typeof (ScanPeriodData));

		/// <summary>
		/// <para>Describes the kinds of special objects contained in this Parcelable instance's marshaled representation. For example, if the object will include a file descriptor in the output of writeToParcel(android.os.Parcel, int), the return value of this method must include the CONTENTS_FILE_DESCRIPTOR bit.</para>
		/// </summary>
		/// <returns>a bitmask indicating the set of special object types marshaled by this Parcelable object instance.</returns>
		/// <java-name>describeContents</java-name>
		[Register ("describeContents", "()I", "")]
		public unsafe int DescribeContents ()
		{
			const string __id = "describeContents.()I";
			try {
				var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
				return __rm;
			} finally {
			}
		}

		/// <summary>
		/// <para>Flatten this object in to a Parcel.</para>
		/// </summary>
		/// <java-name>writeToParcel</java-name>
		[Register ("writeToParcel", "(Landroid/os/Parcel;I)V", "")]
		public unsafe void WriteToParcel (global::Android.OS.Parcel p0, [global::Android.Runtime.GeneratedEnum] global::Android.OS.ParcelableWriteFlags p1)
		{
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				// The parcel goes to Java as its raw handle, or as a null reference when absent.
				// The flags enum is passed as its int value.
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((int) p1);
				_members.InstanceMethods.InvokeAbstractVoidMethod ("writeToParcel.(Landroid/os/Parcel;I)V", this, __args);
			} finally {
				// Held until the call returns, because only its raw handle was passed.
				global::System.GC.KeepAlive (p0);
			}
		}

	}
}
