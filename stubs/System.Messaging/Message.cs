// Stand-in for MSMQ's System.Messaging.Message: a message's id, label and body (see MessageQueue.cs).
using System;
using System.IO;

namespace System.Messaging
{
    public class Message
    {
        public Message()
        {
        }

        public string Id { get; internal set; }

        public string Label { get; set; }

        public Stream BodyStream { get; set; }
    }
}
