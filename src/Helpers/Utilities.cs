using System;

namespace SolmeZa.Helpers
{
    public static class Utilities
    {
        /// <summary>
        /// Returns the absolute gap in whole milliseconds. For example, 2.5 seconds in either order
        /// gives 2500.
        /// </summary>
        public static long GetimeDiff(DateTime start, DateTime end)
        {
            long diffrence = 0;
            try
            {
                diffrence = (long)(end - start).TotalMilliseconds;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            if (diffrence < 0)
            {
                diffrence = diffrence * -1;
            }
            return diffrence;
        }
    }
}
