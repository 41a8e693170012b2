/*
 * A model item that runs a pass and takes in transactions entering it.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Passes
{
    internal interface IPassBlock
          : Lifecycle.IModelLifecycle
        {
            void DoPass();
            void EnterToBlock(Selvozo.Transaction transaction);
        }
}
