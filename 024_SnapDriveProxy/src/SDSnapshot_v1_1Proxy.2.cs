namespace SnapDrive.Proxy
{
}
