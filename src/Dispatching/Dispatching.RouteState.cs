using Selvozo;
using Keys;
using Dispatching;
using Scheduling;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Dispatching
{
    /// <summary>
    /// Doubly linked node; Previous and Next start null, so a lone state is both head and tail of
    /// its chain.
    /// </summary>
    internal class RouteState
    {
        internal RouteState Previous = null;
        internal RouteState Next = null;
        internal int Priority = 0;
        internal Transaction First = null;
        /// <summary>
        /// Target starts as a fresh instance while First starts null, so only First needs a null
        /// check.
        /// </summary>
        internal Transaction Target = new Transaction();
        internal long Ticks = 0;
    }
}
