using System.Collections.Generic;
using System.ComponentModel;
using Selvozo;

namespace Selvozo.Tests
{
    /// <summary>
    /// Arrivals as a program makes them: a TScheduler whose OnPlanned creates one transaction per
    /// time, with the service time and priority at the same index, sent to a block.
    /// </summary>
    internal static class Arrivals
    {
        internal static TScheduler Plan(Container container, TModel model, IBlock to, double[] times, double[] serviceTimes, int[] priorities = null)
        {
            TScheduler scheduler = new TScheduler(container) { FirstTime = times[0] };
            int planned = 0;
            scheduler.OnPlanned += (sender, e) =>
            {
                Transaction transaction = new Transaction { NextBlock = to };
                transaction.NumericValues[0] = serviceTimes[planned];
                transaction.Priority = priorities == null ? 0 : priorities[planned];
                transaction.Activate(model.Time);
                if (++planned < times.Length)
                {
                    scheduler.SetTime(times[planned]);
                }
            };
            return scheduler;
        }

        /// <summary>
        /// The Ids in the order the server took them into service.
        /// </summary>
        internal static List<long> Served(TServer server)
        {
            List<long> ids = new List<long>();
            server.OnEnter += transaction => ids.Add(transaction.Id);
            return ids;
        }
    }
}
