namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// How a trace's points are built: whether lines and data markers are drawn, and for each
    /// scale whether it is a time scale, flipped or logarithmic, and where its data range starts.
    /// </summary>
    public class TraceConfig
    {
        public bool ShowDataMarkers { get; set; }

        public bool ShowTraceLine { get; set; }

        public bool XScaleIsTime { get; set; }

        public bool YScaleIsTime { get; set; }

        public bool XScaleFlip { get; set; }

        public bool YScaleFlip { get; set; }

        public bool XScaleLogarithmic { get; set; }

        public bool YScaleLogarithmic { get; set; }

        public double XScaleActualDataMinimum { get; set; }

        public double YScaleActualDataMinimum { get; set; }
    }
}
