/*
 * Models a single server. The transaction in service is held in current, and later arrivals are
 * chained behind it through NextInSameSet. EnterToBlock links each arrival and, when the server
 * was empty, schedules its completion at now plus a service time. That time comes from
 * NumericValues[serviceTimeIndex] or, with a negative index, from serviceTime. When the model
 * calls Activate, CompleteService records the stay, unlinks the head, raises routing and exit,
 * routes the transaction and schedules the new head. Pause, Resume, Suspend and the preemption
 * helpers move the head's event and keep elapsed time in ExtNumericFields 1 and 2, while field 0
 * counts interruptions.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using Lifecycle;
using Passes;
using Activation;
using Selvozo;
namespace Selvozo
{
	public partial class TServer : Component, IPassBlock, IBlock, IModelItem, IModelLifecycle, IActivatable
	{
		/// <summary>
		/// Signature shared by the routing, interruption, exit and enter events; each receives the
		/// transaction concerned.
		/// </summary>
		[Serializable]
		public delegate void EventHandler(Transaction transaction);

		/// <summary>
		/// Set through IModelLifecycle.SetModel; the scheduling and reporting methods use it
		/// without a null check, and only EnterToBlock tests it first.
		/// </summary>
		private TModel model;

		/// <summary>
		/// Part of the total in Exits, AverageTime and the count formulas; ClearStatistics zeroes
		/// it.
		/// </summary>
		private long exitCount;

		/// <summary>
		/// Incremented by each Suspend call.
		/// </summary>
		private long suspendCount;

		private long interruptionCount;

		/// <summary>
		/// Incremented once per CompleteService; together with exitCount it forms the divisor of
		/// the served averages.
		/// </summary>
		private long servedExitCount;

		/// <summary>
		/// Counted in Exits and in the divisor of AverageTime, and returned alone by
		/// ExitsByInterruption.
		/// </summary>
		private long interruptedExitCount;

		private long entryCount;

		/// <summary>
		/// Suspend sets idleOnSuspend when no transaction is held and busyOnSuspend when one is;
		/// InitializeModelItem and UpdateStatistics clear idleOnSuspend.
		/// </summary>
		private bool idleOnSuspend;

		private bool isBlocked;

		private bool busyOnSuspend;

		private bool isSuspended;

		/// <summary>
		/// When true, a transaction that enters behind the head gets the head's projected finish
		/// time in field 1.
		/// </summary>
		private bool trackWaiting;

		/// <summary>
		/// Cleared by Pause and by Suspend on a busy server, and set by Resume and when an entering
		/// transaction becomes the head. isPaused returns its negation, and CheckInterruptible acts
		/// only while it is true.
		/// </summary>
		private bool interruptible;

		private bool isRouting;

		private bool isExiting;

		/// <summary>
		/// Fixed service length used whenever serviceTimeIndex is negative.
		/// </summary>
		private double serviceTime;

		private double serviceDeviation;

		private double serviceParameter;

		private double busyTime;

		/// <summary>
		/// Grows in Preempt by the time the head had run since its event started, and is added into
		/// AverageCount, AverageCountOnService, Usage and MaxCount.
		/// </summary>
		private double interruptedTime;

		private double idleTime;

		private double lastChangeTime;

		/// <summary>
		/// Holds 0 until ClearStatistics sets it to double.MaxValue; MinTime and MinTimeServed
		/// report 0 while that sentinel remains.
		/// </summary>
		private double minTime;

		private double totalTime;

		/// <summary>
		/// Holds 0 until ClearStatistics sets double.MinValue, so the first stay time then replaces
		/// it; MaxTime reports 0 for the sentinel.
		/// </summary>
		private double maxTime;

		/// <summary>
		/// Sum of squared stay times; together with totalTime it yields the deviation ratios.
		/// </summary>
		private double totalSquaredTime;

		/// <summary>
		/// Index into a transaction's NumericValues that gives its service length; a negative value
		/// selects serviceTime instead.
		/// </summary>
		private long serviceTimeIndex;

		/// <summary>
		/// Service length of the head, loaded when it starts; SetTime, Resume and the routing
		/// helpers subtract elapsed time from it to get the time left.
		/// </summary>
		private double currentServiceTime;

		private string statusText;

		/// <summary>
		/// Head of the chain of held transactions and the one in service; null when the server is
		/// empty.
		/// </summary>
		private Transaction current;

		private double stayTime;

		/// <summary>
		/// Becomes the head in the three routing helpers; DisposeModelItem clears it.
		/// </summary>
		private Transaction nextTransaction;

		private Transaction interruptedTransaction;

		/// <summary>
		/// Preempt and CheckInterruptible read its fields and copy it into interruptedTransaction,
		/// so it must be set before either runs.
		/// </summary>
		private Transaction preemptingTransaction;

		private long passCount;

		private object tag;

		private EventHandler routingHandler;

		private EventHandler interruptionHandler;

		private EventHandler exitHandler;

		private EventHandler enterHandler;

		private IContainer components;

		public TServer()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Registers the component with the designer container after the default constructor has
		/// built its own container.
		/// </summary>
		public TServer(IContainer container) : this()
		{
			container.Add(this);
		}

		/// <summary>
		/// Accessors marked Synchronized lock on the instance, so concurrent subscribe and
		/// unsubscribe calls do not lose handlers; the other three events follow the same pattern.
		/// </summary>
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

		public event EventHandler OnInterruption
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				interruptionHandler = (EventHandler)Delegate.Combine(interruptionHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				interruptionHandler = (EventHandler)Delegate.Remove(interruptionHandler, value);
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

		/// <summary>
		/// Must run before any method that schedules events or reads model time.
		/// </summary>
		void IModelLifecycle.SetModel(TModel model)
		{
			this.model = model;
		}

		/// <summary>
		/// Shares the tag field with Tag, so setting either one changes both; a null tag reads as
		/// an empty caption.
		/// </summary>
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

		/// <summary>
		/// Counts 1 for the transaction in service and adds field 0 of it and of the interrupted one.
		/// With no transactions held it returns 0; with field 0 values of 2 and 3 it returns 6.
		/// </summary>
		public long Count()
		{
			long count = 0L;
			if (current != null)
			{
				count += 1L + Convert.ToInt64(current.ExtNumericFields[0].Value);
			}
			if (interruptedTransaction != null)
			{
				count += Convert.ToInt64(interruptedTransaction.ExtNumericFields[0].Value);
			}
			return count;
		}

		/// <summary>
		/// Counts only the head: 1 while a transaction is in service and 0 otherwise, however many
		/// wait behind it.
		/// </summary>
		public long CountOnService()
		{
			if (current != null)
			{
				return 1L;
			}
			return 0L;
		}

		public bool isInterruptible
		{
			get
			{
				return interruptible;
			}
			set
			{
				interruptible = value;
			}
		}

		/// <summary>
		/// Accepts any target and returns true.
		/// </summary>
		public bool Send(IBlock block)
		{
			return true;
		}

		/// <summary>
		/// Ready only while no transaction is held, whatever the argument.
		/// </summary>
		public bool isReadyToGet(Transaction transaction)
		{
			return current == null;
		}

		/// <summary>
		/// Ready while model time is before Duration, and a negative Duration removes the limit.
		/// With Duration 100, time 99.5 gives true and time 100 gives false.
		/// </summary>
		public bool isReadyToSend()
		{
			return model.Time < model.Duration || model.Duration < 0.0;
		}

		public void SetTime(double time)
		{
			// Acts only when the event of current matches the given time. It reschedules current
			// for the service time left from now, counted from the start of that event.
			if (current != null && current.CurrentEvent.CompareWith(time) == 0)
			{
				model.RemoveEvent(current);
				// Example: service time 10 with an event started 4 time units ago gives now + 10 -
				// 4 = now + 6.
				model.AddEvent(current, model.Time + currentServiceTime - (model.Time - current.CurrentEvent.Time));
			}
		}

		/// <summary>
		/// Resets only the status text and idleOnSuspend; the counters keep their values until
		/// ClearStatistics.
		/// </summary>
		void IModelLifecycle.InitializeModelItem()
		{
			statusText = "La TServer inserta Transactions en el Model";
			idleOnSuspend = false;
		}

		/// <summary>
		/// Releases every transaction chained from the head by calling Remove on each; current
		/// itself keeps its reference.
		/// </summary>
		void IModelLifecycle.DisposeModelItem()
		{
			nextTransaction = null;
			interruptedTransaction = null;
			preemptingTransaction = null;
			if (current != null)
			{
				Transaction item = current;
				do
				{
					// The successor is read before Remove, which may unlink the item from the
					// chain.
					Transaction nextInSameSet = item.NextInSameSet;
					item.Remove();
					item = nextInSameSet;
				}
				while (item != null);
			}
		}

		/// <summary>
		/// The model calls this when the head's scheduled event falls due. The argument is not
		/// read; the head is the one completed.
		/// </summary>
		void IActivatable.Activate(Transaction transaction)
		{
			statusText = "La actividad de la TServer se proceso y la Transaction es liberada y terminada";
			CompleteService();
		}

		void IPassBlock.DoPass()
		{
		}

		/// <summary>
		/// Clears only idleOnSuspend.
		/// </summary>
		internal void UpdateStatistics()
		{
			idleOnSuspend = false;
		}

		/// <summary>
		/// Records the stay time as a served exit, clears fields 1 and 2, moves the head of the chain
		/// to the next transaction and routes the finished one.
		/// </summary>
		private void CompleteService()
		{
			statusText = "La Transaction finalizo su tiempo de servicio y esta lista para salir";
			// Measured from the start of the head's current event: an event that began at 12 and
			// completes at 20 gives a stay of 8.
			stayTime = model.Time - current.CurrentEvent.Time;
			servedExitCount++;
			totalTime += stayTime;
			totalSquaredTime += stayTime * stayTime;
			// Both bounds can change on the same stay; the first stay after ClearStatistics
			// replaces both sentinels.
			if (stayTime > maxTime)
			{
				maxTime = stayTime;
			}
			if (stayTime < minTime)
			{
				minTime = stayTime;
			}
			current.ExtNumericFields[2].Value = 0.0;
			current.ExtNumericFields[1].Value = 0.0;
			// The head advances to its successor before the finished transaction is removed, so
			// the chain link is read while it is still intact.
			Transaction transaction = current;
			current = current.NextInSameSet;
			transaction.Remove();
			// NextBlock is cleared so that only the handlers or the model's routing settings below
			// choose the destination. The routing handler runs before the exit handler.
			transaction.NextBlock = null;
			routingHandler?.Invoke(transaction);
			exitHandler?.Invoke(transaction);
			// A non-negative ReRouteByAttribute is copied into the model's SetBlockAttribute
			// before routing.
			if (model.ReRouteByAttribute >= 0)
			{
				model.SetBlockAttribute = model.ReRouteByAttribute;
			}
			// RouteIf picks the route. A SelectionHandler delegate is called with the transaction
			// and its result is ignored; null falls back to the RouteBlockTo codes; any other
			// value is turned into a block name.
			if (model.RouteIf is SelectionHandler)
			{
				((SelectionHandler)model.RouteIf)(transaction);
			}
			else if (model.RouteIf == null)
			{
				// RouteBlockTo "-1" leaves NextBlock as the handlers set it, "-2" disposes the
				// transaction, "-3" activates it at the current time, and any other string names
				// the next block.
				if (model.RouteBlockTo != "-1")
				{
					if (model.RouteBlockTo == "-2")
					{
						transaction.Dispose();
						transaction = null;
					}
					else if (model.RouteBlockTo == "-3")
					{
						transaction.Activate(model.Time);
						transaction = null;
					}
					else
					{
						transaction.NextBlock = (IBlock)model.BlockByName(model.RouteBlockTo);
					}
				}
			}
			else
			{
				transaction.NextBlock = (IBlock)model.BlockByName(Convert.ToString(model.RouteIf));
			}
			// After "-2" and "-3" the transaction is null and nothing more is handed on; otherwise it
			// enters its NextBlock or, with none, is terminated.
			if (transaction != null)
			{
				model.CheckTransactionTermination(transaction);
			}
			// Whichever transaction is now at the head starts its own full service time from now.
			if (current != null)
			{
				// The length comes from the new head's NumericValues entry or from serviceTime, as
				// on entry.
				currentServiceTime = serviceTimeIndex >= 0 ? current.NumericValues[(int)serviceTimeIndex] : serviceTime;
				model.AddEvent(current, model.Time + currentServiceTime);
			}
		}

		/// <summary>
		/// Without a model nothing happens, not even the entry count. Otherwise the transaction is
		/// counted, stamped with the entry time, announced and chained, and only a transaction that
		/// finds the server empty starts service here.
		/// </summary>
		void IPassBlock.EnterToBlock(Transaction transaction)
		{
			statusText = "La Transaction es agregada en la Serie de la TServer";
			if (model != null)
			{
				entryCount++;
				transaction.AssignTime = model.Time;
				enterHandler?.Invoke(transaction);
				AddTransaction(transaction);
				// AddTransaction makes the transaction the head only when the server was empty.
				if (current == transaction)
				{
					interruptible = true;
					if (serviceTimeIndex >= 0)
					{
						currentServiceTime = transaction.NumericValues[(int)serviceTimeIndex];
					}
					else
					{
						currentServiceTime = serviceTime;
					}
					// With no routes, or a service time below LowThreshold, the full service time
					// is scheduled. Otherwise a configured routine may claim the transaction: when
					// RunRoutine returns true, it is unlinked again and not scheduled. Else the
					// event is set RoutingTime earlier, so time 5, service 10 and RoutingTime 2
					// give 13.
					if (model.RouteCount() == 0 || currentServiceTime < model.LowThreshold)
					{
						transaction.ExtNumericFields[2].Value = 0.0;
						model.AddEvent(transaction, model.Time + currentServiceTime);
					}
					else
					{
						if (model.VBSRoutine != null && model.RunRoutine())
						{
							// The transaction is the only one held, so RemoveTransaction empties
							// the server.
							RemoveTransaction();
							return;
						}
						transaction.ExtNumericFields[2].Value = 0.0;
						model.AddEvent(transaction, model.Time + currentServiceTime - model.RoutingTime);
					}
					current = transaction;
				}
				else if (trackWaiting)
				{
					// Field 1 receives the head's projected finish, not this transaction's own: at
					// time 3 with a head service of 10 it becomes 13.
					transaction.ExtNumericFields[1].Value = model.Time + currentServiceTime;
					transaction.ExtNumericFields[2].Value = 0.0;
				}
			}
		}

		/// <summary>
		/// Stops the clock on the head: its event is removed and the time since that event started
		/// is added to field 2. An event started at 4 and paused at 7 adds 3.
		/// </summary>
		public void Pause()
		{
			interruptible = false;
			if (current != null)
			{
				model.RemoveEvent(current);
				current.ExtNumericFields[2].Value = current.ExtNumericFields[2].Value + (model.Time - current.CurrentEvent.Time);
			}
		}

		/// <summary>
		/// Reschedules the head for what remains: service 10 with 3 already in field 2, resumed at
		/// 9, gives 16. Field 2 is not cleared, and with InterruptionControl set,
		/// CheckInterruptible runs afterwards.
		/// </summary>
		public void Resume()
		{
			interruptible = true;
			if (current != null)
			{
				model.AddEvent(current, model.Time + currentServiceTime - current.ExtNumericFields[2].Value);
			}
			if (model.InterruptionControl)
			{
				CheckInterruptible();
			}
		}

		/// <summary>
		/// Pause clears the interruptible flag and Resume sets it, so the server is paused while the
		/// flag is false.
		/// </summary>
		public bool isPaused()
		{
			return !interruptible;
		}

		/// <summary>
		/// An empty server takes the transaction as head; otherwise it is added to the head's chain
		/// through AddInSameSet.
		/// </summary>
		internal virtual void AddTransaction(Transaction transaction)
		{
			if (current == null)
			{
				current = transaction;
			}
			else
			{
				current.AddInSameSet(current, transaction);
			}
			// Keeps the model's ModelItemsObject entry pointing at the head after each change;
			// RemoveTransaction does the same.
			model.ModelItemsObject[""] = current;
		}

		/// <summary>
		/// With only the head held, the server becomes empty. With more, DeleteInSameSet is called
		/// on the second transaction with the last one, and current stays the head.
		/// </summary>
		internal virtual void RemoveTransaction()
		{
			if (current != null)
			{
				if (current.NextInSameSet == null)
				{
					current = null;
				}
				else
				{
					current.NextInSameSet.DeleteInSameSet(current.NextInSameSet, current.LastInSameSet);
				}
				model.ModelItemsObject[""] = current;
			}
		}

		/// <summary>
		/// Records an interruption of the head. Field 0 is incremented (the count that Count adds
		/// up), field 2 takes the time run since its event started, field 1 takes the current time,
		/// and interruptedTime grows by the same run time. preemptingTransaction then becomes
		/// interruptedTransaction.
		/// </summary>
		private void Preempt()
		{
			statusText = "La Transaction con prioridad mayor agregada saca a la Transaction en proceso de la TServer";
			// The old field 2 is read into currentServiceTime before the next line overwrites it.
			currentServiceTime = current.ExtNumericFields[2].Value;
			current.ExtNumericFields[2].Value = model.Time - current.CurrentEvent.Time;
			current.ExtNumericFields[0].Value = current.ExtNumericFields[0].Value + 1;
			current.ExtNumericFields[1].Value = model.Time;
			interruptedTime += model.Time - current.CurrentEvent.Time;
			// The head's event is removed and re-added through the AddEvent overload that takes no
			// time.
			model.RemoveEvent(current);
			model.AddEvent(current);
			interruptedTransaction = preemptingTransaction;
			// Convert.ToInt64 rounds the stored field 1 to the nearest whole number, ties to even,
			// so a previous value of 3.6 counts as 4.
			long previousTime = Convert.ToInt64(preemptingTransaction.ExtNumericFields[1].Value);
			preemptingTransaction.ExtNumericFields[1].Value = model.Time;
			CheckInterruptible();
			// CheckInterruptible has set field 1 to the same current time. This step adds the
			// current time minus the rounded earlier field 1, for example 9 - 4 = 5.
			preemptingTransaction.ExtNumericFields[2].Value = preemptingTransaction.ExtNumericFields[2].Value + preemptingTransaction.ExtNumericFields[1].Value - previousTime;
			// Field 1 holds the current time at this point. An event is therefore scheduled only
			// at positive times, and it lands at twice the current time: at 9 it is set for 18.
			if (interruptedTransaction.ExtNumericFields[1].Value > 0)
			{
				model.AddEvent(interruptedTransaction, model.Time + interruptedTransaction.ExtNumericFields[1].Value);
			}
		}

		/// <summary>
		/// Gives the head a fresh service from now. currentServiceTime gains field 2 and loses
		/// field 1, so 10 + 3 - 5 = 8; the fields become 0 and the current time, and the event
		/// moves to now + 8.
		/// </summary>
		private void RestartService()
		{
			statusText = "La Transaction es agregada en la TServer con el tiempo requerido para procesarse completamente";
			currentServiceTime = currentServiceTime + current.ExtNumericFields[2].Value - current.ExtNumericFields[1].Value;
			current.ExtNumericFields[2].Value = 0.0;
			current.ExtNumericFields[1].Value = model.Time;
			model.RemoveEvent(current);
			model.AddEvent(current, model.Time + currentServiceTime);
		}

		/// <summary>
		/// Reschedules the head at now - RoutingTime + currentServiceTime - its field 2, for
		/// example 10 - 2 + 8 - 1 = 15. It then stamps nextTransaction's field 2 with -(RoutingTime
		/// + now) and makes nextTransaction the head.
		/// </summary>
		private void RouteWithRoutingTime()
		{
			statusText = "La Transaction se enviQw a la TServer con menor tiempo de decision restante evitando el tiempo de rutbdhHMqm7cn";
			nextTransaction.ExtNumericFields[2].Value = -(model.RoutingTime + model.Time);
			model.AddEvent(current, model.Time - model.RoutingTime + currentServiceTime - current.ExtNumericFields[2].Value);
			current = nextTransaction;
		}

		/// <summary>
		/// Unschedules the head and offers it to each route once, starting at index RouteCount - 1
		/// and letting NextRoute move the index. A VBSRoutine whose string form has text selects
		/// RouteByRoutine; otherwise RouteByDefault is used.
		/// </summary>
		private void RouteWithoutRoutingTime()
		{
			statusText = "La Transaction se envia a la TServer con menor tiempo de decision restante sin considerar el tiempo de rutbdhHMqm7cn";
			model.RemoveEvent(current);
			int route = model.RouteCount() - 1;
			int lastRoute = route;
			// With RouteCount 0 the bound is -1, so the loop body never runs.
			for (int i = 0; i <= lastRoute; i++)
			{
				if (!string.IsNullOrEmpty(Convert.ToString(model.VBSRoutine)))
				{
					model.RouteByRoutine(route, current);
				}
				else
				{
					model.RouteByDefault(route, current);
				}
				model.NextRoute(ref route);
			}
			// nextTransaction's field 2 takes the head's elapsed run time before the head is
			// rescheduled for its remaining service and replaced.
			nextTransaction.ExtNumericFields[2].Value = model.Time - current.CurrentEvent.Time;
			model.AddEvent(current, model.Time + currentServiceTime - current.ExtNumericFields[2].Value);
			current = nextTransaction;
		}

		/// <summary>
		/// Same rescheduling and hand-over as RouteWithoutRoutingTime, without the routing loop or
		/// any field update.
		/// </summary>
		private void ReleaseToNext()
		{
			statusText = "La Transaction se envia a la TServer con menor tiempo de decision restante sin considerar el tiempo de rutbdhHMqm7cn";
			model.RemoveEvent(current);
			model.AddEvent(current, model.Time + currentServiceTime - current.ExtNumericFields[2].Value);
			current = nextTransaction;
		}

		/// <summary>
		/// Takes current's event off the schedule and records whether the server was busy or idle
		/// at suspension.
		/// </summary>
		public void Suspend()
		{
			suspendCount++;
			isSuspended = true;
			// Unlike Pause, no elapsed time is saved in field 2, and interruptible is cleared only
			// when a transaction is held.
			if (current != null)
			{
				model.RemoveEvent(current);
				idleOnSuspend = false;
				busyOnSuspend = true;
				interruptible = false;
			}
			else
			{
				idleOnSuspend = true;
				busyOnSuspend = false;
			}
		}

		/// <summary>
		/// Acts only while the server is interruptible, and then needs both current and
		/// preemptingTransaction set. It reloads the head's service length and makes
		/// preemptingTransaction the interrupted one. Its field 1 moves to now, with field 2
		/// growing by the rounded gap. When field 1 is not negative, it is scheduled for the
		/// service time left after field 2.
		/// </summary>
		private void CheckInterruptible()
		{
			statusText = "La TServer revisa si es Interrumpible para realizar alguna accion";
			if (isInterruptible)
			{
				if (serviceTimeIndex >= 0)
				{
					currentServiceTime = current.NumericValues[(int)serviceTimeIndex];
				}
				else
				{
					currentServiceTime = serviceTime;
				}
				interruptedTransaction = preemptingTransaction;
				long previousTime = Convert.ToInt64(preemptingTransaction.ExtNumericFields[1].Value);
				preemptingTransaction.ExtNumericFields[1].Value = model.Time;
				preemptingTransaction.ExtNumericFields[2].Value = preemptingTransaction.ExtNumericFields[2].Value + preemptingTransaction.ExtNumericFields[1].Value - previousTime;
				if (interruptedTransaction.ExtNumericFields[1].Value >= 0 && isInterruptible)
				{
					// At time 9 with service 10 and field 2 of 5, the event is set for 14.
					model.AddEvent(interruptedTransaction, model.Time + currentServiceTime - interruptedTransaction.ExtNumericFields[2].Value);
				}
			}
		}

		internal void ProcessQueue()
		{
		}

		/// <summary>
		/// Sets the min and max sentinels so the first stay replaces both; interruptedTime is
		/// cleared along with the counts.
		/// </summary>
		public void ClearStatistics()
		{
			entryCount = 0L;
			exitCount = 0L;
			suspendCount = 0L;
			interruptionCount = 0L;
			interruptedExitCount = 0L;
			servedExitCount = 0L;
			totalTime = 0.0;
			maxTime = double.MinValue;
			minTime = double.MaxValue;
			totalSquaredTime = 0.0;
			interruptedTime = 0.0;
		}

		public long Entries()
		{
			return entryCount;
		}

		public long Exits()
		{
			return exitCount + servedExitCount + interruptedExitCount;
		}

		public long ExitsServed()
		{
			return servedExitCount;
		}

		public long ExitsByInterruption()
		{
			return interruptedExitCount;
		}

		/// <summary>
		/// Divides totalTime by the sum of all three exit counters: two served stays of 4 and 6
		/// give 10 / 2 = 5.
		/// </summary>
		public double AverageTime()
		{
			if (exitCount + servedExitCount + interruptedExitCount != 0L)
			{
				return totalTime / (exitCount + servedExitCount + interruptedExitCount);
			}
			return 0.0;
		}

		/// <summary>
		/// Returns sqrt(n·Σx² - (Σx)²) / Σx, the population standard deviation divided by the mean.
		/// Stays of 4 and 6 give sqrt(2·52 - 100) / 10 = 0.2.
		/// </summary>
		public double DeviationTime()
		{
			if (totalTime > 0.0)
			{
				return Math.Sqrt((exitCount + servedExitCount + interruptedExitCount) * totalSquaredTime - totalTime * totalTime) / totalTime;
			}
			return 0.0;
		}

		public double MaxTime()
		{
			if (maxTime == double.MinValue)
			{
				return 0.0;
			}
			return maxTime;
		}

		/// <summary>
		/// Reports the same field as MaxTime; MinTimeServed likewise mirrors MinTime.
		/// </summary>
		public double MaxTimeServed()
		{
			if (maxTime == double.MinValue)
			{
				return 0.0;
			}
			return maxTime;
		}

		public double MinTime()
		{
			if (minTime == double.MaxValue)
			{
				return 0.0;
			}
			return minTime;
		}

		public double MinTimeServed()
		{
			if (minTime == double.MaxValue)
			{
				return 0.0;
			}
			return minTime;
		}

		/// <summary>
		/// Leaves interrupted exits out of the divisor; DeviationTimeServed uses the same reduced
		/// count.
		/// </summary>
		public double AverageTimeServed()
		{
			if (exitCount + servedExitCount != 0L)
			{
				return totalTime / (exitCount + servedExitCount);
			}
			return 0.0;
		}

		public double DeviationTimeServed()
		{
			if (totalTime > 0.0)
			{
				return Math.Sqrt((exitCount + servedExitCount) * totalSquaredTime - totalTime * totalTime) / totalTime;
			}
			return 0.0;
		}

		/// <summary>
		/// Adds the served and plain exit counts, interruptedTime and the head's field 2: 3 exits,
		/// interruptedTime 2.5 and a field 2 of 1 give 6.5.
		/// </summary>
		public double AverageCount()
		{
			if (entryCount > 0L)
			{
				// An idle server adds no field 2.
				return (exitCount + servedExitCount) + (interruptedTime + (current == null ? 0.0 : current.ExtNumericFields[2].Value));
			}
			return 0.0;
		}

		/// <summary>
		/// Evaluates MeanTime - AverageTime - (exitCount + servedExitCount) + interruptedTime + the
		/// head's field 2; Usage and MaxCount reuse the same expression.
		/// </summary>
		public double AverageCountOnService()
		{
			if (entryCount > 0L)
			{
				return model.MeanTime - AverageTime() - (exitCount + servedExitCount) + interruptedTime + (current == null ? 0.0 : current.ExtNumericFields[2].Value);
			}
			return 0.0;
		}

		/// <summary>
		/// The expression is divided by model time and scaled to a percentage; at model time 0 the
		/// double division yields infinity or NaN instead of throwing.
		/// </summary>
		public double Usage()
		{
			if (entryCount > 0L)
			{
				return (model.MeanTime - AverageTime() - (exitCount + servedExitCount) + interruptedTime + (current == null ? 0.0 : current.ExtNumericFields[2].Value)) / model.Time * 100.0;
			}
			return 0.0;
		}

		/// <summary>
		/// Starts from the exit count and adds the expression, rounded by Convert.ToInt64, only
		/// when that value is positive.
		/// </summary>
		public long MaxCount()
		{
			long maxCount = exitCount + servedExitCount;
			if (entryCount > 0L)
			{
				long countOnService = Convert.ToInt64(model.MeanTime - AverageTime() - (exitCount + servedExitCount) + interruptedTime + (current == null ? 0.0 : current.ExtNumericFields[2].Value));
				if (countOnService > 0L)
				{
					maxCount = (exitCount + servedExitCount) + countOnService;
				}
			}
			return maxCount;
		}

		/// <summary>
		/// The caption is indented by 50 - floor(length / 2) + 1 spaces, so a 10-character caption
		/// gets 46. From 104 characters on, the count turns negative and the string constructor
		/// throws.
		/// </summary>
		public string Report()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(new string('-', 100));
			stringBuilder.AppendLine(new string(' ', Convert.ToInt32(50.0 - Math.Floor(Caption.Length / 2.0)) + 1) + Caption);
			stringBuilder.AppendLine(new string('-', 100));
			stringBuilder.AppendLine("Entradas                                    : " + Entries());
			stringBuilder.AppendLine("Salidas Totales                     : " + Exits());
			stringBuilder.AppendLine("Salidas Servidas                    : " + ExitsServed());
			stringBuilder.AppendLine("Salidas Interrumpidas     : " + ExitsByInterruption());
			stringBuilder.AppendLine("Estistica Sobre el Tiempo Total de Stay en la TServer");
			stringBuilder.AppendLine("  Tiempo promedio              : " + AverageTime());
			stringBuilder.AppendLine("  Desviacion del promedio                   : " + DeviationTime());
			stringBuilder.AppendLine("  Tiempo maximo                : " + MaxTime());
			stringBuilder.AppendLine("  Tiempo minimo                 : " + MinTime());
			stringBuilder.AppendLine("Estistica Sobre el Tiempo de Stay en la TServer Servido");
			stringBuilder.AppendLine("  Tiempo promedio             : " + AverageTimeServed());
			stringBuilder.AppendLine("  Desviacion del promedio                   : " + DeviationTimeServed());
			stringBuilder.AppendLine("  Tiempo maximo                : " + MaxTimeServed());
			stringBuilder.AppendLine("  Tiempo minimo                : " + MinTimeServed());
			stringBuilder.AppendLine("Promedio de Transactions en la TServer                   : " + AverageCount());
			stringBuilder.AppendLine("Promedio de Transactions en Servicio en la TServer       : " + AverageCountOnService());
			stringBuilder.AppendLine("Promedio de Utilizacion de la TServer                    : " + Usage());
			stringBuilder.AppendLine("Numero Maximo de Transactions en la TServer              : " + MaxCount());
			stringBuilder.AppendLine();
			stringBuilder.AppendLine();
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The designer container is disposed only on an explicit Dispose, not from a finalizer.
		/// </summary>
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
