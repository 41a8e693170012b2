/*
 * Shared contracts of the model: a predicate that selects transactions, the block interface with
 * readiness checks, a report and a statistics reset, the model item with its model, caption and
 * tag, and enums for assembling, batching, picking and search modes.
 */
using System;

namespace Selvozo
{
  /// <summary>
  /// Answers whether a transaction meets a criterion (storage selection, server routing).
  /// </summary>
  public delegate bool SelectionHandler(Transaction transaction);

  public enum AssemblingModes : int
  {
    FIFO = 0,
    LIFO = 1,
  }

  public enum BatchningModes : int
  {
    Batched = 0,
    NonBatched = 1,
  }

  public interface IBlock : IModelItem
  {
    bool Send(IBlock block);
    bool isReadyToGet(Transaction transaction);
    bool isReadyToSend();
    string Report();
    void ClearStatistics();
  }

  /// <summary>
  /// Model is read-only, while Caption and Tag can be set.
  /// </summary>
  public interface IModelItem
  {
    TModel Model
    {
      get;
    }
    string Caption
    {
      get;
      set;
    }
    object Tag
    {
      get;
      set;
    }
  }

  public enum PickingRules : int
  {
    RoundRobin = 0,
    Random = 1,
    Prioritized = 2,
  }

  public enum SearchModes : int
  {
    ById = 0,
    ByIdAndCopyId = 1,
  }
}
