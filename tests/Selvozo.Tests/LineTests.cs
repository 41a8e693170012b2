/*
 * Checks the release order of the lines built on TQueue. All arrivals come at time 0, so the first
 * goes straight into service and the rest wait in the line.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Selvozo;
using Xunit;

namespace Selvozo.Tests
{
    public class LineTests
    {
        [Fact]
        public void PriorityLineReleasesHighestFirstAndEqualPrioritiesInArrivalOrder()
        {
            Container container = new Container();
            TModel model = new TModel(container);
            TQueuePrty line = new TQueuePrty(container);
            TServer server = new TServer(container);
            Arrivals.Plan(container, model, line, new double[] { 0, 0, 0, 0, 0, 0 }, new double[] { 1, 1, 1, 1, 1, 1 }, new[] { 0, 3, 9, 5, 3, 1 });
            List<long> served = Arrivals.Served(server);
            List<long> ended = new List<long>();
            int[] bounds = new int[2];
            line.SetTime(4.5);
            line.OnEnter += transaction => bounds = new[] { line.MinPriority(), line.MaxPriority() };
            line.OnRouting += transaction => transaction.NextBlock = server;
            line.AfterTimeEnded += transaction => ended.Add(transaction.Id);

            model.Start();

            // Id 1 (priority 0) is served at once. The rest go at times 1 to 4 by priority 9, 5,
            // 3, 3, with Id 2 before Id 5 for the tie. Id 6 (priority 1) is still waiting when its
            // 4.5 limit ends.
            Assert.Equal(new long[] { 1, 3, 4, 2, 5 }, served);
            Assert.Equal(new long[] { 6 }, ended);
            // The last OnEnter is Id 6's, after Id 1 has left, so the line then holds priorities
            // 9, 5, 3, 3, 1.
            Assert.Equal(new[] { 1, 9 }, bounds);
            Assert.Equal(1, line.ExitsByInterruption());
            // Exits counts the timed-out transaction together with the five sent on.
            Assert.Equal(6, line.Exits());
        }

        [Fact]
        public void StackReleasesNewestFirst()
        {
            Container container = new Container();
            TModel model = new TModel(container);
            TStack stack = new TStack(container);
            TServer server = new TServer(container);
            Arrivals.Plan(container, model, stack, new double[] { 0, 0, 0, 0 }, new double[] { 1, 1, 1, 1 });
            List<long> served = Arrivals.Served(server);
            stack.OnRouting += transaction => transaction.NextBlock = server;

            model.Start();

            // Id 1 is served at once; Ids 2, 3 and 4 then leave newest first.
            Assert.Equal(new long[] { 1, 4, 3, 2 }, served);
            Assert.Equal(4, stack.Exits());
        }
    }
}
