/*
 * Checks splitting and batching. Arrivals from Arrivals.Plan enter a TSplitter, whose copies are
 * either terminated at once or gathered in a TStorage. There they are selected by Id and copy
 * number and posted as one batch, which a TUnbatcher breaks up again. Each test wires its routes
 * through OnRouting and reads the counts after Start.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Selvozo;
using Xunit;

namespace Selvozo.Tests
{
    public class BatchTests
    {
        [Fact]
        public void SplitterSendsEachTransactionAndItsCopies()
        {
            Container container = new Container();
            TModel model = new TModel(container);
            TSplitter splitter = new TSplitter(container) { SplitFactor = 2 };
            TTerminator exit = new TTerminator(container);
            Arrivals.Plan(container, model, splitter, new double[] { 0, 1, 2 }, new double[] { 0, 0, 0 });
            List<string> sent = new List<string>();
            splitter.OnRouting += transaction => transaction.NextBlock = exit;
            splitter.OnExit += transaction => sent.Add(transaction.Id + "." + transaction.CopyId);

            model.Start();

            // SplitFactor 2 gives each arrival two copies that share its Id: the original keeps
            // CopyId 0 and the copies get 1 and 2, and all three leave before the next arrival.
            Assert.Equal(new[] { "1.0", "1.1", "1.2", "2.0", "2.1", "2.2", "3.0", "3.1", "3.2" }, sent);
            Assert.Equal(3, splitter.Entries());
            Assert.Equal(9, splitter.Exits());
            Assert.Equal(9, exit.Entries());
        }

        [Fact]
        public void StorageSelectsAndPostsOneBatchThatTheUnbatcherSendsOn()
        {
            Container container = new Container();
            TModel model = new TModel(container);
            TSplitter splitter = new TSplitter(container) { SplitFactor = 1 };
            TStorage storage = new TStorage(container) { SearchMode = SearchModes.ByIdAndCopyId };
            TUnbatcher unbatcher = new TUnbatcher(container);
            TTerminator exit = new TTerminator(container);
            Arrivals.Plan(container, model, splitter, new double[] { 0, 1 }, new double[] { 0, 0 });
            List<long> counts = new List<long>();
            splitter.OnRouting += transaction => transaction.NextBlock = storage;
            storage.OnEnter += transaction =>
            {
                // With SplitFactor 1 the two arrivals make four transactions, so the selection
                // runs only when the fourth has entered.
                if (storage.CountStored() < 4)
                {
                    return;
                }
                counts.Add(storage.Select(99));
                counts.Add(storage.Select(1));
                storage.Unselect();
                counts.Add(storage.CountStored());
                counts.Add(storage.Select(1));
                counts.Add(storage.Select(2, 1));
                counts.Add(storage.Select(candidate => true, 5));
                counts.Add(storage.CountSelected());
                storage.Post(true);
            };
            storage.OnRouting += transaction => transaction.NextBlock = unbatcher;
            unbatcher.OnRouting += (sender, e) => ((Transaction)sender).NextBlock = exit;

            model.Start();

            // Expected counts are 0 for the unknown Id 99 and 2 for Id 1 (original and copy), and
            // after Unselect all four are still stored. Then Id 1 gives 2, Id 2 with copy 1 gives
            // 1, and the accept-all predicate adds only the one left, so four are selected.
            Assert.Equal(new long[] { 0, 2, 4, 2, 1, 1, 4 }, counts);
            Assert.Equal(0, storage.CountStored());
            Assert.Equal(4, storage.Exits());
            // The four posted transactions reach the unbatcher as one entry and leave it as four.
            Assert.Equal(1, unbatcher.Entries());
            Assert.Equal(4, unbatcher.Exits());
            Assert.Equal(4, exit.Entries());
        }
    }
}
