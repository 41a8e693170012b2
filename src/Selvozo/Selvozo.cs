/*
 * Two model blocks built as designer components: a terminator that adds to a weighted termination
 * count, and an unbatcher that sends on each transaction a batch carries. Each takes a transaction
 * in through IPassBlock.EnterToBlock, raises OnEnter, then clears NextBlock, raises OnRouting and
 * OnExit, and finally passes the transaction to the bound model's CheckTransactionTermination.
 * Both keep entry and exit counts, which ClearStatistics zeroes and Report prints through
 * TextUtil.Report. SetModel must bind the model before any transaction enters.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selvozo
{
  public partial class TTerminator : System.ComponentModel.Component, Lifecycle.IModelLifecycle, IBlock, IModelItem, Passes.IPassBlock
  {
    /// <summary>
    /// Designer-style pair of constructors; the container overload chains to the parameterless one
    /// and adds the component to the container.
    /// </summary>
    public TTerminator()
      : base()
    { }
    public TTerminator(System.ComponentModel.IContainer container)
      : this()
    { container.Add(this); }
    /// <summary>
    /// Set only through IModelLifecycle.SetModel; EnterToBlock dereferences it, so a transaction
    /// entering before SetModel raises a NullReferenceException.
    /// </summary>
    internal TModel ModelRef;
    internal string Name;
    /// <summary>
    /// EntryCount and ExitCount each step once per transaction in EnterToBlock, so they stay equal
    /// unless an event handler throws between the two increments.
    /// </summary>
    internal long EntryCount;
    internal long ExitCount;
    /// <summary>
    /// Grows by TerminationFactor, not by one: with a factor of 2, five entries make Count read 10.
    /// </summary>
    internal long TerminatedCount;
    /// <summary>
    /// Recording starts off and the block starts paused; these flags are not read, and a terminator
    /// counts from the first run of its model.
    /// </summary>
    internal bool IsRecording = false;
    internal bool IsBlocked = false;
    internal bool IsPaused = true;
    internal Transaction CurrentTransaction = new Transaction();
    internal Transaction PendingTransaction = new Transaction();
    internal Transaction LastTransaction = new Transaction();
    internal int RoutingIndex;
    internal int Slot;
    internal object UserData;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Raised with this block as sender and EventArgs.Empty, in the order OnEnter, OnRouting,
    /// OnExit, for each entering transaction.
    /// </summary>
    public event EventHandler OnRouting;
    public event EventHandler OnExit;
    public event EventHandler OnEnter;
    [Browsable(false)]
    public TModel Model
    { get
      { return ModelRef;
      }
    }
    void Lifecycle.IModelLifecycle.SetModel(TModel model)
    {
      ModelRef = model;
    }
    /// <summary>
    /// Caption never yields null, since an unset Name reads as an empty string; Report relies on
    /// this when it takes the caption's Length.
    /// </summary>
    public string Caption
    {
      get
      {
        return Name ?? "";
      }
      set
      {
        Name = value;
      }
    }
    [Bindable(true)]
    [Localizable(false)]
    [TypeConverterAttribute(typeof(StringConverter))]
    public object Tag
    { get
      { return UserData;
      }
      set
      {
        UserData = value;
      }
    }
    /// <summary>
    /// What each terminated transaction adds to Count().
    /// </summary>
    public int TerminationFactor { get; set; }
    public long Count()
    {
      return TerminatedCount;
    }
    void Lifecycle.IModelLifecycle.InitializeModelItem()
    { }
    void Passes.IPassBlock.DoPass()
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
    /// <summary>
    /// The counters move before any event fires, so handlers already see this transaction counted
    /// in Entries and Count.
    /// </summary>
    void Passes.IPassBlock.EnterToBlock(Transaction transaction)
    {
      EntryCount++;
      TerminatedCount += TerminationFactor;
      OnEnter?.Invoke(this, EventArgs.Empty);
      // Cleared before OnRouting, so the transaction reaches the model's termination check with no
      // next block unless a handler sets one.
      transaction.NextBlock = null;
      OnRouting?.Invoke(this, EventArgs.Empty);
      OnExit?.Invoke(this, EventArgs.Empty);
      ExitCount++;
      // The model is told last, after OnExit and the exit count, so its check sees the final
      // counters.
      ModelRef.CheckTransactionTermination(transaction);
    }
    private void InitializeComponent()
    {
    }
    internal void ResetCounters() { }
    internal void Accept(Transaction transaction) { }
    internal void Release(Transaction transaction) { }
    internal void Start() { }
    internal void Stop() { }
    void Lifecycle.IModelLifecycle.DisposeModelItem()
    { }
    internal void Rebuild() { }
    /// <summary>
    /// Zeroes the three counters but keeps TerminationFactor, so counting resumes at the same
    /// weight.
    /// </summary>
    public void ClearStatistics()
    {
      EntryCount = 0;
      ExitCount = 0;
      TerminatedCount = 0;
    }
    public long Entries()
    {
      return EntryCount;
    }

    public long Exits()
    {
      return ExitCount;
    }

    /// <summary>
    /// Three labelled lines go under the centred caption; for example, a caption of 10 characters
    /// is indented by 50 - 5 + 1 = 46 spaces.
    /// </summary>
    public string Report()
    {
      return Text.TextUtil.Report(Caption,
        "Entradas totales                     : " + Entries(),
        "Salidas totales                      : " + Exits(),
        "Cuenta de terminacion                : " + Count());
    }
    protected override void Dispose(bool disposing)
    { }
    private void UpdateState()
    { }
  }
  public partial class TUnbatcher : System.ComponentModel.Component, Lifecycle.IModelLifecycle, IBlock, IModelItem, Passes.IPassBlock
  {
    public TUnbatcher()
      : base()
    { }
    public TUnbatcher(System.ComponentModel.IContainer container)
      : this()
    { container.Add(this); }
    internal TModel ModelRef;
    internal string Name;
    /// <summary>
    /// ExitCount counts every delivery, carried transactions included: a batch carrying three
    /// transactions adds 1 to EntryCount and 4 to ExitCount.
    /// </summary>
    internal long EntryCount;
    internal long ExitCount;
    internal long LastRouteTick;
    internal bool IsRecording = false;
    internal bool IsBlocked = false;
    internal bool IsPaused = true;
    internal Transaction CurrentTransaction = new Transaction();
    internal Transaction PendingTransaction = new Transaction();
    internal Transaction LastTransaction = new Transaction();
    internal object UserData;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// The unbatcher's events are raised with the transaction as sender, so that OnRouting can set
    /// its NextBlock.
    /// </summary>
    public event EventHandler OnRouting;
    public event EventHandler OnExit;
    public event EventHandler OnEnter;
    [Browsable(false)]
    public TModel Model
    {
      get { return ModelRef; }
    }
    void Lifecycle.IModelLifecycle.SetModel(TModel model)
    {
      ModelRef = model;
    }
    public string Caption
    {
      get
      {
        return Name ?? "";
      }
      set
      {
        Name = value;
      }
    }
    [Bindable(true)]
    [TypeConverterAttribute(typeof(StringConverter))]
    [Localizable(false)]
    public object Tag
    {
      get { return UserData; }
      set
      {
        UserData = value;
      }
    }
    /// <summary>
    /// The unbatcher keeps no termination count, and Count always returns zero.
    /// </summary>
    public long Count()
    {
      return 0;
    }
    void Lifecycle.IModelLifecycle.InitializeModelItem()
    { }
    void Passes.IPassBlock.DoPass()
    { }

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
    /// <summary>
    /// Sends on every transaction that the batch carries, then the batch itself.
    /// </summary>
    void Passes.IPassBlock.EnterToBlock(Transaction transaction)
    {
      EntryCount++;
      OnEnter?.Invoke(transaction, EventArgs.Empty);
      if (transaction.batch != null)
      {
        // Get takes carried transactions in the order they were put and unlinks each one, so the
        // batch's holder is empty when the loop ends. A null batch skips straight to delivering
        // the transaction itself.
        for (Transaction carried = transaction.batch.Get(); carried != null; carried = transaction.batch.Get())
        {
          Deliver(carried);
        }
      }
      // The batch transaction goes last, after everything it carried; OnEnter fired once, for it
      // alone.
      Deliver(transaction);
    }
    internal void Open() { }
    internal void Deliver(Transaction transaction)
    {
      // Cleared first, so after OnRouting NextBlock holds only what a handler set, or stays null.
      transaction.NextBlock = null;
      OnRouting?.Invoke(transaction, EventArgs.Empty);
      OnExit?.Invoke(transaction, EventArgs.Empty);
      ExitCount++;
      ModelRef.CheckTransactionTermination(transaction);
    }
    internal void Accept(Transaction transaction) { }
    internal void Flush() { }
    internal void Pause() { }
    void Lifecycle.IModelLifecycle.DisposeModelItem()
    { }
    internal void Resume() { }
    public void ClearStatistics()
    {
      EntryCount = 0;
      ExitCount = 0;
    }
    public long Entries()
    {
      return EntryCount;
    }
    public long Exits()
    {
      return ExitCount;
    }
    public string Report()
    {
      return Text.TextUtil.Report(Caption,
        "Entradas totales                     : " + Entries(),
        "Salidas totales                      : " + Exits());
    }
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
    }
    private void UpdateState()
    {
    }
  }
}
