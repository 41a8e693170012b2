/*
 * Duplicates each entering transaction. EnterToBlock counts it, raises the enter event, builds
 * SplitFactor copies, and then hands the original and every copy, in that order, to RouteCopy.
 * RouteCopy counts each emission, clears NextBlock, raises routing and exit, and passes the
 * transaction to the model, so nothing stays in the block and Count returns 0.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using Lifecycle;
using Passes;
using Selvozo;
namespace Selvozo
{
	/// <summary>
	/// TSplitter sends on each entering transaction and SplitFactor copies of it (same Id, CopyId 1
	/// to SplitFactor). Exits() returns emittedCount, every transaction sent on.
	/// </summary>
	public class TSplitter : Component, IPassBlock, IBlock, IModelItem, IModelLifecycle
	{
		[Serializable]
		public delegate void EventHandler(Transaction transaction);

		internal TModel model;

		internal string label;

		internal long entryCount;

		internal long exitCount;

		/// <summary>
		/// Counts the original and the copies alike, so a SplitFactor of 2 adds 3 per entry;
		/// CompleteSplit and ClearStatistics reset it.
		/// </summary>
		internal long emittedCount;

		internal bool routed;

		internal bool splitting;

		internal bool hasSplit;

		internal Transaction inputTransaction;

		internal Transaction firstCopy;

		internal Transaction secondCopy;

		/// <summary>
		/// Zero yields no copies, and only the original goes on; a negative value makes the array
		/// allocation throw OverflowException.
		/// </summary>
		internal int splitRatio;

		internal object tagStore;

		private EventHandler routingHandler;

		private EventHandler exitHandler;

		private EventHandler enterHandler;

		private IContainer components;

		public TSplitter()
		{
			InitializeComponent();
			InitializeDefaults();
		}

		public TSplitter(IContainer container) : this()
		{
			container.Add(this);
		}

		private void InitializeDefaults()
		{
		}

		public event EventHandler OnRouting
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				routingHandler = (EventHandler)Delegate.Combine(routingHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				routingHandler = (EventHandler)Delegate.Remove(routingHandler, value);
			}
		}

		public event EventHandler OnExit
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				exitHandler = (EventHandler)Delegate.Combine(exitHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				exitHandler = (EventHandler)Delegate.Remove(exitHandler, value);
			}
		}

		public event EventHandler OnEnter
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				enterHandler = (EventHandler)Delegate.Combine(enterHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				enterHandler = (EventHandler)Delegate.Remove(enterHandler, value);
			}
		}

		void IModelLifecycle.SetModel(TModel model)
		{
			this.model = model;
		}

		public string Caption
		{
			get
			{
				return Convert.ToString(tagStore);
			}
			set
			{
				tagStore = value;
			}
		}

		[TypeConverter(typeof(StringConverter)), Bindable(true), Localizable(false)]
		public object Tag
		{
			get
			{
				return tagStore;
			}
			set
			{
				tagStore = value;
			}
		}

		public int SplitFactor
		{
			get
			{
				return splitRatio;
			}
			set
			{
				splitRatio = value;
			}
		}

		public long Count()
		{
			return 0L;
		}

		/// <summary>
		/// Resets only entryCount; emittedCount carries over until ClearStatistics or
		/// CompleteSplit.
		/// </summary>
		void IModelLifecycle.InitializeModelItem()
		{
			entryCount = 0L;
		}

		void IPassBlock.DoPass()
		{
		}

		[Browsable(false)]
		public TModel Model
		{
			get
			{
				return model;
			}
		}

		public bool Send(IBlock block)
		{
			return true;
		}

		public bool isReadyToGet(Transaction transaction)
		{
			return true;
		}

		public bool isReadyToSend()
		{
			return true;
		}

		void IPassBlock.EnterToBlock(Transaction transaction)
		{
			entryCount++;
			enterHandler?.Invoke(transaction);
			// The copies are made before the transaction goes on, so they carry its values as it
			// entered.
			Transaction[] copies = new Transaction[splitRatio];
			for (int i = 0; i < splitRatio; i++)
			{
				copies[i] = CreateCopy(transaction, i + 1);
			}
			// The original is routed first, then the copies in CopyId order from 1 to SplitFactor.
			RouteCopy(transaction);
			foreach (Transaction copy in copies)
			{
				RouteCopy(copy);
			}
		}

		internal void ProcessInput()
		{
		}

		/// <summary>
		/// Copies identity, priority, the interruptive flag, tag, start value and assign time.
		/// NumericValues goes through CopyTo, which needs the new array to be at least as long as
		/// the source's. ExtNumericFields are not copied.
		/// </summary>
		internal Transaction CreateCopy(Transaction transaction, long copyId)
		{
			Transaction copy = new Transaction();
			copy.id = transaction.id;
			copy.copyId = copyId;
			copy.Priority = transaction.Priority;
			copy.isInterruptive = transaction.isInterruptive;
			copy.Tag = transaction.Tag;
			copy.startValue = transaction.startValue;
			copy.AssignTime = transaction.AssignTime;
			transaction.NumericValues.CopyTo(copy.NumericValues, 0);
			return copy;
		}

		internal void RouteCopy(Transaction transaction)
		{
			emittedCount++;
			// NextBlock starts null, so a routing or exit handler can choose the destination
			// before the model takes the transaction.
			transaction.NextBlock = null;
			routingHandler?.Invoke(transaction);
			exitHandler?.Invoke(transaction);
			model.CheckTransactionTermination(transaction);
		}

		internal void EmitCopies()
		{
		}

		internal void ResetCopies()
		{
		}

		void IModelLifecycle.DisposeModelItem()
		{
		}

		internal void CompleteSplit()
		{
			label = "Splitter";
			emittedCount = 0L;
			routed = false;
			splitting = false;
			hasSplit = false;
		}

		public void ClearStatistics()
		{
			entryCount = 0L;
			exitCount = 0L;
			emittedCount = 0L;
		}

		public long Entries()
		{
			return entryCount;
		}

		public long Exits()
		{
			return emittedCount;
		}

		public string Report()
		{
			return Text.TextUtil.Report(Caption,
				"Entradas totales                     : " + Entries(),
				"Salidas totales                      : " + Exits());
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
	}
}
