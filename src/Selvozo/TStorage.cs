/*
 * Holds entering transactions until they are selected and posted. Store indexes each one in
 * transactionsByKey under (Id, CopyId) and in transactionsById, which keeps the first stored per
 * Id with later ones chained behind it. The Select overloads move matches into selectedByKey
 * through Retrieve; Post sends the selection on, alone or as one batch, and Unselect stores it
 * back. InitializeModelItem creates the dictionaries, so it must run before the first entry.
 */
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
	/// ones. Caption and Tag share one value, tag.
	/// </summary>
	public class TStorage : Component, IPassBlock, IBlock, IModelItem, IModelLifecycle
	{
		[Serializable]
		public delegate void EventHandler(Transaction transaction);

		internal TModel model;

		internal string storageName;

		internal long entryCount;

		/// <summary>
		/// Grows by each posted transaction's Count, so a batch adds whatever its carrier's Count
		/// reports rather than 1.
		/// </summary>
		internal long exitCount;

		/// <summary>
		/// Incremented per Retrieve and zeroed by Post and Unselect.
		/// </summary>
		internal long selectedCount;

		internal long exitingCount;

		internal bool isSelecting;

		internal bool isPosting;

		internal bool isClosed;

		internal Transaction selectedTransaction;

		internal Transaction lastTransaction;

		internal Transaction exitingTransaction;

		internal object tag;

		internal SearchModes searchMode;

		/// <summary>
		/// Holds the first stored transaction for each Id; the rest are linked behind it with
		/// AddInSameSet.
		/// </summary>
		internal Dictionary<long, Transaction> transactionsById;

		/// <summary>
		/// Keyed by (Id, CopyId) through EntryKey.KeyComparer; CountStored reads its size.
		/// </summary>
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
				return Convert.ToString(tag);
			}
			set
			{
				tag = value;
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

		/// <summary>
		/// The transactions kept and not selected.
		/// </summary>
		public long CountStored()
		{
			return transactionsByKey.Count;
		}

		public long CountSelected()
		{
			return selectedCount;
		}

		public long CountExiting()
		{
			return exitCount;
		}

		void IModelLifecycle.InitializeModelItem()
		{
			// ResetStorage zeroes the exit and selection counters but not entryCount, and the new
			// dictionaries drop whatever was held before.
			isClosed = false;
			ResetStorage();
			transactionsById = new Dictionary<long, Transaction>();
			transactionsByKey = new Dictionary<EntryKey, Transaction>(new EntryKey.KeyComparer());
			selectedById = new Dictionary<long, Transaction>();
			selectedByKey = new Dictionary<EntryKey, Transaction>(new EntryKey.KeyComparer());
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
			entryCount++;
			// The transaction is stored before the enter event is raised, so handlers already find
			// it in the storage.
			Store(transaction);
			enterHandler?.Invoke(transaction);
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
		/// The Select overloads move stored transactions into the selection and return how many.
		/// By Id, SearchMode ById selects the first stored with that Id, ByIdAndCopyId every copy.
		/// </summary>
		public int Select(long Id)
		{
			int count = 0;
			Transaction transaction;
			// Under ById the loop stops after one hit. Under ByIdAndCopyId it repeats until none
			// of that Id is left, since Retrieve promotes the next of that Id or removes the Id.
			// Three copies give 3, and an unknown Id gives 0.
			while ((count == 0 || searchMode == SearchModes.ByIdAndCopyId) && transactionsById.TryGetValue(Id, out transaction))
			{
				Retrieve(transaction);
				count++;
			}
			return count;
		}

		/// <summary>
		/// Looks up the exact key regardless of SearchMode and returns 0 or 1.
		/// </summary>
		public int Select(long Id, long CopyId)
		{
			Transaction transaction;
			if (!transactionsByKey.TryGetValue(new EntryKey(Id, CopyId), out transaction))
			{
				return 0;
			}
			Retrieve(transaction);
			return 1;
		}

		/// <summary>
		/// Selects at most Top stored transactions for which Criteria answers true.
		/// </summary>
		public int Select(SelectionHandler Criteria, int Top)
		{
			int count = 0;
			// Iterates over a snapshot because Retrieve removes from transactionsByKey, and a
			// Dictionary changed during enumeration throws. Once Top is reached, Criteria is no
			// longer called; a Top of 0 selects none.
			foreach (Transaction transaction in new List<Transaction>(transactionsByKey.Values))
			{
				if (count < Top && Criteria(transaction))
				{
					Retrieve(transaction);
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Keeps the transaction under its key, and chains it behind the stored ones with its Id.
		/// </summary>
		private void Store(Transaction transaction)
		{
			Transaction first;
			// A later transaction with a known Id joins the chain of the first one instead of
			// replacing it.
			if (transactionsById.TryGetValue(transaction.Id, out first))
			{
				first.AddInSameSet(first, transaction);
			}
			else
			{
				transactionsById[transaction.Id] = transaction;
			}
			StoreByKey(transaction, new EntryKey(transaction.Id, transaction.CopyId));
		}

		private void StoreByKey(Transaction transaction, EntryKey key)
		{
			// The indexer overwrites a transaction already stored under the same key, while the Id
			// chain still holds the earlier one.
			transactionsByKey[key] = transaction;
		}

		/// <summary>
		/// Sends the selected on: as one batch that the first of them carries the others in, or
		/// each alone.
		/// </summary>
		public void Post(bool Batched)
		{
			// The selection is copied and cleared before any release, so handlers run against an
			// empty selection.
			List<Transaction> selected = new List<Transaction>(selectedByKey.Values);
			selectedByKey.Clear();
			selectedCount = 0L;
			if (Batched && selected.Count > 0)
			{
				// Only the first transaction in dictionary enumeration order goes on; the rest are
				// put into the new holder it carries.
				selected[0].batch = new Holders.TransactionHolder();
				for (int i = 1; i < selected.Count; i++)
				{
					selected[0].batch.Put(selected[i]);
				}
				ReleaseStored(selected[0]);
				return;
			}
			foreach (Transaction transaction in selected)
			{
				ReleaseStored(transaction);
			}
		}

		public void Unselect()
		{
			// Puts each selected transaction back through Store without counting a new entry.
			foreach (Transaction transaction in selectedByKey.Values)
			{
				Store(transaction);
			}
			selectedByKey.Clear();
			selectedCount = 0L;
		}

		/// <summary>
		/// Takes a stored transaction out of the storage into the selection.
		/// </summary>
		internal void Retrieve(Transaction transaction)
		{
			EntryKey key = new EntryKey(transaction.Id, transaction.CopyId);
			transactionsByKey.Remove(key);
			// The indexer throws KeyNotFoundException if the Id is not stored, so the transaction
			// must currently be in the storage. When it heads its Id chain, its successor takes
			// its place before Remove unlinks it.
			if (transactionsById[transaction.Id] == transaction)
			{
				if (transaction.NextInSameSet != null)
				{
					transactionsById[transaction.Id] = transaction.NextInSameSet;
				}
				else
				{
					transactionsById.Remove(transaction.Id);
				}
			}
			transaction.Remove();
			selectedByKey[key] = transaction;
			selectedCount++;
		}

		/// <summary>
		/// Clears NextBlock so a routing or exit handler can set a destination before the model
		/// takes over.
		/// </summary>
		internal void ReleaseStored(Transaction transaction)
		{
			exitCount += transaction.Count;
			transaction.NextBlock = null;
			routingHandler?.Invoke(transaction);
			exitHandler?.Invoke(transaction);
			model.CheckTransactionTermination(transaction);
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

		/// <summary>
		/// Leaves selectedCount and the stored transactions untouched.
		/// </summary>
		public void ClearStatistics()
		{
			entryCount = 0L;
			exitCount = 0L;
		}

		/// <summary>
		/// Entries() counts the entries and Exits() the exit counter, which CountExiting also
		/// returns.
		/// </summary>
		public long Entries()
		{
			return entryCount;
		}

		public long Exits()
		{
			return exitCount;
		}

		public string Report()
		{
			return Text.TextUtil.Report(Caption,
				"Entradas totales                     : " + Entries(),
				"Salidas totales                      : " + Exits(),
				"Transactions almacenadas             : " + CountStored(),
				"Transactions seleccionadas           : " + CountSelected());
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
