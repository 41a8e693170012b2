/*
 * Turns the queue into a last-in, first-out line: AddTransaction pushes each entering transaction
 * in front of head. Entry, passing and exit still run through the TQueue logic reached by Enter,
 * Pass and ExitFromBlock. The class hides the base events with its own and raises them through the
 * overridden Raise hooks, and Activate routes a timed-out transaction to TimeEnded.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Lifecycle;
using Passes;
using Activation;
using Selvozo;
namespace Selvozo
{
	public class TStack : TQueue, IPassBlock, IBlock, IModelItem, IModelLifecycle, IActivatable
	{
		/// <summary>
		/// Hides the base delegate type; the events below use this one.
		/// </summary>
		[Serializable]
		public new delegate void EventHandler(Transaction transaction);

		private IContainer components;

		private EventHandler routingHandler;

		private EventHandler timeEndedHandler;

		private EventHandler exitHandler;

		private EventHandler enterHandler;

		public TStack()
		{
			InitializeComponent();
		}

		public TStack(IContainer container) : this()
		{
			container.Add(this);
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

		/// <summary>
		/// A new event, not an override: handlers added through a TQueue-typed reference go to the
		/// base event, and RaiseRouting here does not raise them.
		/// </summary>
		public new event EventHandler OnRouting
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

		public new event EventHandler AfterTimeEnded
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				timeEndedHandler = (EventHandler)Delegate.Combine(timeEndedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				timeEndedHandler = (EventHandler)Delegate.Remove(timeEndedHandler, value);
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

		void IActivatable.Activate(Transaction transaction)
		{
			TimeEnded(transaction);
		}

		void IPassBlock.DoPass()
		{
			Pass();
		}

		public override bool Send(IBlock block)
		{
			return base.Send(block);
		}

		internal override void ExitFromBlock()
		{
			base.ExitFromBlock();
		}

		void IPassBlock.EnterToBlock(Transaction transaction)
		{
			Enter(transaction);
		}

		/// <summary>
		/// Puts the transaction in front of the line, so the newest leaves first.
		/// </summary>
		internal override void AddTransaction(Transaction transaction)
		{
			// With head A, adding B sets B.next to A and A.previous to B, and B becomes head, so B
			// leaves first.
			transaction.next = head;
			if (head != null)
			{
				head.previous = transaction;
			}
			head = transaction;
		}

		/// <summary>
		/// The base calls these hooks, which raise only the handlers added to this class's events.
		/// </summary>
		internal override void RaiseEnter(Transaction transaction)
		{
			enterHandler?.Invoke(transaction);
		}

		internal override void RaiseRouting(Transaction transaction)
		{
			routingHandler?.Invoke(transaction);
		}

		internal override void RaiseExit(Transaction transaction)
		{
			exitHandler?.Invoke(transaction);
		}

		internal override void RaiseTimeEnded(Transaction transaction)
		{
			timeEndedHandler?.Invoke(transaction);
		}
	}
}
