/*
 * Predicates on boxed values. Each one unboxes with a direct cast, so a value of another type,
 * such as a boxed long, throws InvalidCastException.
 */
using System;
using System.Net.Sockets;

namespace AlvaVio.Library
{
    public static class Validators
    {
        public static bool IsValidIntPositive(object value)
        {
            return ((int)value > 0) ? true : false;
        }

        public static bool IsIntegerPositive(object value)
        {
            return ((int)value > 0) ? true : false;
        }

        public static bool IsValidDoublePositiveNull(object value)
        {
            // NaN fails the >= 0 test, so it is rejected here and in IsValidDoublePositive,
            // whereas IsDoubleFiniteOrNaN accepts it.
            return !((double)value).Equals(Double.NegativeInfinity) && !((double)value).Equals(Double.PositiveInfinity) && (double)value >= 0;
        }

        public static bool IsValidDoublePositive(object value)
        {
            return !((double)value).Equals(Double.NegativeInfinity) && !((double)value).Equals(Double.PositiveInfinity) && (double)value > 0;
        }

        public static bool IsValidDouble(object value)
        {
            // Any value is accepted without being inspected.
            return true;
        }

        public static bool IsDoubleFiniteOrNaN(object o)
        {
            var value = (double) o;
            return !Double.IsInfinity(value);
        }
    }
}
