namespace CommonLib.Gamma
{
    /// <summary>
    /// R/G/B 电压 of one pattern.
    /// </summary>
    public struct SRGBVoltageData
    {
        public float dbR;
        public float dbG;
        public float dbB;

        public SRGBVoltageData(float r, float g, float b)
        {
            dbR = r;
            dbG = g;
            dbB = b;
        }
    }
}
