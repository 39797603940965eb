// Stand-in for the Java bindings of Mono.Android (Java.Lang, Java.Util) and Org.Json: only what the app uses.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// Base of every bound Java type; boxes primitives through its conversion operators.
    /// </summary>
    public class Object : IJavaObject, IDisposable
    {
        public Object()
        {
        }

        protected Object(IntPtr javaReference, JniHandleOwnership transfer)
        {
            Handle = javaReference;
        }

        /// <summary>
        /// The peer handle; the stand-in has no Java side, so it is only kept.
        /// </summary>
        public IntPtr Handle { get; }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        internal virtual object Value => this;

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => Convert.ToInt32(value.Value);
        public static explicit operator long(Object value) => Convert.ToInt64(value.Value);
        public static explicit operator bool(Object value) => Convert.ToBoolean(value.Value);
    }

    /// <summary>
    /// java.lang.CharSequence.
    /// </summary>
    public interface ICharSequence : IJavaObject
    {
    }

    /// <summary>
    /// Wraps one boxed value (String, Integer, Long, Boolean).
    /// </summary>
    public abstract class Boxed<T> : Object
    {
        protected Boxed(T value)
        {
            Held = value;
        }

        internal T Held { get; }

        internal override object Value => Held;

        public override string ToString() => Convert.ToString(Held, System.Globalization.CultureInfo.InvariantCulture);

        public override bool Equals(object obj) => obj is Boxed<T> other && Equals(Held, other.Held);

        public override int GetHashCode() => Held?.GetHashCode() ?? 0;
    }

    /// <summary>
    /// java.lang.String.
    /// </summary>
    public sealed class String : Boxed<string>, ICharSequence
    {
        public String(string value) : base(value)
        {
        }
    }

    /// <summary>
    /// java.lang.Integer.
    /// </summary>
    public sealed class Integer : Boxed<int>
    {
        public Integer(int value) : base(value)
        {
        }

        public int IntValue() => Held;
    }

    /// <summary>
    /// java.lang.Long.
    /// </summary>
    public sealed class Long : Boxed<long>
    {
        public Long(long value) : base(value)
        {
        }

        public long LongValue() => Held;
    }

    /// <summary>
    /// java.lang.Boolean.
    /// </summary>
    public sealed class Boolean : Boxed<bool>
    {
        public Boolean(bool value) : base(value)
        {
        }

        public bool BooleanValue() => Held;
    }

    /// <summary>
    /// java.lang.Throwable, a .NET exception as in Xamarin.
    /// </summary>
    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// java.lang.Exception.
    /// </summary>
    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }
}

namespace Java.Util
{
    /// <summary>
    /// java.util.Calendar fields used by the app.
    /// </summary>
    public enum CalendarField
    {
        Year = 1,
        Month = 2,
        DayOfMonth = 5
    }

    /// <summary>
    /// java.util.Calendar over local time; months count from 0 as in Java.
    /// </summary>
    public class Calendar : Java.Lang.Object
    {
        private DateTime time = DateTime.Now;

        public static Calendar Instance => new Calendar();

        public long TimeInMillis
        {
            get => new DateTimeOffset(time).ToUnixTimeMilliseconds();
            set => time = DateTimeOffset.FromUnixTimeMilliseconds(value).LocalDateTime;
        }

        public int Get(CalendarField field) => field switch
        {
            CalendarField.Year => time.Year,
            CalendarField.Month => time.Month - 1,
            _ => time.Day
        };

        public void Set(CalendarField field, int value)
        {
            switch (field)
            {
                case CalendarField.Year:
                    time = time.AddYears(value - time.Year);
                    break;
                case CalendarField.Month:
                    time = time.AddMonths(value - (time.Month - 1));
                    break;
                default:
                    time = time.AddDays(value - time.Day);
                    break;
            }
        }
    }
}

namespace Java.Lang.Reflect { internal sealed class NamespaceMarker { } }
namespace Java.Net { internal sealed class NamespaceMarker { } }
namespace Java.Sql { internal sealed class NamespaceMarker { } }
namespace Java.Security { internal sealed class NamespaceMarker { } }
namespace Java.Math { internal sealed class NamespaceMarker { } }
namespace Org.Json { internal sealed class NamespaceMarker { } }
