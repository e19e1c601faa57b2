/*
 * Wraps a Java ranging-result class that pairs one Region with a list of beacons, so managed code
 * can read and write the Java object's fields through JNI. Every property, constructor and method
 * works through the shared static _members table, addressing Java members by "name.signature"
 * strings. The constructor builds the Java object first, and field access needs that handle.
 * DescribeContents and WriteToParcel forward to the Java methods so the object can travel in an
 * Android Parcel.
 */
using Android.Runtime;
using Java.Interop;

namespace TortaDor.Service
{
	/// <summary>
	/// A simple container class to pass around ranging results.
	/// </summary>
	[Register ("com/dravovia/sdk/service/RangingResult", DoNotGenerateAcw=true)]
	public sealed class RangingResult : global::Java.Lang.Object, global::Android.OS.IParcelable
	{

		/// <summary>
		/// Field for CREATOR.
		/// </summary>
		[Register ("CREATOR")]
		public static global::Android.OS.IParcelableCreator Creator {
			// Each read fetches the static CREATOR field again through JNI, and TransferLocalRef
			// gives the returned local reference to the wrapper.
			get { return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelableCreator> (_members.StaticFields.GetObjectValue ("CREATOR.Landroid/os/Parcelable$Creator;").Handle, JniHandleOwnership.TransferLocalRef); }
		}

		/// <summary>
		/// Field for beacons.
		/// </summary>
		[Register ("beacons")]
		public global::System.Collections.IList Beacons {
			// Wraps whatever list object the Java field holds at the moment of the read, so two
			// reads can see different lists if the field was reassigned in between.
			get { return global::Android.Runtime.JavaList.FromJniHandle (_members.InstanceFields.GetObjectValue ("beacons.Ljava/util/List;", this).Handle, JniHandleOwnership.TransferLocalRef); }
			set {
				// The managed list becomes a temporary Java local reference. The finally block
				// deletes it once SetValue has stored it in the field, even if SetValue throws.
				global::System.IntPtr local_value = global::Android.Runtime.JavaList.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue ("beacons.Ljava/util/List;", this, new global::Java.Interop.JniObjectReference (local_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (local_value);
				}
			}
		}

		/// <summary>
		/// Field for region.
		/// </summary>
		[Register ("region")]
		public Region Region {
			get { return global::Java.Lang.Object.GetObject<Region> (_members.InstanceFields.GetObjectValue ("region.Lcom/dravovia/sdk/Region;", this).Handle, JniHandleOwnership.TransferLocalRef); }
			set {
				// Works like the Beacons setter: a temporary local reference is stored in the Java
				// field and then released in finally.
				global::System.IntPtr local_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue ("region.Lcom/dravovia/sdk/Region;", this, new global::Java.Interop.JniObjectReference (local_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (local_value);
				}
			}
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

		internal RangingResult (global::System.IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register (".ctor", "(Lcom/dravovia/sdk/Region;Ljava/util/Collection;)V", "")]
		public unsafe RangingResult (Region p0, global::System.Collections.Generic.ICollection<Beacon> p1) : base (global::System.IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "(Lcom/dravovia/sdk/Region;Ljava/util/Collection;)V";

			// If this wrapper already has a Java handle, return here so that no second Java
			// instance is created for it.
			if (Handle != global::System.IntPtr.Zero)
				return;

			// The Beacon collection is turned into a Java collection. A null p0 is sent as a zero
			// handle.
			global::System.IntPtr native_p1 = global::Android.Runtime.JavaCollection<Beacon>.ToLocalJniHandle (p1);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? global::System.IntPtr.Zero : p0.Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue (native_p1);
				// The handle has to be bound with SetHandle before FinishCreateInstance runs the
				// Java constructor with the same arguments.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p1);
				// Only raw handles went to Java, so the managed arguments are kept alive until the
				// call has finished.
				global::System.GC.KeepAlive (p0);
				global::System.GC.KeepAlive (p1);
			}
		}


		/// <summary>
		/// The JNI class name and this managed type, used for every field and method lookup in this
		/// class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/service/RangingResult", typeof (RangingResult));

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
				// Asks the Java object for its content flags rather than computing them in managed
				// code.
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
				// A null Parcel is sent as a zero handle, and the flags enum is passed to JNI as
				// its int value.
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((int) p1);
				_members.InstanceMethods.InvokeAbstractVoidMethod ("writeToParcel.(Landroid/os/Parcel;I)V", this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}
		
	}
}
