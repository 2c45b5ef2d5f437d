/*
 * Turns date-time values into one fixed text layout, month-day-year then an underscore and dotted
 * 24-hour time, falling back to the current local time when the input cannot be used.
 */
using System;
using System.Xml.Serialization;
using SMCoreContracts;
namespace SnapMgrContracts
{
    public static class SmHelper
    {
        public static string Format(string val)
        {
            try
            {

                // A fixed en-US culture makes parsing read month before day whatever the machine
                // culture; an unparseable string lands in the catch and yields the current time
                // instead.
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");

                // Convert.ToDateTime returns DateTime.MinValue for a null string rather than
                // throwing, so null yields the formatted minimum value rather than the current
                // time.
                DateTime dt = System.Convert.ToDateTime(val, culture);
                return dt.ToString("MM-dd-yyyy_HH.mm.ss");

            }
            catch (System.Exception )
            {
                return DateTime.Now.ToString("MM-dd-yyyy_HH.mm.ss");
            }
        }


        public static string Format(DateTime time)
        {
            try
            {
                return time.ToString("MM-dd-yyyy_HH.mm.ss");

            }
            catch (System.Exception)
            {
                return DateTime.Now.ToString("MM-dd-yyyy_HH.mm.ss");
            }
        }

        /// <summary>
        /// Gets the timestamp for an operation, falling back to the current time.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static DateTime GetTimeStamp(SmOperationData data)
        {
            // Captured once at the start, so every fallback path returns the same instant.
            DateTime timestamp = DateTime.Now;
            try
            {

                if (data == null)
                {
                    return timestamp;
                }

                SmKeyValue keyValue = null; 
                if (keyValue == null || string.IsNullOrEmpty(keyValue.Value))
                {
                    return timestamp;
                }

                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
                return System.Convert.ToDateTime(keyValue.Value, culture);
            }
            catch (System.Exception )
            {
                return timestamp;
            }
        }

        public static string GetTimeStampString(SmOperationData data)
        {

            try
            {

                // Produces the same layout as both Format overloads, so strings built from either
                // match in shape.
                DateTime dt = GetTimeStamp(data);
                return dt.ToString("MM-dd-yyyy_HH.mm.ss");

            }
            catch (System.Exception )
            {
                return DateTime.Now.ToString("MM-dd-yyyy_HH.mm.ss");
            }
        }
    }
}
