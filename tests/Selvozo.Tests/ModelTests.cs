/*
 * Checks TModel's run loop with single blocks: the times a TScheduler plans at, and a line, server
 * and terminator run traced to its statistics. It also checks a queue time limit, how a server
 * routes by RouteBlockTo and RouteIf, a SetTime that keeps a due time, the Duration cut-off and an
 * empty run. Arrivals come from Arrivals.Plan, whose service times decide when the server's events
 * fall.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Selvozo;
using Xunit;

namespace Selvozo.Tests
{
    public class ModelTests
    {
        [Fact]
        public void SchedulerPlansAtFirstTimeAndAtEachSetTime()
        {
            Container container = new Container();
            TModel model = new TModel(container);
            TScheduler scheduler = new TScheduler(container) { FirstTime = 2 };
            List<double> times = new List<double>();
            scheduler.OnPlanned += (sender, e) =>
            {
                times.Add(model.Time);
                if (times.Count < 3)
                {
                    // SetTime takes an absolute time, so each planning adds 3 (2, 5, 8); the third
                    // skips rescheduling and the run ends.
                    scheduler.SetTime(model.Time + 3);
                }
            };

            model.Start();

            Assert.Equal(new double[] { 2, 5, 8 }, times);
        }

        [Fact]
        public void QueueServerTerminatorRunServesEveryArrivalInOrder()
        {
            Container container = new Container();
            TModel model = new TModel(container);
            TQueue queue = new TQueue(container) { Caption = "Cola" };
            TServer server = new TServer(container) { Caption = "Servidor" };
            TTerminator exit = new TTerminator(container) { Caption = "Salida", TerminationFactor = 2 };
            Arrivals.Plan(container, model, queue, new double[] { 0, 1, 2, 3, 4 }, new double[] { 3, 1, 2, 1, 1 });
            List<long> served = Arrivals.Served(server);
            queue.OnRouting += transaction => transaction.NextBlock = server;
            server.OnRouting += transaction => transaction.NextBlock = exit;

            model.Start();

            // Service times 3, 1, 2, 1, 1 keep the server busy until 3, 4, 6, 7 and 8, so the run
            // ends at 8. Id 4 waits from 3 to 6, the longest wait of 3, and the mean service is 8
            // / 5 = 1.6.
            Assert.Equal(new long[] { 1, 2, 3, 4, 5 }, served);
            Assert.Equal(8, model.Time);
            Assert.Equal(5, queue.Exits());
            Assert.Contains("Tiempo de espera maximo              : 3", queue.Report());
            Assert.Equal(5, server.Entries());
            Assert.Equal(5, server.Exits());
            Assert.Equal(1.6, server.AverageTime(), 6);
            Assert.Equal(5, exit.Exits());
            // With TerminationFactor 2 the five exits are expected to count as 10.
            Assert.Equal(10, exit.Count());
            Assert.Equal(0, server.Count());
            Assert.Contains("Salidas Servidas                    : 5", server.Report());
        }

        [Fact]
        public void QueueSendsWhoWaitedTooLongThroughAfterTimeEnded()
        {
            Container container = new Container();
            TModel model = new TModel(container);
            TQueue queue = new TQueue(container);
            TServer server = new TServer(container);
            Arrivals.Plan(container, model, queue, new double[] { 0, 0 }, new double[] { 5, 5 });
            List<double> ended = new List<double>();
            queue.SetTime(2);
            queue.OnRouting += transaction => transaction.NextBlock = server;
            queue.AfterTimeEnded += transaction => ended.Add(model.Time);

            model.Start();

            // Both arrive at 0; the first enters service and the second leaves the line when its
            // limit of 2 ends.
            Assert.Equal(new double[] { 2 }, ended);
            Assert.Equal(1, server.Exits());
            // The line's Exits counts both the sent and the timed-out transaction.
            Assert.Equal(2, queue.Exits());
        }

        [Fact]
        public void ServerRoutesByModelSettings()
        {
            List<Transaction> asked = new List<Transaction>();
            // "Salida" is looked up by caption among the blocks that Start collected, so the exit
            // gets the one transaction.
            Assert.Equal(1, RouteOne(model => model.RouteBlockTo = "Salida").Entries());
            // A RouteIf handler is given the transaction once, and the exit is never entered.
            Assert.Equal(0, RouteOne(model => model.RouteIf = (SelectionHandler)(transaction => { asked.Add(transaction); return true; })).Entries());
            Assert.Single(asked);
            TTerminator disposed = RouteOne(model => model.RouteBlockTo = "-2");
            Assert.Equal(0, disposed.Entries());
            // A disposed transaction is never terminated through the model, so MeanTime keeps its
            // reset value of 0.
            Assert.Equal(0, disposed.Model.MeanTime);
        }

        private static TTerminator RouteOne(System.Action<TModel> set)
        {
            Container container = new Container();
            TModel model = new TModel(container);
            TServer server = new TServer(container);
            TTerminator exit = new TTerminator(container) { Caption = "Salida" };
            Arrivals.Plan(container, model, server, new double[] { 0 }, new double[] { 1 });
            set(model);
            // Start resets times and counters but not RouteIf or RouteBlockTo, so the setting made
            // just before holds for the run.
            model.Start();
            return exit;
        }

        [Fact]
        public void ServerCountsAndPausesAsItsNamesSay()
        {
            Container container = new Container();
            TModel model = new TModel(container);
            TServer server = new TServer(container);
            // With no event Start returns at once; the checks below call the server directly.
            model.Start();

            Assert.Equal(0, server.Count());
            Assert.True(server.isReadyToGet(new Transaction()));
            server.Pause();
            Assert.True(server.isPaused());
            server.Resume();
            Assert.False(server.isPaused());
            Assert.Equal(0, server.Entries());
        }

        [Fact]
        public void ServerSetTimeAtItsDueTimeKeepsServiceEndingThen()
        {
            Container container = new Container();
            TModel model = new TModel(container);
            TServer server = new TServer(container);
            Arrivals.Plan(container, model, server, new double[] { 0 }, new double[] { 5 });
            TScheduler check = new TScheduler(container) { FirstTime = 2 };
            // At time 2 the server is given the 5 it is already due at, and service is still
            // expected to end at 5.
            check.OnPlanned += (sender, e) => server.SetTime(5);

            model.Start();

            Assert.Equal(5, model.Time);
            Assert.Equal(1, server.ExitsServed());
        }

        [Fact]
        public void TransactionWithNoNextBlockIsTerminatedAndEventsPastDurationDoNotRun()
        {
            Container container = new Container();
            TModel model = new TModel(container) { Duration = 5 };
            TServer server = new TServer(container);
            Arrivals.Plan(container, model, server, new double[] { 0, 10 }, new double[] { 2, 2 });

            model.Start();

            // The second arrival's event at 10 is past Duration 5, so the loop stops and Time is
            // set to 5.
            Assert.Equal(5, model.Time);
            Assert.Equal(1, server.Entries());
            // With no route the served transaction is terminated at 2; it entered at 0, so the
            // mean is (2 − 0) / 1 = 2.
            Assert.Equal(2, model.MeanTime);
        }

        [Fact]
        public void ModelWithNoEventEndsAtOnce()
        {
            Container container = new Container();
            TModel model = new TModel(container);
            TTerminator exit = new TTerminator(container);

            model.Start();

            // TryNext finds nothing and Duration is negative, so Time keeps its reset value of 0.
            Assert.Equal(0, model.Time);
            Assert.Equal(0, exit.Entries());
        }
    }
}
