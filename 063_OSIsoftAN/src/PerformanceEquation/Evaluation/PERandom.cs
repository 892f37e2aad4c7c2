using System;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
	class PERandom : Random
	{
		/// <summary>
		/// Seeds the random number generator with the current time stamp
		/// </summary>
		internal PERandom()
		{
		}

		/// <summary>
		/// Gets a random floating point value within 0 and 1
		/// </summary>
		internal double PESample()
		{
			return base.Sample();
		}

		/// <summary>
		/// Gets a random floating point value within a range</summary>
		/// <param name="mean">
		/// Mean of random values</param>
		/// <param name="range">
		/// Upper and lower  bound of random values</param>

		internal double PESample(double mean, double range)
		{
			// Uniform in [mean - range/2, mean + range/2). For example, mean 10 and range 4 give
			// values in [8,12).
			return mean + (((2.0 * base.Sample()) - 1) * range / 2.0);
		}

		/// <summary>
		/// Gets random numbers given the specified mean and standard deviation</summary>
		/// <param name="mean">
		/// Mean of random value</param>
		/// <param name="standard_deviation">
		/// Standard deviation of random values</param>

		internal double NormalDistributionRandom(double mean, double standard_deviation)
		{
			double rnd = base.Sample();
			// Maps a uniform sample through an approximate inverse complementary error function,
			// scaled by sqrt(2)·sd, which gives a normal value. A sample of 0 hits the guard and
			// returns 1e10 plus the mean.
			double rand = Math.Pow(2, 0.5) * standard_deviation * Ierfcfast(2 * rnd) + mean;
			return rand;
		}

		/// <summary>
		/// Gets a random poisson value of 'x' given the mean</summary>
		/// <param name="mean">
		/// Mean of veriable 'x'</param>

		internal int PoissonDistributionRandom(double mean)
		{
			double rnd = base.Sample();
			int pos = (int)Poisson(rnd, mean);
			return pos;
		}

		private static double Px(int x, double mean)
		{
			double p;
			double ups;
			double fact = 0;
			// The factorial is built as a sum of logarithms, so it stays finite for large x.
			for(int i = 1; i <= x; i++)
			{
				fact += Math.Log(i);
			}
			// The term is formed in log space, so a large mean does not overflow or underflow
			// the separate factors.
			ups = (x == 0 ? 0.0 : x * Math.Log(mean)) - mean;
			p = Math.Exp(ups - fact);
			return p;
		}

		/// <summary>
		/// Inverse-CDF sampling: adds up Poisson probabilities until the sum reaches rnd. For
		/// example, with mean 1, P(0)=0.368, so rnd=0.3 returns 0.
		/// </summary>
		private static double Poisson(double rnd, double mean)
		{
			double sum = 0;
			double pos;
			int i = 0;
			do
			{
				sum += Px(i, mean);
				i++;
			} while(rnd > sum);
			pos = (i - 1);
			return pos;
		}

		private double Ierfcfast(double x)
		{
			double c = 1.778739;
			double d = 0.802853;
			double e = 0.014606;
			double f = 2.026268;
			double g = 0.378538;
			double h = 0.0036996;
			double k = 0.693147181;
			double value;
			// Outside the open interval (0,2) the result is 1e10 rather than infinity.
			if(x >= 2.0)
			{
				return 1.0E10; //InFinity;
			}
			if(x <= 0.0)
			{
				return 1.0E10; //InFinity;
			}
			double ts = Math.Pow((k - Math.Log(1 - Math.Abs(1 - x))), 0.5);
			value = ts - ((e * ts + d) * ts + c) / (((h * ts + g) * ts + f) * ts + 1.0);
			if(x < 1)
			{
				value = -value;
			}
			return value;
		}
	}
}
