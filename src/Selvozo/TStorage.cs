using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Keys;
using Lifecycle;
using Passes;
using Selvozo;
namespace Selvozo
{
	/// <summary>
	/// TStorage holds transactions by id and by key, with separate dictionaries for the selected
	/// ones. Caption and Tag share one value, keyValue.
	/// </summary>
	public class TStorage : Component, IPassBlock, IBlock, IModelItem, IModelLifecycle
	{
		[Serializable]
		public delegate void EventHandler(Transaction transaction);

		internal TModel model;

		internal string storageName;

		internal long exitCount;

		internal long selectedCount;

		internal long exitingCount;

		internal bool isSelecting;

		internal bool isPosting;

		internal bool isClosed;

		internal Transaction selectedTransaction;

		internal Transaction lastTransaction;

		internal Transaction exitingTransaction;

		internal object keyValue;

		internal SearchModes searchMode;

		internal Dictionary<long, Transaction> transactionsById;

		internal Dictionary<EntryKey, Transaction> transactionsByKey;

		internal EntryKey currentKey;

		internal Dictionary<long, Transaction> selectedById;

		internal Dictionary<EntryKey, Transaction> selectedByKey;

		private EventHandler routingHandler;

		private EventHandler exitHandler;

		private EventHandler enterHandler;

		private IContainer components;

		public TStorage()
		{
			InitializeComponent();
			InitializeDefaults();
		}

		public TStorage(IContainer container) : this()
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

		[Browsable(false)]
		public TModel Model
		{
			get
			{
				return model;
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
				return Convert.ToString(keyValue);
			}
			set
			{
				keyValue = value;
			}
		}

		[Bindable(true), Localizable(false), TypeConverter(typeof(StringConverter))]
		public object Tag
		{
			get
			{
				return keyValue;
			}
			set
			{
				keyValue = value;
			}
		}

		/// <summary>
		/// Reads field 0 of lastTransaction with no null check, so it needs at least one stored
		/// transaction.
		/// </summary>
		public long CountStored()
		{
			return Convert.ToInt64(exitingCount + lastTransaction.ExtNumericFields[0].Value);
		}

		public long CountSelected()
		{
			return selectedCount;
		}

		public long CountExiting()
		{
			return exitCount;
		}

		/// <summary>
		/// The dictionaries are created only here. Any access to them before InitializeModelItem
		/// runs meets null.
		/// </summary>
		void IModelLifecycle.InitializeModelItem()
		{
			isClosed = false;
			transactionsById = new Dictionary<long, Transaction>();
			transactionsByKey = new Dictionary<EntryKey, Transaction>();
			selectedById = new Dictionary<long, Transaction>();
			selectedByKey = new Dictionary<EntryKey, Transaction>();
		}

		void IPassBlock.DoPass()
		{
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
		}

		internal void EnterStorage()
		{
		}

		public SearchModes SearchMode
		{
			get
			{
				return searchMode;
			}
			set
			{
				searchMode = value;
			}
		}

		/// <summary>
		/// The Select overloads always return 0.
		/// </summary>
		public int Select(long Id)
		{
			return 0;
		}

		public int Select(long Id, long CopyId)
		{
			return 0;
		}

		public int Select(SelectionHandler Criteria, int Top)
		{
			return 0;
		}

		private void Store(Transaction transaction)
		{
		}

		private void StoreByKey(Transaction transaction, EntryKey key)
		{
		}

		public void Post(bool Batched)
		{
		}

		public void Unselect()
		{
		}

		internal void Retrieve(Transaction transaction)
		{
		}

		internal void ReleaseStored(Transaction transaction)
		{
		}

		internal void CompleteStore()
		{
		}

		internal void FinishStorage()
		{
		}

		void IModelLifecycle.DisposeModelItem()
		{
		}

		internal void ResetStorage()
		{
			storageName = "storage";
			exitCount = 0L;
			selectedCount = 0L;
			exitingCount = 0L;
		}

		public void ClearStatistics()
		{
		}

		/// <summary>
		/// Entries() returns the selected count and Exits() the exit counter, which CountExiting
		/// also returns.
		/// </summary>
		public long Entries()
		{
			return selectedCount;
		}

		public long Exits()
		{
			return exitCount;
		}

		/// <summary>
		/// Returns an empty string, so this block adds nothing to the report.
		/// </summary>
		public string Report()
		{
			return "";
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
