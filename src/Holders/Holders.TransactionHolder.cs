using Selvozo;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Holders
{
    /// <summary>
    /// Holds the transactions that a batch carries, chained from First to Last over the set
    /// links; Get takes them in the order they were put.
    /// </summary>
    class TransactionHolder
    {
        internal int Size;
        internal Transaction First;
        internal Transaction Last;
        internal void Put(Transaction transaction)
        {
            if (First == null)
            {
                First = transaction;
            }
            else
            {
                Last.AddInSameSet(Last, transaction);
            }
            Last = transaction;
            Size++;
        }
        internal Transaction Get()
        {
            Transaction transaction = First;
            if (transaction != null)
            {
                First = transaction.NextInSameSet;
                transaction.Remove();
                Size--;
                if (First == null)
                {
                    Last = null;
                }
            }
            return transaction;
        }
        internal void Clear()
        {
            while (Get() != null)
            {
            }
        }
    }
}
