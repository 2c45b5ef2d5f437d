using SnapDrive.Pelnetia.Common.Infrastructure;
using SnapDrive.Resources.Infrastructure;

namespace SnapDrive.Client.PSModule
{
}
