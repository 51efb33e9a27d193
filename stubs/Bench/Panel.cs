// Bench stand-in for a display panel under test: lit by its PG box, seen by the analysers.
// Fixed three-primary model shared by every part of the bench.
using System;

namespace Bench
{
    public class Panel
    {
        public readonly int Index;                 // row of dtPGIP.xml
        public readonly string StageID;            // that row's Stage_ID
        public volatile bool Powered;              // set by its PG box
        public float R, G, B;                      // R/G/B voltages now applied by its PG box
        public volatile int FlexAngle = 30;        // set by the EQ stand-in (CA frame): 30, 45 or 60

        // chromaticity x, y and full-scale luminance of the R, G, B primaries
        static readonly double[] PrimX = { 0.640, 0.300, 0.150 };
        static readonly double[] PrimY = { 0.330, 0.600, 0.060 };
        static readonly double[] YMax = { 120, 400, 60 };
        const double FullScaleVolt = 8.0;
        const double Gamma = 2.2;

        public Panel(int index, string stageID)
        {
            Index = index;
            StageID = stageID;
        }

        /// <summary>{x, y, L} seen by the main (front) or flex (side) analyser; {0, 0, 0} when off.</summary>
        public double[] Measure(bool flex)
        {
            if (!Powered) return new double[] { 0, 0, 0 };
            float[] v = { R, G, B };
            double X = 0, Y = 0, Z = 0;
            for (int c = 0; c < 3; c++)
            {
                double yc = YMax[c] * Math.Pow(Math.Min(Math.Max(v[c] / FullScaleVolt, 0), 1), Gamma);
                X += PrimX[c] / PrimY[c] * yc;
                Y += yc;
                Z += (1 - PrimX[c] - PrimY[c]) / PrimY[c] * yc;
            }
            double sum = X + Y + Z;
            if (sum <= 0) return new double[] { 0, 0, 0 };
            double L = flex ? Y * Math.Cos(FlexAngle * Math.PI / 180) : Y;
            return new double[] { X / sum, Y / sum, L };
        }

        /// <summary>VDD channel current in mA: 1.0 + 0.1 * L when powered, else 0.</summary>
        public double CurrentmA()
        {
            if (!Powered) return 0;
            return 1.0 + 0.1 * Measure(false)[2];
        }
    }
}
