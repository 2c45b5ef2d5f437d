/*
 * Loads strings, bitmaps, icons and images from the resource set
 * SnapMgrCoreResources.SnapMgrCoreResource in the SnapMgrCoreResources assembly. Each static
 * getter goes through GetUniqueInstance, which creates one shared instance on first use and
 * returns that same instance afterward. That instance holds a ResourceManager bound to the loaded
 * assembly. Lookups use the current UI culture.
 */
using System;
using System.Text;
using System.Reflection;
using System.Resources;
using System.Drawing;

namespace SnapMgrCoreResource
{
    public class SnapMgrResourceAccessor
    {
        /// <summary>
        /// Stays null until the first GetUniqueInstance call creates the shared instance.
        /// </summary>
        private static SnapMgrResourceAccessor uniqueInstance = null;
        private ResourceManager resmgr;
        public ResourceManager resourceManager
        {
            get
            {
                return resmgr;
            }
        }

        /// <summary>
        /// The base name only matters on the first call. Later calls return the existing instance
        /// and ignore the argument, even if it differs.
        /// </summary>
        public static SnapMgrResourceAccessor GetUniqueInstance(string sResourceBaseName)
        {
            if (SnapMgrResourceAccessor.uniqueInstance == null)
            {
                SnapMgrResourceAccessor.uniqueInstance = new SnapMgrResourceAccessor(sResourceBaseName);
            }
            return SnapMgrResourceAccessor.uniqueInstance;
        }

        private String sResourceBaseName = "";
        private SnapMgrResourceAccessor(String sResourceBaseName)
        {
            this.sResourceBaseName = sResourceBaseName;
            // Assembly.Load throws if no assembly with this name can be found, so the first lookup
            // fails instead of returning null.
            Assembly resMgrAssembly = Assembly.Load("SnapMgrCoreResources");
            resmgr = new ResourceManager(sResourceBaseName, resMgrAssembly);
        }

        public static String GetString(String key)
        {
            String value = "";
            SnapMgrResourceAccessor uniqueInstance = SnapMgrResourceAccessor.GetUniqueInstance("SnapMgrCoreResources.SnapMgrCoreResource");

            // Returns null when the key is not in the resource set.
            value = uniqueInstance.resourceManager.GetString(key);

            return value;
        }

        public static Bitmap GetBitmap(String key)
        {
            Bitmap value = null;
            SnapMgrResourceAccessor uniqueInstance = SnapMgrResourceAccessor.GetUniqueInstance("SnapMgrCoreResources.SnapMgrCoreResource");
            // A missing key gives null, which the cast passes through. An entry of another type
            // makes the cast throw InvalidCastException.
            value = (Bitmap)uniqueInstance.resourceManager.GetObject(key);
            return value;
        }

        public static Icon GetIcon(String key)
        {
            Icon value = null;
            SnapMgrResourceAccessor uniqueInstance = SnapMgrResourceAccessor.GetUniqueInstance("SnapMgrCoreResources.SnapMgrCoreResource");
            // Follows the same null and cast rules as GetBitmap.
            value = (Icon)uniqueInstance.resourceManager.GetObject(key);
            return value;
        }

        public static Image GetImage(String key)
        {
            Image value = null;
            SnapMgrResourceAccessor uniqueInstance = SnapMgrResourceAccessor.GetUniqueInstance("SnapMgrCoreResources.SnapMgrCoreResource");
            // A Bitmap entry also passes this cast, since Bitmap derives from Image.
            value = (Image)uniqueInstance.resourceManager.GetObject(key);
            return value;
        }



    }
}
