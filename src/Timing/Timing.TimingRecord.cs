using Selvozo;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Timing
{
    /// <summary>
    /// One event of the model's chain: Time is the model time when it was posted, DueTime the time
    /// it is due; Previous and Next link it between the chain's head and tail records.
    /// </summary>
    internal class TimingRecord
    {
        internal double Time;
        internal double DueTime;
        internal Activation.IActivatable Target;
        internal Transaction Transaction;
        internal TimingRecord Previous, Next;

        internal int CompareWith(double time)
        {
            return DueTime.CompareTo(time);
        }
    }
}
