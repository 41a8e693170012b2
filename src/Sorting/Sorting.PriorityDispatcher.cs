using Selvozo;
using Dispatching;
using Diagnostics;
using Scheduling;
using Ordering;
using Keys;
using Sorting;
using Activation;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Sorting
{
    /// <summary>
    /// Offers the same calls as the Scheduler: Start, SetRate, GetNextTime, Schedule, TryNext and
    /// Advance, with a TryNext of the same out-parameter shape. Its state is a sorted list from
    /// priority keys to timing records, factories for records and keys, a PriorityComparer, a rate
    /// and a current time.
    /// </summary>
    internal class PriorityDispatcher
    {
        private ObjectFactory<Timing.TimingRecord> recordFactory = new ObjectFactory<Timing.TimingRecord>();
        private ObjectFactory<Priorities.PriorityKey> keyFactory = new ObjectFactory<Priorities.PriorityKey>();
        private double rate = 0;
        private PriorityComparer comparer = new PriorityComparer();
        /// <summary>
        /// A SortedList keeps its entries ordered by key and rejects a key that compares equal to
        /// one already present.
        /// </summary>
        private SortedList<Priorities.PriorityKey, Timing.TimingRecord> queue = new SortedList<Priorities.PriorityKey, Timing.TimingRecord>();
        private long currentTime = 0;
        internal PriorityDispatcher() { }
        internal void Start() { }
        internal void SetRate(double value) { }
        internal long GetNextTime()
        {
            return 0;
        }
        internal void Schedule(double time, Activation.IActivatable target, Transaction transaction) { }
        /// <summary>
        /// Returns the target, transaction and due time through out-parameters, matching
        /// Scheduler.TryNext.
        /// </summary>
        internal bool TryNext(out Activation.IActivatable target, out Transaction transaction, out double time)
        {
            time = 0;
            target = null;
            transaction = null;
            return true;
        }
        internal void Advance() { }
    }
}
