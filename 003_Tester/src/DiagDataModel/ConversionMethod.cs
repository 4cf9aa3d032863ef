namespace DiagDataModel
{
    /// <summary>
    /// value = raw * Resolution + Offset, for one unit system ("metric").
    /// </summary>
    public class ConversionMethod
    {
        public string UnitSystem { get; set; }
        public double Resolution { get; set; }
        public double Offset { get; set; }
    }
}
