/*
 * Binds an item to its model, then initializes or disposes it.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Lifecycle
{
    interface IModelLifecycle
    {
        void InitializeModelItem();
        void DisposeModelItem();
        void SetModel(Selvozo.TModel model);
    }
}
