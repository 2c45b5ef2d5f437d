/*
 * Turns a CONNECTION_STATUS into the text shown for a server; SnapManagerServer.Status calls it
 * with its stored status.
 */
namespace SnapMgrContracts
{
    public class SDServerConnectionStatus
    {
        public static string ToString(CONNECTION_STATUS status)
        {
            // Starting from the connected text means any value other than the two matched cases
            // reads as "Connected".
            string strconnectionstatus = SDServerConnectionStatus.CONNECTED;
            switch (status)
            {
                case CONNECTION_STATUS.e_NOT_CONNECTED:
                    strconnectionstatus = SDServerConnectionStatus.NOT_CONNECTED;
                    break;
                case CONNECTION_STATUS.e_ESTABLISHING_CONNECTION:
                    strconnectionstatus = SDServerConnectionStatus.ESTABLISHING_CONNECTION;
                    break;
            }
            return strconnectionstatus;
        }
        public static string NOT_CONNECTED = "Not Connected";
        public static string CONNECTED = "Connected";
        public static string ESTABLISHING_CONNECTION = "Establishing Connection...";
    }
}
