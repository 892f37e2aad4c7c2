using System;

namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    /// <summary>
    /// Newton iteration for one variable, stopping on relative step size or on the iteration limit.
    /// </summary>
    internal class PESteamNewtonSolver
    {
        private int _iterationLimit;
        private double _relativeTolerance;

        public PESteamNewtonSolver(int iterationLimit, double relativeTolerance)
        {
            this._iterationLimit = iterationLimit;
            this._relativeTolerance = relativeTolerance;
        }

        /// <summary>
        /// Method to solve an equation for a single variable
        /// </summary>
        /// <param name="fx">f(x) == 0</param>
        /// <param name="dfdx">f'(x) denotes the derivative of f(x)</param>
        /// <param name="x0">Intial value for x</param>
        /// <returns>true if the method reaches convergence within the iteration limit, otherwise false. x0 is not changed to the root.</returns>
        public bool Solve(Func<double, double> fx, Func<double, double> dfdx, double x0, out double result)
        {
            int i = 0;
            result = double.NaN;
            if (fx == null || dfdx == null)
                return false;

            var x = x0;
            do
            {
                double dx = dfdx(x);
                double fxVal = fx(x);

                // A zero derivative would divide by zero, so the solve fails instead.
                if (dx == 0.0)
                    return false;

                if (double.IsNaN(dx) || double.IsNaN(fxVal))
                    return false;

                result = x - (fxVal / dx);
                // The step is relative to the new value; a result of exactly zero makes this NaN,
                // which never passes the test, so iteration continues.
                if (Math.Abs((result - x) / result) <= _relativeTolerance)
                    break;

                ++i;
                x = result;
            }
            while (i < _iterationLimit);

            // True only when the loop broke on convergence before the limit was reached.
            return i < _iterationLimit;
        }
    }
}
