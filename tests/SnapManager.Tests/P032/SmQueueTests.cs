/*
 * Each test gets an empty queue of its own, because xUnit builds a new instance per test and the
 * constructor points SM_MSMQ_DIR at a new folder. Queues and the job manager are created only
 * after that. The tests cover listing across instances, removal, a request of several megabytes,
 * and a job whose Execute throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using JobManager;
using SMCoreContracts;
using Xunit;

namespace SnapManager.Tests.P032
{
    /// <summary>
    /// Jobs queued by one SmQueue and listed/removed by another on the same queue, as the SMCore
    /// service and a second process see it (queue folder of the MSMQ stand-in, one per test).
    /// </summary>
    public class SmQueueTests : IDisposable
    {
        private const string QueueName = ".\\private$\\jobq";
        private readonly string queueFolder;

        public SmQueueTests()
        {
            // The N format gives 32 hex digits without dashes, so the folder name is new for each
            // test.
            queueFolder = Path.Combine(Path.GetTempPath(), "P032-msmq-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("SM_MSMQ_DIR", queueFolder);
        }

        public void Dispose()
        {
            // Dispose clears the variable, then deletes the folder and everything the queues wrote
            // there.
            Environment.SetEnvironmentVariable("SM_MSMQ_DIR", null);
            if (Directory.Exists(queueFolder))
            {
                Directory.Delete(queueFolder, true);
            }
        }

        /// <summary>
        /// Only the job id and name are filled in, which is all these tests compare.
        /// </summary>
        private static SmRequest Request(long jobId, string name)
        {
            var request = new SmRequest();
            request.Job.Id = jobId;
            request.Job.Name = name;
            return request;
        }

        [Fact]
        public void QueuedJobIsListedAndRemovedByAnotherQueueInstance()
        {
            var producer = new SmQueue(QueueName);
            producer.Add(Request(7, "backup"));
            producer.Add(Request(8, "verify"));

            var consumer = new SmQueue(QueueName);
            // OrderBy keeps the check independent of the order in which the queue lists requests.
            Assert.Equal(new long[] { 7, 8 }, consumer.GetQueuedRequests().Select(r => r.Job.Id).OrderBy(id => id));

            // Removal is passed a freshly built request, and the large-request test removes with a
            // null name, so the match does not rest on the name.
            Assert.True(consumer.Remove(Request(7, "backup")));

            // The producer instance sees the consumer's removal, because both read the same queue
            // folder.
            var left = producer.GetQueuedRequests().Single();
            Assert.Equal(8, left.Job.Id);
            Assert.Equal("verify", left.Job.Name);
        }

        [Fact]
        public void LargeRequestIsSentInChunksAndReadBackWhole()
        {
            // 5 * 1024 * 1024 gives a name of 5,242,880 characters.
            var name = new string('x', 5 * 1024 * 1024);
            new SmQueue(QueueName).Add(Request(9, name));

            var consumer = new SmQueue(QueueName);
            Assert.Equal(name, consumer.GetQueuedRequests().Single().Job.Name);

            Assert.True(consumer.Remove(Request(9, null)));
            // A new instance lists nothing, so no piece of the chunked request is left behind.
            Assert.Empty(new SmQueue(QueueName).GetQueuedRequests());
        }

        private class ThrowingConsumer : ISmJobManagerConsumer
        {
            /// <summary>
            /// The event lets the test wait until Execute has actually been entered.
            /// </summary>
            public readonly ManualResetEvent Executed = new ManualResetEvent(false);
            public SmStatus CanExecute(SmRequest request) { return SmStatus.eSuccess; }
            /// <summary>
            /// The event is set before the throw, so the waiting test wakes even though the run
            /// fails.
            /// </summary>
            public SmResponse Execute(SmRequest request) { Executed.Set(); throw new InvalidOperationException("workflow failed"); }
        }

        [Fact]
        public void JobWhoseRunThrowsLeavesTheQueue()
        {
            var consumer = new ThrowingConsumer();
            var manager = new SmJobManager(QueueName, consumer);
            manager.AddJob(Request(10, "backup"));

            // Waits up to 5000 ms for the manager to pick up and run the job.
            Assert.True(consumer.Executed.WaitOne(5000));
            var queue = new SmQueue(QueueName);
            // Polls at most 50 times 100 ms (5 s) for the job to leave the queue, and stops early
            // once it has gone.
            for (int i = 0; i < 50 && queue.GetQueuedRequests().Any(); i++)
            {
                Thread.Sleep(100);
            }
            ((Timer)typeof(SmJobManager).GetField("_jobQMonitor", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager)).Dispose();
            Assert.Empty(queue.GetQueuedRequests());
        }
    }
}
