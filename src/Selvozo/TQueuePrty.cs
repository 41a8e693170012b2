/*
 * Keeps the transactions waiting in a queue block sorted by priority. Each distinct priority has
 * one subqueue node that holds its transactions first-in first-out. The nodes form a doubly linked
 * list running from the lowest priority at queueHead to the highest at queueTail. AddTransaction
 * and RemoveTransaction find the node through FindOrAddNode and link or unlink the transaction in
 * that node's chain. They unlink nodes that become empty through ReleaseSubqueue and then set the
 * inherited head to the first transaction of the highest subqueue. The Raise overrides pass each
 * queue moment to the matching event, with the transaction as argument.
 */
namespace Selvozo
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public partial class TQueuePrty : TQueue, Passes.IPassBlock, IBlock, IModelItem, Lifecycle.IModelLifecycle, Activation.IActivatable
    {
        private IContainer components;
        internal long lastEventTime;
        /// <summary>
        /// Lowest-priority subqueue. When subqueueCount is zero, neither this nor queueTail is
        /// read, because emptiness is decided by the count rather than by a null check.
        /// </summary>
        internal Dispatching.RouteState queueHead;
        /// <summary>
        /// Highest-priority subqueue; its First is the transaction at the head of the whole queue.
        /// </summary>
        internal Dispatching.RouteState queueTail;
        /// <summary>
        /// Number of linked subqueue nodes, which is the number of distinct priorities now held;
        /// FindOrAddNode walks at most this many nodes.
        /// </summary>
        internal int subqueueCount;
        internal bool isSuspended;
        internal bool isLocked;
        private EventHandler routingHandler;
        private EventHandler timeEndedHandler;
        private EventHandler exitHandler;
        private EventHandler enterHandler;
        private EventHandler interruptionHandler;

        public TQueuePrty()
        {
            this.isSuspended = false;
            this.isLocked = false;
            InitializeComponent();
        }

        public TQueuePrty(IContainer container)
        {
            this.isSuspended = false;
            this.isLocked = false;
            container.Add(this);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
        }

        private void InitializeComponent()
        {
        }

        public virtual event EventHandler OnRouting
        {
            // Synchronized locks the instance while delegates are combined or removed, so
            // concurrent subscriptions are not lost; every event here uses the same pattern.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                routingHandler = (EventHandler)Delegate.Combine(routingHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                routingHandler = (EventHandler)Delegate.Remove(routingHandler, value);
            }
        }

        public virtual event EventHandler AfterTimeEnded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                timeEndedHandler = (EventHandler)Delegate.Combine(timeEndedHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                timeEndedHandler = (EventHandler)Delegate.Remove(timeEndedHandler, value);
            }
        }

        public virtual event EventHandler OnExit
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                exitHandler = (EventHandler)Delegate.Combine(exitHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                exitHandler = (EventHandler)Delegate.Remove(exitHandler, value);
            }
        }

        public virtual event EventHandler OnEnter
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                enterHandler = (EventHandler)Delegate.Combine(enterHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                enterHandler = (EventHandler)Delegate.Remove(enterHandler, value);
            }
        }

        public virtual event EventHandler OnInterruption
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                interruptionHandler = (EventHandler)Delegate.Combine(interruptionHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                interruptionHandler = (EventHandler)Delegate.Remove(interruptionHandler, value);
            }
        }

        /// <summary>
        /// Reports true whatever is assigned, because the setter stores nothing.
        /// </summary>
        public bool isInterruptible
        {
            get { return true; }
            set
            {
            }
        }

        void Lifecycle.IModelLifecycle.DisposeModelItem()
        {
        }

        public override void SetTime(double time)
        {
            base.SetTime(time);
        }

        public override bool Send(IBlock block)
        {
            return base.Send(block);
        }

        void Activation.IActivatable.Activate(Transaction transaction)
        {
            // A transaction handed in by the model's activation is treated as one whose time has
            // ended.
            TimeEnded(transaction);
        }

        void Passes.IPassBlock.DoPass()
        {
            Pass();
        }

        void Passes.IPassBlock.EnterToBlock(Transaction transaction)
        {
            Enter(transaction);
        }

        internal override void ExitFromBlock()
        {
            base.ExitFromBlock();
        }

        internal virtual void KickFromBlock()
        {
        }

        internal virtual void KickStat()
        {
        }

        /// <summary>
        /// Appends the transaction to the subqueue of its priority; the head of the line is the
        /// first of the highest subqueue.
        /// </summary>
        internal override void AddTransaction(Transaction transaction)
        {
            // A transaction of an existing priority joins the back of that subqueue, so equal
            // priorities leave in arrival order.
            Dispatching.RouteState node = FindOrAddNode(transaction.Priority);
            if (node.First == null)
            {
                node.First = transaction;
            }
            else
            {
                // AddInSameSet walks to the end of the chain, so appending costs time in
                // proportion to the subqueue's length.
                node.First.AddInSameSet(node.First, transaction);
            }
            // Recomputed on every add because a transaction with a priority above all those
            // waiting gets a new tail subqueue and takes the head of the line.
            head = queueTail.First;
        }

        internal override void RemoveTransaction(Transaction transaction)
        {
            Dispatching.RouteState node = FindOrAddNode(transaction.Priority);
            // First must be advanced before Remove, because Remove clears the transaction's next
            // link and the rest of the subqueue would become unreachable.
            if (node.First == transaction)
            {
                node.First = transaction.NextInSameSet;
            }
            transaction.Remove();
            // An emptied node is unlinked so that an empty subqueue is not left at the tail to
            // supply a null head.
            if (node.First == null)
            {
                ReleaseSubqueue(node);
            }
            // With no subqueues left, queueTail is null, so head is set to null instead of being
            // read from it.
            head = subqueueCount == 0 ? null : queueTail.First;
        }

        internal override void RaiseEnter(Transaction transaction)
        {
            enterHandler?.Invoke(transaction);
        }

        internal override void RaiseRouting(Transaction transaction)
        {
            routingHandler?.Invoke(transaction);
        }

        internal override void RaiseExit(Transaction transaction)
        {
            exitHandler?.Invoke(transaction);
        }

        /// <summary>
        /// A transaction whose time ended is interrupted: both events are raised.
        /// </summary>
        internal override void RaiseTimeEnded(Transaction transaction)
        {
            // Time-ended handlers run before interruption handlers for the same transaction.
            timeEndedHandler?.Invoke(transaction);
            interruptionHandler?.Invoke(transaction);
        }

        /// <summary>
        /// Walks from queueHead toward higher priorities through Previous and returns the first
        /// node with an equal priority. Failing that, it inserts a new node before the first higher
        /// one. For nodes 1 and 5, asking for 3 passes 1, stops at 5 and links 3 between them.
        /// Asking for 7 passes both and makes 7 the new tail.
        /// </summary>
        internal Dispatching.RouteState FindOrAddNode(int priority)
        {
            Dispatching.RouteState node;
            Dispatching.RouteState created;
            // The first node of an empty list is both head and tail.
            if (this.subqueueCount == 0)
            {
                created = new Dispatching.RouteState();
                created.Priority = priority;
                this.queueHead = created;
                this.queueTail = created;
                this.subqueueCount++;
                return created;
            }
            node = this.queueHead;
            for (int index = 0; index < this.subqueueCount; index++)
            {
                if (priority == node.Priority)
                {
                    return node;
                }
                if (priority < node.Priority)
                {
                    created = new Dispatching.RouteState();
                    created.Priority = priority;
                    this.subqueueCount++;
                    // A priority below every existing one becomes the new head, with the old head
                    // on its Previous side.
                    if (node == this.queueHead)
                    {
                        created.Previous = this.queueHead;
                        this.queueHead.Next = created;
                        this.queueHead = created;
                    }
                    else
                    {
                        // Otherwise the new node goes between node and the lower node just passed,
                        // which is node.Next; four links are rewired.
                        created.Next = node.Next;
                        node.Next.Previous = created;
                        created.Previous = node;
                        node.Next = created;
                    }
                    return created;
                }
                node = node.Previous;
            }
            // Reached only when the priority is above every existing node, so the new node becomes
            // the tail.
            created = new Dispatching.RouteState();
            created.Priority = priority;
            this.subqueueCount++;
            this.queueTail.Previous = created;
            created.Next = this.queueTail;
            this.queueTail = created;
            return created;
        }

        /// <summary>
        /// Unlinks an emptied subqueue; Next leads to the lower priorities, Previous to the higher.
        /// </summary>
        internal void ReleaseSubqueue(Dispatching.RouteState subqueue)
        {
            // A missing Next means the node was the head, and a missing Previous means it was the
            // tail; in those cases the list ends move to the surviving neighbour.
            if (subqueue.Next != null)
            {
                subqueue.Next.Previous = subqueue.Previous;
            }
            else
            {
                this.queueHead = subqueue.Previous;
            }
            if (subqueue.Previous != null)
            {
                subqueue.Previous.Next = subqueue.Next;
            }
            else
            {
                this.queueTail = subqueue.Next;
            }
            this.subqueueCount--;
        }

        public override bool isReadyToGet(Transaction transaction)
        {
            // Accepts any transaction regardless of its content.
            return true;
        }

        public int MinPriority()
        {
            // An empty queue returns 0, which cannot be told apart from a real lowest priority of
            // 0.
            return this.subqueueCount == 0 ? 0 : this.queueHead.Priority;
        }

        public int MaxPriority()
        {
            return this.subqueueCount == 0 ? 0 : this.queueTail.Priority;
        }

        internal override void Reset()
        {
            base.Reset();
            // Dropping the node references after the base reset is enough, because a zero count
            // makes the next FindOrAddNode start a fresh list.
            this.queueHead = null;
            this.queueTail = null;
            this.subqueueCount = 0;
        }

        internal virtual void ResetSubqueue(Dispatching.RouteState queHead)
        {
        }

        public long ExitsByInterruption()
        {
            // Exits by interruption are taken from the inherited time-ended counter, since
            // RaiseTimeEnded treats each time-ended transaction as interrupted.
            return timeEndedCount;
        }

        public override void ClearStatistics()
        {
            base.ClearStatistics();
        }

        public override string Report()
        {
            return base.Report();
        }
    }
}
