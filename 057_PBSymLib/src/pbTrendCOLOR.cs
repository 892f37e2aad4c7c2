namespace PBSymLib {
    /// <summary>
    /// List of pre-defined named colors for PI trend symbol
    /// </summary>
    public enum pbTrendCOLOR
    {
        /// <summary>
        /// White
        /// </summary>
        pbWhite = 0xFFFFFF,
        /// <summary>
        /// Red
        /// </summary>
        pbRed = 0xFF,
        /// <summary>
        /// Light Green
        /// </summary>
        pbLtGreen = 0xFF00,
        /// <summary>
        /// Blue
        /// </summary>
        pbBlue = 0xFF0000,
        /// <summary>
        /// Light Blue
        /// </summary>
        pbLtBlue = 0xFFFF00,
        /// <summary>
        /// Magenta
        /// </summary>
        pbMagenta = 0xFF00FF,
        /// <summary>
        /// Yellow
        /// </summary>
        pbYellow = 0xFFFF,
        /// <summary>
        /// Black
        /// </summary>
        pbBlack = 0x0,
        /// <summary>
        /// Light Gray
        /// </summary>
        pbLtGray = 12632256,
        /// <summary>
        /// Dark Red
        /// </summary>
        pbDkRed = 0x80,
        /// <summary>
        /// Green
        /// </summary>
        pbGreen = 0x8000,
        /// <summary>
        /// Gray
        /// </summary>
        pbGray = 8421504,
        /// <summary>
        /// Purple
        /// </summary>
        pbPurple = 8388736,
        /// <summary>
        /// Dark Blue
        /// </summary>
        pbDkBlue = 0x800000,
        /// <summary>
        /// Dark Yellow
        /// </summary>
        pbDkYellow = 32896,
        /// <summary>
        /// Teal
        /// </summary>
        pbTeal = 8421376,
        /// <summary>
        /// No Color
        /// </summary>
        pbNone_Color = -1,
    }
}
