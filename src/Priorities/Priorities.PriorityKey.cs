/*
 * A priority key: a long Id and a double Weight, both public fields.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Priorities
{
    class PriorityKey
    {
        public long Id;

        public double Weight;
        public PriorityKey() { }
        public PriorityKey(long id, double weight) { }
    }
}
