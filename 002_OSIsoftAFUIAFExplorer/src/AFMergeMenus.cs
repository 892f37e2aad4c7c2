namespace OSIsoft.AF.UI.AFExplorer
{
  /// <summary>
  /// The MergeIndex values of the host's standard top-level menus, by which plug-ins find the
  /// menus whatever their (localized) captions.
  /// </summary>
  public enum AFMergeMenus
  {
    File = 100,
    Search = 200,
    View = 300,
    Go = 400,
    Tools = 500,
    Help = 900,
  }
}
