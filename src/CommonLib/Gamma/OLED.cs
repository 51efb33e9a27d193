using System;

namespace CommonLib.Gamma
{
    /// <summary>
    /// OLED 光学计算
    /// </summary>
    public static class OLED
    {
        /// <summary>
        /// One JNCD (just noticeable colour difference) in CIE 1976 u'v'.
        /// </summary>
        private const double JNCDInUV = 0.004;

        /// <summary>
        /// Current efficiency: lv * k / current (mA); k is the panel factor of the PG box
        /// (LoadKValue). A zero current gives infinity or NaN, which the callers store as 0.
        /// </summary>
        public static double GetEFFICIENCY(double lv, double current_mA, double k)
        {
            return lv * k / current_mA;
        }

        /// <summary>
        /// CIE 1931 x,y to CIE 1976 u',v': u' = 4x / (-2x + 12y + 3), v' = 9y / (-2x + 12y + 3).
        /// The result is written into uv (a new array when uv is null or short).
        /// </summary>
        public static void xy2uv(double[] xy, ref double[] uv)
        {
            if (uv == null || uv.Length < 2) uv = new double[2];
            double d = -2 * xy[0] + 12 * xy[1] + 3;
            uv[0] = d == 0 ? 0 : 4 * xy[0] / d;
            uv[1] = d == 0 ? 0 : 9 * xy[1] / d;
        }

        /// <summary>
        /// Colour difference of two x,y points in JNCD: their u'v' distance / 0.004.
        /// </summary>
        public static double GetJNCDInXY(double[] xyA, double[] xyB)
        {
            double[] a = new double[2], b = new double[2];
            xy2uv(xyA, ref a);
            xy2uv(xyB, ref b);
            double du = a[0] - b[0];
            double dv = a[1] - b[1];
            return Math.Sqrt(du * du + dv * dv) / JNCDInUV;
        }
    }
}
