/*
 * Collects values into a histogram of IntervalCount + 1 bins and keeps their count, sum, sum of
 * squares, minimum and maximum. ClearHits builds the bin array from the current IntervalCount, so
 * a new IntervalCount takes effect only after Reset.
 */
using System;
using System.ComponentModel;
using Selvozo;
namespace Selvozo
{
	public class TTabulator : Component
	{
		private IContainer components;

		private double lastValue;

		private double lowerBound;

		private double interval;

		private int intervalCount;

		private double[] hits;

		private long count;

		private double minValue;

		private double sumValue;

		private double maxValue;

		private double sumOfSquares;

		public TTabulator()
		{
			InitializeComponent();
			InitializeDefaults();
		}

		public TTabulator(IContainer container) : this()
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

		public double LowerBound
		{
			get
			{
				return lowerBound;
			}
			set
			{
				lowerBound = value;
			}
		}

		public double Interval
		{
			get
			{
				return interval;
			}
			set
			{
				interval = value;
			}
		}

		public int IntervalCount
		{
			get
			{
				return intervalCount;
			}
			set
			{
				intervalCount = value;
			}
		}

		/// <summary>
		/// Counts the value into bin i for LowerBound + (i-1)*Interval &lt;= Value &lt; LowerBound +
		/// i*Interval; values below LowerBound go to bin 0, values at or past the last bound to the
		/// last bin.
		/// </summary>
		public void Tabulate(double Value)
		{
			int index = 0;
			if (Value >= lowerBound)
			{
				// With LowerBound 0, Interval 10 and 10 intervals, 25 gives floor(2.5) + 1 = 3,
				// and 500 gives min(51, 10) = 10, the last bin.
				index = (int)Math.Min(Math.Floor((Value - lowerBound) / interval) + 1.0, hits.Length - 1);
			}
			hits[index]++;
			lastValue = Value;
			count++;
			sumValue += Value;
			sumOfSquares += Value * Value;
			minValue = Math.Min(minValue, Value);
			maxValue = Math.Max(maxValue, Value);
		}

		public long Count()
		{
			return count;
		}

		public void Reset()
		{
			ClearHits();
		}

		public double Average()
		{
			if (count > 0L)
			{
				return sumValue / count;
			}
			return 0.0;
		}

		public double Deviation()
		{
			if (sumValue > 0.0)
			{
				// sqrt(n·Σx² - (Σx)²) / Σx is the population standard deviation over the mean, so
				// values 4 and 6 give 0.2; a sum that is not positive returns 0.
				return Math.Sqrt(count * sumOfSquares - sumValue * sumValue) / sumValue;
			}
			return 0.0;
		}

		public double getHits(int Index)
		{
			// Valid indexes run from 0 to IntervalCount; any other index throws
			// IndexOutOfRangeException.
			return hits[Index];
		}

		public double MinValue()
		{
			// Returns double.MaxValue before any value is tabulated; MaxValue likewise returns
			// double.MinValue.
			return minValue;
		}

		public double MaxValue()
		{
			return maxValue;
		}

		private void InitializeDefaults()
		{
			IntervalCount = 10;
			LowerBound = 0.0;
			Interval = 10.0;
			ClearHits();
		}

		private void ClearHits()
		{
			// A new array is already zeroed, bin 0 included.
			hits = new double[IntervalCount + 1];
			for (int i = 1; i <= hits.Length - 1; i++)
			{
				hits[i] = 0.0;
			}
			count = 0L;
			minValue = double.MaxValue;
			maxValue = double.MinValue;
			sumValue = 0.0;
			sumOfSquares = 0.0;
		}
	}
}
