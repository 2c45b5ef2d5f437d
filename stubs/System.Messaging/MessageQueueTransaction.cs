// Stand-in for MSMQ's internal transactions (System.Messaging.MessageQueueTransaction): sends and
// receives done under it take effect on Commit and are undone on Abort (or on Dispose before Commit).
using System;
using System.Collections.Generic;

namespace System.Messaging
{
    public class MessageQueueTransaction : IDisposable
    {
        private readonly List<Action> commits = new List<Action>();
        private readonly List<Action> aborts = new List<Action>();

        public void Begin()
        {
        }

        public void Commit()
        {
            commits.ForEach(a => a());
            commits.Clear();
            aborts.Clear();
        }

        public void Abort()
        {
            aborts.Reverse();
            aborts.ForEach(a => a());
            commits.Clear();
            aborts.Clear();
        }

        public void Dispose()
        {
            Abort();
        }

        internal void Enlist(Action commit, Action abort)
        {
            commits.Add(commit);
            aborts.Add(abort);
        }
    }
}
