using System;
using System.Collections.Generic;
using System.ComponentModel;
using Activation;
using Lifecycle;
using Passes;
using Selvozo;
namespace Selvozo
{
	/// <summary>
	/// TModel runs the items that share its container: it keeps the event chain, wakes the target of
	/// each event in time order and lets the waiting lines pass after every event.
	/// </summary>
	public class TModel : Component, IActivatable
	{
		private Scheduling.Scheduler scheduler = new Scheduling.Scheduler();

		private List<IPassBlock> passBlocks = new List<IPassBlock>();

		private Dictionary<string, object> blocks = new Dictionary<string, object>();

		private double time;

		private long lastId;

		private long terminatedCount;

		private double meanTime;

		internal Dictionary<string, object> ModelItemsObject = new Dictionary<string, object>();

		internal int ReRouteByAttribute = -1;

		internal int SetBlockAttribute;

		internal double LowThreshold;

		internal double RoutingTime;

		internal bool InterruptionControl;

		internal object VBSRoutine;

		public TModel()
		{
		}

		public TModel(IContainer container) : this()
		{
			container.Add(this);
		}

		public double Time
		{
			get
			{
				return time;
			}
		}

		/// <summary>
		/// The model time at which a run ends; a negative value runs until no event is left.
		/// </summary>
		public double Duration { get; set; } = -1.0;

		/// <summary>
		/// The mean time that the terminated transactions spent in the model.
		/// </summary>
		public double MeanTime
		{
			get
			{
				return meanTime;
			}
		}

		/// <summary>
		/// What a server does with a transaction that ends its service: null (use RouteBlockTo), a
		/// SelectionHandler that is given the transaction, or the caption of the block to enter.
		/// </summary>
		public object RouteIf { get; set; }

		/// <summary>
		/// "-1" hands the transaction on as OnRouting set it, "-2" disposes it, "-3" activates it at
		/// the current time; any other value is the caption of the block to enter.
		/// </summary>
		public string RouteBlockTo { get; set; } = "-1";

		public void Start()
		{
			time = 0.0;
			lastId = 0L;
			terminatedCount = 0L;
			meanTime = 0.0;
			scheduler.Start();
			passBlocks.Clear();
			blocks.Clear();
			foreach (IComponent component in Container.Components)
			{
				IModelLifecycle item = component as IModelLifecycle;
				if (item == null)
				{
					continue;
				}
				item.SetModel(this);
				item.InitializeModelItem();
				IBlock block = component as IBlock;
				if (block != null)
				{
					blocks[block.Caption] = block;
					block.ClearStatistics();
				}
				if (component is IPassBlock)
				{
					passBlocks.Add((IPassBlock)component);
				}
			}
			IActivatable target;
			Transaction transaction;
			double dueTime;
			while (scheduler.TryNext(out target, out transaction, out dueTime) && !(Duration >= 0.0 && dueTime > Duration))
			{
				time = dueTime;
				target.Activate(transaction);
				foreach (IPassBlock passBlock in passBlocks)
				{
					passBlock.DoPass();
				}
			}
			if (Duration >= 0.0)
			{
				time = Duration;
			}
		}

		/// <summary>
		/// Wakes the block that the transaction is in at dueTime.
		/// </summary>
		internal void AddEvent(Transaction transaction, double dueTime)
		{
			Schedule(dueTime, (IActivatable)transaction.NextBlock, transaction);
		}

		/// <summary>
		/// Parks the transaction at its end value.
		/// </summary>
		internal void AddEvent(Transaction transaction)
		{
			AddEvent(transaction, transaction.endValue);
		}

		internal void RemoveEvent(Transaction transaction)
		{
			Scheduling.Scheduler.Cancel(transaction.CurrentEvent);
		}

		/// <summary>
		/// A transaction has one pending event: the one it had is cancelled first.
		/// </summary>
		internal void Schedule(double dueTime, IActivatable target, Transaction transaction)
		{
			RemoveEvent(transaction);
			scheduler.Schedule(dueTime, target, transaction);
			transaction.CurrentEvent.Time = time;
		}

		/// <summary>
		/// The transaction has left its block: it enters NextBlock now, or with none it is terminated.
		/// </summary>
		internal void CheckTransactionTermination(Transaction transaction)
		{
			if (transaction.NextBlock != null)
			{
				if (transaction.id == 0L)
				{
					transaction.id = ++lastId;
					transaction.startValue = time;
				}
				((IPassBlock)transaction.NextBlock).EnterToBlock(transaction);
			}
			else
			{
				terminatedCount++;
				meanTime += (time - transaction.startValue - meanTime) / terminatedCount;
			}
		}

		void IActivatable.Activate(Transaction transaction)
		{
			CheckTransactionTermination(transaction);
		}

		internal object BlockByName(string name)
		{
			object block;
			blocks.TryGetValue(name, out block);
			return block;
		}

		/// <summary>
		/// This model keeps no routes of its own, so a server stays on its plain path and none of the
		/// route members below is reached.
		/// </summary>
		internal int RouteCount()
		{
			return 0;
		}

		internal void NextRoute(ref int route)
		{
			route--;
		}

		internal void RouteByDefault(int route, Transaction transaction)
		{
		}

		internal void RouteByRoutine(int route, Transaction transaction)
		{
		}

		internal bool RunRoutine()
		{
			return false;
		}
	}
}
