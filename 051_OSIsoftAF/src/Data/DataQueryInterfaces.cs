/*
 * Declares the contracts through which attribute data is queried. An IDataQuery is narrowed per
 * attribute, data reference or calculation inputs and then turned into an executable query. That
 * executable query runs against sources, calculations or static attributes and packages failures
 * as TValue results. IInputVisitor has one Visit method per case an input can present. Smaller
 * interfaces cover cached lookup, bulk PI calls, bulk annotations, PI point lookup and measurement
 * conversion.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data
{
   /// <summary>
   /// Provides cached data for attributes.
   /// </summary>
   public interface IAFDataProvider
   {
      /// <summary>
      /// Tries to get the cached data for the attribute.
      /// </summary>
      /// <param name="key">The attribute.</param>
      /// <param name="cachedData">The cached data, if found.</param>
      /// <returns>true, if cached data was found; false, otherwise.</returns>
      bool TryGetItem( AFAttribute key, out AFData cachedData );
   }

   /// <summary>
   /// Turns an exception into a TValue for the attribute, so an error can be returned through the
   /// same type as data.
   /// </summary>
   internal interface IErrorPackager<TValue>
   {
      TValue PackageError( AFAttribute attribute, Exception ex );
   }

   internal interface IErrorValuePackager<TValue>
   {
      /// <summary>
      /// Converts an AFValue into TValue, for an error already carried by a value rather than by an
      /// exception.
      /// </summary>
      TValue PackageErrorValue( AFValue value );
   }

   internal interface IErrorSource
   {
      Exception GetError();
   }

   /// <summary>
   /// Combines both packagers with conversion of a result obtained from PI. The Clone variant takes
   /// the result by ref, so it can replace the caller's reference with a converted copy.
   /// </summary>
   internal interface IAFDataCallToPI<T> : IErrorPackager<T>, IErrorValuePackager<T>
   {
      void ConvertResultFromPI( T piPointResult, AFAttribute attribute );
      void CloneAndConvertResultFromPI( ref T piPointResult, AFAttribute attribute );
   }

   internal interface IAFBulkDataCallToPI<T> : IAFDataCallToPI<T>
   {
      AFTimeRange TimeRangeToPartition { get; }
      AFDataMethods QueryDataMethod { get; }
      /// <summary>
      /// MakeSingleCall serves one attribute. MakeBulkCall serves a list with a
      /// PIPagingConfiguration and yields its results as an IEnumerable of T.
      /// </summary>
      T MakeSingleCall( AFAttribute attribute );
      IEnumerable<T> MakeBulkCall( IList<AFAttribute> attributes, PIPagingConfiguration pagingConfig );
   }

   /// <summary>
   /// The two data-reference query forms differ in how inputs arrive: as an attribute list with its
   /// AFValues, or through an AFDataProvider.
   /// </summary>
   internal interface IAFDataReferenceQueryWithInputs<TValue> : IErrorPackager<TValue>
   {
      TValue QuerySourceDataReference( AFAttribute attribute, AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues, UOM desiredUOM );
      Task<TValue> QuerySourceDataReferenceAsync( AFAttribute attribute, AFDataReference dataReference, AFAttributeList inputAttributes, AFValues inputValues, UOM desiredUOM, CancellationToken cancellationToken );
   }

   internal interface IAFDataReferenceQuery<TValue> : IErrorPackager<TValue>
   {
      TValue QuerySourceDataReference( AFAttribute attribute, AFDataReference dataReference, AFDataProvider inputProvider, UOM desiredUOM );
      Task<TValue> QuerySourceDataReferenceAsync( AFAttribute attribute, AFDataReference dataReference, AFDataProvider inputProvider, UOM desiredUOM, CancellationToken cancellationToken );
   }

   internal interface IAFRedirectedDataQuery<TValue> : IErrorPackager<TValue>
   {
      TValue QueryData( AFData data, AFDataProvider inputProvider, UOM desiredUOM );
      Task<TValue> QueryDataAsync( AFData data, AFDataProvider inputProvider, UOM desiredUOM, CancellationToken cancellationToken );
   }

   /// <summary>
   /// Queries implement IEquatable, so two queries for the same data can be compared as equal.
   /// </summary>
   internal interface IDataQuery<TValue> : IEquatable<IDataQuery<TValue>>
   {
      AFDataMethods QueryDataMethod { get; }
      bool TryGetQueryDate( out AFTime queryDate );
      /// <summary>
      /// The GetQueryFor methods derive a query for a narrower target from this one.
      /// GetExecutableQuery and GetAsyncExecutableQuery produce the forms that run.
      /// </summary>
      IDataQuery<TValue> GetQueryForAttribute( AFAttribute attribute );
      IDataQuery<TValue> GetQueryForDataReference( AFDataReference dataReference );
      IDataQuery<TValue> GetQueryForCalculationInputs( AFDataReference calculationDataReference );
      IExecutableDataQuery<TValue> GetExecutableQuery();
      IAsyncExecutableDataQuery<TValue> GetAsyncExecutableQuery();
   }

   internal interface IExecutableDataQuery<TValue> : IDataQuery<TValue>, IErrorPackager<TValue>, IErrorValuePackager<TValue>
   {
      bool BulkRequiresPaging { get; }
      AFTime QueryTime { get; }
      /// <summary>
      /// The DataErrorType lets callers tell a deleted, excluded or circular attribute, or an
      /// unsupported data method, apart from an unspecified error.
      /// </summary>
      TValue CreateErrorValue( AFAttribute attribute, Exception error, DataErrorType errorType );
      /// <summary>
      /// Both TryGetCached methods consult an AFDataProvider, and a true return supplies the result
      /// in cachedValue.
      /// </summary>
      bool TryGetCachedValueForAttribute( AFAttribute attribute, UOM desiredUOM, AFDataProvider dataProvider, out TValue cachedValue );
      bool TryGetCachedValueForDataReference( AFDataReference dataReference, AFDataProvider dataProvider, out TValue cachedValue );
      IList<TValue> ExecuteBulkQueryForSource( IList<AFAttribute> attributeList, object pagingConfiguration );
      TValue ExecuteQueryForSource( AFAttribute attribute, AFDataReference dataReference, UOM desiredUOM );
      /// <summary>
      /// Receives the input attributes together with their input values and the provider.
      /// </summary>
      TValue ExecuteQueryForCalculation( AFAttribute attribute, AFDataReference dataReference, UOM desiredUOM, AFAttributeList inputAttributes, IEnumerable<TValue> inputValues, AFDataProvider inputProvider );
      TValue ExecuteQueryForStaticAttribute( AFAttribute attribute, UOM desiredUOM );
      TValue GetExcludedValue( AFAttribute attribute );
      TValue UpdateResult( TValue value, AFAttribute attribute, UOM desiredUOM, AFDataReference dataReferenceForSourceUOM );
   }

   internal interface IAsyncExecutableDataQuery<TValue> : IExecutableDataQuery<TValue>
   {
      Task<TValue> ExecuteQueryForSourceAsync( AFAttribute attribute, AFDataReference dataReference, UOM desiredUOM, CancellationToken cancellationToken );
      Task<TValue> ExecuteQueryForCalculationAsync( AFAttribute attribute, AFDataReference dataReference, UOM desiredUOM, AFAttributeList inputAttributes, IEnumerable<TValue> inputValues, AFDataProvider inputProvider, CancellationToken cancellationToken );
   }

   /// <summary>
   /// Each Visit method returns a T for the visited input. VisitCalculation receives the T values
   /// of a calculation's inputs as inputIds, so those inputs are visited before the calculation
   /// itself.
   /// </summary>
   internal interface IInputVisitor<T, TValue>
   {
      bool IsCompleted { get; }
      T VisitNoDataReference( AFAttribute attribute, IExecutableDataQuery<TValue> query );
      T VisitExcluded( AFAttribute attribute, IExecutableDataQuery<TValue> query );
      T VisitCachedValue( AFAttribute attribute, IExecutableDataQuery<TValue> query, TValue cachedValue );
      T VisitSourceDataReference( AFAttribute attribute, IExecutableDataQuery<TValue> query, AFDataReference dataReference );
      T VisitError( AFAttribute attribute, IExecutableDataQuery<TValue> query, IErrorSource errorSource, DataErrorType errorType );
      /// <summary>
      /// Receives the attributes that form the circular path, with an IErrorSource for the error.
      /// </summary>
      T VisitCycle( AFAttribute attribute, IExecutableDataQuery<TValue> query, IErrorSource errorSource, IEnumerable<AFAttribute> cyclePath );
      T VisitInvalidContext( AFAttribute attribute, IExecutableDataQuery<TValue> query, AFAttribute invalidAttribute );
      T VisitCalculation( ICalculationParameters<TValue> calculationParameters, T[] inputIds );
   }

   internal interface IAsyncInputVisitor<T, TValue> : IInputVisitor<T, TValue>
   {
      T VisitSourceDataReferenceAsync( AFAttribute attribute, IAsyncExecutableDataQuery<TValue> query, AFDataReference dataReference, CancellationToken cancellationToken );
   }

   /// <summary>
   /// A visitor whose T is an identifier. PrepareResults gets the paging configuration, and
   /// GetResult maps an identifier returned by a Visit method back to a TValue.
   /// </summary>
   internal interface IVisitorResultExtractor<TIdentifier, TValue> : IInputVisitor<TIdentifier, TValue>
   {
      void PrepareResults( object pagingConfiguration );
      TValue GetResult( TIdentifier identifier );
   }

   internal interface IAsyncVisitorResultExtractor<TIdentifier, TValue> : IInputVisitor<TIdentifier, TValue>
   {
      Task PrepareResultsAsync( CancellationToken cancellationToken );
      Task<TValue> GetResultAsync( TIdentifier identifier, CancellationToken cancellationToken );
   }

   internal interface IBulkAnnotationSource
   {
      bool IsBulkGetAnnotationsSupported { get; }
      AFListResults<AFValue, object> BulkGetAnnotations( IList<AFValue> values );
   }

   internal interface IBulkGetPIPoints
   {
      bool IsPIPointDataReference { get; }
      bool IsBulkGetPIPointsSupported { get; }
      /// <summary>
      /// Returns an object array for the attributes. The two bool properties report whether the
      /// attribute's data reference is a PI point reference and whether bulk lookup is available.
      /// </summary>
      object[] BulkGetPIPoints( IList<AFAttribute> attributes );
   }

   internal interface IMeasurementConverter
   {
      OSIsoft.AF.Data.Measurement.AFMeasurement Convert( OSIsoft.AF.Data.Measurement.AFMeasurement measurement );
   }
}
