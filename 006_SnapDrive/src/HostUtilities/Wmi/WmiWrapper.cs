/*
 * Base for typed WMI wrappers: each subclass names its WMI class and namespace, and the static
 * helpers turn ManagementObjects into initialized T instances. The class-level members read those
 * names from one instance of T built when the type loads, so a subclass's constructor must work
 * without a wrapped object. GetInstance sets the wrapped object, runs initialize, then records
 * paths; GetFirstInstance and GetEnumerable feed collections through it.
 */
using System.Collections.Generic;
using System.Management;

namespace SnapDrive.HostUtilities.Wmi
{
    public abstract class WmiWrapper<T> where T: WmiWrapper<T>, new ()
    {
        public static string ClassName
        {
            get { return _staticInstance.WmiClassName; }
        }

        public static string ClassNamespace
        {
            get { return _staticInstance.WmiClassNamespace; }
        }

        public static string ClassPath
        {
            // For namespace root\MSCluster and class MSCluster_Disk this gives
            // \\.\root\MSCluster:MSCluster_Disk, always on the local machine.
            get { return string.Format("\\\\.\\{0}:{1}", ClassNamespace, ClassName); }
        }

        //Hold a instance of the class T, only for its virtual properties ClassNamespace and ClassName
        private static T _staticInstance = new T();

        public abstract string WmiClassNamespace { get; }

        public virtual string WmiClassName => GetType().Name;

        public ManagementObject WrappedObject;
        public string WmiPath { get; set; }
        public string WmiRelPath { get; set; }

        protected abstract void initialize();

        public static T GetInstance(ManagementObject wmiObject)
        {
            if (wmiObject == null)
                return default(T);

            // WrappedObject must be set before initialize runs, since initialize reads properties
            // from it; if initialize throws, the exception propagates and no instance is returned.
            var instance = new T {WrappedObject = wmiObject};
            instance.initialize();
            instance.WmiPath = wmiObject.Path.Path;
            instance.WmiRelPath = wmiObject.Path.RelativePath;
            return instance;
        }

        public static T GetFirstInstance(ManagementObjectCollection collection)
        {
            foreach (ManagementObject managementObject in collection)
            {
                return GetInstance(managementObject);
            }
            // An empty collection yields null.
            return null;
        }

        public static IEnumerable<T> GetEnumerable(ManagementObjectCollection managementObjectCollection)
        {
            // This is lazy: a null collection gives an empty sequence, and each object is wrapped,
            // with its WMI reads, only when enumeration reaches it.
            if (managementObjectCollection != null)
            {
                using (var enumerator = managementObjectCollection.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        var mo = (ManagementObject)enumerator.Current;
                        yield return GetInstance(mo);
                    }
                }
            }
        }
    }
}
