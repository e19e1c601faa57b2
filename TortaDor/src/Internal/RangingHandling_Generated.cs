using System;
using Android.Runtime;
using Java.Interop;

namespace TortaDor.Internal
{
	/// <summary>
	/// Abstract binding of the Java HashCode class. Java instances of it are wrapped in
	/// HashCodeInvoker, which supplies the abstract members by calling the Java methods.
	/// </summary>
	[global::Android.Runtime.Register ("com/dravovia/sdk/internal/HashCode", DoNotGenerateAcw=true)]
	public abstract class HashCode : global::Java.Lang.Object
	{

		/// <summary>
		/// Callback delegates, each built on first request by its Get...Handler and then reused.
		/// </summary>
		static Delegate cb_asBytes;
		static Delegate cb_asInt;
		static Delegate cb_asLong;
		static Delegate cb_bits;
		static Delegate cb_padToLong;

		/// <summary>
		/// The third Register argument names the handler the runtime looks up to route Java calls
		/// to a managed override. Renaming that handler breaks the routing.
		/// </summary>
		[Register ("asBytes", "()[B", "GetAsBytesHandler")]
		public abstract byte[] AsBytes ();

		[Register ("asInt", "()I", "GetAsIntHandler")]
		public abstract int AsInt ();

		[Register ("asLong", "()J", "GetAsLongHandler")]
		public abstract long AsLong ();

		[Register ("bits", "()I", "GetBitsHandler")]
		public abstract int Bits ();

		[Register ("padToLong", "()J", "GetPadToLongHandler")]
		public abstract long PadToLong ();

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

		protected HashCode (global::System.IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		static Delegate GetAsBytesHandler ()
		{
			if (cb_asBytes == null)
				cb_asBytes = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_AsBytes);
			return cb_asBytes;
		}

		/// <summary>
		/// Entry point for Java calling asBytes on a managed subclass. The runtime still owns
		/// native__this, hence DoNotTransfer. The result goes back as a new Java array reference.
		/// </summary>
		static IntPtr n_AsBytes (IntPtr jnienv, IntPtr native__this)
		{
			TortaDor.Internal.HashCode __this = global::Java.Lang.Object.GetObject<TortaDor.Internal.HashCode> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewArray (__this.AsBytes ());
		}

		static Delegate GetAsIntHandler ()
		{
			if (cb_asInt == null)
				cb_asInt = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_AsInt);
			return cb_asInt;
		}

		static int n_AsInt (IntPtr jnienv, IntPtr native__this)
		{
			TortaDor.Internal.HashCode __this = global::Java.Lang.Object.GetObject<TortaDor.Internal.HashCode> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.AsInt ();
		}

		static Delegate GetAsLongHandler ()
		{
			if (cb_asLong == null)
				cb_asLong = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_J) n_AsLong);
			return cb_asLong;
		}

		static long n_AsLong (IntPtr jnienv, IntPtr native__this)
		{
			TortaDor.Internal.HashCode __this = global::Java.Lang.Object.GetObject<TortaDor.Internal.HashCode> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.AsLong ();
		}

		static Delegate GetBitsHandler ()
		{
			if (cb_bits == null)
				cb_bits = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_Bits);
			return cb_bits;
		}

		static int n_Bits (IntPtr jnienv, IntPtr native__this)
		{
			TortaDor.Internal.HashCode __this = global::Java.Lang.Object.GetObject<TortaDor.Internal.HashCode> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.Bits ();
		}

		/// <summary>
		/// <para>Returns <c>true</c> if <c>other</c> is instance of <c><see cref="TortaDor.Internal.HashCode" /></c> with the same bits as <c>
		/// this</c>. <c><see cref="TortaDor.Internal.HashCode" /></c> instances are only equal if they have
		/// the same number of bits.</para>
		/// </summary>
		/// <java-name>equals</java-name>
		[Register ("equals", "(Ljava/lang/Object;)Z", "")]
		public override sealed unsafe bool Equals (global::Java.Lang.Object p0)
		{
			try {
				var __a0 = (p0 == null) ? global::System.IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle;
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (__a0);
				// Nonvirtual call, so Java's own equals runs even for subclasses. A null argument
				// is passed as a null Java reference.
				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("equals.(Ljava/lang/Object;)Z", this, __args);
				return __rm;
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// <para>Creates a new <c><see cref="TortaDor.Internal.HashCode" /></c> instance from the given byte array.</para>
		/// </summary>
		/// <java-name>fromBytes</java-name>
		[Register ("fromBytes", "([B)Lcom/dravovia/sdk/internal/HashCode;", "")]
		public static unsafe global::TortaDor.Internal.HashCode FromBytes (byte[] p0)
		{
			// The bytes are copied into a new Java array. After the call they are copied back into
			// p0 and the Java array is freed. A null p0 skips both steps.
			var __p0 = JNIEnv.NewArray (p0);;
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (__p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromBytes.([B)Lcom/dravovia/sdk/internal/HashCode;", __args);
				// The wrapper takes ownership of the returned local reference.
				return global::Java.Lang.Object.GetObject<TortaDor.Internal.HashCode> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				if (p0 != null) {
					JNIEnv.CopyArray (__p0, p0);;
					JNIEnv.DeleteLocalRef (__p0);
				}
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// <para>Creates a new <c><see cref="TortaDor.Internal.HashCode" /></c> instance from the given int value.</para>
		/// </summary>
		/// <java-name>fromInt</java-name>
		[Register ("fromInt", "(I)Lcom/dravovia/sdk/internal/HashCode;", "")]
		public static unsafe global::TortaDor.Internal.HashCode FromInt (int p0)
		{
			// A primitive argument needs no cleanup, so there is no finally.
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue (p0);
			return global::Java.Lang.Object.GetObject<TortaDor.Internal.HashCode> (_members.StaticMethods.InvokeObjectMethod ("fromInt.(I)Lcom/dravovia/sdk/internal/HashCode;", __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// <para>Creates a new <c><see cref="TortaDor.Internal.HashCode" /></c> instance from 64 bits of the given value.</para>
		/// </summary>
		/// <java-name>fromLong</java-name>
		[Register ("fromLong", "(J)Lcom/dravovia/sdk/internal/HashCode;", "")]
		public static unsafe global::TortaDor.Internal.HashCode FromLong (long p0)
		{
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new global::Java.Interop.JniArgumentValue (p0);
			return global::Java.Lang.Object.GetObject<TortaDor.Internal.HashCode> (_members.StaticMethods.InvokeObjectMethod ("fromLong.(J)Lcom/dravovia/sdk/internal/HashCode;", __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// <para>Creates a new <c><see cref="TortaDor.Internal.HashCode" /></c> instance from the given Hexadecimal string (case insensitive) defi - ned as returned by toString(). If the provided String does not match the particulars of toS - tring(), this method will throw Exceptions.</para>
		/// </summary>
		/// <java-name>fromString</java-name>
		[Register ("fromString", "(Ljava/lang/String;)Lcom/dravovia/sdk/internal/HashCode;", "")]
		public static unsafe global::TortaDor.Internal.HashCode FromString (string p0)
		{
			// The Java string reference is freed in the finally. This happens even when Java
			// rejects text that is not in ToString's format and the call throws.
			var __p0 = JNIEnv.NewString (p0);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (__p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromString.(Ljava/lang/String;)Lcom/dravovia/sdk/internal/HashCode;", __args);
				return global::Java.Lang.Object.GetObject<TortaDor.Internal.HashCode> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (__p0);
			}
		}

		/// <summary>
		/// <para>Returns the value of this <c>HashCode</c> as an int.
		/// The result is undefined if this hash code has fewer than 32 bits.</para>
		/// </summary>
		/// <java-name>hashCode</java-name>
		[Register ("hashCode", "()I", "")]
		public override sealed unsafe int GetHashCode ()
		{
			// Sealed and nonvirtual like Equals, so both always come from the Java class and
			// cannot drift apart in a managed subclass.
			return _members.InstanceMethods.InvokeNonvirtualInt32Method ("hashCode.()I", this, null);
		}

		static Delegate GetPadToLongHandler ()
		{
			if (cb_padToLong == null)
				cb_padToLong = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_J) n_PadToLong);
			return cb_padToLong;
		}

		static long n_PadToLong (IntPtr jnienv, IntPtr native__this)
		{
			TortaDor.Internal.HashCode __this = global::Java.Lang.Object.GetObject<TortaDor.Internal.HashCode> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PadToLong ();
		}

		/// <summary>
		/// <para>Returns a string representation of this hash code.</para>
		/// </summary>
		/// <java-name>toString</java-name>
		[Register ("toString", "()Ljava/lang/String;", "")]
		public override sealed unsafe string ToString ()
		{
			// The returned Java string is converted and its local reference released. FromString
			// parses this same format.
			return global::Android.Runtime.JNIEnv.GetString (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("toString.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// <para>Copies bytes from this hash code into dest. This method is the same thing as "AsBytes()" but doesn't have to return a new array.</para>
		/// </summary>
		/// <java-name>writeBytesTo</java-name>
		[Register ("writeBytesTo", "([BII)I", "")]
		public unsafe int WriteBytesTo (byte[] p0, int p1, int p2)
		{
			// Java writes into a copy of p0. The copy-back in the finally is what makes the
			// written bytes appear in the caller's array. A null p0 gets no copy-back.
			var __p0 = JNIEnv.NewArray (p0);;
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = new global::Java.Interop.JniArgumentValue (__p0);
				__args [1] = new global::Java.Interop.JniArgumentValue (p1);
				__args [2] = new global::Java.Interop.JniArgumentValue (p2);
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method ("writeBytesTo.([BII)I", this, __args);
				return __rm;
			} finally {
				if (p0 != null) {
					JNIEnv.CopyArray (__p0, p0);;
					JNIEnv.DeleteLocalRef (__p0);
				}
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// The JNI strings in this class must match the Java declarations of this class exactly.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/internal/HashCode", typeof (HashCode));
		
	}
	
	/// <summary>
	/// Concrete wrapper for Java HashCode objects that have no managed subclass. It registers the
	/// same Java class name.
	/// </summary>
	[global::Android.Runtime.Register ("com/dravovia/sdk/internal/HashCode", DoNotGenerateAcw=true)]
	internal class HashCodeInvoker : HashCode {
		
		public HashCodeInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Its own peer members, so ThresholdType reports HashCodeInvoker rather than HashCode.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/dravovia/sdk/internal/HashCode", typeof (HashCodeInvoker));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		override protected global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// <para>Returns this <c><see cref="TortaDor.Internal.HashCode" /></c> as a sequence of bytes. Note that this actually copies the backing b - ytes; not only do we return a copy, but each call to this method copies again. Unless you - need the return value as a byte array, you probably want <c><see cref="TortaDor.Internal.HashCode.WriteBytesTo(byte[],int,int)" /></c> instead, which directly copies th - e backing bytes into a byte array already of your choosing.</para>
		/// </summary>
		/// <java-name>asBytes</java-name>
		[Register ("asBytes", "()[B", "GetAsBytesHandler")]
		public override unsafe byte[] AsBytes ()
		{
			const string __id = "asBytes.()[B";
				try {
					// InvokeAbstract methods dispatch virtually, so the Java subclass's own
					// asBytes runs. The array is converted to a managed byte array and its local
					// reference released.
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
					return (byte[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
				} finally {
				}
		}

		/// <summary>
		/// <para>Returns the first 4 bytes of <c>hash()</c>, in little-endian order.</para>
		/// </summary>
		/// <java-name>asInt</java-name>
		[Register ("asInt", "()I", "GetAsIntHandler")]
		public override unsafe int AsInt ()
		{
			const string __id = "asInt.()I";
				try {
					// Same virtual dispatch as AsBytes. The value comes back as a plain int.
					var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
		}

		/// <summary>
		/// <para>Returns the first 8 bytes of <c>hash()</c>, in little-endian order.</para>
		/// </summary>
		/// <java-name>asLong</java-name>
		[Register ("asLong", "()J", "GetAsLongHandler")]
		public override unsafe long AsLong ()
		{
			const string __id = "asLong.()J";
				try {
					var __rm = _members.InstanceMethods.InvokeAbstractInt64Method (__id, this, null);
					return __rm;
				} finally {
				}
		}

		/// <summary>
		/// <para>Returns the number of bits in the given hash code. Every hash function defines that value<br />
		/// statically).</para>
		/// </summary>
		/// <java-name>bits</java-name>
		[Register ("bits", "()I", "GetBitsHandler")]
		public override unsafe int Bits ()
		{
			const string __id = "bits.()I";
				try {
					var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
		}

		/// <summary>
		/// <para>Returns the result of padding the given value to a 8-byte long.</para>
		/// </summary>
		/// <java-name>padToLong</java-name>
		[Register ("padToLong", "()J", "GetPadToLongHandler")]
		public override unsafe long PadToLong ()
		{
			const string __id = "padToLong.()J";
				try {
					var __rm = _members.InstanceMethods.InvokeAbstractInt64Method (__id, this, null);
					return __rm;
				} finally {
				}
		}
		
	}

}
