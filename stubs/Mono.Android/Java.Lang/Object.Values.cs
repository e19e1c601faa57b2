// Stand-in for the Android platform (Mono.Android): .NET values held as Java objects (a view's Tag, an adapter's item).
namespace Java.Lang
{
    public partial class Object
    {
        /// <summary>A .NET value held in a Java object.</summary>
        sealed class Value : Object
        {
            internal readonly object value;

            internal Value(object value) { this.value = value; }

            public override bool Equals(object obj) { return obj is Value v && Equals(v.value, value); }

            public override int GetHashCode() { return value == null ? 0 : value.GetHashCode(); }

            public override string ToString() { return System.Convert.ToString(value); }
        }

        /// <summary>The object itself when it is a Java object, else a holder of it.</summary>
        internal static Object Wrap(object value) { return value == null ? null : value as Object ?? new Value(value); }

        static T Unwrap<T>(Object o) { return (T)((Value)o).value; }

        public static implicit operator Object(int value) { return new Value(value); }
        public static implicit operator Object(long value) { return new Value(value); }
        public static implicit operator Object(bool value) { return new Value(value); }
        public static implicit operator Object(double value) { return new Value(value); }
        public static implicit operator Object(string value) { return value == null ? null : new Value(value); }

        public static explicit operator int(Object o) { return Unwrap<int>(o); }
        public static explicit operator long(Object o) { return Unwrap<long>(o); }
        public static explicit operator bool(Object o) { return Unwrap<bool>(o); }
        public static explicit operator double(Object o) { return Unwrap<double>(o); }
        public static explicit operator string(Object o) { return o == null ? null : o.ToString(); }
    }
}
