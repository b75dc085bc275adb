/*
 * Stand-in for Java.Lang and Java.Interop of Xamarin.Android: the Java base object that
 * wrapped Android types derive from, boxed strings, and the export attribute.
 */
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        /// <summary>
        /// Always zero in this stub, while on Xamarin.Android it is the JNI reference to the
        /// wrapped Java object.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;

        /// <summary>
        /// Releases nothing here; Xamarin.Android drops the Java peer reference.
        /// </summary>
        public virtual void Dispose()
        {
        }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(double value) => new Double(value);
        public static implicit operator Object(long value) => new Long(value);
    }

    /// <summary>A boxed .NET value, as Java boxes a primitive or a string.</summary>
    public class Boxed : Object
    {
        public Boxed(object value) { Value = value; }
        public object Value { get; }
        public override string ToString() => Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Boxed b && Equals(Value, b.Value);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }

    public sealed class String : Boxed { public String(string value) : base(value) { } }
    public sealed class Integer : Boxed { public Integer(int value) : base(value) { } }
    public sealed class Boolean : Boxed { public Boolean(bool value) : base(value) { } }
    public sealed class Double : Boxed { public Double(double value) : base(value) { } }
    public sealed class Long : Boxed { public Long(long value) : base(value) { } }

    public interface IRunnable
    {
        void Run();
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}
