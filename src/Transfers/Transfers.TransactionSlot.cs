/*
 * Holds a slot index with a current and a backup transaction, and calls to assign, swap, take and
 * reset them.
 */
using Selvozo;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Transfers
{
    class TransactionSlot
    {
        internal int Index;
        internal Transaction Current;
        internal Transaction Backup;
        internal void Assign(Transaction transaction)
        {
        }
        internal void Swap(Transaction transaction)
        {
        }
        internal Transaction Take()
        {
            return null;
        }
        internal void Reset()
        {
        }
    }
}
