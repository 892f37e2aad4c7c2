/*
 * Marks which ends of a range TimeQueryParameter.Resolve computes from relative times.
 */
namespace OSIsoft.Context.Cog
{
    public enum TimeQueryType
    {
        None,
        StartTime,
        EndTime,
        StartAndEnd
    }
}
