using SnapDrive.Pelnetia.Common.Infrastructure;

namespace SnapDrive.Client.PSModule
{
}
