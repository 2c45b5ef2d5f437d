/*
 * Adds pack access to a software provider: Instance is cast back to the software provider
 * interface to enumerate packs lazily or create a new pack, and each pack is wrapped as a VdsPack.
 */
using System.Collections.Generic;
using System.Linq;

namespace SnapDrive.HostUtilities.Vds
{
    public class VdsSwProvider : VdsProvider
    {
        internal VdsSwProvider(IVdsSwProvider instance)
            : base((IVdsProvider)instance)
        {
        }

        public IEnumerable<VdsPack> GetPacks()
        {
            var helper = new VdsEnumHelper<IVdsPack>();
            ((IVdsSwProvider)this.Instance).QueryPacks(out helper.Enumerator);
            return helper.Enumerate().Select<IVdsPack, VdsPack>(item => new VdsPack(item));
        }

        public VdsPack CreatePack()
        {
            IVdsPack nativePack;
            ((IVdsSwProvider)this.Instance).CreatePack(out nativePack);
            return new VdsPack(nativePack);
        }
    }
}
