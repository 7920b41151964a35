/*
 * Returns the absolute gap in milliseconds between two DateTimes; if the subtraction throws, the
 * error is printed and 0 is returned.
 */
using System;

namespace SolmeZa.Helpers
{
    public static class Utilities
    {
        public static long GetTimeDiff(DateTime start, DateTime end)
        {
            long difference = 0;
            try
            {
                difference = (long)(end - start).TotalMilliseconds;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            // The order of the arguments does not matter: a result of -300 becomes 300.
            if (difference < 0)
            {
                difference = difference * -1;
            }
            return difference;
        }
    }
}
