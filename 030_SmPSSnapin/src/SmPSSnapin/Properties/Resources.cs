using System.Resources;

namespace SmPSSnapin.Properties
{
    /// <summary>
    /// The snap-in's own strings, read from Resources.resx embedded in this assembly.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager =
            new ResourceManager("SmPSSnapin.Properties.Resources", typeof(Resources).Assembly);

        internal static string PSTargetRemove
        {
            get { return resourceManager.GetString("PSTargetRemove"); }
        }
    }
}
