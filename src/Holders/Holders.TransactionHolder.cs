using Selvozo;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Holders
{
    /// <summary>
    /// Holds at most two transactions in First and Second; Get always returns null.
    /// </summary>
    class TransactionHolder
    {
        internal int Size;
        internal Transaction First;
        internal Transaction Second;
        internal void Put(Transaction transaction)
        {
        }
        internal Transaction Get()
        {
            return null;
        }
        internal void Clear()
        {
        }
    }
}
