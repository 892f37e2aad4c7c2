/*
 * Sides, center and corners for a connection; implicit values run from 0 (pbCDLeft) to 8.
 */
namespace PBSymLib {
    public enum pbConnectionDirection
    {
        pbCDLeft,
        pbCDRight,
        pbCDTop,
        pbCDBottom,
        pbCDCenter,
        pbCDTopLeft,
        pbCDBottomLeft,
        pbCDTopRight,
        pbCDBottomRight
    }
}
