namespace Selvozo
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public partial class TScheduler : Component, IModelItem, Lifecycle.IModelLifecycle, Activation.IActivatable
    {
        private IContainer components;
        private TModel model;
        private string caption;
        private bool isStarted;
        private double firstTime;
        private object tag;
        private EventHandler plannedHandler;

        public TScheduler()
        {
            InitializeComponent();
        }

        public TScheduler(IContainer container)
        {
            // Adding the scheduler to the container lets the designer container dispose it
            // together with the form.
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
            // Synchronized locks on the instance, so subscribing and unsubscribing never
            // interleave.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
            }
        }

        /// <summary>
        /// Model has no setter and is hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public TModel Model
        {
            get
            {
                return null;
            }
        }

        void Lifecycle.IModelLifecycle.SetModel(TModel model)
        {
        }

        public double FirstTime
        {
            get
            {
                return DefaultSettings.fieldimpl2;
            }
            set
            {
            }
        }

        public string Caption
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        /// <summary>
        /// StringConverter lets the property grid edit Tag as text, and Localizable(false) keeps it
        /// out of localized resources.
        /// </summary>
        [Bindable(true), Localizable(false), TypeConverter(typeof(StringConverter))]
        public object Tag
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        void Activation.IActivatable.Activate(Transaction transaction)
        {
        }

        void Lifecycle.IModelLifecycle.InitializeModelItem()
        {
        }

        void Lifecycle.IModelLifecycle.DisposeModelItem()
        {
        }

        public void SetTime(double time)
        {
        }
    }
}
