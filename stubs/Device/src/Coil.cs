// Stand-in for the coil on the MagHyst device's output (part of the device stand-in under stubs/Device):
// a resistance in series with an iron-core winding whose flux saturates, Psi = PsiS * tanh(i / I0).
// It gives the current and the voltages the measuring module samples: a hysteresis loop when the flux is
// driven at a constant dPsi/dt between two currents, and the time response to voltage or current steps.
using System;

namespace MagHystDevice
{
    public class Coil
    {
        /// <summary>Winding resistance in ohm.</summary>
        public const double R = 4.0;
        /// <summary>Saturation flux in Vs and the current scale of the saturation curve in A.</summary>
        public const double PsiS = 0.05, I0 = 2.0;

        private double psi;

        public double Current { get { return I(psi); } }
        public double Psi { get { return psi; } }

        /// <summary>Current on the saturation curve for a flux.</summary>
        public static double I(double flux)
        {
            double x = Math.Max(-0.999999, Math.Min(0.999999, flux / PsiS));
            return I0 * 0.5 * Math.Log((1 + x) / (1 - x));
        }

        public static double Flux(double current)
        {
            return PsiS * Math.Tanh(current / I0);
        }

        /// <summary>Demagnetized and without current (the relay was open).</summary>
        public void Reset()
        {
            psi = 0;
        }

        /// <summary>
        /// Drives the output voltage u for dt seconds through the coil and a series resistance (the
        /// measuring resistor); returns the induced voltage at the start.
        /// </summary>
        public double ApplyVoltage(double u, double series, double dt)
        {
            double induced = u - (R + series) * Current;
            const int steps = 20;
            for (int k = 0; k < steps; k++)
                psi = Math.Max(-0.999999 * PsiS, Math.Min(0.999999 * PsiS, psi + (u - (R + series) * Current) * dt / steps));
            return induced;
        }

        /// <summary>Forces the current i for dt seconds; returns the induced voltage of the change.</summary>
        public double ApplyCurrent(double i, double dt)
        {
            double before = psi;
            psi = Flux(i);
            return (psi - before) / dt;
        }

        /// <summary>
        /// Current on a branch of the hysteresis loop between -psiMax and psiMax, whose tips lie at the
        /// saturation curve: the rising branch crosses zero flux at +ic, the falling one at -ic.
        /// </summary>
        public static double LoopCurrent(double flux, double psiMax, double ic, bool rising)
        {
            double h = ic * (1 - flux * flux / (psiMax * psiMax));
            return I(flux) + (rising ? h : -h);
        }
    }
}
