/*
 * Exposes DataAccessLiterals.errNoData through the static NoDataString property.
 */
namespace OSIsoft.PIDataServices.DataAccess
{
    public static class StringResources
    {
        public static string NoDataString { get { return DataAccessLiterals.errNoData; } }
    }
}
