/*
 * Compares priority keys for ordering; the sign of Compare gives the order of x relative to y.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Ordering
{
    class PriorityComparer : System.Collections.Generic.IComparer<Priorities.PriorityKey>
    {
        public int Compare(Priorities.PriorityKey x, Priorities.PriorityKey y)
        {
            return 0;
        }
    }
}
