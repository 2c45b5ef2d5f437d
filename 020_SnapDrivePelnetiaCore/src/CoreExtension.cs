namespace SnapDrive.Pelnetia.Core
{
    using SnapDrive.Pelnetia.Common.Logging;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    /// <summary>
    /// Provides extension methods and utilities to release expensive object instances 
    /// and there resource refernces for garbage collection.
    /// </summary>
    public static class CoreExtension
    {
        /// <summary>
        ///  This method enables the release the heap memory of ConcurrentDictionary based datatype and its underlying type
        /// </summary>
        /// <typeparam name="T1">TKey type</typeparam>
        /// <typeparam name="T2">TValue type</typeparam>
        /// <param name="objectToRelease">object to be released by cleaning the Dictionary's items and setting obejct's reference to null.</param>
        /// <returns>Returns the null safe object reference.</returns>
        public static ConcurrentDictionary<T1, T2> Release<T1, T2>(this ConcurrentDictionary<T1, T2> objectToRelease)
        {
            try
            {
                if (null != objectToRelease)
                {
                    // Clear empties the shared instance, so every other holder of this same
                    // dictionary sees it empty afterwards, not just the caller.
                    objectToRelease.Clear();
                    objectToRelease = null;
                }
            }
            catch (Exception e)
            {
                // Any exception from Clear is logged and swallowed, and the method still returns
                // normally with no rethrow.
                PelnetiaLogger.LogError(e);
            }

            // Every path that reaches here returns null: a null argument is returned as is, and a
            // set argument is cleared to null before the return. The caller must assign the result
            // back to its own variable for the reference to be dropped.
            return objectToRelease;
        }

        /// <summary>
        ///  This method enables the release the heap memory of Dictionary based datatype and its underlying type
        /// </summary>
        /// <typeparam name="T1">TKey type</typeparam>
        /// <typeparam name="T2">TValue type</typeparam>
        /// <param name="objectToRelease">object to be released by cleaning the Dictionary's items and setting obejct's reference to null.</param>
        /// <returns>Returns the null safe object reference.</returns>
        public static Dictionary<T1, T2> Release<T1, T2>(this Dictionary<T1, T2> objectToRelease)
        {
            try
            {
                if (null != objectToRelease)
                {
                    // Clear runs before the reference is dropped, so other holders of this
                    // dictionary see it empty too.
                    objectToRelease.Clear();
                    objectToRelease = null;
                }
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
            }

            return objectToRelease;
        }

        /// <summary>
        ///  This method enables the release the heap memory of IEnumerable based datatype and its underlying type
        /// </summary>
        /// <typeparam name="T">type of element in the IEnumerable collection</typeparam>
        /// <param name="objectToRelease">object to be released by cleaning the IEnumerable's items and setting obejct's reference to null.</param>
        /// <returns>Returns the null safe object reference.</returns>
        public static IEnumerable<T> Release<T>(this IEnumerable<T> objectToRelease)
        {
            try
            {
                if (null != objectToRelease)
                {
                    // No Clear here because IEnumerable has none; the items and the instance are
                    // untouched, and only the local copy of the reference is set to null.
                    objectToRelease = null;
                }
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
            }

            return objectToRelease;
        }

        /// <summary>
        /// This method enables the release the heap memory of list based datatype and its underlying type
        /// </summary>
        /// <typeparam name="T">type of element in the list collection</typeparam>
        /// <param name="objectToRelease">object to be released by cleaning the list's items and setting obejct's reference to null.</param>
        /// <returns>Returns the null safe object reference.</returns>
        public static List<T> Release<T>(this List<T> objectToRelease)
        {
            try
            {
                if (null != objectToRelease)
                {
                    // A List passed as a List binds to this overload instead of the IEnumerable
                    // one, so its items are cleared as well.
                    objectToRelease.Clear();
                    objectToRelease = null;
                }
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
            }

            return objectToRelease;
        }

        /// <summary>
        /// This method enables the release the heap memory of based class/instance to a underlying type.
        /// </summary>
        /// <typeparam name="T">based class/instance type.</typeparam>
        /// <param name="objectToRelease">class/instance to be freed to heap.</param>
        /// <returns>Returns the null safe object reference.</returns>
        public static T Release<T>(this T objectToRelease) where T : class
        {
            try
            {
                if (null != objectToRelease)
                {
                    // The T : class constraint allows null assignment; the object itself is not
                    // disposed or changed, only this local reference is cleared.
                    objectToRelease = null;
                }
            }
            catch (Exception e)
            {
                PelnetiaLogger.LogError(e);
            }

            return objectToRelease;
        }
    }
}
