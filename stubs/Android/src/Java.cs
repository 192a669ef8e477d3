// Stand-in of the Java types that the Xamarin.Android bindings expose (Java.Lang, Java.Util).
using System;

namespace Java.Lang
{
    /// <summary>
    /// Base of every bound type. .NET values convert to it implicitly, as in Xamarin.Android, and
    /// the boxed value keeps converting back through IConvertible.
    /// </summary>
    public class Object
    {
        public static implicit operator Object(string value) => value == null ? null : new Boxed(value);
        public static implicit operator Object(int value) => new Boxed(value);
        public static implicit operator Object(bool? value) => value == null ? null : new Boxed(value.Value);
    }

    internal sealed class Boxed : Object, IConvertible
    {
        readonly object value;

        public Boxed(object value)
        {
            this.value = value;
        }

        public override string ToString() => value.ToString();
        public TypeCode GetTypeCode() => Convert.GetTypeCode(value);
        public bool ToBoolean(IFormatProvider provider) => Convert.ToBoolean(value, provider);
        public byte ToByte(IFormatProvider provider) => Convert.ToByte(value, provider);
        public char ToChar(IFormatProvider provider) => Convert.ToChar(value, provider);
        public DateTime ToDateTime(IFormatProvider provider) => Convert.ToDateTime(value, provider);
        public decimal ToDecimal(IFormatProvider provider) => Convert.ToDecimal(value, provider);
        public double ToDouble(IFormatProvider provider) => Convert.ToDouble(value, provider);
        public short ToInt16(IFormatProvider provider) => Convert.ToInt16(value, provider);
        public int ToInt32(IFormatProvider provider) => Convert.ToInt32(value, provider);
        public long ToInt64(IFormatProvider provider) => Convert.ToInt64(value, provider);
        public sbyte ToSByte(IFormatProvider provider) => Convert.ToSByte(value, provider);
        public float ToSingle(IFormatProvider provider) => Convert.ToSingle(value, provider);
        public string ToString(IFormatProvider provider) => Convert.ToString(value, provider);
        public object ToType(Type conversionType, IFormatProvider provider) => Convert.ChangeType(value, conversionType, provider);
        public ushort ToUInt16(IFormatProvider provider) => Convert.ToUInt16(value, provider);
        public uint ToUInt32(IFormatProvider provider) => Convert.ToUInt32(value, provider);
        public ulong ToUInt64(IFormatProvider provider) => Convert.ToUInt64(value, provider);
    }
}

namespace Java.Util
{
    public enum CalendarField
    {
        Year = 1,
        Month = 2,
        DayOfMonth = 5
    }

    /// <summary>
    /// A date; months count from 0, as in Java.
    /// </summary>
    public class Calendar : Java.Lang.Object
    {
        readonly int[] fields = new int[6];

        public static Calendar Instance
        {
            // Holds only the year, month and day; Java's Calendar.getInstance also holds the
            // current time of day.
            get
            {
                var calendar = new Calendar();
                calendar.Set(CalendarField.Year, DateTime.Now.Year);
                calendar.Set(CalendarField.Month, DateTime.Now.Month - 1);
                calendar.Set(CalendarField.DayOfMonth, DateTime.Now.Day);
                return calendar;
            }
        }

        /// <summary>
        /// Values are stored as given, whereas Java's lenient Calendar would carry month 12 into
        /// January of the next year on the next read.
        /// </summary>
        public void Set(CalendarField field, int value)
        {
            fields[(int)field] = value;
        }

        public int Get(CalendarField field)
        {
            return fields[(int)field];
        }
    }
}
