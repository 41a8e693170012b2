/*
 * A doubly linked node holding one block, chained through Previous and Next.
 */
using Selvozo;
using Dispatching;
using Diagnostics;
using Scheduling;
using Ordering;
using Keys;
using Links;
using Activation;
using System.Windows.Forms;
namespace Links
{
    internal class LinkNode
    {
        public LinkNode Previous, Next;
        public IBlock Block;
    }
}
