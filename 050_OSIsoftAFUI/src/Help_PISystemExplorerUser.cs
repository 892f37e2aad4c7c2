#pragma warning disable 1591
namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Because the class is static, it cannot be created or inherited. C# const members are
    /// implicitly static, so each entry is written as Help_PISystemExplorerUser followed by the
    /// member name, with no instance and no type initializer to run first. All members are public,
    /// so renaming or removing one breaks any code that names it. Adding a new constant leaves
    /// existing ones untouched.
    /// </summary>
    public static class Help_PISystemExplorerUser
    {
        /// <summary>
        /// Unlike the page constants below, this value names the help file itself, as a bare file
        /// name with no folder, so the place it resolves against is left to the code that uses it.
        /// Because it is a const, C# copies the literal into every assembly that reads it at build
        /// time. A new file name here does not reach already-built callers until they are
        /// recompiled.
        /// </summary>
        public const string HelpFileName = "AF.chm";
        /// <summary>
        /// Page entries begin here. A page value is the five characters GUID-, then a 36-character
        /// identifier in the 8-4-4-4-12 hexadecimal grouping, then the five characters .html, so
        /// this one is 5 + 36 + 5 = 46 characters long. Nothing in the class computes the
        /// identifier from the constant name. Name and value stay in step only by editing the line
        /// itself.
        /// </summary>
        public const string PISystemExplorer2018R2 = "GUID-4D74E8AC-99CD-4BDC-9B8C-37358A5D9CCC.html";
        public const string IntroductionToPIAssetFramework = "GUID-A395ABF6-53A6-4551-AF66-74B03FE39271.html";
        public const string HowAssetsAreRepresentedInPIAF = "GUID-967708EB-A891-41E3-9DA7-7BE9E3D2A890.html";
        /// <summary>
        /// Member names must be unique within the class, and the build rejects a repeated name.
        /// Values get no such check. Two names holding the same page file name compile without
        /// complaint, and a pasted value left unchanged would send both names to one page.
        /// </summary>
        public const string PISystemExplorer = "GUID-21B52B10-20E6-4039-B358-E0159ECA76C2.html";
        public const string PISystemExplorerUserInterfaceComponents = "GUID-51E0F7AF-3714-4B95-9FFB-7D3FA537E134.html";
        public const string FeatureSuggestions = "GUID-4ACD8ADB-0D53-4CF5-B396-9CA64887733B.html";
        /// <summary>
        /// Declaration order has no effect, because each constant is independent and none is
        /// computed from a neighbour. A new topic can be inserted anywhere in a run without
        /// changing any other value. An enum is different: inserting members there shifts its
        /// implicit numbers.
        /// </summary>
        public const string PISystemExplorerBrowserAndNavigator = "GUID-899F1CCE-0E62-4582-8182-8A96608ABC9A.html";
        public const string CustomizeTheNavigator = "GUID-00AFDB00-0604-4469-8940-275A25B9C988.html";
        public const string PISystemExplorerCustomizationOptions = "GUID-3CEB6BB4-6713-4AB2-83E7-B8B2FD7DA901.html";
        /// <summary>
        /// These entries are compile-time constants, so they may appear in switch case labels,
        /// attribute arguments and default parameter values. Turning them into static readonly
        /// fields would keep the same strings but break every such use. It would also stop the
        /// values being copied into calling assemblies at build time.
        /// </summary>
        public const string ShowAttributeValuesInSourceUnitOfMeasure = "GUID-8F8BC277-539F-461E-81F8-E379A0DCF83C.html";
        public const string ChangeTheUnitOfMeasureForDisplayedAttributeValues = "GUID-9CCE4428-1914-4B9F-95A6-569F2A40CE55.html";
        public const string ColumnDisplayConfiguration = "GUID-30646AA6-459B-451A-B308-D78BD2B7B599.html";
        public const string SelectAttributesToDisplayAsViewerColumns = "GUID-CF544003-7DFD-4100-9E95-6B75F6107445.html";
        public const string SelectMultipleObjectsInTheViewer = "GUID-F7EF6D2E-D9E6-425A-9CB3-448DA566B990.html";
        /// <summary>
        /// The compiler checks only that a referenced name exists in this class, never that the
        /// page file behind the value exists in the help file. A mistyped name fails the build at
        /// each use. A mistyped value builds cleanly and is noticed only when the page is looked
        /// up.
        /// </summary>
        public const string ObjectDuplication = "GUID-30F0D137-D626-4610-953A-46C75181A3F0.html";
        public const string IconsThatIndicateObjectStates = "GUID-3C43EC8C-A6EE-430D-BE32-569E1C6267B4.html";
        public const string CheckInOfDatabaseChanges = "GUID-175E649E-5DD5-4C12-B6D5-DDBE6DF87056.html";
        public const string DeletePIAFObjects = "GUID-884C686C-9D40-4B05-BE84-88691ADAF804.html";
        /// <summary>
        /// Names follow C# case rules, so a caller must spell them exactly. KeyboardShortcuts
        /// resolves, while keyboardShortcuts is a compile error.
        /// </summary>
        public const string KeyboardShortcuts = "GUID-AFBDAE6B-858B-46BD-B06E-D149724EB522.html";
        public const string ChangeTheLanguage = "GUID-35121578-0C1B-465E-80E9-F4A9A99D4709.html";
        public const string ValidCharactersInPIAFObjectNames = "GUID-0EA08783-136B-4EBA-B818-63804062E8E6.html";
        /// <summary>
        /// The run from here is named for PI Time topics. The constants hold page names only, with
        /// no parsing logic, so editing them cannot change how any time string is read.
        /// </summary>
        public const string PITime = "GUID-2946A11C-6D35-43D2-AAA2-B002D105CE88.html";
        public const string PITimeAbbreviations = "GUID-86121D69-D863-4682-883C-62C2D7EE8B8F.html";
        public const string PITimeExpressions = "GUID-F6396BBA-28D0-4C44-96FD-C5A6799C426C.html";
        public const string TimeStampSpecification = "GUID-CD852694-A16A-48B6-BC80-7A1EE1700348.html";
        public const string TimeIntervalSpecification = "GUID-4123AE6F-AD38-4674-82DB-A35A4ADE2A14.html";
        /// <summary>
        /// Entries from here are named for server and database connections. The == operator on
        /// strings compares ordinally and with case, so a value typed with lowercase hexadecimal
        /// digits would not equal the uppercase form stored here, even though it names the same
        /// identifier.
        /// </summary>
        public const string ServerAndDatabaseConnections = "GUID-F8699CF2-A8E0-4FA7-8A20-8BFAC227614A.html";
        public const string PIAFServerConnections = "GUID-0876A6BF-808B-475C-8570-15E74FFC33F8.html";
        public const string ConnectToAPIAFServer = "GUID-B18966DE-7D01-4FE4-92E5-1E3F174B5D5D.html";
        public const string AddAPIAFServerToTheConnectionList = "GUID-AFE47E16-7FDD-4731-B8B3-889060729693.html";
        public const string PIAFServerProperties = "GUID-5A7529F6-CEB1-470B-9577-90E24354B603.html";
        public const string ViewGeneralPropertiesOfTheConnectedPIAFServer = "GUID-623D19BA-36BB-4441-BA84-E85D005A4E43.html";
        public const string ManageIdentitiesInPIAF = "GUID-304D5FD3-35B1-4550-A37E-A167311EE415.html";
        public const string ManageMappingsInPIAF = "GUID-CA5D5F42-FFCD-49CB-A33F-CE246DDADF6D.html";
        public const string AddAMappingToAnIdentity = "GUID-46EAF0F2-CDA6-4308-B92B-248F78AA133B.html";
        public const string ViewPIAFServerObjectCounts = "GUID-74BA1B87-7E2A-44F4-BE7C-A793129EB930.html";
        public const string ViewRPCMetrics = "GUID-B8CFC217-D197-4413-ACD4-F06630CF183E.html";
        public const string ViewPIAFServerConnections = "GUID-7C875A11-0295-4B8E-AE11-784302B4F6EB.html";
        /// <summary>
        /// Concatenating two of these constants, for example HelpFileName with a page value, is
        /// itself a constant expression in C#. The joined string is therefore fixed at build time
        /// and can be used anywhere a constant is required.
        /// </summary>
        public const string PIDataArchiveConnections = "GUID-9896FD8A-CFFD-45C4-8065-9B294DEC71BC.html";
        public const string ConnectToPIDataArchive = "GUID-30778756-9BA7-4AE5-96A7-08134613038B.html";
        public const string PIDataArchiveConnectionProblems = "GUID-2D1D7337-3C82-4D52-B798-01A03BE9F4EC.html";
        public const string ConfigureClientsToAllowExplicitLoginPrompts = "GUID-65B2FF64-6D34-47A7-8C25-6CC34B1011E7.html";
        public const string ReviewDigitalStateSetsOnAPIDataArchive = "GUID-29DA62D2-1E57-47A4-BCED-66BA61C698C6.html";
        public const string ReviewDifferencesBetweenDigitalStateSetsAndEnumerationsSets = "GUID-305CB559-5AD5-4DB5-A04A-C2B3D58020C4.html";
        public const string CreateEnumerationSetsFromDigitalStateSets = "GUID-091E5018-4218-4C81-B2E8-DA155AE6D9A3.html";
        public const string AddPIDataArchiveServersToConnectedServerLists = "GUID-66B5AF79-2883-4135-93A3-9AA3F939C6F5.html";
        public const string ViewBufferingStatusForConnectedPIDataArchiveServers = "GUID-9CDE2595-0AA2-40BC-AA36-BF3D80A41E17.html";
        /// <summary>
        /// Worked example for splitting a value: take a 46-character page value and remove the
        /// 5-character GUID- prefix and the 5-character .html suffix. That leaves 36 characters,
        /// which is the hyphenated form that Guid.Parse accepts.
        /// </summary>
        public const string PIAFDatabaseConnections = "GUID-DB2C2798-2CA4-4FDE-A27B-6E0176F58787.html";
        public const string CreatePIAFDatabases = "GUID-2AB089A6-5346-42CB-ACE5-521B842CAF11.html";
        public const string ViewOrEditPropertiesOfPIAFDatabases = "GUID-83F070B4-B43C-4FC1-8700-48F92E16795D.html";
        public const string ConnectToADatabaseOnADifferentPIAFServer = "GUID-E8AF9987-DAB2-40AC-95B1-95D6DBBA2967.html";
        public const string SetTheDefaultDatabase = "GUID-47BC3236-263E-4726-8ECF-3675B68C7458.html";
        public const string RenameDatabases = "GUID-0AF3004F-B710-4A31-BF79-5387A5DD2765.html";
        public const string SearchForPIAFDatabases = "GUID-D17EEA05-5A1A-46B6-A3BB-90FB073A872F.html";
        public const string RefreshTheListOfDatabases = "GUID-C07C374C-4047-4CAD-8BFA-F694417077BB.html";
        public const string DatabaseDeletion = "GUID-BE7C4F27-EA10-4890-9B18-2C22A5C76687.html";
        /// <summary>
        /// None of these constants is null or empty, since each is a non-empty literal, so code
        /// reading them needs no null check. A const string declared as null would still be legal
        /// C# and would break that assumption.
        /// </summary>
        public const string PIAFAndPIDataArchiveCollectiveConnections = "GUID-B5D4B70D-1CF9-46D1-B0EF-7B3607FC7732.html";
        public const string ManageConnectionPreferencesForPISystemExplorer = "GUID-E02672B0-2AAF-4A2C-81E0-812F466D6EB0.html";
        public const string SwitchCollectiveMembers = "GUID-CF777C57-7B32-4785-BAF4-2D2774E75B2D.html";
        public const string SwitchToASpecificCollectiveMember = "GUID-FF2922F3-F27B-4145-9FD0-7F74516ECE80.html";
        /// <summary>
        /// Entries from here are named for database export, restore, libraries and the command-line
        /// import and export utilities. Adding a topic means choosing a name not yet used in the
        /// class and pasting the page value exactly. Nothing else in this class has to change.
        /// </summary>
        public const string DatabaseImportAndExport = "GUID-8A58A015-31AB-4BD1-827D-00134C093285.html";
        public const string ExportADatabaseToXML = "GUID-67F291B8-B240-4EE5-8476-EDDAC58C1172.html";
        public const string XMLExportOptions = "GUID-AD8367E4-F00C-47E9-A296-DD8941CEC0B0.html";
        public const string AllReferencedObjects = "GUID-88EFCCAF-2654-4730-858D-9B20C5F8AC94.html";
        public const string FileFormatForExportAndRestore = "GUID-2151E1F2-4F8D-462E-AB61-9E32C2DA7377.html";
        public const string RestoreDatabasesFromExportedXMLFiles = "GUID-D733CC22-168A-4439-828C-4DFA9679B376.html";
        public const string ExportOfLibraryObjectsToAnotherDatabase = "GUID-376A43EB-2AF7-473D-90E3-3FC584F1F22B.html";
        public const string PIAFSavedLibraries = "GUID-DD781FC1-B56F-4003-8173-74C54E9FB157.html";
        public const string SaveDatabasesAsLibraries = "GUID-31FDD3F1-E58F-4CD0-A6EE-9581E1C88BEE.html";
        public const string LoadDatabaseLibraries = "GUID-601C3CF1-EB5E-4B3E-A751-F074453DB6D5.html";
        public const string ReviewPropertiesOfLoadedLibraries = "GUID-485DD363-5CD3-4AD0-A06C-4F221CB42F2E.html";
        /// <summary>
        /// Entries named for command-line utilities and their parameters store only which page is
        /// meant. No utility option or parameter value is encoded in these strings, so they cannot
        /// be used to build a command line.
        /// </summary>
        public const string AFExportUtility = "GUID-F2F73EF4-58FF-45D2-8502-2FD21929F04E.html";
        public const string GuidelinesForExportingCollections = "GUID-1A443E24-6408-4A27-9DE3-4F2A7F64F923.html";
        public const string AFExportUtilityParameters = "GUID-5315CE91-E5E6-4E63-A929-A579AFF49C0B.html";
        public const string SampleExportPaths = "GUID-0E84A8E1-00D0-4697-BD49-4DCEEDD9546B.html";
        public const string AFImportUtility = "GUID-AB0C5520-F007-4F97-BEF6-7622BA2009DC.html";
        public const string AFImportUtilityParameters = "GUID-BA4A8B54-C974-482D-B361-0A63741F64B5.html";
        /// <summary>
        /// Entries from here are named for browsing and search topics. Code that lists these topics
        /// through reflection sees them as public static literal fields.
        /// FieldInfo.GetRawConstantValue, or GetValue with a null target, returns the string with
        /// no instance.
        /// </summary>
        public const string RetrievalOfAssetInformation = "GUID-9326B437-7E2A-44AB-9341-D9E634729E2A.html";
        public const string AssetBrowsing = "GUID-68DB407E-8A87-402B-A9E3-DB89575DBFDC.html";
        public const string ElementBrowsing = "GUID-AD3CB1CB-9FF1-414C-BA86-284F1362350A.html";
        public const string ConfigureBrowserPageSize = "GUID-E0770E44-F7DC-47DD-8ADA-B5404E7FE6C8.html";
        public const string OpenAdditionalBrowserWindows = "GUID-9A4F2E6D-7134-4691-BEF9-E0E353FABA84.html";
        public const string AssetAndAssetDataSearches = "GUID-7A0C90C4-B61A-4C87-BB9C-325388EEE8C1.html";
        public const string QuickSearch = "GUID-11D1B8A4-F2A2-488E-9A8E-AF7EEAFDCC70.html";
        public const string SearchResultPaging = "GUID-12E69872-492C-43C5-A899-27634042CD30.html";
        public const string MaximumQuerySizes = "GUID-ADAC37F8-1CEA-4917-932D-3299ED1CC197.html";
        public const string SearchesOnASpecifiedDate = "GUID-BBF5792B-50DC-4997-87FF-7BB463ED78F5.html";
        public const string SearchForPIPoints = "GUID-7FE12796-DC9D-4DC8-93ED-6A361C143F69.html";
        public const string SyntaxForPIPointSearches = "GUID-A25E20A5-440F-4132-9B00-30321A38573A.html";
        public const string ManageSearchResults = "GUID-1AEDAAC5-4528-492E-894E-A36BE2DE074E.html";
        public const string SearchForElements = "GUID-34F21AF5-6CE1-4DF8-A5F9-017A288022A5.html";
        /// <summary>
        /// Long names such as this one are still ordinary identifiers with no length limit that
        /// matters here. Shortening one later is a rename, and code that uses the old name stops
        /// compiling.
        /// </summary>
        public const string ConfigureSearchConditionsForAttributeValuesWhenATemplateIsSpecified = "GUID-C956EB71-8F04-4552-BB54-83188596A876.html";
        public const string ConfigureSearchConditionsForAttributeValuesWhenNoTemplateIsSpecified = "GUID-B21064DE-80D2-4E48-8772-C75C956D2F56.html";
        public const string SpecialCharactersInNameSearches = "GUID-FADA9CD4-DAA7-4E19-91C2-17804F1D2DF7.html";
        public const string SearchForAttributesOnElements = "GUID-17C1E1AB-4613-4E51-91FD-05404FFDD586.html";
        public const string SearchForEventFrames = "GUID-14891636-159E-4917-96B2-03B28ADE630E.html";
        public const string SearchForAttributesOnEventFrames = "GUID-00373F12-02A7-47BB-B0E6-0E4DCC7B418B.html";
        public const string SearchForTransfers = "GUID-5EA4BA96-A057-46A5-8132-133BC38F564A.html";
        public const string SearchForAttributesOnTransfers = "GUID-2B71299C-6F7F-4DE5-86D0-A00F5D253FEF.html";
        /// <summary>
        /// Entries from here are named for trends, versions and time context. When a page
        /// identifier changes, editing this class is not enough: every assembly that reads the
        /// constant must be rebuilt, or it keeps the old string it copied in.
        /// </summary>
        public const string TrendsInPISystemExplorer = "GUID-6D68D8F6-E543-47D1-9E43-555881D35CE1.html";
        public const string CreateTrends = "GUID-48BB386B-6F1F-4DC1-B993-A48373BE7DF3.html";
        public const string VersionManagementForEquipmentAndProcesses = "GUID-09A2F557-65BE-4E1F-8021-2C0F685B58B7.html";
        public const string CreateVersionsForElementsOrModels = "GUID-F095CD6C-4BCC-43DD-BF53-5CCBD6E07D67.html";
        public const string CreateTableVersions = "GUID-0B354F04-97A7-4ECC-9841-414418EC46EB.html";
        public const string CompareTwoVersions = "GUID-82600FEB-897C-4A54-9AEF-34FD40BF5003.html";
        public const string DisplayOfDifferentObjectVersionsAndObsoleteObjects = "GUID-86267571-B6E8-49E3-ACFA-DCC80D923570.html";
        public const string QueryDateAndPISystemExplorerTime = "GUID-49C74398-86DC-4521-A924-DC370E85CE44.html";
        public const string ShowSpecificDatesAndTimes = "GUID-68B3E0FC-763C-4D98-A394-0F3137BDBDF8.html";
        public const string TimeContextForAttributeValues = "GUID-C393B013-EED0-4039-B450-F397F96A0170.html";
        public const string SetTimeContextForDisplayedAttributeValues = "GUID-8270DC62-7637-44A8-811F-F9D26830A8C7.html";
        /// <summary>
        /// Entries here are named for time-series viewing options such as boundary type, filter
        /// expression, statistics and weighting. Each option has its own page value, and this class
        /// neither stores nor applies any of those options.
        /// </summary>
        public const string ViewTimeSeriesData = "GUID-7170735A-5A81-4635-B929-927BDE6B2C86.html";
        public const string BoundaryType = "GUID-3D8BDD3B-84B0-46C4-9B53-62E987355F46.html";
        public const string FilterExpression = "GUID-54076BF9-04B4-44B4-88D2-3F121DB6417D.html";
        public const string Statistics = "GUID-E70BF533-21E5-43E4-A7E6-A7E14FC3681D.html";
        public const string Weighting = "GUID-87CA4D5A-BF0C-4205-90C1-4F7F73B18266.html";
        public const string EventHorizonMode = "GUID-AAAB3DF7-2E98-43A0-A4A5-0BA4A74E9EB4.html";
        public const string RestrictionsOnViewingTimeSeriesData = "GUID-5F1B9371-8A79-49F9-AFE3-03FA6F6405E0.html";
        /// <summary>
        /// Entries from here are named for asset model structure, reference types, categories,
        /// templates and elements. The ParentChild, Composition and Weak reference type entries are
        /// separate string constants, not enum members, so no order or number ties them together.
        /// </summary>
        public const string OrganizationOfAssetModelsInPIAF = "GUID-13A27CDB-49C6-4711-9DE5-9F13CD36C84B.html";
        public const string TheStructureOfPIAFAssetModels = "GUID-C5169A8A-ACEE-45C6-A49B-E153F9BCE0D8.html";
        public const string TheDesignOfPIAFAssetHierarchies = "GUID-1D03F380-2139-4033-9480-B36F69662615.html";
        public const string ElementReferencesInTheAssetHierarchy = "GUID-2240BD27-004B-4963-A28B-BEEB9A45A136.html";
        public const string ReferenceTypes = "GUID-724854F5-F7D2-4471-AE8A-E32DF5D104D1.html";
        public const string ParentChildReferenceType = "GUID-9EFDF38A-9AB8-4F44-905F-4195C8427BB7.html";
        public const string CompositionReferenceType = "GUID-D11928F4-D980-45E0-B5D4-46ACD8E1A55A.html";
        public const string WeakReferenceType = "GUID-4318CCE5-2EBC-4239-BA04-8F0B1808BD53.html";
        public const string CreateSingleElementReferences = "GUID-2027095F-B60D-4642-9908-63A8A4EEA5E5.html";
        public const string CreateMultipleElementReferences = "GUID-0709B31A-AAD0-4868-9793-EE1B9713E239.html";
        public const string LocateOtherReferencesToTheSameElement = "GUID-D5CA6EB4-3958-4522-AECF-E0180CA94BCC.html";
        public const string ChangeReferenceTypes = "GUID-04118AF5-B6FD-435A-BE46-9BAD611713C2.html";
        public const string CreationOfCustomReferenceTypes = "GUID-03B093E3-3888-41CB-A219-F8087B3BDC69.html";
        public const string CreateCustomReferenceTypes = "GUID-AD314797-A957-4E5F-88BC-9E64DF3C691C.html";
        public const string CategorizationOfObjects = "GUID-E8735AB7-DB7A-4660-9757-07105AA16AF6.html";
        public const string CreateNewCategories = "GUID-8ECF085B-6DA5-44F4-8C84-686D9956FCCF.html";
        public const string AssignObjectsToCategories = "GUID-6BC3664C-F109-4D41-A5EA-0341CCAA8B8D.html";
        public const string RepresentationOfAssetsInPIAF = "GUID-A1CF167E-5B4F-49D2-8234-40982D8DDFC6.html";
        /// <summary>
        /// With a using static directive for this class, short names such as Extensions,
        /// Statistics, Layers or Transfers come into scope without qualification. They may collide
        /// with same-named members imported from elsewhere. Qualifying them with the class name
        /// keeps references unambiguous.
        /// </summary>
        public const string AssetRepresentationWithTemplates = "GUID-6746B5B5-709D-4892-9340-2DEC2494C148.html";
        public const string TemplateStrategy = "GUID-F3F34EEF-9C03-439B-821B-301F1F131C12.html";
        public const string ElementTemplates = "GUID-3DD3A980-4793-422C-B3FA-BD0590D32DF1.html";
        public const string DefaultAttribute = "GUID-C6D3A9D1-0759-4FC4-8813-854FAEB8345C.html";
        public const string BaseAndDerivedTemplates = "GUID-DFECADEE-4885-436A-8EA8-9921D28B155E.html";
        public const string Extensions = "GUID-D8F1BECE-5568-4EF8-8EBC-C34A5651AA88.html";
        public const string NamingPatterns = "GUID-1C0AABA8-6A4D-419C-BFC1-23BEE4A824DE.html";
        public const string CreateElementTemplates = "GUID-04855214-BF37-484C-8B52-44643198EC50.html";
        public const string FindTemplateReferences = "GUID-3995AFD4-1E2A-4F66-95BC-FF59C02EB799.html";
        public const string DefineTemplatesForOtherObjects = "GUID-1D6E8DAF-1DC4-40CE-8B6C-D2BF5965D53E.html";
        public const string ChildTemplates = "GUID-E035750E-C0AC-4464-B363-F3FFE2DC320E.html";
        public const string CreateChildTemplateReferences = "GUID-9727EC5C-65FC-4913-A4DE-4C7AFEF829E2.html";
        public const string AssetRepresentationWithElements = "GUID-430ABD41-0DFA-4C4F-806B-770FF7364A5F.html";
        public const string CreateElementsBasedOnATemplate = "GUID-B947F61D-12F9-4D73-9042-D6684B607660.html";
        public const string CreateElementsNotBasedOnATemplate = "GUID-242D306D-C1B6-451C-9E64-12F7B560C0D1.html";
        public const string FindWhereAnElementIsUsed = "GUID-C6F37815-7221-4D7E-8B5A-4513B4B85833.html";
        public const string DeletionOfElements = "GUID-F813E0A2-A16A-4EFF-9899-4CB00FE85161.html";
        public const string AttributeValueResetToOriginalProperties = "GUID-7F0606D5-CEE9-4AAC-99C3-3A30FC9D4F72.html";
        public const string ConvertElementsToElementTemplates = "GUID-710BCAA5-33D4-46F6-9063-A14E253058EA.html";
        public const string ChangeElementTemplates = "GUID-29389F4B-08B8-44FB-AE97-830760BAE114.html";
        /// <summary>
        /// Entries from here are named for attribute templates, attribute properties, traits, data
        /// types and enumeration sets. Each trait topic has its own line. Adding another needs one
        /// more constant, with no list or count in this class to update.
        /// </summary>
        public const string StorageOfApplicationSpecificInformation = "GUID-464E611B-951E-4AC4-AF4F-DF16F3783F8B.html";
        public const string CreateExtendedProperties = "GUID-31586D6A-F344-4708-A4B6-AE6D9D1F1FE3.html";
        public const string AssociationOfDataWithPIAFAssets = "GUID-388ED895-A84C-4F70-80A4-B779EC61CCE2.html";
        public const string AttributeTemplates = "GUID-543F851B-16FB-4DD1-8E0D-EDBD20374B5F.html";
        public const string AttributeProperties = "GUID-DEA5EA7A-7EFE-42D1-963B-DB992577326B.html";
        public const string ConfigurationItemAttributeProperty = "GUID-FE413519-C7BE-472D-B3B0-635CCEF2E3B9.html";
        public const string ExcludedAttributeProperty = "GUID-EBA5FF72-3806-4051-A23A-2612921A6FC8.html";
        public const string HiddenAttributeProperty = "GUID-90F5B13C-3645-4F6D-A4A9-D2E5CD0B8392.html";
        public const string IndexedAttributeProperty = "GUID-7DDF5F4A-F4E2-4F8C-8CC9-82DB50A31CCC.html";
        public const string ManualDataEntryAttributeProperty = "GUID-495AA87F-6BD3-41F2-A7BF-8BD938C8A822.html";
        public const string AttributeTraits = "GUID-0D32012F-7520-4555-8086-FBC6286FC50A.html";
        public const string SetLimitAttributeTraits = "GUID-836E3E97-2D42-4449-8694-474BA43CB863.html";
        public const string SetForecastAttributeTraits = "GUID-01B2D05D-2A89-457F-B926-39F562963B88.html";
        public const string SetLocationAttributeTraits = "GUID-4B0A41F8-67E1-4838-874D-12DA87D4E4C9.html";
        public const string SetReasonAttributeTraits = "GUID-A79EDD90-13D7-405E-A766-7CDBCBA23D6B.html";
        public const string SetHealthAttributeTraits = "GUID-11453D6F-3FDC-4A47-B081-9A7BF173CD0A.html";
        public const string ControlTheDisplayOfAttributeAndAttributeTemplateValues = "GUID-999A7639-1BE1-4648-9703-17EA90098BF1.html";
        public const string CreateAttributeTemplates = "GUID-F4BCE5C0-46BF-4E84-91A7-7B7063F38115.html";
        public const string PIAFDataTypes = "GUID-1787AE16-9080-42DA-BEC1-D23D6A5DC0A0.html";
        public const string DefineConstantValuesForAttributeTemplates = "GUID-ADEDE4DB-34B4-416A-B301-B87B7AFF9924.html";
        public const string ConfigureValuesForBasicDataTypes = "GUID-A13D9FD9-CE7F-4B94-B4E0-9F08F41DC6D3.html";
        public const string ConfigureValuesForArrayDataTypes = "GUID-B30E9780-0AD6-4F9A-B16B-4B4AD3170E03.html";
        public const string ConfigureEnumerationSetValues = "GUID-11A506F2-740F-4899-81DA-81823440319E.html";
        public const string ConfigureValuesForObjectDataTypes = "GUID-AB06E322-F9FC-4D27-B690-06E63937CE50.html";
        public const string AddAttributeExtensionsToTemplateBasedElements = "GUID-0B5EA0D0-AFB8-48A1-A7B7-78062054083F.html";
        public const string EnumerationSetsInPIAF = "GUID-9777EA12-0A0C-47E4-8A43-F0CF673E1DD0.html";
        public const string ManageEnumerationSets = "GUID-C836D4F5-F6FD-492F-8DCF-AB6154F316AE.html";
        public const string RenumberEnumerationValues = "GUID-9E781E42-0116-4FD7-84BA-BB54DD5CA04D.html";
        /// <summary>
        /// Entries from here are named for data reference configuration, path syntax and
        /// substitution parameters. Each kind of path syntax has its own constant. This class has
        /// no lookup by kind, so code that picks one must name it directly.
        /// </summary>
        public const string ConfigurationOfDataReferences = "GUID-FBC4ED44-9448-4C17-95FE-BA55AA5CABF1.html";
        public const string AttributeConfigurationStringsInPISystemExplorer = "GUID-93501B2F-AAF3-4AAC-BA91-D9C0C5081021.html";
        public const string ConfigurationStringsForPIPointDataReferences = "GUID-494A353B-C059-4F3A-A68A-128FED34D0C0.html";
        public const string DataReferenceParametersThatSpecifyValuesToReturn = "GUID-4B8ADF2F-B677-4C80-ACAE-CB1A568D8024.html";
        public const string DataReferenceParametersThatSpecifyPIPointToCreate = "GUID-BD837ED6-0743-4DEE-A8A1-D22E9A055D8B.html";
        public const string PathSyntaxForReferencesToOtherAttributes = "GUID-19E11D39-DF20-470A-A4DD-1DE8D0CFCFEE.html";
        public const string PathSyntaxForPIDataArchiveComputers = "GUID-3CCBB19E-E4A1-4EE1-8D67-EAD3036F2E01.html";
        public const string PathSyntaxForPIAFDatabases = "GUID-FE322554-BCB6-4F16-A57C-1370430B7985.html";
        public const string SyntaxForRelativePaths = "GUID-F32E7069-3989-47A1-86C2-A5A052FE40FF.html";
        public const string PathSyntaxForDynamicObjects = "GUID-09CEB178-DF84-41AC-96EB-D00F448E04D2.html";
        public const string PathSyntaxForCollectionTypes = "GUID-6B050AE9-C953-4A14-B8C3-41EFD97D67E9.html";
        public const string PathSyntaxForFilters = "GUID-A920B723-6AD2-489A-B6CC-8442876463EC.html";
        public const string WildcardCharactersInNameFilters = "GUID-02963B94-B735-464A-B153-11BDA6B807C7.html";
        public const string SubstitutionParametersInDataReferences = "GUID-7DE05797-E9D8-4E7E-B5F3-83BF4B7B8A68.html";
        public const string SymbolsUsedInSubstitutionParameters = "GUID-55B688A6-EC06-4578-9F3E-7EE7C9F6B63E.html";
        public const string NameSubstitutions = "GUID-9E8E0D8D-30C6-42E6-AF14-AABF8F6822AA.html";
        public const string ReferencesToAttributeValues = "GUID-396EE419-F3A3-42F7-BAA4-B2584CEA8AF9.html";
        public const string ListOfPIAFSubstitutionParameters = "GUID-988901FE-AB70-4E1C-83B8-D2B3B212269D.html";
        public const string FormatStringsForTimeSubstitutionParameters = "GUID-7DCC10FE-A462-485B-8013-49294BE21C54.html";
        public const string FindTheDefaultPIDataArchiveServer = "GUID-FD4D9E44-D9D7-43A9-9B43-B683CE272CE1.html";
        /// <summary>
        /// Entries from here are named for PI point data references, value retrieval, time ranges
        /// and automatic point creation. The constants only point at pages, so nothing here affects
        /// how any data reference reads or writes values.
        /// </summary>
        public const string PIPointDataReferences = "GUID-9FA38FDC-4325-4222-BBBF-926DC1183685.html";
        public const string DirectPIPointReferences = "GUID-5782C764-F0B9-4901-8A1C-0DA4CE955347.html";
        public const string IndirectPIPointReferences = "GUID-16305058-EFA6-41D5-9B35-43E94A521E41.html";
        public const string CreateDirectPIPointDataReferencesFromTagSearchResults = "GUID-755B819E-F55A-4F33-AE13-449C1AB19753.html";
        public const string ConfigureDirectOrIndirectPIPointDataReferences = "GUID-180C3C11-7CAE-4D18-B486-B9D61A88A208.html";
        public const string UnitOfMeasureConsiderations = "GUID-3D9AF68B-F837-4198-89C4-B9F1729FA774.html";
        public const string ConfigurationOfRetrievalMethodsForAttributeValues = "GUID-AD707138-4462-4C66-97D2-399D9FFAB67D.html";
        public const string RelativeTime = "GUID-F480683A-FB9C-4901-A94B-C645C7493592.html";
        public const string ConfigureValueRetrievalByTime = "GUID-FC008919-B08E-4B47-B25E-9E2CDABA13D4.html";
        public const string SetUpATimeDelay = "GUID-EC162B39-0039-4FEC-98AE-9D2D6E5ABE7E.html";
        public const string ConfigureValueRetrievalByTimeRange = "GUID-1D8F7BCD-288C-4CA7-82C9-33C63B159867.html";
        public const string CreateRangesOfConfigurableDurations = "GUID-298574A5-E66B-46DB-BFE7-BA5EA6B4DD9E.html";
        public const string ConfigureDynamicTimeRangeCalculations = "GUID-600F0B70-0B7E-460B-9D71-D508FD8A72DF.html";
        public const string ExampleVariableEndTime = "GUID-0C3877D9-DF0A-410D-AD78-0EB720990A2F.html";
        public const string CreateDefaultTimeRangesForElementAttributes = "GUID-3EA38DFB-B663-48DE-87DE-340AAD83F72C.html";
        public const string TimeRangesForEventFramesAndTransfers = "GUID-C17CF5B6-8146-4E1D-A620-528575C16042.html";
        public const string PIPointValueUpdatesFromADataReference = "GUID-E7CC2C30-C568-4CBA-9C16-F0CA1788B05B.html";
        public const string AttributeValueUpdatesFromPIPointDataReferences = "GUID-1927D0C2-5EBE-4C6D-ACE0-526E82AE5718.html";
        public const string AttributeIndicatorsForUpdatesOfPIPointDataReferences = "GUID-C47E4FB9-5634-4274-887C-C0B0AF9A4A7B.html";
        public const string ConfigureAutomaticCreationOfPIPoints = "GUID-C92DDD32-94A9-4A3F-8619-EAA379FE0D8E.html";
        public const string EditPIPointProperties = "GUID-CE70927A-1148-4A88-B1FF-17C6AB596A1D.html";
        public const string PreviewSubstitutionParametersInPIPointDataReferences = "GUID-22FFB2BF-24E8-4E44-9AC3-941674E85FE9.html";
        public const string PIPointArrayDataReferences = "GUID-AEB2411F-5E73-42A1-ACE9-6C2F7F263290.html";
        public const string CreatePIPointArrayDataReferences = "GUID-F4E3A9BD-F2BF-4A68-925D-54DBF43CBED2.html";
        /// <summary>
        /// Entries from here are named for formula, string builder, table lookup and URI builder
        /// data references, including linked-table connection and security topics. These are only
        /// page names, so security-related entries here carry no settings and grant or restrict
        /// nothing.
        /// </summary>
        public const string FormulaDataReferences = "GUID-658EA198-6F42-420E-A5B1-51FA0BC0C946.html";
        public const string FormulaDataReferenceOperators = "GUID-F9A37844-F1A3-4D04-A723-0FEC622CF65B.html";
        public const string FormulaDataReferenceFunctions = "GUID-FB7607EB-F590-4700-B0A4-4D811FD8EA5A.html";
        public const string UnitsOfMeasureInFormulaDataReferences = "GUID-7B637B02-98E4-418A-9F51-122FF4F4EABE.html";
        public const string ConfigureFormulaDataReferences = "GUID-7BD83062-02CD-4858-8A6E-04F53C419661.html";
        public const string DefineParametersForFormulaDataReferences = "GUID-11505BD7-FE50-4E9E-881F-1958190ADD06.html";
        public const string DefineEquationsForFormulaDataReferences = "GUID-A02AF17A-833B-4AAC-82BB-DFDC77821EDC.html";
        public const string StringBuilderDataReferences = "GUID-A8FA993F-9028-4398-8F41-A9839DFD3F29.html";
        public const string AttributeReferencesInStringBuilder = "GUID-96C8C82A-A64B-47D9-9A89-2B9D464AD1A7.html";
        public const string FunctionImplementationInStringBuilder = "GUID-EB105CAE-6DC9-43E6-88F4-4C52A7EDAB6F.html";
        public const string CreateStringBuilderDataReferences = "GUID-822A61E0-A254-41C2-83C3-57CFE24E9BF8.html";
        public const string TableLookupDataReferences = "GUID-3AC87AF5-1184-4638-A3B0-64C847B4CFE4.html";
        public const string CreatePIAFTables = "GUID-1432C8C0-A11D-41DD-9C8F-BE061B5B57C9.html";
        public const string ConversionSettingsForTimeZones = "GUID-4B6C8F6A-301C-46B1-87D9-FC71CF09CED8.html";
        public const string CreateTableColumnDefinitions = "GUID-92A94C07-2947-4DC8-857D-0FC54CFE7372.html";
        public const string PopulateTablesManually = "GUID-A1154D08-0BC0-48E8-9732-F46C3695875E.html";
        public const string DataReferencesFromOutsideThePISystem = "GUID-03F790A5-36AC-4F12-A131-DB5D7ACEFFA7.html";
        public const string AuthenticationForLinkedTables = "GUID-D2F0AFF2-343A-4E62-9CD4-B3B234931488.html";
        public const string RestrictionsOnNonImpersonatedConnections = "GUID-B6374C40-8922-40CC-8E76-45CC646DA03F.html";
        public const string RiskOfUsingNonImpersonatedConnections = "GUID-0CFC342A-C9F9-443D-B85A-B4DD43C2AA9A.html";
        public const string DataAccessRecommendationsForLinkedTables = "GUID-D1BDFD1B-8720-4CAD-8A06-0FCE958664BC.html";
        public const string SecuritySettingsForLinkedTables = "GUID-3611C779-D7A7-46FE-90AB-378692D4EA55.html";
        public const string CreateReusableTableConnections = "GUID-AE3E3B63-910C-4877-A234-E5439660ED15.html";
        public const string AccessToMicrosoftAccessOrExcelData = "GUID-619C062E-D4B3-4B66-A16F-672CF816584A.html";
        public const string LinkOrImportData = "GUID-88B013B1-137F-4506-993F-F7216BE33200.html";
        public const string LinkToDataOnA64BitPIAFServer = "GUID-A552E94E-2C9B-40A9-B548-7A92FD512A58.html";
        public const string AccessToSQLServerData = "GUID-5F587E8F-3986-4D9F-A392-200A5F4F1E0F.html";
        public const string UseWindowsImpersonatedSecurityConnection = "GUID-11DDA673-E526-426E-B447-1825BAC9E109.html";
        public const string CreateALocalUserGroupForImpersonatedClients = "GUID-F581F83F-08C2-4C8F-B398-BAA53B5B22C2.html";
        public const string UseWindowsNonImpersonatedSecurity = "GUID-BA3E3583-CB23-4067-83FB-DC37B314DF2A.html";
        public const string CreateALocalUserGroupForPIAFApplicationServiceAccount = "GUID-496B309E-807F-42FF-893F-DA7DB1859E76.html";
        public const string UseSQLServerSecurity = "GUID-0AC9AC2E-DD58-4549-AE1D-77114EEDE009.html";
        public const string CreateASQLServerUser = "GUID-89C72FA8-A041-4A2D-8162-EC2DDAF6C254.html";
        public const string ConfigureSecurityOnTheTargetTableSDatabase = "GUID-FE46D488-8653-4B90-B7F5-B5D3D7C31941.html";
        public const string ImportOrLinkSQLServerTables = "GUID-37DC6E4B-8CB8-4103-9768-A90349D76806.html";
        public const string ConfigureTableLookupDataReferences = "GUID-2273BDB5-C9D4-4D4E-A4D9-28CF03885DFA.html";
        public const string SelectFirstRowMatchingCriteria = "GUID-B20A5412-7517-4E00-ABB6-D8EAA04B9B94.html";
        public const string ExamplesOfLinearAndBilinearInterpolationInTableLookupDataReferences = "GUID-F7AEFED1-79D4-48AA-8B6B-508C0A44DF30.html";
        public const string SummarizeAllRowsMatchingCriteria = "GUID-4CC667CA-1932-4789-8659-DA544057F884.html";
        public const string TableProvidedTimeSeriesData = "GUID-C876C146-1906-4C05-83BE-904E285CE915.html";
        public const string WHEREClauseSyntax = "GUID-C0476274-E77C-4FEE-91B7-17367BA4B133.html";
        public const string ParametersForLinkedTableQueries = "GUID-D88A1275-A1CA-4D06-8987-0E5B88F5C978.html";
        public const string AddTableParametersToALinkedTableQuery = "GUID-4D981408-9176-4B27-833A-C476719CE1C6.html";
        public const string URIBuilderDataReferences = "GUID-9282CAC6-1501-408F-97B3-9665C916F242.html";
        public const string CreateURIBuilderDataReferences = "GUID-42CBCED1-6B92-4CD3-9DBC-661FE95C20A9.html";
        /// <summary>
        /// Entries from here are named for units of measure and their classes, conversions and
        /// groups. No conversion factor or unit abbreviation lives in these strings. Each value
        /// only identifies a page.
        /// </summary>
        public const string UnitsOfMeasureInPIAF = "GUID-B6ABBFA8-22EE-42E3-84F3-BBAA638EFE58.html";
        public const string CaseSensitivityOfUOMAbbreviations = "GUID-610FB85F-DE2C-4F72-B66D-F9F529713D60.html";
        public const string ConfigurationOfCaseSensitiveUOMAbbreviations = "GUID-67A78FB6-5C31-488E-8E51-AD5CF97394F2.html";
        public const string BaseClassesAndDerivedClasses = "GUID-7022D85A-E37E-440C-83C6-6AC3ED7685EE.html";
        public const string UOMBaseClasses = "GUID-D3C16961-B70F-42F0-A8F4-1E44C45CF427.html";
        public const string CommonUOMDerivedClasses = "GUID-5F5439AF-EE90-47CB-8918-83DC23B2064A.html";
        public const string CreateUOMClasses = "GUID-22AEFFBD-32FF-4C59-BEE4-CEC74A7F7E60.html";
        public const string CreateUnitsOfMeasure = "GUID-B32966E1-CD94-45E6-B87D-F47B06B6FA7A.html";
        public const string UOMConversionCalculationWithAFormula = "GUID-23ACC4FC-3D24-4446-9128-32CDB70FF230.html";
        public const string CalculateConversionValuesForAUOM = "GUID-04127A98-46EE-4C70-889A-995B718C13A0.html";
        public const string UOMGroups = "GUID-0487BA40-BDA9-4D29-B08C-8901B24401C3.html";
        public const string ManageUOMGroups = "GUID-88C42490-B2F7-454B-BA03-A51159BE63A8.html";
        public const string OriginOfUOMs = "GUID-8641EA93-35E1-43C0-A20D-804D193247CE.html";
        /// <summary>
        /// Entries from here are named for identities, mappings, access rights and security
        /// settings at each level. Since the values are public constants, any code that references
        /// this assembly can read them.
        /// </summary>
        public const string SecurityConfigurationInPIAF = "GUID-B3B375CB-44CC-4AB7-982B-AC6FC55A2931.html";
        public const string PIAFIdentitiesAndMappings = "GUID-AF9F91EB-E6F9-4B5C-9338-A2C8F86004F5.html";
        public const string BuiltInPIAFIdentities = "GUID-748615A9-8A01-46EB-A907-00353D5AFBE0.html";
        public const string SecurityHierarchy = "GUID-2F660DEC-478C-42EF-B37C-7015698C4C82.html";
        public const string SecurityInheritanceOfPIAFObjects = "GUID-B1D6E6F0-8F1E-401D-8574-92BE6DF31A9F.html";
        public const string PermissionInheritanceOfElementObjects = "GUID-F1E050E9-B7E1-4417-A0E8-3886D54904AF.html";
        public const string PIAFAccessRights = "GUID-23016CF4-6CF1-4904-AAEC-418EEB00B399.html";
        public const string DenyPermissionOption = "GUID-BA1D0521-3D5F-4C10-80EA-22D5331E54EB.html";
        public const string SecurityConfigurationWindow = "GUID-D676F4B0-C5F0-40D9-8E40-468B989FDE2C.html";
        public const string PermissionsTab = "GUID-23580D42-0CC6-4A87-A2A8-A8BFF3191153.html";
        public const string EffectiveAccessTab = "GUID-20397C2A-AA5A-4003-A39A-2E043C73460E.html";
        public const string ViewEffectiveAccessByUser = "GUID-4F6A344F-B229-48F5-91FD-67B77844E39D.html";
        public const string PIAFServerSecurity = "GUID-E694BBDE-6D5A-440D-AB4B-886AFA64CBC2.html";
        public const string ConfigureSecurityForAPIAFServer = "GUID-7E983D8E-B030-4F46-A44F-4103A8893155.html";
        public const string PIAFDatabaseSecurity = "GUID-2ED5F58B-FC62-4080-94E4-B6FF04C469CA.html";
        public const string ConfigureSecurityForNewPIAFDatabases = "GUID-B1EE1C14-863F-4804-B9D9-BA305BF3EA20.html";
        public const string ConfigureSecurityForASinglePIAFDatabase = "GUID-5FAD0EF9-0524-4783-9DDE-09F119B50171.html";
        public const string PIAFCollectionSecurity = "GUID-4465F30E-147F-4A61-814C-E23AF1AC380E.html";
        public const string ConfigureSecurityForCollections = "GUID-0AA6E6E8-2B4F-43C5-958B-E1A7AEAD144B.html";
        public const string PIAFObjectSecurity = "GUID-78140719-E4AB-41EE-9A1B-F1D24C99B605.html";
        public const string ConfigureSecurityForObjects = "GUID-D489CE8F-EE77-4003-9AE2-C70BFEE0418E.html";
        public const string ConfigureSecurityForAnalysesAndAnalysisTemplates = "GUID-F58D0B08-CB5E-432A-8DE1-4164F54446C9.html";
        public const string ConfigureSecurityForTheUOMDatabase = "GUID-18278AF9-173B-4F7E-AAF8-028AD24C0910.html";
        public const string DifferencesFromPIDataArchiveSecurityModel = "GUID-AF20B02F-EBB2-4AF8-85FB-FF1A8B231B42.html";
        /// <summary>
        /// Entries from here are named for event frames, their templates, value capture,
        /// acknowledgement, transfers and annotations. Each topic keeps its own separate constant.
        /// Merging two topics into one entry would be a rename or removal, and any code using the
        /// dropped name would break.
        /// </summary>
        public const string EventFramesInPIAF = "GUID-8EDE2B3E-0893-41E9-AB22-9688483AD2ED.html";
        public const string StructureOfEventFrames = "GUID-B7A88AED-8414-41C9-B1E6-C1C24B67977F.html";
        public const string AdvantagesOfEventFrames = "GUID-A45B56F7-73DB-4587-92A8-AB6AA819E82D.html";
        public const string ExamplesOfEventFrames = "GUID-08C277C6-49EA-4A22-A8E9-E02AF4771382.html";
        public const string EventFramesOrBatch = "GUID-235A8EE5-F019-4CAA-83F6-013EBD72DF23.html";
        public const string WaysToCreateEventFrames = "GUID-9F6664C8-D84C-470E-A0FE-8160C8816EC7.html";
        public const string VisualizationOfEventFrames = "GUID-EC54F81B-9B79-4681-9B8A-70D62673C191.html";
        public const string EventFrameTemplates = "GUID-2121333D-7872-4AF1-A559-80F5CC9D756B.html";
        public const string PrimaryReferencedElement = "GUID-A22EF3C4-FEAE-45C4-A9CA-6E39A1A617F0.html";
        public const string DataReferencesToAttributesInThePrimaryReferencedElement = "GUID-0B24D1BD-27D0-4930-AD1D-7A14A4290F12.html";
        public const string DataReferencesToAttributesInOtherElements = "GUID-61A30F7D-9F67-4C97-9478-D384F64AF143.html";
        public const string CreateEventFrameTemplates = "GUID-BF9CB337-0C2D-4788-A4D7-22BFA4EEF7F0.html";
        public const string ChangeEventFrameTemplates = "GUID-450975B0-BAFC-45C2-9EC2-70F46E1FDBFB.html";
        public const string CreateEventFrames = "GUID-116DD1C8-1744-4F4F-A0C3-A1311AF39E03.html";
        public const string CreateAttributesOnEventFrames = "GUID-893CB19A-323F-46B4-B328-20149757B2E4.html";
        public const string ValueCaptureForEventFramesAndTransfers = "GUID-2838EA26-39EE-4E14-8EE3-1062BD4E2D9C.html";
        public const string CaptureValues = "GUID-2F643022-62D4-4A66-B4FC-27A137D359BA.html";
        public const string LockEventFramesOrTransfers = "GUID-C7E6B99B-FCCB-48E9-8379-BE94165BBB2E.html";
        public const string AcknowledgementOfEventFrames = "GUID-7EE7905F-5FF6-465E-BCA3-5FC8E517CE79.html";
        public const string AcknowledgeEventFrames = "GUID-13CB0E42-D181-47D9-B3FE-E39B72D4383B.html";
        public const string Transfers = "GUID-938401A1-715E-4DDC-9046-6DF101B91899.html";
        public const string CreateTransferTemplates = "GUID-695C6179-0348-40F2-97A0-961DFA664040.html";
        public const string CreateTransfers = "GUID-B6C9A634-77DD-463F-8F39-D48A092A1998.html";
        public const string CreateTransferPorts = "GUID-0BEF841E-387A-4B2E-991D-29DCB824A80E.html";
        public const string TransferPortsTabProperties = "GUID-1129E0E5-94FC-407E-89FE-16EAA3FFECB0.html";
        public const string AnnotationsInPIAF = "GUID-6AE452FA-33FE-4B45-A063-A012FCF49F55.html";
        public const string ElementAnnotations = "GUID-58D39F8F-1F9E-4E00-9F35-CCA7C69F0CE1.html";
        public const string AddAnnotationsToElements = "GUID-0131664D-DDE8-44BD-8DE2-FB6307CECD2F.html";
        public const string EventFrameAnnotations = "GUID-144212F9-8AC6-44BB-8CDA-FA85B4102751.html";
        public const string AddAnnotationsToEventFrames = "GUID-406D8E9F-9255-4443-9342-01650436527B.html";
        public const string TransferAnnotations = "GUID-8C552DDC-16AB-4258-A579-8D3914727182.html";
        public const string AddAnnotationsToTransfers = "GUID-65A9D203-6670-414F-A334-7E83C2853172.html";
        /// <summary>
        /// Entries from here are named for analyses, analysis templates, scheduling, expressions,
        /// rollups, event frame generation, SQC and backfilling. These strings are independent of
        /// any analysis configuration and hold no expression text.
        /// </summary>
        public const string AssetAnalytics = "GUID-97E879EB-7F25-4F44-B552-B607851058F5.html";
        public const string IntroductionToAnalyses = "GUID-EC09726D-FB18-42F2-9B49-3EB13D1F67EA.html";
        public const string ConfigureAndManageAnalysesOnAnElement = "GUID-FFE0BBCC-E02C-4A0A-BF56-E02ED6C90F9C.html";
        public const string AnalysisTemplates = "GUID-564CF9AB-B0D2-4D6B-A80C-C46528224834.html";
        public const string UpdatesOfAnalysesAndAnalysisTemplates = "GUID-B0951E0B-C075-4BFA-9B48-BDEA659A7D5B.html";
        public const string ExcludedAttributesInAnalyses = "GUID-8552FFCD-FA11-4716-9B51-1F0BF9A28D8A.html";
        public const string AnalysisScheduling = "GUID-C05BDC5C-4AF0-43A3-9955-F069562063B8.html";
        public const string OutputTimeStampsForAnalyses = "GUID-B0B00095-6C2D-4D22-A33C-7A488BDA315A.html";
        public const string SpecifyTimeStampForAnalysisOutputs = "GUID-B51ED7CB-0AD6-4667-87F8-3DE3A7042142.html";
        public const string TrendChartsInPreviewResults = "GUID-E734DBA3-CA6F-4708-9B29-97A54C1C41BC.html";
        public const string ExpressionsForAnalyses = "GUID-DCB47AF6-CAEA-4AA1-A143-BA85631BE6BC.html";
        public const string ExpressionSpecification = "GUID-8554A554-C1C2-4D99-B12F-9633C88E9CC2.html";
        public const string ExpressionSimplificationWithRefactoring = "GUID-34E6E6A4-1D0B-4EF5-924A-800B4EC902AA.html";
        public const string FutureDataAndAnalyses = "GUID-30D62EC3-09B5-4435-BBD4-AC48153FC033.html";
        public const string ExpressionAnalyses = "GUID-6005B6DD-1A17-418D-8709-9F02F8B49AAC.html";
        public const string CreateAnExpressionAnalysisTemplate = "GUID-462BC945-8048-4B52-B27C-6B64AD4313DD.html";
        public const string CreateAnExpressionAnalysis = "GUID-B9586690-0A1B-4E86-99D6-6C4534A47AFD.html";
        public const string RollupAnalyses = "GUID-D2D5BC26-DC67-412D-BD72-317182D5B09C.html";
        public const string RollupAnalysisFunctions = "GUID-CD813013-5CCA-4D69-A4DE-E055A9D51F5E.html";
        public const string CreateARollupAnalysisTemplate = "GUID-7CE3C29F-F083-4225-9F42-E95769E41AD6.html";
        public const string CreateARollupAnalysis = "GUID-6ADEC99F-F655-45F8-A140-7EFD323203A4.html";
        public const string EventFrameGenerationAnalyses = "GUID-A1EAACEA-470D-4EC8-A13D-A5D2E6046022.html";
        public const string ImplicitModesOfEventFrameGenerationInAssetAnalytics = "GUID-505C469E-A55C-4C48-A6E7-C5FAE704278B.html";
        public const string CreateAnEventFrameGenerationAnalysisTemplate = "GUID-3BBB7DBA-C462-4603-B119-2C871CD280BF.html";
        public const string CreateAnEventFrameGenerationAnalysis = "GUID-79A703E8-C7DD-4879-A015-129624524B2F.html";
        public const string StartAndEndTriggerConditions = "GUID-DDAC19F6-5771-42A3-BC29-E1F5D2373AC3.html";
        public const string ChildEventFrameGenerationWithMultipleStartTriggers = "GUID-4FA33423-B7BF-4688-BC87-B2694C8E091F.html";
        public const string SQCAnalyses = "GUID-D6BE9E0B-91A1-4FC0-A852-EBC356C19194.html";
        public const string CreateAnSQCAnalysisTemplate = "GUID-9A28F1F8-9181-484D-A598-437DCC24C965.html";
        public const string CreateAnSQCAnalysis = "GUID-3FAAFFFE-005D-4EA5-907D-C0EDEC7CE0BE.html";
        public const string SampleAnalyses = "GUID-BEBB40B4-ABC6-4C4C-AF70-EDEB78171FF4.html";
        public const string BuildAnExpressionAnalysisToStudyEfficiencyDeviation = "GUID-D5306579-EC3D-427D-8C0A-3FF1B0A7E715.html";
        public const string CreateATemplateForPowerRollupAnalyses = "GUID-6218D169-D182-484F-A93B-1BDA49D1F436.html";
        public const string CreateEventFramesAutomaticallyToTrackInefficiency = "GUID-DF98100A-689D-422F-A04C-671BB272DB8B.html";
        public const string BackfillingAndRecalculationOfAnalyses = "GUID-A78CFF46-2D62-4CFC-83FE-52F6219E5F39.html";
        public const string BackfillOrRecalculateDataForAnAnalysis = "GUID-AE048C0A-33B0-42B0-BEA7-1D51B21252E0.html";
        public const string BackfillOrRecalculateDataForMultipleAnalyses = "GUID-D42F21F2-4850-47B1-B0C0-9C8B87792BF5.html";
        public const string ReconciliationOfEventFramesDuringBackfilling = "GUID-2A96E4E5-2FFB-4E5E-8670-4E1C88E47526.html";
        public const string ConfigureAutomaticRecalculationOfAnalysesAndAnalysesTemplates = "GUID-D9B21C30-8FC1-4951-8E0D-F700E9F91E41.html";
        public const string EnableOrDisableAutomaticRecalculationForMultipleAnalyses = "GUID-FE350287-D5D5-4556-8DFF-54455F90B07A.html";
        public const string OpenRecalculationLogFolder = "GUID-0A58155F-2F0B-47AD-93DD-B86E808C33AF.html";
        public const string ManagementOfAnalysesInAPIAFDatabase = "GUID-C912A746-1E91-4A46-AE18-CE9FAAFE7AA0.html";
        /// <summary>
        /// Expression function entries begin here. Some names are in capitals, such as AND, ELSE,
        /// IF, IN, NOT, OR and THEN. They are legal identifiers because C# keywords are lowercase
        /// and names are case-sensitive, so for example IF does not clash with the if keyword.
        /// </summary>
        public const string ExpressionFunctionsReference = "GUID-A02EBB5C-9E5D-4D92-B50B-17163173BC26.html";
        public const string Abs = "GUID-540B8A17-2998-48E9-80D6-8B9E7CDA5720.html";
        public const string Acos = "GUID-BECDB21A-A18D-4D4E-8C52-EC172E72C741.html";
        public const string AND = "GUID-20C2397B-9B37-421B-9D06-27F7728DE8A5.html";
        public const string ArrayLength = "GUID-1658355D-57E0-49F3-A5E3-6668AE23D92C.html";
        public const string Ascii = "GUID-6857046B-F734-4375-AEF2-931E447973F8.html";
        public const string Asin = "GUID-DF679530-CD9A-48E2-A248-4083B59B9D01.html";
        public const string Atn = "GUID-E42471AC-9377-40A7-89A3-C95213C244F0.html";
        public const string Atn2 = "GUID-9231913A-DC3C-439E-95E9-2C7A7CA3F09C.html";
        public const string Avg = "GUID-36F7A407-937C-4EB6-BC17-7FF5668F0953.html";
        public const string BadVal = "GUID-9BC8E360-4045-4AED-B79B-2CED99C63D92.html";
        public const string Bod = "GUID-6F44099F-9568-428A-80BB-123E9DC86E93.html";
        public const string Bom = "GUID-1731A87B-0CC9-4725-A863-6C083465FC6C.html";
        public const string Bonm = "GUID-28FA6E7B-4A27-4BFA-AFC0-A3C74462E583.html";
        public const string Ceiling = "GUID-32AA5B80-22C8-4AF5-A468-DC2023C0FD59.html";
        /// <summary>
        /// Char, Int, Float and String are member names here. Inside this class, a simple name like
        /// these binds to the constant first, so code added to the class must use the keywords
        /// char, int, float and string or a System-qualified name to mean the types. The
        /// declarations already use the string keyword for that reason.
        /// </summary>
        public const string Char = "GUID-9D53847E-75D7-485B-850B-99772CFA6ECD.html";
        public const string Compare = "GUID-8AC38C8B-65CB-4279-8D24-2D7BC74F0536.html";
        public const string Concat = "GUID-D4897CE2-9E57-42A0-BD18-61216965A514.html";
        public const string Contains = "GUID-53BA0689-CA16-4115-BA77-0EB829169B3E.html";
        /// <summary>
        /// Inside this class, Convert names this constant, not System.Convert. A call such as
        /// Convert.ToInt32 written in this class would fail to compile unless it is qualified with
        /// System.
        /// </summary>
        public const string Convert = "GUID-F6A04259-333A-4BE5-8446-38C65E555A16.html";
        public const string Cos = "GUID-53BA47F0-E536-478E-9023-9820A575F7AD.html";
        public const string Cosh = "GUID-5387C2DC-0A8C-4549-89D7-6C00CAB67354.html";
        public const string Cot = "GUID-B4D6B9E9-EDFA-46D4-8604-17BB7BDA231E.html";
        public const string Coth = "GUID-F3F59231-4456-4E9C-AC7B-E76FE1E80571.html";
        public const string Cov = "GUID-408B881B-AD23-4F30-BF03-B9C1268E97E1.html";
        public const string Csc = "GUID-6F9CD419-3F06-47BA-A59E-7C15396B7E03.html";
        public const string Csch = "GUID-58C47D56-6B55-467A-AD58-A2C06A816560.html";
        public const string Curve = "GUID-A7F1FAEB-40E5-4A75-9288-952051F3E1A6.html";
        public const string Day = "GUID-42CBE03D-2BB4-47A7-8FFF-4C84C044D181.html";
        public const string DaySec = "GUID-B64374B7-BADB-4949-8EF4-1172A0AD3CD1.html";
        public const string DeltaValue = "GUID-BB840CA3-A730-4AC5-9B2B-13B587EB5FAE.html";
        public const string DigState = "GUID-2003AC57-A73B-409D-A442-E7B2324641B4.html";
        public const string DigText = "GUID-177E95DF-8FFC-4EC9-BD2D-1F0DA3F9610B.html";
        public const string E = "GUID-444FC70A-B204-4DBE-A5A1-68C72675771D.html";
        public const string ELSE = "GUID-853BF439-0131-4FE6-859D-8F3276B28B4B.html";
        public const string EventCount = "GUID-02A26173-6B41-4A97-B03B-90C63F541974.html";
        public const string EventFrame = "GUID-19B0FA72-0313-4FDC-903A-CD636ADD19CA.html";
        public const string Exit = "GUID-6C001037-2511-4E8B-88BA-A9777317C1E7.html";
        public const string Exp = "GUID-4B20354E-5858-49A7-BA24-42C3BA30B779.html";
        public const string FilterData = "GUID-2DF72228-F012-4C1E-8439-3E355F2B50B5.html";
        public const string FindEq = "GUID-D9CA39DC-818B-433B-9BE4-497493E0095F.html";
        public const string FindGE = "GUID-C43FC3C3-B5A2-467C-A3F1-986C22457C62.html";
        public const string FindGT = "GUID-017C0629-D8B8-4AE1-A902-45077B26A8AF.html";
        public const string FindLE = "GUID-A15195FD-80B6-470C-BA83-E21D7DA9C33B.html";
        public const string FindLT = "GUID-B43920DD-7D72-474A-AA16-FB2E792B07A2.html";
        public const string FindNE = "GUID-2390396A-B971-420E-A6E1-C1CDE6F87C72.html";
        public const string FirstValue = "GUID-0658FB91-B3C3-4F05-A904-709A29E8E93C.html";
        public const string Float = "GUID-5EEFDCF4-1D74-47ED-8EEB-6AD69C5E1611.html";
        public const string Floor = "GUID-81CC63A3-459A-4432-8EBE-46A2FA4DB2A6.html";
        /// <summary>
        /// Format and Text shadow like names inside the class. A bare Text binds to this constant
        /// rather than to the System.Text namespace. Code written here would need the full
        /// namespace to reach it.
        /// </summary>
        public const string Format = "GUID-2F95204B-34D4-4EC1-97E2-25265C7B6F7A.html";
        public const string Frac = "GUID-E4E355D3-7A71-4717-87C5-74AA23D01484.html";
        public const string HasChanged = "GUID-807AA61C-7794-4765-99F8-A5B40D14DCEC.html";
        public const string HasValueChanged = "GUID-BDF4ECA2-506D-48C1-999E-3E133413F2D4.html";
        public const string Hour = "GUID-C472B907-15C2-4A66-AB03-B8DBD102E277.html";
        public const string IF = "GUID-1E47D6D5-6C5D-4B10-8431-FE1E51438A5F.html";
        public const string IN = "GUID-C3DA0039-212D-4D47-900A-576ACD3FC61A.html";
        public const string InStr = "GUID-0451D776-C772-4DDA-8E27-AD3840D3DCA8.html";
        public const string Int = "GUID-DE7DA0E0-2CA3-4535-A4AA-C93AE8313513.html";
        public const string InterpolatedValues = "GUID-0A603946-8981-493C-A380-2E1EC91DD379.html";
        public const string IsSet = "GUID-8D1A14F5-9050-41C3-94A1-1B8E806B3B82.html";
        public const string LastValue = "GUID-180FE256-381A-4FBD-84B8-F223D152754D.html";
        public const string LCase = "GUID-C7B3BC31-4ABC-4A1B-BE79-CB1D9F90F1A4.html";
        public const string Left = "GUID-FAD8918D-D47D-401F-AAEE-281E1B5BF4FC.html";
        public const string Len = "GUID-61BD3C05-DA3F-4AAB-B1FC-1093808E9E64.html";
        public const string LinRegr = "GUID-26A33BFE-89BF-41B0-88BA-F40D4DBA7B8F.html";
        public const string Log = "GUID-3915EE55-CDD9-4DCE-B90C-EE99903449A2.html";
        public const string Log10 = "GUID-B3F1EAE8-551C-4B5F-AE9A-E33CC5464AC5.html";
        public const string Logbase = "GUID-2FFD75F5-5075-41D4-A082-F8761CD4302A.html";
        public const string LTrim = "GUID-2DA92797-252C-48CB-B730-3E546C737D9A.html";
        public const string MapData = "GUID-CFE5212C-B24B-41AA-A32D-DB0E830A76C8.html";
        public const string Max = "GUID-84A17EB3-3203-4A06-8662-0D7DD114FF2C.html";
        public const string Median = "GUID-B297D69D-46E3-4A03-ADFB-1492715AF309.html";
        public const string Mid = "GUID-F0F4FD73-D04F-4684-BD4F-1247E7A19FAF.html";
        public const string Min = "GUID-8AF51126-7C0F-45B8-99CC-AF4A69E67F76.html";
        public const string Minute = "GUID-56A178E7-3C40-439C-848B-BCEE55B22610.html";
        public const string Mod = "GUID-66639585-CD43-4810-BF24-BE4C9D23AAD7.html";
        public const string Month = "GUID-7C3DAD7E-C0DA-484B-9C9E-DF1DD9F291B5.html";
        public const string NextEvent = "GUID-A8F1C41A-2049-4AD1-8F22-A4825D04C674.html";
        public const string NextVal = "GUID-F9D70C60-6E4C-4735-82FB-1243277AD109.html";
        public const string Noon = "GUID-71964C34-E6CE-4F92-AD97-1CD7CE7558E8.html";
        public const string NoOutput = "GUID-D3BDC5F3-855B-4B91-A367-1CDC6C2F87B5.html";
        public const string Normalrnd = "GUID-10CA59F9-7C19-44C2-8DD1-F2505D44CFB8.html";
        public const string NOT = "GUID-427C89C1-92A0-4919-9BB0-AA18EAEBDA69.html";
        public const string NumOfChanges = "GUID-E0B6080B-7436-42FF-B0DC-255C11891492.html";
        public const string OR = "GUID-88912D05-14F7-440C-8FB9-A86C9A7D1EE9.html";
        public const string ParseTime = "GUID-EEFF1CA3-DEAC-4AC7-92DA-75B2F6039EBE.html";
        public const string PctGood = "GUID-B9EDB77A-E0C3-4455-86D9-A28D41AC968C.html";
        public const string Pi = "GUID-18906F6B-4073-47AB-92A2-A14F7AF29446.html";
        public const string Poisson = "GUID-D6DDF38B-57ED-4796-B18E-118F032FFAD6.html";
        public const string Poly = "GUID-7017652E-B03A-492A-B629-CC7760AB53A0.html";
        public const string Pow = "GUID-6B813B81-D268-449B-8620-5711A8B62E3D.html";
        public const string PrevEvent = "GUID-91119FF3-6CCA-40AF-9168-F4FB48DB03FD.html";
        public const string PrevVal = "GUID-E1A86A83-2345-4EB2-B7C2-5DE8E5FF5B1D.html";
        public const string PStDev = "GUID-BA4918AA-CCAF-48DC-BBE6-A968B04EA4CC.html";
        public const string Rand = "GUID-AFF77A8B-C543-4193-B35D-5F70B33E5D3B.html";
        /// <summary>
        /// Range is a type name in recent .NET libraries. Inside this class the simple name binds
        /// to this constant, so any range type use added here must be qualified.
        /// </summary>
        public const string Range = "GUID-2B3DBD26-67A8-4794-81FA-59EE73C4271C.html";
        public const string Rate = "GUID-33D66E54-2A02-40A0-A149-BAF139A4E9D8.html";
        public const string RecordedValues = "GUID-BCB887EE-A6AB-40AB-8C46-96FDD6F9061F.html";
        public const string RecordedValuesByCount = "GUID-B8DA387C-6DEA-49C7-94CE-803AAACA5CC7.html";
        public const string Remainder = "GUID-0BCFE1D3-4642-402B-9484-800C1E7EEAE4.html";
        public const string Right = "GUID-6F1D8282-1CEB-46A8-8E7E-8F1A59C90B90.html";
        public const string Round = "GUID-7DA67CB7-6141-45AE-BD8B-68BDA28ADFC5.html";
        public const string Roundfrac = "GUID-C19E2A39-AF13-4ED4-89EA-4FEF816E0AF7.html";
        public const string RTrim = "GUID-157054B5-46CD-4A70-B1EF-C8A628E05A26.html";
        public const string Sec = "GUID-055B12ED-8850-49A0-8990-5CFCA986C405.html";
        public const string Sech = "GUID-566CF6D4-BF66-4B9B-9840-C71621069DA7.html";
        public const string Second = "GUID-5ED57078-F240-48DF-B277-3455469A6521.html";
        public const string SecSinceChange = "GUID-8C8B90E1-ED16-4CAA-A7DD-5DEFEB38B36D.html";
        public const string Sgn = "GUID-6B543B1D-B1B9-4EA8-BDF4-1B1B268D10AA.html";
        public const string Sin = "GUID-9C1E1708-1F34-45C1-B074-53744CD54A91.html";
        public const string Sinh = "GUID-DF0A3873-D672-4304-841B-3512F25E2A7A.html";
        public const string Sqr = "GUID-B04B411B-1771-4B0D-A471-0C610817670E.html";
        public const string StateNo = "GUID-7821A803-B802-47BD-848E-C7E7F4DEBF3F.html";
        public const string SStDev = "GUID-954469E9-78F1-46EC-9797-D11F5B09FD1D.html";
        public const string StDev = "GUID-80FE3DE1-2D45-4F54-94A8-5A94C182A0C4.html";
        public const string String = "GUID-30604A8B-2106-4EE0-977E-3553FA8A1AE9.html";
        public const string TagAvg = "GUID-9FD31BAD-E6E2-4E64-8D69-D884A605017A.html";
        public const string TagBad = "GUID-05100716-7F2B-4EA5-9157-B3AC8AF938F7.html";
        public const string TagDesc = "GUID-5AE6078D-58F8-48A1-848B-AE4F80E30AF1.html";
        public const string TagEU = "GUID-A44E5B85-61D3-4B69-902B-2FE3AAC60EE2.html";
        public const string TagExDesc = "GUID-7D5964EF-C716-4C0F-968B-287DC5D279D8.html";
        public const string TagMax = "GUID-BD4527E6-72D9-4BE9-BBD7-F89F6A3DA18D.html";
        public const string TagMean = "GUID-A165800A-BB25-4A8D-9758-5036584C861D.html";
        public const string TagMin = "GUID-7C1F8D56-0B23-469D-9C14-09C1204B75CA.html";
        public const string TagName = "GUID-A90AD855-7CAF-4EED-97AA-D42898BF3163.html";
        public const string TagNum = "GUID-3E6ECCCF-5848-4479-9BEE-F0CE309DE988.html";
        public const string TagSource = "GUID-77ABE2D9-31F9-469F-BD7A-A474C1AB43AA.html";
        public const string TagSpan = "GUID-43D19DB5-E76F-4EF3-8BB8-1791E080380F.html";
        public const string TagTot = "GUID-0EE9266C-10D1-40B5-9896-895C0D44F5A0.html";
        public const string TagType = "GUID-59E92F3A-F8E7-4828-BB0D-B74BB61C63DB.html";
        public const string TagTypVal = "GUID-790180F1-DF61-459F-A303-6A165DEEFA65.html";
        public const string TagVal = "GUID-D691FF90-688B-40DF-8B33-45F61494466C.html";
        public const string TagZero = "GUID-BA7BF590-0066-42EA-903D-B6F9F34C7FDE.html";
        public const string Tan = "GUID-A024950C-171C-4391-95C7-4F1233A3ED2D.html";
        public const string Tanh = "GUID-EC18456B-E39A-4822-9057-3B7208E8FB2B.html";
        public const string Text = "GUID-F72BE85C-3988-4537-8CFD-DD7CE8B1EFFE.html";
        public const string THEN = "GUID-CB4DE951-CFBD-43AA-A0FA-A60608669974.html";
        /// <summary>
        /// The six time comparison entries TimeEq through TimeNE, like the Find entries above, are
        /// separate pages with no shared prefix in their values. Code cannot derive one from
        /// another and must name each directly.
        /// </summary>
        public const string TimeEq = "GUID-749718D8-8FB1-4612-A635-962469B64EE7.html";
        public const string TimeGE = "GUID-C0DEC147-DA5C-4A42-B17C-D91FBE9E9527.html";
        public const string TimeGT = "GUID-76DFCD59-BECA-4795-B2D4-B69A615A9D89.html";
        public const string TimeLE = "GUID-AAC8E4ED-1356-4273-8EEE-38BFAE03C301.html";
        public const string TimeLT = "GUID-5B61B2BD-8244-41E7-8DA8-52260B9EDE28.html";
        public const string TimeNE = "GUID-40D8EDCF-99C1-409E-9F8C-7B7253552CA9.html";
        public const string TimeStamp = "GUID-C5878E9B-2F10-4D58-ABAC-C62C2C271FC1.html";
        public const string Total = "GUID-1A31A26E-AA65-40B9-8FD0-54330821A711.html";
        public const string Trim = "GUID-7CC2F943-7724-4AFD-8093-A3572387305C.html";
        public const string Trunc = "GUID-B4FB8D6F-4334-42CB-8B82-07C30BA4AAF0.html";
        public const string UCase = "GUID-B2E27189-A170-43A1-BDFE-12981202404F.html";
        public const string Weekday = "GUID-805B9F14-6924-4AD5-B685-3935BCDC29C7.html";
        public const string Year = "GUID-E2C29092-69D5-456C-B0B4-D37C3574A1A1.html";
        public const string Yearday = "GUID-A2C98111-B921-4B25-9D37-550FF0704606.html";
        /// <summary>
        /// Steam function entries begin here. The Steam names are used exactly as written, and
        /// since C# is case-sensitive, a caller must match spellings such as SteamHsatP and
        /// SteamTsatP letter for letter.
        /// </summary>
        public const string SteamFunctionsForAnalysisExpressions = "GUID-E3DDD45D-3829-46EA-BD38-A596800093C6.html";
        public const string SteamFunctionsInAssetAndTagBasedAnalytics = "GUID-971E17B8-B19A-46F1-8CE9-3E228A5BA7A7.html";
        public const string RangesForSteamFunctionInputs = "GUID-C6D8398B-F086-45BC-B171-29C8CFA694B2.html";
        public const string ConsiderationsForSteamFunctionsThatHavePressureAsAnInput = "GUID-5C88625F-ACEA-4209-8019-66B77D911264.html";
        public const string UnitOfMeasureConversionForSteamFunctions = "GUID-06CAFCBB-63FD-49AA-BB06-E5F7E59EBC6F.html";
        public const string SteamPropertyReferenceStates = "GUID-0662DA2B-BCEA-469A-8E4E-5B5D2E1174F1.html";
        public const string SteamFunctionsReferenceAssetAnalytics = "GUID-7349C9CD-0B07-48C7-BD95-323211A48A9D.html";
        public const string SteamHPS = "GUID-7D403D78-33F3-42CE-82DB-2709A78B7D9D.html";
        public const string SteamHPT = "GUID-785B4F0E-2325-42C0-8013-7D4255141CA2.html";
        public const string SteamHPTL = "GUID-B616366A-B9F3-4ED7-A432-CDA5D15962BF.html";
        public const string SteamHPX = "GUID-627FD6A2-18AC-4E08-B757-709CED2EDB7D.html";
        public const string SteamHsatP = "GUID-1590C964-58ED-4961-B673-7C28D7BC83A8.html";
        public const string SteamHsatT = "GUID-3BDFAF12-B495-475E-8C2B-3AE62F4CC82E.html";
        public const string SteamPsatT = "GUID-87259384-C413-43E9-A7A0-D2B2FA3C2416.html";
        public const string SteamSPH = "GUID-66925E68-7827-46CE-A74A-5E9D90ADC792.html";
        public const string SteamSPT = "GUID-C49AE0EC-14C6-4300-A0E1-AE6B1775D5C3.html";
        public const string SteamSPTL = "GUID-CFB9E286-676D-4189-BD06-B3D9F1ED6991.html";
        public const string SteamSPX = "GUID-9B5E4B8B-D061-4383-951D-C6DB2855276C.html";
        public const string SteamSsatP = "GUID-7E8DCA9A-A54E-40D0-8BE8-6B4FDC53CAA3.html";
        public const string SteamSsatT = "GUID-25A656B8-A30D-4F6C-A367-0029C5A2ABC6.html";
        public const string SteamTPH = "GUID-9EDC9DB2-6784-407C-9985-6F7940F51372.html";
        public const string SteamTPS = "GUID-C96E0FD8-02ED-40A8-80B3-570C5B8141FA.html";
        public const string SteamTsatP = "GUID-BF15C581-E91B-4D1D-86D5-31A8646ED140.html";
        public const string SteamVPH = "GUID-9DC448B9-0BAB-476B-A05D-DD20335B7587.html";
        public const string SteamVPS = "GUID-E36BE007-D8E6-4187-8190-06D75AE0648A.html";
        public const string SteamVPT = "GUID-57E0BBBB-2D48-49AF-AA67-A3C7F355582C.html";
        public const string SteamVPTL = "GUID-FDF57653-F7B3-482D-BA20-104B3D929FB1.html";
        public const string SteamVPX = "GUID-16829DAD-A27B-43DF-AECC-8F4BA8B10AF8.html";
        public const string SteamVsatP = "GUID-549E0044-31D3-451E-89A7-796E760B7993.html";
        public const string SteamVsatT = "GUID-9BD4C992-DEBD-4072-9735-54EC02D3962F.html";
        public const string SteamXPH = "GUID-7C0B0345-A92E-4975-8FD5-8F879722F193.html";
        public const string SteamXPS = "GUID-156CDCE9-06F4-48E2-9FA7-B55882BFE576.html";
        /// <summary>
        /// Entries from here are named for external system endpoints and the analysis service. The
        /// product names inside some member names are part of the identifiers only. No endpoint
        /// address or connection setting is stored here.
        /// </summary>
        public const string AssetAnalyticsNativeIntegrationOfExternalSystems = "GUID-DE547A33-1E73-4CFF-8135-70207E294748.html";
        public const string ConfigureAnExternalSystemEndpoint = "GUID-58936C0C-A50D-4F2F-B672-728A68BDFCA7.html";
        public const string ConfigureAnExternalSystemEndpointForMATLABProductionServer = "GUID-C555E322-A5BA-4EED-B3D6-39515DFD3CDF.html";
        public const string ConfigureAnExternalSystemEndpointForEneGrid = "GUID-49BE6398-AB53-4E58-80F6-A7C71A7F6AFB.html";
        public const string IntegrationOfMATLABProductionServerIntoAssetAnalytics = "GUID-F86AC21B-CDDC-49F2-B570-E5CA41113132.html";
        public const string SupportedFunctionsAndDataTypesInMATLABProductionServer = "GUID-8DA8407E-FC79-4E0F-9F2F-0D3EE042DA39.html";
        public const string ErrorHandlingInMATLABProductionServer = "GUID-48747B4A-EDE5-4B1D-8363-8A8BAAA075FD.html";
        public const string IntegrationOfEBSILONIntoAssetAnalytics = "GUID-9FF8E9AF-3F1F-4FC2-AC13-3277A18DC24D.html";
        public const string SupportedFunctionsAndDataTypesInEneGrid = "GUID-803CC1BA-E0FF-4626-BDCB-89E0B7A6931E.html";
        public const string ErrorHandlingInEneGrid = "GUID-C611B1B3-2F19-489C-83C6-2AA0946B44EE.html";
        public const string PIAnalysisServiceManagement = "GUID-2E015371-B7E9-4CD5-A08F-5F42732E8621.html";
        public const string ViewAnalysisServiceStatistics = "GUID-F417C250-DC1A-46F2-949C-9E4315CBC70F.html";
        public const string ViewOrModifyAnalysisService = "GUID-06328C2E-4C24-46F2-9CD1-F639A3E57F14.html";
        public const string AnalysisServiceConfiguration = "GUID-2B4D156F-8895-4DA0-BD60-78153BE2AE16.html";
        public const string BufferingPIPointOutputsForPIAnalysisService = "GUID-492DE8BF-32D8-4C48-B1AB-4CBA5AF2A80E.html";
        /// <summary>
        /// Entries from here are named for notification rules, their security, delivery endpoints,
        /// contacts and escalation. Each rule topic is a separate page constant, and nothing in
        /// this class sends, schedules or filters a notification.
        /// </summary>
        public const string Notifications = "GUID-D1C70507-6F1E-427B-861C-A98F941953B3.html";
        public const string IntroductionToNotifications = "GUID-74802B02-D4FD-4317-A4F1-A70A40424A17.html";
        public const string NotificationsAndEventFrames = "GUID-D162A226-C7AF-472B-B4CC-CE4932529F33.html";
        public const string NotificationsHistory = "GUID-2C1CEBD6-A396-4C87-8BCD-2D690712D290.html";
        public const string RequirementsForNotifications = "GUID-2C025B58-65E8-4646-A02E-63378391E37F.html";
        public const string ClientSupportForNotifications = "GUID-492CCD9D-8181-4F8E-A310-6E05497E6E08.html";
        public const string NotificationsSecurity = "GUID-E31C3F37-3477-4212-A9CE-86E72DBC01D6.html";
        public const string SecurityForContacts = "GUID-A51498BF-0702-407B-91CA-F41DCAC1E774.html";
        public const string SummaryOfPermissionsForContacts = "GUID-898083E0-480F-44BF-B396-19999A75A8C8.html";
        public const string EditSecurityForExistingContacts = "GUID-C9C342B1-47B1-4EED-A3CA-77A4E5723661.html";
        public const string SecurityForNotificationRulesAndTemplates = "GUID-9A137961-F277-4670-BAB1-44A73805712C.html";
        public const string SummaryOfPermissionsForNotificationRulesAndTemplates = "GUID-56D408F1-58C7-4C0B-A669-79088F70E169.html";
        public const string EditSecurityForANotificationRuleOrTemplate = "GUID-5685CB88-68E4-471B-8EF9-C8F7CB0AED1B.html";
        public const string ConfigureAuthenticationForSMTPServerConnection = "GUID-EB241F2F-1F0B-43DF-A9A9-BCBD4E4A3245.html";
        public const string ConfigureAuthenticationForAWebServiceConnection = "GUID-C9E8C3F8-8E99-4B96-AD07-1453C2BBE8CD.html";
        public const string CreateANotificationRule = "GUID-6D020E88-7B23-4173-B0DB-716ECB4AF086.html";
        public const string CreateANotificationRuleTemplate = "GUID-A8E9EEFA-00FF-440B-8575-8868FBB1AC2E.html";
        public const string TriggerCriteriaInNotificationRules = "GUID-2D47CD40-FD3F-40A2-BD06-B701669C1307.html";
        public const string NonRepetitionIntervalInNotificationRules = "GUID-78F3C9CE-8259-409F-871F-14462F78CFAF.html";
        public const string ResendIntervalInNotificationRules = "GUID-DDAD1417-DA14-41D2-BF54-9549CEFAB239.html";
        public const string DeliveryFormatsInNotificationRules = "GUID-AE26CB0E-30BE-42B5-A241-DCEFE4A5528A.html";
        public const string AddADomainToTheWhitelist = "GUID-23E752DA-00FB-4639-AD2E-DC43D41F4E7D.html";
        public const string AddAScreenshotInNotificationEmailDeliveryFormat = "GUID-80150F6F-AFA1-4B36-AC6B-DA212F168AC1.html";
        public const string SubscriptionsInNotificationRules = "GUID-041C28E7-C42D-40FD-8E41-B22DB71BE7B7.html";
        public const string CustomizationOfSubscriptionContentAndDelivery = "GUID-2A33CF0E-4C72-4A93-834F-23ED00A3D0C6.html";
        /// <summary>
        /// Delivery endpoint entries hold page names only. An email or web service endpoint is
        /// never configured through these strings, and changing one cannot redirect any delivery.
        /// </summary>
        public const string ConfigurationOfNotificationsDeliveryEndpoints = "GUID-3F517AAB-7328-45A3-BDBC-AEB1A1E63B9B.html";
        public const string ConfigureAnEmailDeliveryEndpoint = "GUID-CBEC7249-A289-4730-9F36-306092B755BF.html";
        public const string UpdateSMTPSettingsForTheEmailDeliveryChannel = "GUID-D7CC3BF7-F804-4A2F-86B6-0E6470D6B77B.html";
        public const string ConfigureADynamicEmailDeliveryEndpoint = "GUID-4E7CDA0D-4361-490A-AACF-89B046041D36.html";
        public const string ConfigureARESTWebServiceDeliveryEndpoint = "GUID-3FB94923-51B7-4A6C-BCF6-6A5E8A322651.html";
        public const string ConfigureASOAPWebServiceDeliveryEndpoint = "GUID-21FDAD74-8F98-4F82-9EF9-C21AE27CBAED.html";
        public const string ContactsPlugIn = "GUID-3C698A4F-7E17-420C-A01E-7D88EAE73BA0.html";
        public const string ConfigureActiveDirectoryAccessForContacts = "GUID-8EBF8496-538F-447B-8993-5219808995A1.html";
        public const string ManageContacts = "GUID-1BCC077E-EC29-415E-B3AC-63A53DB4BDD4.html";
        public const string OptionsForTheNotificationsEmailDeliveryChannel = "GUID-C5F9EEC5-85DF-4541-8A07-E25A497AE3D7.html";
        public const string OptionsForTheNotificationsWebServiceDeliveryChannel = "GUID-0412404B-08DF-4C84-ABD8-09DA15A08BA3.html";
        public const string ConfigurationOfNotificationRulesForAnalysesOrEventFrames = "GUID-E1F98B80-6C0D-4618-9D09-221B3AB803C3.html";
        public const string ConfigureNotificationRulesFromAnalyses = "GUID-BD308F77-FA50-4F34-A915-2539AD69E111.html";
        public const string ConfigureNotificationRulesForUserDefinedEventFrames = "GUID-B9BBCED9-CFD0-4E3C-AC14-8069E835BFF7.html";
        public const string ConfigureEscalationsForNotificationRules = "GUID-F0DD9F57-E713-46E6-9B07-9D0C4F3B2405.html";
        public const string NotificationRulesManagement = "GUID-1AD2B971-870B-4EE7-B8E8-1BAA95CA924A.html";
        public const string ChangesFromPINotifications2012 = "GUID-68EEEB0D-2247-4FDA-979F-7A3401FB5B53.html";
        public const string MigrationFromPINotifications2012 = "GUID-537F7838-6931-4986-9FC6-7EEA8526F898.html";
        public const string AdditionalResources = "GUID-F2026012-74F1-4FCC-B25D-3429AFBCE8A5.html";
        public const string ManagementOfAnalysesAndNotificationRules = "GUID-A9E2082B-2FC5-4BE6-AE98-3C1EABE59527.html";
        public const string SearchForAnalysesOrNotificationRules = "GUID-00659783-DB73-44E7-A523-DB1335DDFD2A.html";
        public const string ManagementOfAnalyses = "GUID-1D5D6C86-189C-4402-BE4D-89EC5CA23C1D.html";
        public const string ManagementOfNotificationRules = "GUID-771E237F-021E-4EC5-BBA2-A77AA3F7932F.html";
        /// <summary>
        /// Entries from here are named for process models, ports, connections and layers. Like the
        /// other runs, this group exists only through declaration order, so it cannot be listed as
        /// a unit at run time.
        /// </summary>
        public const string ProcessModelsInPIAF = "GUID-E7EC2CE3-7C19-4CAE-B74A-867661FCF15D.html";
        public const string TheScopeOfAPIAFModel = "GUID-4F3AED49-AFC4-4430-9035-4242AF00F487.html";
        public const string GuidelinesForPIAFModels = "GUID-965F1BA9-C62F-45AC-AEFC-CD9C4DB7A668.html";
        public const string Submodels = "GUID-17CB50E3-64CC-452F-8D9F-F8414DAD7709.html";
        public const string ElementTypesInModels = "GUID-646E2B18-AC48-41AB-82C4-48DE1421D585.html";
        public const string CreatePIAFModels = "GUID-7CBA21DC-817C-4B9C-80CE-8E316A04012F.html";
        public const string EditPIAFModels = "GUID-B8294A17-CC40-4395-8AE5-8D904514C69A.html";
        public const string PortsAndConnections = "GUID-80E3D91F-C030-43C6-B07C-D04FB31A298C.html";
        public const string CreatePorts = "GUID-9ECFF147-8FAB-492C-BB3C-36BB6BEC436A.html";
        public const string CreateConnections = "GUID-9A0B9319-D04C-48D4-A63D-0CCF92AE0199.html";
        public const string Layers = "GUID-7CA48629-B00A-4091-BDD9-4B285E3D3995.html";
        public const string CreateLayers = "GUID-2FCB5644-A969-4100-B82D-ECC99D7AB59F.html";
        /// <summary>
        /// Entries from here are named for command-line utilities, diagnostics, audit trail and
        /// plug-in registration. The strings name pages only and hold no command text, so none of
        /// them can be passed to a utility as arguments.
        /// </summary>
        public const string PIAFUtilitiesAndPlugIns = "GUID-0663BE83-E3FC-491E-85AA-CEE6A9231894.html";
        public const string LaunchPSEWithCommandLineOptions = "GUID-AA3E8236-63BF-458E-9707-328F2B85F4E7.html";
        public const string AFExplorerParameters = "GUID-EBC50B21-55EF-4C57-B53B-97B0F60D7E85.html";
        public const string PIAFDiagnosticsUtility = "GUID-3B77500F-D4FF-46B3-83B0-29F48E901259.html";
        public const string GrantPermissionsForPIAFDiagnosticsUtility = "GUID-10372658-A7BF-4A85-9ADF-A3438A4AC7ED.html";
        public const string RunTheAFDiagUtility = "GUID-8C772688-7E3C-4378-B4D1-B5B98CC2D956.html";
        public const string AFDiagUtilityParameters = "GUID-7092DD14-7901-4D63-8B9D-4414C569EA5F.html";
        public const string AuditTrailImplementation = "GUID-1120251E-1118-46D6-8A46-2A7AC2D157D7.html";
        public const string AFUpdatePlugInConfigurationsUtility = "GUID-21E93704-B8BB-42B1-A993-4B0F7C84A43C.html";
        public const string SetPIAFServerUtility = "GUID-7C379B5D-89CB-4DC3-8F1B-CF0787D476F6.html";
        public const string SetPISystemUtilityParameters = "GUID-A1042924-2175-409D-A3C9-33636FD3AF60.html";
        public const string CaptureAFSDKEventTraceOutput = "GUID-7199AB1D-88C3-4260-80A4-178121105A7C.html";
        public const string AFGetTraceUtilityParameters = "GUID-DDA7251F-291A-46EF-B6F2-E9AB78EEEB90.html";
        public const string TrackPIAFChangesWithAuditTrail = "GUID-563B4699-389B-4737-B304-AF2E0416D759.html";
        public const string ReviewChangesWithTheAuditTrailUtility = "GUID-90E92A81-D6C2-4EBC-84CA-E76A4B0D6546.html";
        public const string ViewInstalledPlugIns = "GUID-60FBB395-A79A-443C-9348-66FA96B726D2.html";
        public const string CommandLinePlugInRegistration = "GUID-67234D53-1670-467D-BC88-88B67FB0C755.html";
        public const string RegPlugInParameters = "GUID-98614602-B03A-45E0-AF11-8475BF08C588.html";
        public const string CreateAnXMLRegistrationFile = "GUID-F5634460-3CFB-427B-B8CE-D565F7F42910.html";
        public const string CreateAnSQLRegistrationScript = "GUID-1678AED9-D804-485B-B284-61AEB613CC5F.html";
        public const string RegisterPlugInsWithGeneratedSQLScripts = "GUID-8FF31972-2FCF-4132-A818-27C2E6DB0263.html";
        public const string PlugInProviderManagement = "GUID-6CAFC4DE-5F77-472F-B666-519918FAAA0D.html";
        public const string LocateTheNamesOfTrustedProviders = "GUID-E63AFC9F-E20A-4657-BBF6-5089B001B9BC.html";
        public const string PIAFCollectiveInstallationAndUpgrade = "GUID-F1FC25CB-6D6F-4759-88ED-025E7652BA24.html";
        public const string PIAFCollectiveSetupAndConfiguration = "GUID-8CE2545D-E797-4015-9D93-C3C472E10ECE.html";
        public const string AFCollectiveManager = "GUID-9FCCA14C-F430-45D0-BF2E-48A9C8606E9E.html";
        public const string AccessingAFCollectiveManager = "GUID-4606EDB5-BAA2-4FCC-8B37-562287533361.html";
        public const string PrepareToCreateAPIAFCollective = "GUID-42139D62-3429-4E08-9BAF-2E2E9F06FCA6.html";
        public const string ConfigurationRequirementsForPIAFCollectives = "GUID-5BEB9EE8-1C2B-4A4B-A39D-24A10A01FFE7.html";
        public const string SQLServerRequirementsForPIAFCollectives = "GUID-C60BCCFC-F7C6-4A22-AFAF-1FE975AE1DC4.html";
        public const string SecurityRequirementsForPIAFCollectives = "GUID-956009BE-DBB3-4744-A2E2-7321329350D1.html";
        public const string PIAFCollectivesInADomainOrWorkgroup = "GUID-A4BFCC29-8F1A-443F-85DA-DBA967D5598B.html";
        public const string CheckSecurityCredentialsAndConnectionsForPIAFCollectives = "GUID-B15EC436-06F1-4CA0-BA0D-0BBD9701D6D9.html";
        public const string CreateAPIAFCollective = "GUID-AE24985F-E7CB-411D-BE22-CE452E89D380.html";
        public const string ConfigureDistributorDatabaseSecurity = "GUID-8E68B91F-1E2E-471E-922E-ADE2A230331D.html";
        public const string ConfigurePIAFCollectiveProperties = "GUID-21D557C0-218D-462B-BD9B-5F6F08801F66.html";
        public const string CheckPIAFCollectiveStatus = "GUID-EDE926AF-2FBA-4B46-A094-23D20B2A0027.html";
        public const string PIAFCollectiveStatusDetails = "GUID-0F4636DB-8067-47EF-985E-CAF28CD98314.html";
        public const string AddASecondaryServerToAPIAFCollective = "GUID-996C1752-C03D-4471-80F9-2346A8F6E106.html";
        public const string ConnectOrSwitchToASpecificMemberOfAPIAFCollective = "GUID-C1F05A5B-DEBF-4A70-B8AE-F346A0B71DFD.html";
        public const string RemoveASecondaryServerFromAPIAFCollective = "GUID-D2472F04-89FC-4848-A3AA-EAAFF46502DE.html";
        public const string StopOrStartPIAFCollectiveReplication = "GUID-5AD53123-1686-40EF-A65A-80E13B608747.html";
        public const string StopReplicationOnAPIAFCollectiveSecondaryServer = "GUID-267632BF-DA31-47BC-9E65-80D928FC3BFD.html";
        public const string StopReplicationOnThePIAFCollectivePrimaryServer = "GUID-6FE01A5B-9B4A-4FAD-9DDD-58BE678273A1.html";
        public const string StartReplicationOnAPIAFCollectiveServer = "GUID-B84F65A5-7193-4CE7-86C4-B1781D0ADBE0.html";
        public const string ReinitializeAPIAFCollectiveMember = "GUID-DDB27965-4AD9-481E-A2EB-2D2863BD9E81.html";
        public const string ConfigureFolderPermissionsOnThePIAFCollectivePrimaryServer = "GUID-1BD705EE-FE60-4430-B2D9-93DFF57214C2.html";
    }
}
#pragma warning restore 1591
