/*
 * Computes the moment a given number of days before now, truncating any fractional day to whole
 * seconds.
 */
using System;

namespace SnapMgrHelper
{
    public class DateTimeHelper
    {
        public static DateTime GetRetentionTimeThreshold(double days)
        {
            try
            {
                if (days == 0)
                {
                    return DateTime.Now;
                }
                // Example: for days 1.5, hours is 36 and both remainders are 0, so the result is
                // now minus 36 hours. A TimeSpan or subtraction out of range falls through to
                // DateTime.MinValue.
                var hours = (int)(days * 24);
                var remainingHours = (days * 24) - hours;
                var minutes = (int)(remainingHours * 60);
                var remainingMinutes = (remainingHours * 60) - minutes;
                var seconds = (int)(remainingMinutes * 60);
                var timespan = new TimeSpan(hours, minutes, seconds);
                return DateTime.Now - timespan;
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }
    }
}
