using System;
using System.ComponentModel;
using Lifecycle;
using Passes;
using Activation;
using Selvozo;
namespace Selvozo
{
	/// <summary>
	/// TQueue is a first-in, first-out waiting line: it hands its head on only when the block that
	/// the head is routed to is ready to get it. TQueuePrty and TStack are built on it; they call
	/// Enter, Pass and TimeEnded and override the Raise methods and the order of the line.
	/// </summary>
	public class TQueue : Component, IPassBlock, IBlock, IModelItem, IModelLifecycle, IActivatable
	{
		[Serializable]
		public delegate void EventHandler(Transaction transaction);

		internal TModel model;

		internal object tag;

		/// <summary>
		/// The transaction that leaves next; the others follow it over the set links.
		/// </summary>
		internal Transaction head;

		internal long entryCount;

		internal long exitCount;

		internal long timeEndedCount;

		internal long count;

		/// <summary>
		/// The longest wait that SetTime gave; negative: no limit.
		/// </summary>
		internal double timeLimit = -1.0;

		internal double totalWait;

		internal double minWait;

		internal double maxWait;

		public event EventHandler OnEnter;

		public event EventHandler OnRouting;

		public event EventHandler OnExit;

		public event EventHandler AfterTimeEnded;

		public TQueue()
		{
		}

		public TQueue(IContainer container) : this()
		{
			container.Add(this);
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

		[Localizable(false), TypeConverter(typeof(StringConverter)), Bindable(true)]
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

		public long Count()
		{
			return count;
		}

		void IModelLifecycle.InitializeModelItem()
		{
			Reset();
		}

		void IModelLifecycle.DisposeModelItem()
		{
		}

		void IPassBlock.EnterToBlock(Transaction transaction)
		{
			Enter(transaction);
		}

		void IPassBlock.DoPass()
		{
			Pass();
		}

		void IActivatable.Activate(Transaction transaction)
		{
			TimeEnded(transaction);
		}

		internal virtual void Enter(Transaction transaction)
		{
			entryCount++;
			count++;
			transaction.AssignTime = model.Time;
			AddTransaction(transaction);
			RaiseEnter(transaction);
			if (timeLimit >= 0.0)
			{
				model.AddEvent(transaction, model.Time + timeLimit);
			}
		}

		/// <summary>
		/// Asks the head's route and sends it there while that block is ready; a refused head is
		/// kept, and its NextBlock is the line again.
		/// </summary>
		internal virtual void Pass()
		{
			while (head != null)
			{
				head.NextBlock = null;
				RaiseRouting(head);
				if (!Send(head.NextBlock))
				{
					head.NextBlock = this;
					return;
				}
			}
		}

		/// <summary>
		/// A transaction that waited as long as SetTime gave leaves through AfterTimeEnded.
		/// </summary>
		internal virtual void TimeEnded(Transaction transaction)
		{
			RemoveTransaction(transaction);
			timeEndedCount++;
			transaction.NextBlock = null;
			RaiseTimeEnded(transaction);
			Leave(transaction);
		}

		/// <summary>
		/// Sends the head to block when block is ready to get it; with no block the head is
		/// terminated.
		/// </summary>
		public virtual bool Send(IBlock block)
		{
			Transaction transaction = head;
			if (transaction == null || block != null && !block.isReadyToGet(transaction))
			{
				return false;
			}
			ExitFromBlock();
			transaction.NextBlock = block;
			Leave(transaction);
			return true;
		}

		private void Leave(Transaction transaction)
		{
			double wait = model.Time - transaction.AssignTime;
			model.RemoveEvent(transaction);
			count--;
			exitCount++;
			totalWait += wait;
			minWait = Math.Min(minWait, wait);
			maxWait = Math.Max(maxWait, wait);
			RaiseExit(transaction);
			model.CheckTransactionTermination(transaction);
		}

		internal virtual void ExitFromBlock()
		{
			RemoveTransaction(head);
		}

		internal virtual void AddTransaction(Transaction transaction)
		{
			if (head == null)
			{
				head = transaction;
			}
			else
			{
				head.AddInSameSet(head, transaction);
			}
		}

		internal virtual void RemoveTransaction(Transaction transaction)
		{
			if (transaction == head)
			{
				head = transaction.NextInSameSet;
			}
			transaction.Remove();
		}

		internal virtual void RaiseEnter(Transaction transaction)
		{
			OnEnter?.Invoke(transaction);
		}

		internal virtual void RaiseRouting(Transaction transaction)
		{
			OnRouting?.Invoke(transaction);
		}

		internal virtual void RaiseExit(Transaction transaction)
		{
			OnExit?.Invoke(transaction);
		}

		internal virtual void RaiseTimeEnded(Transaction transaction)
		{
			AfterTimeEnded?.Invoke(transaction);
		}

		/// <summary>
		/// Gives the longest time a transaction waits in the line.
		/// </summary>
		public virtual void SetTime(double time)
		{
			timeLimit = time;
		}

		public virtual bool isReadyToGet(Transaction transaction)
		{
			return true;
		}

		public bool isReadyToSend()
		{
			return head != null;
		}

		internal virtual void Reset()
		{
			head = null;
			count = 0L;
		}

		public virtual void ClearStatistics()
		{
			entryCount = 0L;
			exitCount = 0L;
			timeEndedCount = 0L;
			totalWait = 0.0;
			minWait = double.MaxValue;
			maxWait = double.MinValue;
		}

		public long Entries()
		{
			return entryCount;
		}

		public long Exits()
		{
			return exitCount;
		}

		public virtual string Report()
		{
			return Text.TextUtil.Report(Caption,
				"Entradas totales                     : " + Entries(),
				"Salidas totales                      : " + Exits(),
				"Salidas por tiempo terminado         : " + timeEndedCount,
				"Transactions en la cola              : " + Count(),
				"Tiempo de espera promedio            : " + (exitCount > 0L ? totalWait / exitCount : 0.0),
				"Tiempo de espera maximo              : " + (exitCount > 0L ? maxWait : 0.0),
				"Tiempo de espera minimo              : " + (exitCount > 0L ? minWait : 0.0));
		}
	}
}
