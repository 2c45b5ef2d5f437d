// Stand-in for MSMQ (System.Messaging.MessageQueue), the Windows message queuing service.
// Each queue is a folder under %SM_MSMQ_DIR% (default: <temp>/System.Messaging), named after the queue
// path without its machine part (".\private$\jobq" -> private$/jobq; all machines are this one, names
// are case-insensitive). Each message is one file there; file names sort in send order, so messages
// persist and are shared across processes. Permissions are accepted and not kept (no ACLs here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Messaging
{
    public class MessageQueue
    {
        public const string FolderVariable = "SM_MSMQ_DIR";
        private const string Extension = ".msg";
        private static readonly object stampLock = new object();
        private static long lastStamp;
        private readonly string folder;

        public MessageQueue(string path)
        {
            folder = Folder(path);
        }

        public static bool Exists(string path)
        {
            return Directory.Exists(Folder(path));
        }

        // Every queue of the stand-in takes messages with and without a transaction.
        public static MessageQueue Create(string path, bool transactional)
        {
            Directory.CreateDirectory(Folder(path));
            return new MessageQueue(path);
        }

        public void SetPermissions(string user, MessageQueueAccessRights rights, AccessControlEntryType entryType)
        {
        }

        // The message becomes visible when the transaction commits.
        public void Send(Message message, MessageQueueTransaction transaction)
        {
            string pending = Write(message);
            string file = pending.Substring(0, pending.Length - ".tx".Length);
            transaction.Enlist(() => File.Move(pending, file), () => File.Delete(pending));
        }

        public void Send(Message message, MessageQueueTransactionType transactionType)
        {
            string pending = Write(message);
            File.Move(pending, pending.Substring(0, pending.Length - ".tx".Length));
        }

        public Message[] GetAllMessages()
        {
            var messages = new List<Message>();
            foreach (var file in Directory.GetFiles(folder).Where(f => f.EndsWith(Extension)).OrderBy(f => f, StringComparer.Ordinal))
            {
                try
                {
                    messages.Add(Read(file, Path.GetFileNameWithoutExtension(file)));
                }
                catch (FileNotFoundException)
                {
                    // received by another process meanwhile
                }
            }
            return messages.ToArray();
        }

        // The message leaves the queue at once (no other reader sees it) and is gone for good when the
        // transaction commits; an abort puts it back.
        public Message ReceiveById(string id, MessageQueueTransaction transaction)
        {
            string file = Path.Combine(folder, id + Extension);
            string taken = file + "." + Guid.NewGuid().ToString("N");
            try
            {
                File.Move(file, taken);
            }
            catch (FileNotFoundException)
            {
                throw new InvalidOperationException("Message requested was not found in the queue specified.");
            }
            var message = Read(taken, id);
            transaction.Enlist(() => File.Delete(taken), () => File.Move(taken, file));
            return message;
        }

        private static string Folder(string path)
        {
            string root = Environment.GetEnvironmentVariable(FolderVariable);
            if (String.IsNullOrEmpty(root))
            {
                root = Path.Combine(Path.GetTempPath(), "System.Messaging");
            }
            return Path.Combine(root, Path.Combine(path.ToLowerInvariant().Split('\\').Skip(1).ToArray()));
        }

        // Writes label and whole body (MSMQ sends the body stream from its start) to "<id>.msg.tx".
        private string Write(Message message)
        {
            string id;
            lock (stampLock)
            {
                lastStamp = Math.Max(DateTime.UtcNow.Ticks, lastStamp + 1);
                id = String.Format("{0:D19}-{1:N}", lastStamp, Guid.NewGuid());
            }
            string pending = Path.Combine(folder, id + Extension + ".tx");
            using (var file = new FileStream(pending, FileMode.CreateNew))
            {
                var writer = new BinaryWriter(file);
                writer.Write(message.Label ?? String.Empty);
                writer.Flush();
                message.BodyStream.Position = 0;
                message.BodyStream.CopyTo(file);
            }
            message.Id = id;
            return pending;
        }

        private static Message Read(string file, string id)
        {
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                var label = new BinaryReader(stream).ReadString();
                var body = new MemoryStream();
                stream.CopyTo(body);
                body.Position = 0;
                return new Message { Id = id, Label = label, BodyStream = body };
            }
        }
    }
}
