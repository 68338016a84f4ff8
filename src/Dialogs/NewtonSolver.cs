using System;

namespace Dialogs
{
	/// <summary>
	/// Newton iteration: each step moves the position by f/f' until the step is no larger than
	/// Tolerance or MaxIterations is exceeded.
	/// </summary>
	internal class NewtonSolver
	{
		#region fields

		private static Random random = new Random();

		private int maxIterations = 30;

		private bool roundResults;
		private bool converged;
		#endregion

		#region properties
		public int MaxIterations() { return maxIterations; }
		public void MaxIterations(int value) { maxIterations = value; }

		public bool RoundResults() { return roundResults; }
		public void RoundResults(bool value) { roundResults = value; }
		public bool Converged() { return converged; }
		#endregion

		#region handle

		public double Tolerance = 0.0000001;
		public NewtonSolver(int maxLoop = 50)
		{
			//initial
			MaxIterations(maxLoop);
		}

		//received function that return the value of it, position (or result), derivative that has no zero value at position
		public double Solve(Func<double, Tuple<double, double>> fnStep, double initPos)
		{
			double result = initPos;
			double lastResult = result;
			int loop = 0;
			// Starts above Tolerance so the loop runs at least once.
			double delta = Tolerance * 100;
			// Uses <=, so up to MaxIterations + 1 steps run; the default of 50 allows 51.
			for (; loop <= MaxIterations() && delta > Tolerance; loop++)
			{
				var tup = fnStep(result);
				double f = tup.Item1;
				double df = tup.Item2;
				// Update the result
				var res = f / df;
				double newResult = 0;
				if (Double.IsNaN(res) || Double.IsInfinity(res)) {
					// When f' is zero or the ratio is not finite, the position is nudged forward
					// by a random amount between 0.0001 and 0.1001 to leave the stuck point.
					newResult = result + (0.0001 + random.NextDouble() * 0.1);//min + rnd()*(max-min)
				} else {
					newResult = result - res;
				}
				//jx = xp - f(xn) / f'(xn)
				//calc delta for checking
				delta = Math.Abs(newResult - lastResult);
				//update
				result = newResult;
				lastResult = newResult;
				if (RoundResults()) {
					// Rounding happens after the delta is taken, so convergence is judged on the
					// unrounded step.
					result = (int)Math.Round(result);
				}
			}
			converged = (delta <= Tolerance);
			return result;
		}

		#endregion
	}
}
