/*
 * A transaction pool: a transaction factory and counts of created and recycled transactions sit
 * beside a settable Capacity, with calls to acquire, recycle, store and trim transactions.
 */
using Selvozo;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Pools
{
    class TransactionPool
    {
        private ObjectFactory<Transaction> factory;
        private long created;
        private long recycled;
        internal long Capacity;
        internal TransactionPool()
        {
        }
        internal Transaction Acquire()
        {
            return null;
        }
        internal Transaction Recycle(Transaction transaction)
        {
            return null;
        }
        internal void Store(Transaction transaction)
        {
        }
        internal void Trim()
        {
        }
    }
}
