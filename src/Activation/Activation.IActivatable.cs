/*
 * A scheduled target that acts on the transaction handed to it.
 */
using Dispatching;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Activation
{
    interface IActivatable
    {
        void Activate(Selvozo.Transaction transaction);
    }
}
