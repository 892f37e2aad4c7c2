/*
 * Names three kinds of calculation interval: Running, Fixed and Moving.
 */
namespace OSIsoft.Context.Cog
{
    public enum  CalculationIntervalType
    {
        Running,
        Fixed,
        Moving
    }
}
