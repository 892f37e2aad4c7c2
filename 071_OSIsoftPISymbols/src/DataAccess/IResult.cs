namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// A result of a data source.
    /// </summary>
    public interface IResult
    {
        string DatasourceId { get; set; }
    }
}
