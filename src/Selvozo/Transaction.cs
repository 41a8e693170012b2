using System.Runtime.CompilerServices;

namespace Selvozo
{
    /// <summary>
    /// A simulated item. The previous and next fields link it to neighbouring transactions, and
    /// targetBlock holds the block it is headed for.
    /// </summary>
    public class Transaction
    {
        private int priority;
        internal IBlock targetBlock;
        internal Timing.TimingRecord currentEvent;
        internal Transaction previous;
        internal Transaction next;
        internal double startValue;
        internal double endValue;
        internal long createdTime;
        internal long executedTime;
        internal Holders.TransactionHolder batch;
        internal long id;
        internal long copyId;
        public bool isInterruptive;
        public object Tag;
        /// <summary>
        /// The model time at which the transaction entered the block it is in.
        /// </summary>
        public double AssignTime;
        /// <summary>
        /// The user's values; a server takes its service time from one of them (index 0 by default).
        /// </summary>
        public double[] NumericValues = new double[10];
        internal StrongBox<double>[] ExtNumericFields = { new StrongBox<double>(), new StrongBox<double>(), new StrongBox<double>() };

        /// <summary>
        /// A new transaction starts with priority 0, is not interruptive and has no Tag.
        /// </summary>
        public Transaction()
        {
            this.priority = 0;
            this.endValue = 3153599999.0;
            this.isInterruptive = false;
            this.Tag = null;
        }

        public int Priority
        {
            get
            {
                return priority;
            }
            set
            {
                priority = value;
            }
        }

        /// <summary>
        /// 1, or for a batch 1 for itself plus 1 for every transaction that it carries.
        /// </summary>
        public int Count
        {
            get
            {
                return batch == null ? 1 : 1 + batch.Size;
            }
        }

        public long Id
        {
            get
            {
                return id;
            }
        }

        public long CopyId
        {
            get
            {
                return copyId;
            }
        }

        /// <summary>
        /// The block the transaction is headed for and, once entered, the block it is in.
        /// </summary>
        public IBlock NextBlock
        {
            get
            {
                return targetBlock;
            }
            set
            {
                targetBlock = value;
            }
        }

        internal Timing.TimingRecord CurrentEvent
        {
            get
            {
                return currentEvent;
            }
        }

        internal Transaction NextInSameSet
        {
            get
            {
                return next;
            }
        }

        internal Transaction LastInSameSet
        {
            get
            {
                Transaction last = this;
                while (last.next != null)
                {
                    last = last.next;
                }
                return last;
            }
        }

        /// <summary>
        /// Links transaction behind the last one of the set that member belongs to.
        /// </summary>
        internal void AddInSameSet(Transaction member, Transaction transaction)
        {
            Transaction last = member.LastInSameSet;
            last.next = transaction;
            transaction.previous = last;
        }

        /// <summary>
        /// Cuts the run from first to last out of its set.
        /// </summary>
        internal void DeleteInSameSet(Transaction first, Transaction last)
        {
            if (first.previous != null)
            {
                first.previous.next = last.next;
            }
            if (last.next != null)
            {
                last.next.previous = first.previous;
            }
            first.previous = null;
            last.next = null;
        }

        internal void Remove()
        {
            DeleteInSameSet(this, this);
        }

        /// <summary>
        /// Enters NextBlock at the given model time.
        /// </summary>
        public void Activate(double time)
        {
            TModel model = targetBlock.Model;
            model.Schedule(time, model, this);
        }

        internal void Dispose()
        {
            Scheduling.Scheduler.Cancel(currentEvent);
            Remove();
        }

        internal void ClearState()
        {
        }
    }
}
