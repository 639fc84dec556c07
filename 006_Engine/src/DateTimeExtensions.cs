/*
 * Adds an exclusive range test to DateTime: a value equal to either bound counts as not between.
 */
using System;

public static class DateTimeExtensions
{
    public static bool IsBetween(this DateTime value, DateTime start, DateTime end)
    {
        if (value > start && value < end)
        {
            return true;
        }
        return false;
    }
}
