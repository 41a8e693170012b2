/*
 * Checks TTabulator's bins and statistics, fed first by a queue's exit waits during a run and then
 * by hand. Reset is called before tabulating in each test.
 */
using System.ComponentModel;
using Selvozo;
using Xunit;

namespace Selvozo.Tests
{
    public class TabulatorTests
    {
        [Fact]
        public void TabulatesTheWaitingTimesOfARun()
        {
            Container container = new Container();
            TModel model = new TModel(container);
            TQueue queue = new TQueue(container);
            TServer server = new TServer(container);
            TTabulator waits = new TTabulator(container) { Interval = 1, IntervalCount = 5 };
            waits.Reset();
            Arrivals.Plan(container, model, queue, new double[] { 0, 1, 2, 3, 4 }, new double[] { 3, 1, 2, 1, 1 });
            queue.OnRouting += transaction => transaction.NextBlock = server;
            // Arrivals at 0 to 4 with service times 3, 1, 2, 1, 1 give waits of 0, 2, 2, 3 and 3,
            // so the average is 10 / 5 = 2.
            queue.OnExit += transaction => waits.Tabulate(model.Time - transaction.AssignTime);

            model.Start();

            Assert.Equal(5, waits.Count());
            Assert.Equal(2, waits.Average());
            Assert.Equal(0, waits.MinValue());
            Assert.Equal(3, waits.MaxValue());
            // Bin 0 holds values below LowerBound 0; with Interval 1 the wait 0 falls in bin 1,
            // the 2s in bin 3 and the 3s in bin 4.
            Assert.Equal(new double[] { 0, 1, 0, 2, 2, 0 }, new[] { waits.getHits(0), waits.getHits(1), waits.getHits(2), waits.getHits(3), waits.getHits(4), waits.getHits(5) });
        }

        [Fact]
        public void ValuesBelowTheLowerBoundAndPastTheLastBoundGoToTheEndBins()
        {
            TTabulator tabulator = new TTabulator { LowerBound = 10, Interval = 5, IntervalCount = 2 };
            tabulator.Reset();
            tabulator.Tabulate(3);
            tabulator.Tabulate(20);
            tabulator.Tabulate(1000);

            // The value 3 is below LowerBound 10, and 20, which equals 10 + 2 × 5, is counted in
            // bin 2 along with 1000.
            Assert.Equal(1, tabulator.getHits(0));
            Assert.Equal(0, tabulator.getHits(1));
            Assert.Equal(2, tabulator.getHits(2));
            // Reset also clears the count.
            tabulator.Reset();
            Assert.Equal(0, tabulator.Count());
        }
    }
}
