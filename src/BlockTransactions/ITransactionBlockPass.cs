using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace BlockTransactions
{
    /// <summary>
    /// implementers must also satisfy every member of IOptimizationPass
    /// </summary>
    interface ITransactionBlockPass: Optimizations.IOptimizationPass
    {
        // do
        //optimization pass
        void DoPass();
        // enter pass to transaction.block node
        void EnterToBlock(Selvozo.Transaction node);
    }
}
