namespace PBSymLib {
    /// <summary>
    /// Specifies the trend elements
    /// </summary>
    public enum pbTrendELEMENT
    {
        /// <summary>
        /// Axis on timestamp
        /// </summary>
        pbHAxis = 1,
        /// <summary>
        /// Trend window
        /// </summary>
        pbBackGround = 2,
        /// <summary>
        /// Color of major gridlines on timestamp axis
        /// </summary>
        pbHMajor = 3,
        /// <summary>
        /// Color of minor gridlines on timestamp axis
        /// </summary>
        pbHMinor = 4,
        /// <summary>
        /// Pen 1
        /// </summary>
        pbPen1 = 5,
        /// <summary>
        /// Pen 2
        /// </summary>
        pbPen2 = 6,
        /// <summary>
        /// Pen 3
        /// </summary>
        pbPen3 = 7,
        /// <summary>
        /// Pen 4
        /// </summary>
        pbPen4 = 8,
        /// <summary>
        /// Pen 5
        /// </summary>
        pbPen5 = 9,
        /// <summary>
        /// Pen 6
        /// </summary>
        pbPen6 = 10,
        /// <summary>
        /// Pen 7
        /// </summary>
        pbPen7 = 11,
        /// <summary>
        /// Pen 8
        /// </summary>
        pbPen8 = 12,
        /// <summary>
        /// Color of the text
        /// </summary>
        pbText = 13,
        /// <summary>
        /// Axis on data value
        /// </summary>
        pbVAxis = 14,
        /// <summary>
        /// Color of major gridlines on value axis
        /// </summary>
        pbVMajor = 15,
        /// <summary>
        /// Color of minor gridlines on value axis
        /// </summary>
        pbVMinor = 16,
        /// <summary>
        /// Pen 9
        /// </summary>
        pbPen9 = 17,
        /// <summary>
        /// Pen 10
        /// </summary>
        pbPen10 = 18,
        /// <summary>
        /// Pen 11
        /// </summary>
        pbPen11 = 19,
        /// <summary>
        /// Pen 12
        /// </summary>
        pbPen12 = 20
    }
}
