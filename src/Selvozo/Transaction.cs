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
        internal Timing.TimingRecord owner;
        internal Transaction previous;
        internal Transaction next;
        internal double startValue;
        internal double endValue;
        internal long createdTime;
        internal long executedTime;
        internal Holders.TransactionHolder distribution;
        public bool isInterruptive;
        public object Tag;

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
                return 0;
            }
            set
            {
            }
        }

        public int Count
        {
            get
            {
                return 0;
            }
        }

        public long Id
        {
            get
            {
                return 0L;
            }
        }

        public long CopyId
        {
            get
            {
                return 0L;
            }
        }

        internal void ClearState()
        {
        }
    }
}
