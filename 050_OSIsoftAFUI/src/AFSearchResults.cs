using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI
{
  /// <summary>
  /// Represents a collection of results of a search query.
  /// </summary>
  public class AFSearchResults : KeyedCollection<string, AFSearchResult>
  {
    private AFDatabase database;

    /// <summary>
    /// Initializes a new instance of AFSearchResults that will search within the given database.
    /// </summary>
    /// <param name="database">The database to search within. Set to null to search all databases.</param>
    public AFSearchResults(AFDatabase database) : base(CaseInsensitiveStringEqualityComparer.DefaultComparer, 10)
    {
      // A null database is kept as given and means every database is searched; PISystem then also
      // returns null. The base collection compares names case-insensitively and builds its lookup
      // dictionary only once more than 10 items are held, so smaller result sets are searched
      // linearly by key.
      this.database = database;
    }

    #region Search Context

    /// <summary>
    /// Gets the PI System for the current search context.
    /// </summary>
    [Bindable(false)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PISystem PISystem => database == null ? null : database.PISystem;

    /// <summary>
    /// Gets the AFDatabase for the current search context
    /// </summary>
    [Bindable(false)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public AFDatabase Database => database;

    /// <summary>
    /// Gets an identity to uniquely identify the search context.
    /// </summary>
    [Bindable(false)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public AFIdentity Identity => AFIdentity.SearchResults;

    #endregion

    #region Generic Collection Overrides

    /// <summary>
    /// When Items are added to a Collection, retrieve the unique ID for the Item.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>The identifier of the Item.</returns>
    protected override string GetKeyForItem(AFSearchResult item)
    {
      // The name is the key, so adding a second result whose name differs only in letter case
      // throws ArgumentException. Renaming an item after it is added does not update its key.
      return item.Name;
    }

    /// <summary>
    /// Inserts an item into the collection.
    /// </summary>
    /// <param name="index">Zero-based index where the item is to be inserted within the collection.</param>
    /// <param name="item">The object to insert.</param>
    protected override void InsertItem(int index, AFSearchResult item)
    {
      // The base call adds the key to the lookup dictionary as well as the list, so it must not be
      // skipped.
      base.InsertItem(index, item);
    }

    /// <summary>
    /// Removes the item at the specified index of the collection.
    /// </summary>
    /// <param name="index">Zero-based index of the item to remove.</param>
    protected override void RemoveItem(int index)
    {
      AFSearchResult item = this[index];
      base.RemoveItem(index);
    }

    /// <summary>
    /// Removes all elements from the collection.
    /// </summary>
    protected override void ClearItems()
    {
      // The base call clears both the list and the key lookup, keeping them in step.
      base.ClearItems();
    }
    #endregion
  }
}
