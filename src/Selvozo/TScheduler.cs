/*
 * Raises OnPlanned at model times chosen by the program. Once the model has been set,
 * InitializeModelItem plans the first occurrence at FirstTime. Each later call to SetTime asks the
 * model to schedule this component again using the same plan transaction. When the model activates
 * the component, the handlers are invoked. SetModel must run before InitializeModelItem or
 * SetTime, since both go through the model field.
 */
namespace Selvozo
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public partial class TScheduler : Component, IModelItem, Lifecycle.IModelLifecycle, Activation.IActivatable
    {
        private IContainer components;
        /// <summary>
        /// Assigned only through IModelLifecycle.SetModel. It is null until then, and SetTime
        /// dereferences it.
        /// </summary>
        private TModel model;
        private string caption;
        private bool isStarted;
        /// <summary>
        /// Read once, when the model item is initialized; changing it afterwards does not move a
        /// plan already made.
        /// </summary>
        private double firstTime;
        private object tag;
        private EventHandler plannedHandler;
        /// <summary>
        /// Stands for the plan in the event chain, so that SetTime can replace it.
        /// </summary>
        private Transaction plan = new Transaction();

        public TScheduler()
        {
            InitializeComponent();
        }

        public TScheduler(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
        }

        private void InitializeComponent()
        {
        }

        public event EventHandler OnPlanned
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                plannedHandler = (EventHandler)Delegate.Combine(plannedHandler, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                plannedHandler = (EventHandler)Delegate.Remove(plannedHandler, value);
            }
        }

        [Browsable(false)]
        public TModel Model
        {
            get
            {
                return model;
            }
        }

        void Lifecycle.IModelLifecycle.SetModel(TModel model)
        {
            this.model = model;
        }

        public double FirstTime
        {
            get
            {
                return firstTime;
            }
            set
            {
                firstTime = value;
            }
        }

        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
            }
        }

        [Bindable(true), Localizable(false), TypeConverter(typeof(StringConverter))]
        public object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        void Activation.IActivatable.Activate(Transaction transaction)
        {
            // Handlers get the scheduler itself as sender with empty arguments; the activating
            // transaction is not passed on.
            plannedHandler?.Invoke(this, EventArgs.Empty);
        }

        void Lifecycle.IModelLifecycle.InitializeModelItem()
        {
            SetTime(firstTime);
        }

        void Lifecycle.IModelLifecycle.DisposeModelItem()
        {
        }

        /// <summary>
        /// Plans the next OnPlanned at the given model time, in place of the one planned before.
        /// </summary>
        public void SetTime(double time)
        {
            // The same plan object goes with every call, and the component itself is the
            // activation target.
            model.Schedule(time, this, plan);
        }
    }
}
