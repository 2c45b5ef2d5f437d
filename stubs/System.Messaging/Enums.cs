// Stand-in for the MSMQ enumerations (System.Messaging) that the callers name; values as in MSMQ.
namespace System.Messaging
{
    public enum MessageQueueAccessRights
    {
        FullControl = 983103
    }

    public enum AccessControlEntryType
    {
        Revoke = 4
    }

    public enum MessageQueueTransactionType
    {
        Single = 3
    }
}
