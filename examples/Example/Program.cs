/*
 * Builds one arrivals, line, server and exit model in a Container and runs it. TModel.Start finds
 * every item through the container. The OnRouting handlers send each transaction from the queue to
 * the server and then to the exit. The queue hands a transaction on only when the server is ready
 * for it.
 */
using System;
using System.ComponentModel;
using Selvozo;

namespace Example
{
    /// <summary>
    /// One model as a form's designer code builds it: arrivals from a TScheduler wait in a TQueue
    /// for a TServer and end in a TTerminator.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            Container container = new Container();
            TModel model = new TModel(container);
            TScheduler arrivals = new TScheduler(container) { Caption = "Llegadas" };
            TQueue queue = new TQueue(container) { Caption = "Cola" };
            TServer server = new TServer(container) { Caption = "Servidor" };
            TTerminator exit = new TTerminator(container) { Caption = "Salida", TerminationFactor = 1 };

            // Holds one service time per arrival; the counter planned indexes it, so seven
            // arrivals are made.
            double[] serviceTimes = { 4, 2, 5, 1, 3, 2, 4 };
            int planned = 0;
            arrivals.OnPlanned += (sender, e) =>
            {
                Transaction transaction = new Transaction();
                // NumericValues[0] carries the arrival's service time, as in the tests' Arrivals
                // helper.
                transaction.NumericValues[0] = serviceTimes[planned];
                transaction.NextBlock = queue;
                transaction.Activate(model.Time);
                if (++planned < serviceTimes.Length)
                {
                    // SetTime takes an absolute model time, so arrivals fall at 0, 2, …, 12; after
                    // the last index no event is left and Start, with its default negative
                    // Duration, returns.
                    arrivals.SetTime(model.Time + 2);
                }
            };
            queue.OnRouting += transaction => transaction.NextBlock = server;
            server.OnRouting += transaction => transaction.NextBlock = exit;

            model.Start();

            Console.WriteLine("Tiempo del modelo: " + model.Time);
            Console.Write(queue.Report());
            Console.Write(server.Report());
            Console.Write(exit.Report());
        }
    }
}
