/*
 * Converts point lists between float PointF and double PointD, and thins a polyline with an
 * iterative Douglas-Peucker pass. Both conversions build new lists element by element.
 * DataReduction measures distances on coordinates divided by the data's X and Y spans, marks which
 * indices survive, and returns the surviving original points in their input order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SYTARA.Mechatronik.Functions
{
    /// <summary>
    /// Conversions between point types and reduction of point lists.
    /// </summary>
    public static class MathAlgorithm
    {
        public static List<PointD> ConvertToPointsD(List<PointF> points)
        {
            return points.ConvertAll(p => new PointD(p.X, p.Y));
        }

        public static List<PointF> ConvertToPointsF(List<PointD> points)
        {
            // Each coordinate is narrowed to float, so digits beyond float precision are lost.
            return points.ConvertAll(p => new PointF((float)p.X, (float)p.Y));
        }

        /// <summary>
        /// Reduces a polyline (Douglas-Peucker): a point is dropped when it lies closer than the tolerance
        /// to the line through the points kept around it. X and Y are scaled to their spans first, so the
        /// tolerance is a share of the span (0.05 = 5 %).
        /// </summary>
        public static List<PointD> DataReduction(List<PointD> points, double tolerance)
        {
            // With fewer than three points there is nothing between the endpoints to drop. A new
            // list is returned, so the caller never shares the input list.
            if (points.Count < 3)
                return new List<PointD>(points);

            double minX = double.MaxValue, maxX = double.MinValue, minY = double.MaxValue, maxY = double.MinValue;
            foreach (PointD p in points)
            {
                minX = Math.Min(minX, p.X); maxX = Math.Max(maxX, p.X);
                minY = Math.Min(minY, p.Y); maxY = Math.Max(maxY, p.Y);
            }
            // A zero span (for example, all X equal) is replaced by 1 so the divisions stay
            // finite; that axis is then measured unscaled. Dividing without subtracting the
            // minimum is enough, because distances do not change under a shift. Example: X in
            // 0..200 and Y in 10..20 give spanX 200 and spanY 10.
            double spanX = maxX > minX ? maxX - minX : 1, spanY = maxY > minY ? maxY - minY : 1;

            bool[] keep = new bool[points.Count];
            // Both endpoints are always kept, whatever the tolerance.
            keep[0] = keep[points.Count - 1] = true;
            // A stack of index ranges replaces recursion, so long inputs cannot overflow the call
            // stack. Popping order does not change the result, because ranges share only their
            // endpoints.
            Stack<int[]> ranges = new Stack<int[]>();
            ranges.Push(new[] { 0, points.Count - 1 });
            while (ranges.Count > 0)
            {
                int[] r = ranges.Pop();
                double ax = points[r[0]].X / spanX, ay = points[r[0]].Y / spanY;
                double bx = points[r[1]].X / spanX, by = points[r[1]].Y / spanY;
                double len = Math.Sqrt((bx - ax) * (bx - ax) + (by - ay) * (by - ay));
                int farthest = -1;
                // Starting at the tolerance means only a point strictly farther than it can be
                // chosen. A range whose inner points all lie within the tolerance keeps just its
                // two ends.
                double maxDist = tolerance;
                for (int i = r[0] + 1; i < r[1]; i++)
                {
                    double px = points[i].X / spanX, py = points[i].Y / spanY;
                    // This is the perpendicular distance to the line AB, computed as a cross
                    // product divided by the length of AB. When A and B coincide there is no line,
                    // so the plain distance to A is used. Example: A(0,0), B(1,0), P(0.5,0.1)
                    // gives |1·(0−0.1) − (−0.5)·0| / 1 = 0.1, so P is kept at tolerance 0.05.
                    double dist = len > 0 ? Math.Abs((bx - ax) * (ay - py) - (ax - px) * (by - ay)) / len
                                          : Math.Sqrt((px - ax) * (px - ax) + (py - ay) * (py - ay));
                    if (dist > maxDist)
                    {
                        maxDist = dist;
                        farthest = i;
                    }
                }
                if (farthest < 0)
                    continue;
                keep[farthest] = true;
                // Both halves share the new split point, so each is later checked against its own
                // chord.
                ranges.Push(new[] { r[0], farthest });
                ranges.Push(new[] { farthest, r[1] });
            }

            List<PointD> result = new List<PointD>();
            for (int i = 0; i < points.Count; i++)
                if (keep[i])
                    result.Add(points[i]);
            return result;
        }
    }
}
