/*
 * Fits a natural cubic spline once, in the constructor. GetValue then finds the piece around its
 * argument by binary search and evaluates that piece's cubic, also beyond the end nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SYTARA.Mechatronik.MagHyst
{
    /// <summary>
    /// Natural cubic spline through the given nodes (x -> y). Outside the nodes the end pieces
    /// are continued.
    /// </summary>
    public class SplineInterpolator
    {
        private readonly double[] x;
        private readonly double[] y;
        /// <summary>
        /// All zero when there are fewer than three nodes, so two nodes give a straight line.
        /// </summary>
        private readonly double[] m; // second derivatives at the nodes

        public SplineInterpolator(IDictionary<double, double> nodes)
        {
            x = nodes.Keys.OrderBy(k => k).ToArray();
            y = x.Select(k => nodes[k]).ToArray();
            int n = x.Length;
            m = new double[n];
            if (n < 3)
                return;

            // Tridiagonal system for the inner second derivatives (natural: m[0] = m[n-1] = 0).
            double[] c = new double[n];
            double[] d = new double[n];
            // Forward sweep of the Thomas algorithm; c[0] = d[0] = 0 stands for m[0] = 0, and the
            // back substitution below leaves m[n-1] at 0.
            for (int i = 1; i < n - 1; i++)
            {
                double h0 = x[i] - x[i - 1], h1 = x[i + 1] - x[i];
                double a = h0, b = 2 * (h0 + h1), cc = h1;
                double r = 6 * ((y[i + 1] - y[i]) / h1 - (y[i] - y[i - 1]) / h0);
                double w = b - a * c[i - 1];
                c[i] = cc / w;
                d[i] = (r - a * d[i - 1]) / w;
            }
            for (int i = n - 2; i > 0; i--)
                m[i] = d[i] - c[i] * m[i + 1];
        }

        public double GetValue(double value)
        {
            int n = x.Length;
            if (n == 1)
                return y[0];

            int k = Array.BinarySearch(x, value);
            if (k < 0)
                k = ~k - 1;
            // A hit gives the node's index and a miss gives the node below; clamping picks an end
            // piece outside the range, e.g. x = {0, 1, 2} and value 3 gives ~3 - 1 = 2, clamped to
            // 1, so t = 2.
            k = Math.Max(0, Math.Min(n - 2, k));

            double h = x[k + 1] - x[k];
            double t = (value - x[k]) / h;
            double u = 1 - t;
            return u * y[k] + t * y[k + 1] + h * h / 6 * ((u * u * u - u) * m[k] + (t * t * t - t) * m[k + 1]);
        }
    }
}
