using OSIsoft.AF.Search;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
   /// <summary>
   /// Holds the results of a search. Different Controls uses this class as a reference as to where to look
   /// for search results data.
   /// <seealso cref="AFSearchResults"/>
   /// <seealso cref="AFSearchBase"/>
   /// <seealso cref="AFSavedSearchBase"/>
   /// <seealso cref="AFSavedSearches"/>
   /// <seealso cref="AFSearchesListBox"/>
   /// <seealso cref="AFSavedSearchesListBox"/>
   /// <seealso cref="AFSavedSearchesPicker"/>
   /// <seealso cref="AFSearchControl"/>
   /// <seealso cref="AFSearchesManagerControl"/>
   /// <seealso cref="AFSearchResultsControl"/>
   /// </summary>
   public class AFSearchResult : AFSearchBase
   {
      #region Constructors

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Initializes a new instance of the <see cref="AFSearchResult"/> and sets the database.
      /// </summary>
      /// <param name="database">Database to set for this AFSearchResult.</param>
      // ---------------------------------------------------------------------------------------------
      public AFSearchResult (AFDatabase database)
         : base (database)
      {
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Initializes a new instance of the <see cref="AFSearchResult"/> and sets the database.
      /// </summary>
      /// <param name="database">Database to set for this AFSearchResult.</param>
      /// <param name="useNameForText">Defines if use or not Name or Path to show items.</param>
      // ---------------------------------------------------------------------------------------------
      public AFSearchResult (AFDatabase database, bool useNameForText)
         : base (database, useNameForText)
      {
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Initializes a new instance of the <see cref="AFSearchResult"/> and sets the 
      /// <see cref="AFBaseSearchCriteria"/>.
      /// </summary>
      /// <param name="baseSearchCriteria">Contains parameters that define a search criteria.</param>
      // ---------------------------------------------------------------------------------------------
      public AFSearchResult (AFBaseSearchCriteria baseSearchCriteria)
         : base (baseSearchCriteria)
      {
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Initializes a new instance of the <see cref="AFSearchResult"/> and sets the 
      /// <see cref="AFBaseSearchCriteria"/>.
      /// </summary>
      /// <param name="baseSearchCriteria">Contains parameters that define a search criteria.</param>
      /// <param name="useNameForText">Defines if use or not Name or Path to show items.</param>
      // ---------------------------------------------------------------------------------------------
      public AFSearchResult (AFBaseSearchCriteria baseSearchCriteria, bool useNameForText)
         : base (baseSearchCriteria, useNameForText)
      {
      }

      #endregion

      #region Properties

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Return the AFIdentity flag for this type of search.
      /// </summary>
      // ---------------------------------------------------------------------------------------------
      public override AFIdentity SearchIdentity
      {
         // The identity is fixed for this type whichever constructor was used.
         get { return AFIdentity.SearchResult; }
      }

      #endregion

      #region Methods

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Add the afobject to the <see cref="AFSearchBase"/>, if supported.
      /// </summary>
      /// <param name="afobject">AF object to be added to the search.</param>
      /// <param name="callListChanged">If it is true, will call the ListChanged delegate.</param>
      /// <returns>True for success.</returns>
      // ---------------------------------------------------------------------------------------------
      public override bool AddToSearchResults (object afobject, bool callListChanged)
      {
         // This always refuses. The list is never changed and ListChanged is never raised,
         // whatever callListChanged is. The false comes from the type, not from afobject, so
         // retrying with another object gives the same result.
         return false;
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Remove the afobject from the <see cref="AFSearchBase"/>, if supported.
      /// </summary>
      /// <param name="afobject">AF object to be removed from the search.</param>
      /// <param name="callListChanged">If it is true, will call the ListChanged delegate.</param>
      /// <returns>True for success.</returns>
      // ---------------------------------------------------------------------------------------------
      public override bool RemoveFromSearchResults (object afobject, bool callListChanged)
      {
         // Removal is refused the same way, so items that came from the search cannot be dropped
         // through this type, and no ListChanged notification is raised.
         return false;
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Add the afobject to the <see cref="AFSearchBase"/>, if supported.
      /// </summary>
      /// <param name="afobject">AF object to be added to the search.</param>
      /// <returns>True for success.</returns>
      // ---------------------------------------------------------------------------------------------
      public override bool AddToSearchResults (object afobject)
      {
         // The single-argument overloads are overridden as well, so neither entry point can add to
         // these results.
         return false;
      }

      // ---------------------------------------------------------------------------------------------
      /// <summary>
      /// Remove the afobject from the <see cref="AFSearchBase"/>, if supported.
      /// </summary>
      /// <param name="afobject">AF object to be removed from the search.</param>
      /// <returns>True for success.</returns>
      // ---------------------------------------------------------------------------------------------
      public override bool RemoveFromSearchResults (object afobject)
      {
         // This always returns false without looking at afobject, including when afobject is null.
         return false;
      }

      #endregion
   }
}
