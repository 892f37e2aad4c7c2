namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Contains constant values to be used for mapping Map ID numbers to HTM file names.
	/// </summary>
	public static class Help_PIAFBuilderUserGuide
	{

		public const string HelpFileName = @"PIAFBuilderUserGuide.chm";

		#region PIAFBuilder

		#region PIAFBuilder User Guide

		public const string IntroductionToPIBuilder = @"GUID-FBEA1671-FF32-46B4-BDAB-E7307FA7A5C2.html";
		public const string PIBuilderOverview = @"GUID-E79B7E93-7A62-4D93-A062-E96E0C4D4294.html";
		public const string PIBuilderSetupProcess = @"GUID-87A7730D-578F-4CFB-A0FB-D48F7621A12B.html";
		public const string ViewPIBuilderInASupportedLanguage = @"GUID-A9206DE8-050E-4843-B8A2-1281F8578AB0.html";
		public const string PIDataArchiveConfigurationForPIBuilder = @"GUID-17011E70-F3CA-4AE7-84A2-210ADF88F937.html";
		public const string UninstallPIBuilder = @"GUID-B8E36607-FE8E-47F3-8043-D13AF7DA0F2F.html";
		public const string MicrosoftExcelAddInConfigurationForPIBuilder = @"GUID-A188CCCD-C120-45C2-8211-F5F95A45EE2C.html";
		public const string ViewAddInStatus = @"GUID-433FE17D-D3C3-4611-ADF6-0E6CC2C32BCE.html";
		public const string EnableADisabledAddIn = @"GUID-4E25A29F-17E3-4CB5-B843-1246AEA8D539.html";
		public const string ActivateAnInactiveAddIn = @"GUID-56EBCCE1-5D61-4F26-A895-A9CC040EA3A4.html";
		public const string EnablePublishFunctionInProtectedWorksheets = @"GUID-645B4FCC-62F5-4018-A816-E2813237A4D8.html";
		public const string FeatureSuggestions = @"GUID-3E2DB477-C6B4-4087-A4E9-D875FA61632C.html";
		public const string PIBuilderBasics = @"GUID-2069F388-8C36-4F06-AE55-C42B442313F3.html";
		public const string Connections = @"GUID-D3F96A59-1677-41E1-827B-FDF88A76D0EF.html";
		public const string SpecifyADatabase = @"GUID-D7064829-1B05-4B22-8FC2-26B89C35C6F7.html";
		public const string SpecifyAPIDataArchiveServer = @"GUID-F6F45AE5-3D74-4A12-995D-563B7D7E657D.html";
		public const string ConnectToServersWithExplicitLogin = @"GUID-DE20D876-310D-4B99-AF40-05609CE1F706.html";
		public const string CommonTasks = @"GUID-FDFFED27-7C99-4BC0-9DAD-2DD02735FC6B.html";
		public const string SetColumnHeadersInAWorksheet = @"GUID-60AC12FC-AF76-469E-8D1B-3BFE5766F46E.html";
		public const string SecurityStrings = @"GUID-AFF9BAD0-9247-4832-95BD-9550912138A6.html";
		public const string UniqueIDs = @"GUID-686B0E4D-485F-4D66-ABBB-014EFAE2B327.html";
		public const string RetrieveDataForDefinedObjects = @"GUID-0B4CF146-6520-453B-B080-A4D730EFBC70.html";
		public const string PublishObjects = @"GUID-0C55E02C-3711-486F-931F-1A1886950635.html";
		public const string CreatePIAFObjects = @"GUID-568028DB-9D34-41DA-8041-1AB655B538CC.html";
		public const string EditPIAFObjects = @"GUID-F72DB8B6-73A9-47B5-82FA-D1906C704A9C.html";
		public const string DeletePIAFObjects = @"GUID-F4D4C1C1-CBE1-4A6E-9F10-93666F8E7796.html";
		public const string Settings = @"GUID-CD294B8A-986A-4E31-8E12-FCE8C05F8604.html";
		public const string ConfigureRetrieveSettings = @"GUID-927AEA1E-429C-47B3-8E6C-6FE29FCE1115.html";
		public const string RetrieveSettings = @"GUID-67C35720-7088-4EFA-9973-841A36DF4E40.html";
		public const string ConfigureBuildSettings = @"GUID-93AF8146-1777-4913-8DE5-30D0638F3887.html";
		public const string ErrorsWhenRetrievingOrPublishing = @"GUID-90AFB126-CC4C-48E3-A922-3EF3673C0FF9.html";

		public const string PITime = @"GUID-2946A11C-6D35-43D2-AAA2-B002D105CE88.html";
		public const string PITimeAbbreviations = @"GUID-86121D69-D863-4682-883C-62C2D7EE8B8F.html";
		public const string PITimeExpressions = @"GUID-F6396BBA-28D0-4C44-96FD-C5A6799C426C.html";
		public const string TimeStampSpecification = @"GUID-CD852694-A16A-48B6-BC80-7A1EE1700348.html";
		public const string TimeIntervalSpecification = @"GUID-4123AE6F-AD38-4674-82DB-A35A4ADE2A14.html";

		public const string PIPoints = @"GUID-19C4D6AD-3C79-4966-B456-E95098009D1A.html";
		public const string CreatePIPoints = @"GUID-B040CAEA-5FE9-4F50-9AC2-78788E395FF9.html";
		public const string RetrieveAllPIPoints = @"GUID-7C0E109A-0717-414E-8CA1-994649A94201.html";
		public const string RetrievePIPointsBySearching = @"GUID-2F9A2D43-AC8C-4934-8465-2C5B2F2E5A96.html";
		public const string SyntaxForPIPointSearches = @"GUID-A25E20A5-440F-4132-9B00-30321A38573A.html";
		public const string EditPIPoints = @"GUID-48A26309-609F-4ACB-921A-FB42FBC5E402.html";
		public const string DeletePIPoints = @"GUID-4BFC133F-5173-436E-87D8-021436E835B3.html";
		public const string UseWorksheetsCreatedWithPITagConfigurator = @"GUID-F18A7B86-D2C3-4708-86A4-AFE8B7120670.html";

		
		public const string DigitalStatesInPIBuilder = @"GUID-8768ABBD-187B-4120-A738-D0E7D2A3DEC2.html";
		public const string CreateDigitalStates = @"GUID-EEE14DAA-1130-4638-BE65-1444CF69A66A.html";
		public const string RetrieveAllDigitalStates = @"GUID-2D1CE79E-BAFD-4C3D-8023-5D10CAC07AAA.html";
		public const string RetrieveSelectedDigitalStates = @"GUID-14C0522E-46A6-40C2-8B6E-6CB255758091.html";
		public const string EditDigitalStates = @"GUID-D89AEEB3-C312-4989-8F1A-E03EA878DBA9.html";
		public const string DeleteDigitalStates = @"GUID-A1869FA0-2E2A-4716-AD49-FB94151C08F0.html";

		public const string Elements = @"GUID-1D30627E-7DB9-4FFE-983D-61521111D348.html";
		public const string CreateMultipleElements = @"GUID-152A64E4-6478-4033-8BF2-E0C3C222420A.html";
		public const string CreateMultipleElementsAndGenerateReferencedPIPointsAutomatically = @"GUID-8F59CC22-8CC8-4CDF-9547-2107B00A58BE.html";
		public const string ChildElements = @"GUID-542B43E0-307F-40F0-82C4-734CC2C8E2EA.html";
		public const string RetrieveAllElements = @"GUID-72CFE6B9-334B-4CCD-866D-E669958EB7C8.html";
		public const string RetrieveElementsBySearching = @"GUID-1B8BE7AA-3836-4CB0-BFB3-FC7968F092FF.html";
		public const string ConfigureSearchConditionsForAttributeValuesWhenATemplateIsSpecified = @"GUID-C956EB71-8F04-4552-BB54-83188596A876.html";
		public const string ConfigureSearchConditionsForAttributeValuesWhenNoTemplateIsSpecified = @"GUID-B21064DE-80D2-4E48-8772-C75C956D2F56.html";
		public const string SpecialCharactersInNameSearches = @"GUID-FADA9CD4-DAA7-4E19-91C2-17804F1D2DF7.html";
		public const string RetrieveElementsByBrowsing = @"GUID-DD674498-04F9-4812-8A6C-BDAABDBC74CE.html";
		public const string EditElementsWithPIBuilder = @"GUID-6F04C691-3BA5-4230-B187-D66AA279E2A4.html";
		public const string ResetTimeRulesToTemplateSpecification = @"GUID-302F8296-C450-4051-B6CE-A53D9256BA6B.html";

		public const string Attributes = @"GUID-779B0473-FE31-4A93-808E-1C9FD0CB22DA.html";
		public const string DisplayOfAttributes = @"GUID-4C1C2124-5BF3-4F29-9B4D-27210F5F9955.html";
		public const string ShowAttributesInColumns = @"GUID-65FF6853-02B4-4DF2-A265-E9B373C43E6A.html";
		public const string ShowAttributesInRows = @"GUID-7FD924CA-C537-4F80-BEEE-35CB0AD1A739.html";
		public const string AttributeSpecificColumns = @"GUID-70E8004A-804F-4A35-B02F-4D44DEEB7B06.html";
		public const string ShowAttributesInRowsAndColumns = @"GUID-982D3674-A273-41EE-8EF9-99661C5AE464.html";
		public const string RetrieveAttributesBySearching = @"GUID-F265673D-A83D-43DC-B6F9-14BFC074782F.html";

		public const string DataReferences = @"GUID-17236D5F-0DD0-4CE8-849A-6960E669C988.html";
		public const string ShowValuesFromDataReferences = @"GUID-B076F67B-A925-49CE-AE8E-F31C644B1A84.html";
		public const string DataReferencesInAttributeColumns = @"GUID-55758B03-E0B2-428B-85E0-45479E4A023D.html";
		public const string AttributeSpecificColumnsForDataReferences = @"GUID-8F4EB666-FFFD-4D69-9EE3-C90B0DBD7F69.html";
		public const string AttributeConfigurationStringsInPIBuilder = @"GUID-A4284068-8F22-4D80-A693-076C2FE45A49.html";
		public const string ConfigurationStringsForPIPointDataReferences = @"GUID-494A353B-C059-4F3A-A68A-128FED34D0C0.html";
		public const string DataReferenceParametersThatSpecifyValuesToReturn = @"GUID-4B8ADF2F-B677-4C80-ACAE-CB1A568D8024.html";
		public const string DataReferenceParametersThatSpecifyPIPointToCreate = @"GUID-BD837ED6-0743-4DEE-A8A1-D22E9A055D8B.html";
		public const string PIPointCreationWhenPublishing = @"GUID-F436AC03-DB05-49CC-BFAE-613A327F3D05.html";
		public const string ListOfPIAFSubstitutionParameters = @"GUID-988901FE-AB70-4E1C-83B8-D2B3B212269D.html";
		public const string FormatStringsForTimeSubstitutionParameters = @"GUID-7DCC10FE-A462-485B-8013-49294BE21C54.html";

		public const string ChildAttributes = @"GUID-632F5A4A-1A35-4335-BA56-7D6D130D6C74.html";
		public const string ResetAttributesToTemplateSpecification = @"GUID-1A5D5F50-0845-4FAD-BEFB-7E6928EBBF09.html";

		public const string Models = @"GUID-98CF59B1-B78E-4947-9820-F3AFD42AF0B3.html";
		public const string RetrieveAllModels = @"GUID-968A1550-80C7-41EE-98DC-1E93C19F2A9D.html";
		public const string RetrieveSelectedModels = @"GUID-54079533-5FB8-4972-9FB6-54B203691D03.html";

		public const string EventFrames = @"GUID-65B779FB-7153-4DF8-AFF4-3123F6A7A201.html";
		public const string RetrieveEventFramesBySearching = @"GUID-8AB66E81-932D-44CD-A522-F8DF24246E21.html";
		public const string RetrieveEventFrameAttributesBySearching = @"GUID-C8A320C8-3862-41E4-A56E-BFDEA5BCAFCC.html";
		public const string RetrieveEventFramesFromSavedSearches = @"GUID-89669A0F-EDDF-4647-9B0B-C5E88552C2ED.html";

		public const string Transfers = @"GUID-7C65B8A1-F174-4C61-B3F8-C9A8F14F2001.html";
		public const string RetrieveTransfersBySearching = @"GUID-D1DD8355-501B-4757-A016-6AC8C2F1A7D8.html";
		public const string RetrieveTransferAttributesBySearching = @"GUID-814C8413-8628-42AC-AA14-E30BD1377B56.html";
		public const string RetrieveTransfersFromSavedSearches = @"GUID-A280DA32-6BAB-4CBE-BB67-A5D7747BEC76.html";

		public const string Security = @"GUID-B428D2CA-EF76-46E3-B277-10144E9D7717.html";
		public const string RetrieveAllPIIdentities = @"GUID-34E2162D-88ED-40B1-AD7A-0BF1271F0443.html";
		public const string RetrieveSelectedPIIdentities = @"GUID-A99B37B8-6182-4F85-B042-41E023CB0E62.html";
		public const string RetrieveAllPIIdentityMappings = @"GUID-F0B9D3D9-6D63-4268-9BF8-25FD1499808C.html";
		public const string RetrieveSelectedPIIdentityMappings = @"GUID-E5AF898C-A6E5-400A-91E7-840EEDF91684.html";
		public const string RetrieveAllSecurityIdentities = @"GUID-83E1F559-7270-4A86-AD18-2AE70D692CEC.html";
		public const string RetrieveSelectedSecurityIdentities = @"GUID-CB9788DD-555B-4A42-8294-9BFCE10374F2.html";
		public const string RetrieveAllSecurityMappings = @"GUID-D97C7D22-DF16-4A0F-95C0-E195BC3F460B.html";
		public const string RetrieveSelectedSecurityMappings = @"GUID-3802EC99-5228-47A7-910C-04047678C236.html";

		public const string Categories = @"GUID-56B02065-5B91-43B9-BEBD-B3EA27FEB10F.html";
		public const string RetrieveAllCategories = @"GUID-BD472CE7-6196-4505-A239-647F1BAEAC79.html";
		public const string RetrieveSelectedCategories = @"GUID-8D4DB4BC-E8FE-4A12-B1E3-4CF2A0C4C07A.html";
		public const string RetrieveAllCategoriesOfAParticularType = @"GUID-CC608041-243B-4C8D-A398-437F91F60ED6.html";

		public const string Templates = @"GUID-1EDF762E-546F-4C2D-807C-39A26D1678D2.html";
		public const string RetrieveSelectedTemplates = @"GUID-045D4CB7-AFA3-41C2-9DF7-F36B070C780F.html";
		public const string RetrieveAllTemplatesOfAParticularType = @"GUID-FB6CBC87-83CF-4665-B5B6-A8C44B3EBD74.html";

		public const string EnumerationSets = @"GUID-DE018034-6426-48D3-8624-65BC6C3933BA.html";
		public const string RetrieveAllEnumerationSets = @"GUID-31EF4751-6B08-4052-B4D0-2659242D4BD3.html";
		public const string RetrieveSelectedEnumerationSets = @"GUID-5D07A8AF-8E75-472A-B194-84911F03F52B.html";

		public const string ReferenceTypes = @"GUID-E1BC918B-EC8B-43DB-9F44-C1A93BA709ED.html";
		public const string RetrieveAllReferenceTypes = @"GUID-44930A41-09F6-48DE-87E8-DFDA5F5C2E9D.html";
		public const string RetrieveSelectedReferenceTypes = @"GUID-400F0164-13AC-4FF0-94A2-B1D00AC2D793.html";
		
		public const string UnitsOfMeasure = @"GUID-B9AD0647-ACFC-4CAF-AF9A-DE7D4D4EDE30.html";
		public const string RetrieveAllUnitsOfMeasure = @"GUID-00852B97-FEAE-4AF3-9CAA-B58ACF476924.html";
		public const string RetrieveUnitsOfMeasureForSelectedUOMClasses = @"GUID-7C7E3648-B4D8-4F55-A534-B359A1B8F078.html";
		public const string EditUOMGroupMappings = @"GUID-1F093801-D79D-4F06-B4EF-1DCCB83C58F2.html";
		
		public const string ContactsInPIBuilder = @"GUID-337A68B5-75D7-4179-8356-AC4FB47D55EB.html";
		public const string RetrieveAllContacts = @"GUID-E942F67B-8D50-45AD-983F-925FCE24DBF0.html";
		public const string RetrieveSelectedContacts = @"GUID-989BFB52-2BA0-4A9E-AA84-5D6E190235DF.html";
		public const string RetrieveAllNotificationEndpoints = @"GUID-2C6061FB-39AF-4033-9FA0-6052D36DA8F2.html";
		public const string RetrieveSelectedNotificationEndpoints = @"GUID-455A1098-0B6E-488C-B903-1063D087599F.html";

		public const string ValueEntry = @"GUID-3B98B1EA-CAB7-4101-890F-4353D419FFCF.html";
		public const string ObjectsThatTakeValues = @"GUID-B8C844AF-6B32-4DAD-83E1-9F190CF23BA0.html";
		public const string ValueTypes = @"GUID-25F7AB0C-96AB-4875-B681-388D58264516.html";
		public const string SupportedValueTypes = @"GUID-DDBD6745-7AB3-4548-AFAE-EBF331B77CA3.html";
		public const string PartiallySupportedValueTypes = @"GUID-BCFC059D-4A08-4C89-869D-3547C496CEEB.html";
		public const string UnsupportedValueTypes = @"GUID-2FA77C31-8D40-4205-AC82-0A560CC10A61.html";
		public const string ValueFormats = @"GUID-62A0D648-02A3-4C0D-BE68-8606827C0F69.html";
		public const string NullValues = @"GUID-9D4BCB9C-2C58-4B54-BB63-6A445E301244.html";

		public const string ColumnReference = @"GUID-9ED41F5D-BBC8-4695-9883-5D6A83A94C54.html";
		public const string CaseTemplateColumns = @"GUID-324372CC-5958-4C36-B495-0E0E54EA51AE.html";
		public const string CategoryColumns = @"GUID-7ED47112-DE46-44DF-912B-41D8C56E1D15.html";
		public const string ContactColumns = @"GUID-0BBBE440-ECEB-4957-A7AB-518A2945D57C.html";
		public const string DigitalStateSetColumns = @"GUID-7B683017-5D49-46A5-AD9D-DFA9D8B37D34.html";
		public const string ElementColumns = @"GUID-FD631660-A907-40A2-82D0-143DA1B1F054.html";
		public const string ElementTemplateColumns = @"GUID-764DC8BA-A06A-4741-9078-13465EAE5DE6.html";
		public const string EnumerationSetColumns = @"GUID-3A1DFC4F-0468-409E-BDD6-7A5077B6208E.html";
		public const string EventFrameColumns = @"GUID-09A4B159-8311-4296-95EC-784B7A443C14.html";
		public const string EventFrameTemplateColumns = @"GUID-006A3136-1674-4E24-8E6E-A85E7369C16B.html";
		public const string ModelColumns = @"GUID-67937F18-ACA7-49A7-A213-ACE7E7E79A21.html";
		public const string ModelTemplateColumns = @"GUID-8C9076A7-64FA-486D-B5CD-20255AA5BD22.html";
		public const string NotificationEndpointColumns = @"GUID-B0E8F721-F2D1-435A-8605-3DBBCF6726FF.html";
		public const string PIPointColumns = @"GUID-BA10E4B1-F3D4-4B00-B1B2-44C1C683DE18.html";
		public const string ReferenceTypeColumns = @"GUID-3B8CA574-7B2B-4C9A-96D9-E377956AB6B7.html";
		public const string PIIdentityColumns = @"GUID-5AFB2153-671B-4006-A414-DC971B96E69E.html";
		public const string PIIdentityMappingColumns = @"GUID-DB87D202-A6CF-4BE5-BB6D-A3A724BA7B14.html";
		public const string SecurityIdentityColumns = @"GUID-FE3217F8-945B-40EF-BC39-20267A5DF5A8.html";
		public const string SecurityMappingColumns = @"GUID-7791B49E-DC65-4F33-A723-D8AF11185949.html";
		public const string TransferColumns = @"GUID-36BB89CC-66A5-4802-8A19-60BE9F372942.html";
		public const string TransferTemplateColumns = @"GUID-574AD4D5-D32C-4465-A4DF-502AEDD31934.html";
		public const string UOMDatabaseColumns = @"GUID-85884345-A9EC-464B-93DD-0753BD0E3235.html";
		public const string UOMClassColumns = @"GUID-B428E196-65D9-4F4D-95AD-F94B9F5DCB2B.html";

		public const string PIBuilderTutorial = @"GUID-2B765D26-EF7C-4C39-A363-48367B165547.html";
		public const string CreateMultipleElementsLinkedToNewPIPointsInExcelFromNavtitleInTopic = @"GUID-C8A3165C-F945-4690-BE0E-B542A47BC558.html";
		public const string CreateTheHeatPumpTemplates = @"GUID-7B3DCB65-9A99-4EB9-A512-003AA98304AE.html";
		public const string CreateTheHeatPumpElements = @"GUID-61336E8D-2DFC-47F8-A9DA-9F7EA47541FC.html";
		public const string VerifyCreationOfHeatPumpElements = @"GUID-7E58C5ED-F768-4987-AB40-8A27480FFDC7.html";
		public const string CreateMultipleElementsLinkedToExistingPIPoints = @"GUID-ED8C2621-44FE-4F12-924F-BFEDA7D1795E.html";
		public const string CreatePIPointsForReactors = @"GUID-204DA38C-9A63-49A9-BA80-1DFD2D118AA8.html";
		public const string CreateTheReactorTemplates = @"GUID-A25D0640-7579-47B0-BAA7-EF9407DB071B.html";
		public const string CreateTheReactorElements = @"GUID-9FB71E59-100F-484D-BC26-697D5F35BC9C.html";
		public const string AddNeededColumnHeadersToTheWorksheet = @"GUID-3DE5ABA3-6F5B-46D7-B8D7-F5FA186ED47A.html";
		public const string DefineElementsInTheWorksheet = @"GUID-2FE7DC7C-A420-47FD-A46A-222B4500C8BA.html";
		public const string PublishTheObjectsToCreateTheElementsInPIAF = @"GUID-EC97678E-3BFB-480B-B59B-481B2E9260D9.html";
		public const string ConfigureDataReferencesForTheTemperatureAttribute = @"GUID-D30B4E3C-1C80-4454-8F4D-C378A60DB427.html";
		public const string RetrieveTheReactorElements = @"GUID-94547850-D2A6-4D92-AABA-9B79C5CA4518.html";
		public const string DefineDataReferencesForTheTemperatureAttribute = @"GUID-AF441B0B-3550-4FA8-9AC7-EDC7D50230DE.html";
		public const string PublishTheObjectsToCreateTheDataReferencesInPIAF = @"GUID-5BA0C09F-67A1-4889-BF38-05B40ABE6EC5.html";
		public const string EditElementsAndAttributes = @"GUID-5CC2FD6D-A545-43C8-9A3D-E5B2838E80B1.html";
		public const string EditTheReactorTemplate = @"GUID-CAB2953E-E9B5-4E30-ABAB-F6377B9E5470.html";
		public const string EditTheReactorElementsToSpecifyNewAttributeValues = @"GUID-662F7EAF-5094-4DA4-97CF-9889A66339CB.html";
		public const string RetrieveAnElementWithASpecificSerialNumber = @"GUID-4E3175A4-85FB-4BCE-AF9A-146705EBC33F.html";
		public const string RetrieveElementsWithSpecificMaintenanceDates = @"GUID-25ACC4D6-709E-4953-9D7D-B6D6AAFBF954.html";

		public const string TechnicalSupportAndOtherResources = @"GUID-6ABA787E-F874-4386-89DC-B2FF2E7D70A5.html";

		#endregion

		#endregion

	}
}
