namespace VirtualizationAPI.util
{
    /// <summary>
    /// Logging object of the virtual server classes (CAbstractServer.m_Log).
    /// </summary>
    public class Log
    {
    }
}
