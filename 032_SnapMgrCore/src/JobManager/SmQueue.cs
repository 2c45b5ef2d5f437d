/*
 * Stores job requests as MSMQ messages in a transactional queue; every message for a job carries
 * the job Id as its Label. A request is serialized with DataContractSerializer. A body over the
 * size limit is split into chunks that are all sent in one transaction under the same label, and
 * GetQueuedRequests groups messages by label and joins the chunks to rebuild the request. Remove
 * receives every message with the job's label in one transaction, and Update is Remove followed by
 * Add. lockObject serializes this instance's sends and its reads of the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Messaging;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.IO;

using SMCoreContracts;
using SnapMgrContracts;
using SnapMgrHelper;

namespace JobManager
{
    /// <summary>
    /// The SmQueue class wraps the operations of interacting with the MSMQ.
    /// </summary>
    public class SmQueue
    {
        private MessageQueue _msmq;
        /// <summary>
        /// Guards Send, GetAllMessages and ReceiveById calls made through this instance against one
        /// another.
        /// </summary>
        private object lockObject = new object();

        public SmQueue(String queueName)
        {
            if (String.IsNullOrEmpty(queueName))
                throw new System.ArgumentException("queueName cannot be null or empty");

            try
            {
                if (MessageQueue.Exists(queueName))
                {
                    _msmq = new MessageQueue(queueName);
                }
                else
                {
                    // The second argument creates the queue as transactional, which Add and Remove
                    // need in order to send and receive within transactions.
                    MessageQueue.Create(queueName, true);

                    _msmq = new MessageQueue(queueName);
                    // The world SID is translated to its local account name, and FullControl is
                    // revoked for that account on the new queue only; an existing queue keeps its
                    // permissions.
                    var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                    var account = (NTAccount)everyone.Translate(typeof(NTAccount));
                    _msmq.SetPermissions(account.Value, MessageQueueAccessRights.FullControl, AccessControlEntryType.Revoke);
                }
            }
            catch (Exception ex)
            {
                SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, "Failed to create MessageQueue: " + ex.Message, null);
                // The error is logged and rethrown, so a failure to open or create the queue makes
                // construction fail.
                throw;
            }
        }


        /// <summary>
        /// Serializes the SmJob and adds it to the queue.
        /// </summary>
        /// <param name="request"></param>
        public void Add(SmRequest request)
        {
            if (request == null || request.Job == null)
                throw new System.ArgumentNullException();

            var ms = new MemoryStream();
            var dct = new DataContractSerializer(typeof(SmRequest));
            // The serializer leaves the stream positioned at its end, which is why the chunked
            // path rewinds it before reading.
            dct.WriteObject(ms, request);

            // Bodies longer than this many bytes are split into chunks of at most this size; for
            // example, 9,000,000 bytes become three messages of 4,193,600, 4,193,600 and 612,800
            // bytes.
            const int stackMessageMaxLength = 4193600;
            byte[] bytes;
            if (ms.Length > stackMessageMaxLength)
            {
                ms.Position = 0;
                // All chunks are sent in one transaction, so either the whole request is stored or
                // none of it is.
                using (var transaction = new MessageQueueTransaction())
                {
                    transaction.Begin();
                    try
                    {
                        using (var br = new BinaryReader(ms))
                        {
                            while (ms.Position < ms.Length)
                            {
                                var remained = ms.Length - ms.Position;
                                remained = remained > stackMessageMaxLength ? stackMessageMaxLength : remained;
                                bytes = br.ReadBytes((int)remained);

                                var stream = new MemoryStream(bytes);
                                // Every chunk carries the same label, which lets GetQueuedRequests
                                // and Remove find all the pieces of one job.
                                var msg = new Message() { BodyStream = stream, Label = request.Job.Id.ToString() };
                                lock (lockObject)
                                {
                                    _msmq.Send(msg, transaction);
                                }
                            }
                        }

                        transaction.Commit();
                    }
                    catch (Exception e)
                    {
                        transaction.Abort();
                        // A failed chunked send is aborted, handled here and then rethrown,
                        // so the caller can tell that the job was not stored.
                        SmExceptionHandler.HandleException(e, "Add");
                        throw;
                    }
                    finally
                    {
                        ms.Dispose();
                    }
                }
            }
            else
            {
                // A body within the limit goes out as one message;
                // MessageQueueTransactionType.Single wraps the send in its own transaction, as a
                // transactional queue requires.
                var msg = new Message() { BodyStream = ms, Label = request.Job.Id.ToString() };
                lock (lockObject)
                {
                    _msmq.Send(msg, MessageQueueTransactionType.Single);
                }
            }

        }

        /// <summary>
        /// Returns all requests which are currently in the queue
        /// </summary>
        /// <returns></returns>
        public List<SmRequest> GetQueuedRequests()
        {
            var items = new List<SmRequest>();
            var dct = new DataContractSerializer(typeof(SmRequest));

            IEnumerable<IGrouping<string, Message>> messageGroup;
            lock (lockObject)
            {
                // GetAllMessages takes a snapshot of the queue without removing any messages;
                // grouping by label collects the chunks of each job.
                messageGroup = _msmq.GetAllMessages().GroupBy(item => item.Label);
            }

            foreach (var messages in messageGroup)
            {
                try
                {
                    SmRequest item;
                    // Chunks are concatenated in the order the snapshot returns them before the
                    // single deserialization.
                    if (messages.Count() > 1)
                    {
                        MemoryStream stream = new MemoryStream();
                        messages.ToList().ForEach(message =>
                        {
                            message.BodyStream.CopyTo(stream);
                        });
                        stream.Position = 0;
                        item = dct.ReadObject(stream) as SmRequest; 
                    }
                    else
                    {
                        var stream = messages.First().BodyStream;
                        item = dct.ReadObject(stream) as SmRequest;
                    }

                    // The 'as' cast can add a null entry, which callers such as the monitor check
                    // for.
                    items.Add(item);
                }
                catch (Exception ex)
                {
                    // A group that cannot be deserialized is logged and skipped, so one broken
                    // entry does not hide the other requests.
                    SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, String.Format("Failed to deserialize job request ({0}):{1}{2}", messages.Key, Environment.NewLine, ex.ToString()), null);
                }
                finally
                {
                    SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Verbose, "Number of requests returned: " + items.Count, null);
                }
            }

            return items;
        }

        
        /// <summary>
        /// Updates the request in the queue: by removing, and then adding it again.
        /// </summary>
        /// <param name="request"></param>
        public void Update(SmRequest request)
        {
            // Add runs only when removal succeeded, so a request whose old messages could not be
            // received is not stored twice.
            if (!Remove(request))
                throw new InvalidOperationException("Failed to remove the existing job request from the queue");
            Add(request);
        }


        /// <summary>
        /// Finds and removes the entry for a request from the queue
        /// </summary>
        /// <param name="request"></param>
        public Boolean Remove(SmRequest request)
        {
            if (request == null || request.Job == null)
                throw new System.ArgumentNullException();

            IEnumerable<Message> messages;
            lock (lockObject)
            {
                // GetAllMessages runs here, but the Where filter is deferred; it runs when ToList
                // is called inside the second lock.
                messages = _msmq.GetAllMessages().Where(item => item.Label.Equals(request.Job.Id.ToString()));
            }
                
            var result = false;
            Action<Message> removeItemOp = null;
            using (MessageQueueTransaction transaction = new MessageQueueTransaction())
            {
                transaction.Begin();
                try
                {
                    lock (lockObject)
                    {
                        var msgList = messages.ToList();
                        if (removeItemOp == null)
                        {
                            removeItemOp = new Action<Message>(message =>
                            {
                                // Each matching message is received by Id within the shared
                                // transaction, so all chunks of the job leave the queue together
                                // at Commit.
                                _msmq.ReceiveById(message.Id, transaction);
                            });
                        }
                        msgList.ForEach(removeItemOp);
                    }
                    transaction.Commit();
                    // Success is reported even when no message matched, so Update on a job that
                    // has no entry still adds it.
                    result = true;
                }
                catch (Exception ex)
                {
                    // Aborting returns every message received so far to the queue; the method then
                    // reports false instead of throwing.
                    transaction.Abort();
                    SnapMgrContracts.LogUtility.WriteLog(SnapMgrContracts.eLogLevel.Error, String.Format("Failed to receive job request ({0}):{1}{2}", request.Job.Id, Environment.NewLine, ex.ToString()), null);
                }
            }
            return result;
        }        
    } // End of SmQueue class
}
