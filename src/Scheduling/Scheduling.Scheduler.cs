using Selvozo;
using Keys;
using Scheduling;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Scheduling
{
    /// <summary>
    /// Holds timing records in 32-entry arrays; the slots array is replaced with a new one on every
    /// Start, dropping any records scheduled before it.
    /// </summary>
    internal class Scheduler
    {
        private const int SlotCount = 32;
        private ObjectFactory<Timing.TimingRecord> recordFactory = new ObjectFactory<Timing.TimingRecord>();
        private Timing.TimingRecord head = new Timing.TimingRecord();
        private Timing.TimingRecord tail = new Timing.TimingRecord();
        private long currentTime = 0;
        private long lastTime = 0;
        private int count = 0;
        private Random random = new Random();
        private Timing.TimingRecord[] buckets;
        /// <summary>
        /// Both arrays are sized to match SlotCount.
        /// </summary>
        private Timing.TimingRecord[] overflow = new Timing.TimingRecord[32];
        private Timing.TimingRecord[] slots = new Timing.TimingRecord[32];
        private double rate = 0;
        internal Scheduler()
        {
        }
        internal void Start()
        {
            slots = new Timing.TimingRecord[32];
        }
        internal void SetRate(double value)
        {
            rate = value;
        }
        internal long GetNextTime()
        {
            return 0;
        }
        /// <summary>
        /// Time is a double here while GetNextTime reports a long, so callers comparing the two
        /// must convert.
        /// </summary>
        internal void Schedule(double time, Activation.IActivatable target, Transaction transaction)
        {
        }
        /// <summary>
        /// Returns true with all three outputs set to null or zero, so a caller cannot tell an
        /// empty schedule from a pending one by the return value.
        /// </summary>
        internal bool TryNext(out Activation.IActivatable target, out Transaction transaction, out double time)
        {
            target = null;
            transaction = null;
            time = 0;
            return true;
        }
        internal void Advance()
        {
        }
        private int GetSlotIndex()
        {
            return 0;
        }
    }
}
