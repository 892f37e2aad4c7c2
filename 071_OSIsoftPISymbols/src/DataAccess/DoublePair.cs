namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// A point of two numbers (x in First, y in Second).
    /// </summary>
    public struct DoublePair
    {
        public double First { get; set; }

        public double Second { get; set; }
    }
}
