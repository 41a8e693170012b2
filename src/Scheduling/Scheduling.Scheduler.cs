using Selvozo;
using Keys;
using Scheduling;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Scheduling
{
    /// <summary>
    /// Keeps timing records in due-time order between the head and tail records; every Start
    /// empties the chain and replaces the slots array, dropping any records scheduled before it.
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
        private Timing.TimingRecord[] overflow = new Timing.TimingRecord[SlotCount];
        private Timing.TimingRecord[] slots = new Timing.TimingRecord[SlotCount];
        private double rate = 0;
        internal Scheduler()
        {
        }
        internal void Start()
        {
            slots = new Timing.TimingRecord[SlotCount];
            head.Next = tail;
            tail.Previous = head;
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
            Timing.TimingRecord record = recordFactory.Create();
            record.DueTime = time;
            record.Target = target;
            record.Transaction = transaction;
            transaction.currentEvent = record;
            // A record goes behind every record due at the same time or earlier.
            Timing.TimingRecord before = tail.Previous;
            while (before != head && before.CompareWith(time) > 0)
            {
                before = before.Previous;
            }
            record.Previous = before;
            record.Next = before.Next;
            before.Next.Previous = record;
            before.Next = record;
        }
        /// <summary>
        /// Unlinks a pending record; a record already fired or cancelled is left as it is.
        /// </summary>
        internal static void Cancel(Timing.TimingRecord record)
        {
            if (record != null && record.Previous != null)
            {
                record.Previous.Next = record.Next;
                record.Next.Previous = record.Previous;
                record.Previous = null;
                record.Next = null;
            }
        }
        /// <summary>
        /// Takes the earliest record off the chain; returns false, with all three outputs set to
        /// null or zero, when nothing is left.
        /// </summary>
        internal bool TryNext(out Activation.IActivatable target, out Transaction transaction, out double time)
        {
            Timing.TimingRecord first = head.Next;
            target = null;
            transaction = null;
            time = 0;
            if (first == tail)
            {
                return false;
            }
            Cancel(first);
            target = first.Target;
            transaction = first.Transaction;
            time = first.DueTime;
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
