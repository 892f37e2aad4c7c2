/*
 * Maps SQL Server releases to their major version numbers.
 */
namespace OSIsoft.AF.Service
{
    internal enum dcSqlServerVersion
    {
        SqlServer2008 = 10,
        SqlServer2012 = 11,
        SqlServer2014 = 12,
        SqlServer2016 = 13
    }
}
