/*
 * Solves cubic equations for their real roots in double precision and returns them as floats,
 * unsorted. A private cube root helper keeps the sign of negative arguments.
 */
using System;
using System.Collections.Generic;

namespace Cyrivan.Maths
{
    public static class Maths
    {
        const double Epsilon = 1e-9;

        /// <summary>
        /// Real roots of a t³ + b t² + c t + d = 0 (Cardano); a zero a falls back to the quadratic
        /// or linear equation. A double root is listed once.
        /// </summary>
        public static float[] SolveCubicEquation(float a, float b, float c, float d)
        {
            List<float> roots = new List<float>();
            if (Math.Abs(a) < Epsilon)
            {
                if (Math.Abs(b) < Epsilon)
                {
                    // If a, b and c are all near zero, no root is returned, whatever d is.
                    if (Math.Abs(c) > Epsilon)
                    {
                        roots.Add(-d / c);
                    }
                    return roots.ToArray();
                }
                double disc = (double)c * c - 4.0 * b * d;
                if (disc >= 0)
                {
                    double sq = Math.Sqrt(disc);
                    roots.Add((float)((-c + sq) / (2.0 * b)));
                    // A zero discriminant gives one repeated root, which is added only once.
                    if (sq > Epsilon)
                    {
                        roots.Add((float)((-c - sq) / (2.0 * b)));
                    }
                }
                return roots.ToArray();
            }

            // Depressed cubic t = u - B/3: u³ + p u + q = 0.
            double B = b / (double)a, C = c / (double)a, D = d / (double)a;
            double p = C - B * B / 3.0;
            double q = 2.0 * B * B * B / 27.0 - B * C / 3.0 + D;
            double shift = -B / 3.0;
            // The sign of delta picks the case: positive gives one real root, near zero gives a
            // repeated root, and negative gives three distinct roots.
            double delta = q * q / 4.0 + p * p * p / 27.0;

            if (delta > Epsilon)
            {
                double sq = Math.Sqrt(delta);
                roots.Add((float)(Cbrt(-q / 2.0 + sq) + Cbrt(-q / 2.0 - sq) + shift));
            }
            else if (delta > -Epsilon)
            {
                // When delta is near zero, the roots are 2u and the double root -u. If u is also
                // near zero, all three coincide at shift and only one is listed.
                double u = Cbrt(-q / 2.0);
                roots.Add((float)(2.0 * u + shift));
                if (Math.Abs(u) > Epsilon)
                {
                    roots.Add((float)(-u + shift));
                }
            }
            else
            {
                // For t³-6t²+11t-6: B=-6, C=11, D=-6, so p=-1, q=0 and delta=-1/27, which is the
                // trigonometric case. Then shift=2, phi=π/2 and m≈1.1547, and k=0,1,2 give 3, 1,
                // 2.
                double r = Math.Sqrt(-p * p * p / 27.0);
                // The clamp keeps rounding from pushing the Acos argument outside [-1, 1], where
                // Acos would return NaN.
                double phi = Math.Acos(Math.Max(-1.0, Math.Min(1.0, -q / (2.0 * r))));
                double m = 2.0 * Math.Sqrt(-p / 3.0);
                for (int k = 0; k < 3; k++)
                {
                    roots.Add((float)(m * Math.Cos((phi + 2.0 * Math.PI * k) / 3.0) + shift));
                }
            }
            return roots.ToArray();
        }

        static double Cbrt(double x)
        {
            // Math.Pow returns NaN for a negative base with a fractional exponent, so the sign is
            // taken off before the call and put back after.
            return x < 0 ? -Math.Pow(-x, 1.0 / 3.0) : Math.Pow(x, 1.0 / 3.0);
        }
    }
}
