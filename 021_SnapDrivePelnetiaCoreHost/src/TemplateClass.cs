/*
 * An internal class whose only private method ignores its argument and returns zero.
 */
namespace SnapDrive.Pelnetia.Core.Host
{
    internal class TemplateClass
    {
        private long TemplateMethod(string templateParameter)
        {
            return 0l;
        }
    }
}
