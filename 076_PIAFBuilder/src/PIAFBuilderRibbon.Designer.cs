namespace PIAFBuilder
{
    partial class PIAFBuilderRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIAFBuilderRibbon));
            Microsoft.Office.Tools.Ribbon.RibbonDialogLauncher ribbonDialogLauncherImpl1 = this.Factory.CreateRibbonDialogLauncher();
            Microsoft.Office.Tools.Ribbon.RibbonDialogLauncher ribbonDialogLauncherImpl2 = this.Factory.CreateRibbonDialogLauncher();
            this.PIAFBuilderRibbonTab = this.Factory.CreateRibbonTab();
            this.ConnectionGroup = this.Factory.CreateRibbonGroup();
            this.PIServerLabel = this.Factory.CreateRibbonLabel();
            this.AFServerLabel = this.Factory.CreateRibbonLabel();
            this.DatabaseLabel = this.Factory.CreateRibbonLabel();
            this.PIServerMenu = this.Factory.CreateRibbonMenu();
            this.AFServerMenu = this.Factory.CreateRibbonMenu();
            this.AFDBMenu = this.Factory.CreateRibbonMenu();
            this.EditPIAFGroup = this.Factory.CreateRibbonGroup();
            this.PublishBtn = this.Factory.CreateRibbonButton();
            this.DeleteBtn = this.Factory.CreateRibbonButton();
            this.BuildMenu = this.Factory.CreateRibbonMenu();
            this.CreateTagsBtn = this.Factory.CreateRibbonButton();
            this.CreateElementsBtn = this.Factory.CreateRibbonButton();
            this.Models = this.Factory.CreateRibbonButton();
            this.CreateEventFramesBtn = this.Factory.CreateRibbonButton();
            this.CreateTransfersBtn = this.Factory.CreateRibbonButton();
            this.separator2 = this.Factory.CreateRibbonSeparator();
            this.SelectAllBtn = this.Factory.CreateRibbonButton();
            this.DeselectAllBtn = this.Factory.CreateRibbonButton();
            this.ResetToTemplateBtn = this.Factory.CreateRibbonButton();
            this.ImportGroup = this.Factory.CreateRibbonGroup();
            this.ImportPIPointsMenu = this.Factory.CreateRibbonMenu();
            this.ImportAllPIPointsBtn = this.Factory.CreateRibbonButton();
            this.FindPIPointsBtn = this.Factory.CreateRibbonButton();
            this.PIPointHeadersBtn = this.Factory.CreateRibbonButton();
            this.separator1 = this.Factory.CreateRibbonSeparator();
            this.ImportAllDigitalStatesBtn = this.Factory.CreateRibbonButton();
            this.FindDigitalStatesBtn = this.Factory.CreateRibbonButton();
            this.DigitalStateHeadersBtn = this.Factory.CreateRibbonButton();
            this.ImportDigitalStatesMenu = this.Factory.CreateRibbonMenu();
            this.separator8 = this.Factory.CreateRibbonSeparator();
            this.ImportLibraryMenu = this.Factory.CreateRibbonMenu();
            this.ImportCategoriesBtn = this.Factory.CreateRibbonSplitButton();
            this.ImportAllCategoriesBtn = this.Factory.CreateRibbonButton();
            this.FindCategoriesBtn = this.Factory.CreateRibbonButton();
            this.ImportAnalysisCategoriesBtn = this.Factory.CreateRibbonButton();
            this.ImportAttributeCategoriesBtn = this.Factory.CreateRibbonButton();
            this.ImportElementCategoriesBtn = this.Factory.CreateRibbonButton();
            this.ImportNotificationRuleCategoriesBtn = this.Factory.CreateRibbonButton();
            this.ImportReferenceTypeCategoriesBtn = this.Factory.CreateRibbonButton();
            this.ImportTableCategoriesBtn = this.Factory.CreateRibbonButton();
            this.CategoriesHeadersMenu = this.Factory.CreateRibbonMenu();
            this.AnalysisCategoryHeadersBtn = this.Factory.CreateRibbonButton();
            this.AttributeCategoryHeadersBtn = this.Factory.CreateRibbonButton();
            this.ElementCategoryHeadersBtn = this.Factory.CreateRibbonButton();
            this.NotificationRuleCategoryHeadersBtn = this.Factory.CreateRibbonButton();
            this.ReferenceTypeCategoryHeadersBtn = this.Factory.CreateRibbonButton();
            this.TableCategoryHeadersBtn = this.Factory.CreateRibbonButton();
            this.ImportTemplatesMenu = this.Factory.CreateRibbonMenu();
            this.FindTemplatesBtn = this.Factory.CreateRibbonButton();
            this.ImportCaseTemplatesBtn = this.Factory.CreateRibbonButton();
            this.ImportElementTemplatesBtn = this.Factory.CreateRibbonButton();
            this.ImportEventFrameTemplatesBtn = this.Factory.CreateRibbonButton();
            this.ImportModelTemplatesBtn = this.Factory.CreateRibbonButton();
            this.ImportTransferTemplatesBtn = this.Factory.CreateRibbonButton();
            this.TemplatesHeadersMenu = this.Factory.CreateRibbonMenu();
            this.CaseTemplateHeadersBtn = this.Factory.CreateRibbonButton();
            this.ElementTemplateHeadersBtn = this.Factory.CreateRibbonButton();
            this.EventFrameTemplateHeadersBtn = this.Factory.CreateRibbonButton();
            this.ModelTemplateHeadersBtn = this.Factory.CreateRibbonButton();
            this.TransferTemplateHeadersBtn = this.Factory.CreateRibbonButton();
            this.separator10 = this.Factory.CreateRibbonSeparator();
            this.ImportAnalysisTemplatesBtn = this.Factory.CreateRibbonButton();
            this.ImportNotificationTemplatesBtn = this.Factory.CreateRibbonButton();
            this.ImportEnumSetsBtn = this.Factory.CreateRibbonSplitButton();
            this.ImportAllEnumSetsBtn = this.Factory.CreateRibbonButton();
            this.FindEnumSetsBtn = this.Factory.CreateRibbonButton();
            this.EnumerationSetHeadersBtn = this.Factory.CreateRibbonButton();
            this.ImportReferenceTypesBtn = this.Factory.CreateRibbonSplitButton();
            this.ImportAllReferenceTypesBtn = this.Factory.CreateRibbonButton();
            this.FindRefTypesBtn = this.Factory.CreateRibbonButton();
            this.ReferenceTypeHeadersBtn = this.Factory.CreateRibbonButton();
            this.ImportTablesBtn = this.Factory.CreateRibbonSplitButton();
            this.ImportAllTablesBtn = this.Factory.CreateRibbonButton();
            this.FindTablesBtn = this.Factory.CreateRibbonButton();
            this.BrowseTablesBtn = this.Factory.CreateRibbonButton();
            this.separator11 = this.Factory.CreateRibbonSeparator();
            this.UnitOfMeasureMenu = this.Factory.CreateRibbonMenu();
            this.ImportUOMDBBtn = this.Factory.CreateRibbonButton();
            this.UOMDatabaseHeadersBtn = this.Factory.CreateRibbonButton();
            this.separator13 = this.Factory.CreateRibbonSeparator();
            this.FindUOMClassessBtn = this.Factory.CreateRibbonButton();
            this.UOMClassHeadersBtn = this.Factory.CreateRibbonButton();
            this.ContactsMenu = this.Factory.CreateRibbonMenu();
            this.ImportAllContactsBtn = this.Factory.CreateRibbonButton();
            this.FindContactsBtn = this.Factory.CreateRibbonButton();
            this.ContactHeadersBtn = this.Factory.CreateRibbonButton();
            this.separator12 = this.Factory.CreateRibbonSeparator();
            this.ImportAllNotificationEndpointsBtn = this.Factory.CreateRibbonButton();
            this.FindNotificationEndpointsBtn = this.Factory.CreateRibbonButton();
            this.NotificationEndpointHeadersBtn = this.Factory.CreateRibbonButton();
            this.ImportElementsMenu = this.Factory.CreateRibbonMenu();
            this.ImportAllElementsBtn = this.Factory.CreateRibbonButton();
            this.FindElementsBtn = this.Factory.CreateRibbonButton();
            this.BrowseElementsBtn = this.Factory.CreateRibbonButton();
            this.FindElementAttributesBtn = this.Factory.CreateRibbonButton();
            this.ElementHeadersBtn = this.Factory.CreateRibbonButton();
            this.separator3 = this.Factory.CreateRibbonSeparator();
            this.ImportAllModelsBtn = this.Factory.CreateRibbonButton();
            this.FindModelsBtn = this.Factory.CreateRibbonButton();
            this.ModelHeadersBtn = this.Factory.CreateRibbonButton();
            this.ImportAnalysesMenu = this.Factory.CreateRibbonMenu();
            this.ImportAllAnalysesBtn = this.Factory.CreateRibbonButton();
            this.FindAnalysesBtn = this.Factory.CreateRibbonButton();
            this.BrowseAnalysesBtn = this.Factory.CreateRibbonButton();
            this.ImportNotificationsBtn = this.Factory.CreateRibbonSplitButton();
            this.ImportAllNotificationsBtn = this.Factory.CreateRibbonButton();
            this.FindNotificationsBtn = this.Factory.CreateRibbonButton();
            this.BrowseNotificationsBtn = this.Factory.CreateRibbonButton();
            this.ImportEventFramesMenu = this.Factory.CreateRibbonMenu();
            this.FindEventFramesBtn = this.Factory.CreateRibbonButton();
            this.FindEventFrameAttributesBtn = this.Factory.CreateRibbonButton();
            this.PersistedEventFrameSearchesBtn = this.Factory.CreateRibbonButton();
            this.EventFrameHeadersBtn = this.Factory.CreateRibbonButton();
            this.separator4 = this.Factory.CreateRibbonSeparator();
            this.FindTransfersBtn = this.Factory.CreateRibbonButton();
            this.FindTransferAttributesBtn = this.Factory.CreateRibbonButton();
            this.PersistedTransferSearchesBtn = this.Factory.CreateRibbonButton();
            this.TransferHeadersBtn = this.Factory.CreateRibbonButton();
            this.separator9 = this.Factory.CreateRibbonSeparator();
            this.ImportSecurityMenu = this.Factory.CreateRibbonMenu();
            this.dataServerSecurityMenu = this.Factory.CreateRibbonMenu();
            this.ImportAllPIIdentitiesBtn = this.Factory.CreateRibbonButton();
            this.FindPIIdentitiesBtn = this.Factory.CreateRibbonButton();
            this.PIIdentityHeadersBtn = this.Factory.CreateRibbonButton();
            this.separator14 = this.Factory.CreateRibbonSeparator();
            this.ImportAllPIMappingsBtn = this.Factory.CreateRibbonButton();
            this.FindPIMappingsBtn = this.Factory.CreateRibbonButton();
            this.PIIdentityMappingHeadersBtn = this.Factory.CreateRibbonButton();
            this.assetServerSecurityMenu = this.Factory.CreateRibbonMenu();
            this.ImportAllSecurityIdentitiesBtn = this.Factory.CreateRibbonButton();
            this.FindSecurityIdentitiesBtn = this.Factory.CreateRibbonButton();
            this.SecurityIdentityHeadersBtn = this.Factory.CreateRibbonButton();
            this.separator15 = this.Factory.CreateRibbonSeparator();
            this.ImportAllSecurityMappingsBtn = this.Factory.CreateRibbonButton();
            this.FindSecurityMappingsBtn = this.Factory.CreateRibbonButton();
            this.SecurityMappingHeadersBtn = this.Factory.CreateRibbonButton();
            this.separator6 = this.Factory.CreateRibbonSeparator();
            this.RefreshBtn = this.Factory.CreateRibbonButton();
            this.DataGroup = this.Factory.CreateRibbonGroup();
            this.ShowValuesInRowsCheckBox = this.Factory.CreateRibbonCheckBox();
            this.ShowValuesInColumnsCheckBox = this.Factory.CreateRibbonCheckBox();
            this.timeContextCombo = this.Factory.CreateRibbonComboBox();
            this.ResourcesGroup = this.Factory.CreateRibbonGroup();
            this.HeadersBtn = this.Factory.CreateRibbonButton();
            this.SettingsBtn = this.Factory.CreateRibbonButton();
            this.ErrorsBtn = this.Factory.CreateRibbonButton();
            this.separator5 = this.Factory.CreateRibbonSeparator();
            this.AboutButton = this.Factory.CreateRibbonButton();
            this.HelpButton = this.Factory.CreateRibbonButton();
            this.FeedbackButton = this.Factory.CreateRibbonButton();
            this.separator7 = this.Factory.CreateRibbonSeparator();
            this.PIAFBuilderRibbonTab.SuspendLayout();
            this.ConnectionGroup.SuspendLayout();
            this.EditPIAFGroup.SuspendLayout();
            this.ImportGroup.SuspendLayout();
            this.DataGroup.SuspendLayout();
            this.ResourcesGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // PIAFBuilderRibbonTab
            // 
            this.PIAFBuilderRibbonTab.Groups.Add(this.ConnectionGroup);
            this.PIAFBuilderRibbonTab.Groups.Add(this.EditPIAFGroup);
            this.PIAFBuilderRibbonTab.Groups.Add(this.ImportGroup);
            this.PIAFBuilderRibbonTab.Groups.Add(this.DataGroup);
            this.PIAFBuilderRibbonTab.Groups.Add(this.ResourcesGroup);
            resources.ApplyResources(this.PIAFBuilderRibbonTab, "PIAFBuilderRibbonTab");
            this.PIAFBuilderRibbonTab.Name = "PIAFBuilderRibbonTab";
            // 
            // ConnectionGroup
            // 
            this.ConnectionGroup.Items.Add(this.PIServerLabel);
            this.ConnectionGroup.Items.Add(this.AFServerLabel);
            this.ConnectionGroup.Items.Add(this.DatabaseLabel);
            this.ConnectionGroup.Items.Add(this.PIServerMenu);
            this.ConnectionGroup.Items.Add(this.AFServerMenu);
            this.ConnectionGroup.Items.Add(this.AFDBMenu);
            resources.ApplyResources(this.ConnectionGroup, "ConnectionGroup");
            this.ConnectionGroup.Name = "ConnectionGroup";
            // 
            // PIServerLabel
            // 
            resources.ApplyResources(this.PIServerLabel, "PIServerLabel");
            this.PIServerLabel.Name = "PIServerLabel";
            // 
            // AFServerLabel
            // 
            resources.ApplyResources(this.AFServerLabel, "AFServerLabel");
            this.AFServerLabel.Name = "AFServerLabel";
            // 
            // DatabaseLabel
            // 
            resources.ApplyResources(this.DatabaseLabel, "DatabaseLabel");
            this.DatabaseLabel.Name = "DatabaseLabel";
            // 
            // PIServerMenu
            // 
            this.PIServerMenu.Dynamic = true;
            this.PIServerMenu.Image = global::PIAFBuilder.Properties.Resources.PIServer;
            resources.ApplyResources(this.PIServerMenu, "PIServerMenu");
            this.PIServerMenu.Name = "PIServerMenu";
            this.PIServerMenu.ShowImage = true;
            this.PIServerMenu.ItemsLoading += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PIServerMenu_ItemsLoading);
            // 
            // AFServerMenu
            // 
            this.AFServerMenu.Dynamic = true;
            this.AFServerMenu.Image = global::PIAFBuilder.Properties.Resources.PIAFServer;
            resources.ApplyResources(this.AFServerMenu, "AFServerMenu");
            this.AFServerMenu.Name = "AFServerMenu";
            this.AFServerMenu.ShowImage = true;
            this.AFServerMenu.ItemsLoading += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AFServerMenu_ItemsLoading);
            // 
            // AFDBMenu
            // 
            this.AFDBMenu.Dynamic = true;
            this.AFDBMenu.Image = global::PIAFBuilder.Properties.Resources.AFDB;
            resources.ApplyResources(this.AFDBMenu, "AFDBMenu");
            this.AFDBMenu.Name = "AFDBMenu";
            this.AFDBMenu.ShowImage = true;
            this.AFDBMenu.ItemsLoading += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AFDBMenu_ItemsLoading);
            // 
            // EditPIAFGroup
            // 
            ribbonDialogLauncherImpl1.KeyTip = "O";
            ribbonDialogLauncherImpl1.OfficeImageId = "PropertySheet";
            resources.ApplyResources(ribbonDialogLauncherImpl1, "ribbonDialogLauncherImpl1");
            this.EditPIAFGroup.DialogLauncher = ribbonDialogLauncherImpl1;
            this.EditPIAFGroup.Items.Add(this.PublishBtn);
            this.EditPIAFGroup.Items.Add(this.DeleteBtn);
            this.EditPIAFGroup.Items.Add(this.BuildMenu);
            this.EditPIAFGroup.Items.Add(this.separator2);
            this.EditPIAFGroup.Items.Add(this.SelectAllBtn);
            this.EditPIAFGroup.Items.Add(this.DeselectAllBtn);
            this.EditPIAFGroup.Items.Add(this.ResetToTemplateBtn);
            resources.ApplyResources(this.EditPIAFGroup, "EditPIAFGroup");
            this.EditPIAFGroup.Name = "EditPIAFGroup";
            this.EditPIAFGroup.DialogLauncherClick += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.EditPIAFGroup_DialogLauncherClick);
            // 
            // PublishBtn
            // 
            this.PublishBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.PublishBtn.Image = global::PIAFBuilder.Properties.Resources.Export;
            resources.ApplyResources(this.PublishBtn, "PublishBtn");
            this.PublishBtn.Name = "PublishBtn";
            this.PublishBtn.ShowImage = true;
            this.PublishBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PublishBtn_Click);
            // 
            // DeleteBtn
            // 
            this.DeleteBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.DeleteBtn, "DeleteBtn");
            this.DeleteBtn.Name = "DeleteBtn";
            this.DeleteBtn.OfficeImageId = "Delete";
            this.DeleteBtn.ShowImage = true;
            this.DeleteBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.DeleteBtn_Click);
            // 
            // BuildMenu
            // 
            this.BuildMenu.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.BuildMenu, "BuildMenu");
            this.BuildMenu.Items.Add(this.CreateTagsBtn);
            this.BuildMenu.Items.Add(this.CreateElementsBtn);
            this.BuildMenu.Items.Add(this.Models);
            this.BuildMenu.Items.Add(this.CreateEventFramesBtn);
            this.BuildMenu.Items.Add(this.CreateTransfersBtn);
            this.BuildMenu.Name = "BuildMenu";
            this.BuildMenu.ShowImage = true;
            // 
            // CreateTagsBtn
            // 
            this.CreateTagsBtn.Image = global::PIAFBuilder.Properties.Resources.TagAttrib;
            resources.ApplyResources(this.CreateTagsBtn, "CreateTagsBtn");
            this.CreateTagsBtn.Name = "CreateTagsBtn";
            this.CreateTagsBtn.ShowImage = true;
            // 
            // CreateElementsBtn
            // 
            this.CreateElementsBtn.Image = global::PIAFBuilder.Properties.Resources.SmallElements;
            resources.ApplyResources(this.CreateElementsBtn, "CreateElementsBtn");
            this.CreateElementsBtn.Name = "CreateElementsBtn";
            this.CreateElementsBtn.ShowImage = true;
            // 
            // Models
            // 
            this.Models.Image = global::PIAFBuilder.Properties.Resources.Models;
            resources.ApplyResources(this.Models, "Models");
            this.Models.Name = "Models";
            this.Models.ShowImage = true;
            // 
            // CreateEventFramesBtn
            // 
            this.CreateEventFramesBtn.Image = global::PIAFBuilder.Properties.Resources.SmallEventFrames;
            resources.ApplyResources(this.CreateEventFramesBtn, "CreateEventFramesBtn");
            this.CreateEventFramesBtn.Name = "CreateEventFramesBtn";
            this.CreateEventFramesBtn.ShowImage = true;
            // 
            // CreateTransfersBtn
            // 
            this.CreateTransfersBtn.Image = global::PIAFBuilder.Properties.Resources.Transfers;
            resources.ApplyResources(this.CreateTransfersBtn, "CreateTransfersBtn");
            this.CreateTransfersBtn.Name = "CreateTransfersBtn";
            this.CreateTransfersBtn.ShowImage = true;
            // 
            // separator2
            // 
            this.separator2.Name = "separator2";
            // 
            // SelectAllBtn
            // 
            this.SelectAllBtn.Image = global::PIAFBuilder.Properties.Resources.SelectAll;
            resources.ApplyResources(this.SelectAllBtn, "SelectAllBtn");
            this.SelectAllBtn.Name = "SelectAllBtn";
            this.SelectAllBtn.ShowImage = true;
            this.SelectAllBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SelectAllBtn_Click);
            // 
            // DeselectAllBtn
            // 
            this.DeselectAllBtn.Image = global::PIAFBuilder.Properties.Resources.DeselectAll;
            resources.ApplyResources(this.DeselectAllBtn, "DeselectAllBtn");
            this.DeselectAllBtn.Name = "DeselectAllBtn";
            this.DeselectAllBtn.ShowImage = true;
            this.DeselectAllBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.DeselectAllBtn_Click);
            // 
            // ResetToTemplateBtn
            // 
            this.ResetToTemplateBtn.Image = global::PIAFBuilder.Properties.Resources.ResetToTemplate;
            resources.ApplyResources(this.ResetToTemplateBtn, "ResetToTemplateBtn");
            this.ResetToTemplateBtn.Name = "ResetToTemplateBtn";
            this.ResetToTemplateBtn.ShowImage = true;
            this.ResetToTemplateBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ResetToTemplateBtn_Click);
            // 
            // ImportGroup
            // 
            ribbonDialogLauncherImpl2.KeyTip = "F";
            ribbonDialogLauncherImpl2.OfficeImageId = "PropertySheet";
            resources.ApplyResources(ribbonDialogLauncherImpl2, "ribbonDialogLauncherImpl2");
            this.ImportGroup.DialogLauncher = ribbonDialogLauncherImpl2;
            this.ImportGroup.Items.Add(this.ImportPIPointsMenu);
            this.ImportGroup.Items.Add(this.ImportDigitalStatesMenu);
            this.ImportGroup.Items.Add(this.separator8);
            this.ImportGroup.Items.Add(this.ImportLibraryMenu);
            this.ImportGroup.Items.Add(this.ImportElementsMenu);
            this.ImportGroup.Items.Add(this.ImportAnalysesMenu);
            this.ImportGroup.Items.Add(this.ImportNotificationsBtn);
            this.ImportGroup.Items.Add(this.ImportEventFramesMenu);
            this.ImportGroup.Items.Add(this.separator9);
            this.ImportGroup.Items.Add(this.ImportSecurityMenu);
            this.ImportGroup.Items.Add(this.separator6);
            this.ImportGroup.Items.Add(this.RefreshBtn);
            resources.ApplyResources(this.ImportGroup, "ImportGroup");
            this.ImportGroup.Name = "ImportGroup";
            this.ImportGroup.DialogLauncherClick += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportGroup_DialogLauncherClick);
            // 
            // ImportPIPointsMenu
            // 
            this.ImportPIPointsMenu.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.ImportPIPointsMenu.Image = global::PIAFBuilder.Properties.Resources.TagAttrib;
            this.ImportPIPointsMenu.Items.Add(this.ImportAllPIPointsBtn);
            this.ImportPIPointsMenu.Items.Add(this.FindPIPointsBtn);
            this.ImportPIPointsMenu.Items.Add(this.PIPointHeadersBtn);
            this.ImportPIPointsMenu.Items.Add(this.separator1);
            this.ImportPIPointsMenu.Items.Add(this.ImportAllDigitalStatesBtn);
            this.ImportPIPointsMenu.Items.Add(this.FindDigitalStatesBtn);
            this.ImportPIPointsMenu.Items.Add(this.DigitalStateHeadersBtn);
            resources.ApplyResources(this.ImportPIPointsMenu, "ImportPIPointsMenu");
            this.ImportPIPointsMenu.Name = "ImportPIPointsMenu";
            this.ImportPIPointsMenu.ShowImage = true;
            // 
            // ImportAllPIPointsBtn
            // 
            this.ImportAllPIPointsBtn.Image = global::PIAFBuilder.Properties.Resources.TagAttrib;
            resources.ApplyResources(this.ImportAllPIPointsBtn, "ImportAllPIPointsBtn");
            this.ImportAllPIPointsBtn.Name = "ImportAllPIPointsBtn";
            this.ImportAllPIPointsBtn.ShowImage = true;
            this.ImportAllPIPointsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllPIPointsBtn_Click);
            // 
            // FindPIPointsBtn
            // 
            this.FindPIPointsBtn.Image = global::PIAFBuilder.Properties.Resources.TagSearch;
            resources.ApplyResources(this.FindPIPointsBtn, "FindPIPointsBtn");
            this.FindPIPointsBtn.Name = "FindPIPointsBtn";
            this.FindPIPointsBtn.ShowImage = true;
            this.FindPIPointsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindPIPointsBtn_Click);
            // 
            // PIPointHeadersBtn
            // 
            this.PIPointHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.PIPointHeadersBtn, "PIPointHeadersBtn");
            this.PIPointHeadersBtn.Name = "PIPointHeadersBtn";
            this.PIPointHeadersBtn.ShowImage = true;
            this.PIPointHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PIPointHeadersBtn_Click);
            // 
            // separator1
            // 
            this.separator1.Name = "separator1";
            // 
            // ImportAllDigitalStatesBtn
            // 
            this.ImportAllDigitalStatesBtn.Image = global::PIAFBuilder.Properties.Resources.SmallStateSet;
            resources.ApplyResources(this.ImportAllDigitalStatesBtn, "ImportAllDigitalStatesBtn");
            this.ImportAllDigitalStatesBtn.Name = "ImportAllDigitalStatesBtn";
            this.ImportAllDigitalStatesBtn.ShowImage = true;
            this.ImportAllDigitalStatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllDigitalStatesBtn_Click);
            // 
            // FindDigitalStatesBtn
            // 
            this.FindDigitalStatesBtn.Image = global::PIAFBuilder.Properties.Resources.SmallStateSetSearch;
            resources.ApplyResources(this.FindDigitalStatesBtn, "FindDigitalStatesBtn");
            this.FindDigitalStatesBtn.Name = "FindDigitalStatesBtn";
            this.FindDigitalStatesBtn.ShowImage = true;
            this.FindDigitalStatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindDigitalStatesBtn_Click);
            // 
            // DigitalStateHeadersBtn
            // 
            this.DigitalStateHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.DigitalStateHeadersBtn, "DigitalStateHeadersBtn");
            this.DigitalStateHeadersBtn.Name = "DigitalStateHeadersBtn";
            this.DigitalStateHeadersBtn.ShowImage = true;
            this.DigitalStateHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.DigitalStateHeadersBtn_Click);
            // 
            // ImportDigitalStatesMenu
            // 
            this.ImportDigitalStatesMenu.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.ImportDigitalStatesMenu, "ImportDigitalStatesMenu");
            this.ImportDigitalStatesMenu.Image = global::PIAFBuilder.Properties.Resources.EnumSets;
            this.ImportDigitalStatesMenu.Name = "ImportDigitalStatesMenu";
            this.ImportDigitalStatesMenu.ShowImage = true;
            // 
            // separator8
            // 
            this.separator8.Name = "separator8";
            // 
            // ImportLibraryMenu
            // 
            this.ImportLibraryMenu.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.ImportLibraryMenu.Image = global::PIAFBuilder.Properties.Resources.Library;
            this.ImportLibraryMenu.Items.Add(this.ImportCategoriesBtn);
            this.ImportLibraryMenu.Items.Add(this.ImportTemplatesMenu);
            this.ImportLibraryMenu.Items.Add(this.ImportEnumSetsBtn);
            this.ImportLibraryMenu.Items.Add(this.ImportReferenceTypesBtn);
            this.ImportLibraryMenu.Items.Add(this.ImportTablesBtn);
            this.ImportLibraryMenu.Items.Add(this.separator11);
            this.ImportLibraryMenu.Items.Add(this.UnitOfMeasureMenu);
            this.ImportLibraryMenu.Items.Add(this.ContactsMenu);
            resources.ApplyResources(this.ImportLibraryMenu, "ImportLibraryMenu");
            this.ImportLibraryMenu.Name = "ImportLibraryMenu";
            this.ImportLibraryMenu.ShowImage = true;
            // 
            // ImportCategoriesBtn
            // 
            this.ImportCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.Categories;
            this.ImportCategoriesBtn.Items.Add(this.ImportAllCategoriesBtn);
            this.ImportCategoriesBtn.Items.Add(this.FindCategoriesBtn);
            this.ImportCategoriesBtn.Items.Add(this.ImportAnalysisCategoriesBtn);
            this.ImportCategoriesBtn.Items.Add(this.ImportAttributeCategoriesBtn);
            this.ImportCategoriesBtn.Items.Add(this.ImportElementCategoriesBtn);
            this.ImportCategoriesBtn.Items.Add(this.ImportNotificationRuleCategoriesBtn);
            this.ImportCategoriesBtn.Items.Add(this.ImportReferenceTypeCategoriesBtn);
            this.ImportCategoriesBtn.Items.Add(this.ImportTableCategoriesBtn);
            this.ImportCategoriesBtn.Items.Add(this.CategoriesHeadersMenu);
            resources.ApplyResources(this.ImportCategoriesBtn, "ImportCategoriesBtn");
            this.ImportCategoriesBtn.Name = "ImportCategoriesBtn";
            this.ImportCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportCategoriesBtn_Click);
            // 
            // ImportAllCategoriesBtn
            // 
            this.ImportAllCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.Categories;
            resources.ApplyResources(this.ImportAllCategoriesBtn, "ImportAllCategoriesBtn");
            this.ImportAllCategoriesBtn.Name = "ImportAllCategoriesBtn";
            this.ImportAllCategoriesBtn.ShowImage = true;
            this.ImportAllCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllCategoriesBtn_Click);
            // 
            // FindCategoriesBtn
            // 
            this.FindCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.FindCategories;
            resources.ApplyResources(this.FindCategoriesBtn, "FindCategoriesBtn");
            this.FindCategoriesBtn.Name = "FindCategoriesBtn";
            this.FindCategoriesBtn.ShowImage = true;
            this.FindCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindCategoriesBtn_Click);
            // 
            // ImportAnalysisCategoriesBtn
            // 
            this.ImportAnalysisCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.AnalysisCategories;
            resources.ApplyResources(this.ImportAnalysisCategoriesBtn, "ImportAnalysisCategoriesBtn");
            this.ImportAnalysisCategoriesBtn.Name = "ImportAnalysisCategoriesBtn";
            this.ImportAnalysisCategoriesBtn.ShowImage = true;
            this.ImportAnalysisCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAnalysisCategoriesBtn_Click);
            // 
            // ImportAttributeCategoriesBtn
            // 
            this.ImportAttributeCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.AttributeCategories;
            resources.ApplyResources(this.ImportAttributeCategoriesBtn, "ImportAttributeCategoriesBtn");
            this.ImportAttributeCategoriesBtn.Name = "ImportAttributeCategoriesBtn";
            this.ImportAttributeCategoriesBtn.ShowImage = true;
            this.ImportAttributeCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAttributeCategoriesBtn_Click);
            // 
            // ImportElementCategoriesBtn
            // 
            this.ImportElementCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.ElementCategories;
            resources.ApplyResources(this.ImportElementCategoriesBtn, "ImportElementCategoriesBtn");
            this.ImportElementCategoriesBtn.Name = "ImportElementCategoriesBtn";
            this.ImportElementCategoriesBtn.ShowImage = true;
            this.ImportElementCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportElementCategoriesBtn_Click);
            // 
            // ImportNotificationRuleCategoriesBtn
            // 
            this.ImportNotificationRuleCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.NotificationRuleCategories;
            resources.ApplyResources(this.ImportNotificationRuleCategoriesBtn, "ImportNotificationRuleCategoriesBtn");
            this.ImportNotificationRuleCategoriesBtn.Name = "ImportNotificationRuleCategoriesBtn";
            this.ImportNotificationRuleCategoriesBtn.ShowImage = true;
            this.ImportNotificationRuleCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportNotificationRuleCategories_Click);
            // 
            // ImportReferenceTypeCategoriesBtn
            // 
            this.ImportReferenceTypeCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.ReferenceTypeCategories;
            resources.ApplyResources(this.ImportReferenceTypeCategoriesBtn, "ImportReferenceTypeCategoriesBtn");
            this.ImportReferenceTypeCategoriesBtn.Name = "ImportReferenceTypeCategoriesBtn";
            this.ImportReferenceTypeCategoriesBtn.ShowImage = true;
            this.ImportReferenceTypeCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportReferenceTypeCategoriesBtn_Click);
            // 
            // ImportTableCategoriesBtn
            // 
            this.ImportTableCategoriesBtn.Image = global::PIAFBuilder.Properties.Resources.TableCategories;
            resources.ApplyResources(this.ImportTableCategoriesBtn, "ImportTableCategoriesBtn");
            this.ImportTableCategoriesBtn.Name = "ImportTableCategoriesBtn";
            this.ImportTableCategoriesBtn.ShowImage = true;
            this.ImportTableCategoriesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportTableCategoriesBtn_Click);
            // 
            // CategoriesHeadersMenu
            // 
            this.CategoriesHeadersMenu.Image = global::PIAFBuilder.Properties.Resources.Headers;
            this.CategoriesHeadersMenu.Items.Add(this.AnalysisCategoryHeadersBtn);
            this.CategoriesHeadersMenu.Items.Add(this.AttributeCategoryHeadersBtn);
            this.CategoriesHeadersMenu.Items.Add(this.ElementCategoryHeadersBtn);
            this.CategoriesHeadersMenu.Items.Add(this.NotificationRuleCategoryHeadersBtn);
            this.CategoriesHeadersMenu.Items.Add(this.ReferenceTypeCategoryHeadersBtn);
            this.CategoriesHeadersMenu.Items.Add(this.TableCategoryHeadersBtn);
            resources.ApplyResources(this.CategoriesHeadersMenu, "CategoriesHeadersMenu");
            this.CategoriesHeadersMenu.Name = "CategoriesHeadersMenu";
            this.CategoriesHeadersMenu.ShowImage = true;
            // 
            // AnalysisCategoryHeadersBtn
            // 
            this.AnalysisCategoryHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.AnalysisCategories;
            resources.ApplyResources(this.AnalysisCategoryHeadersBtn, "AnalysisCategoryHeadersBtn");
            this.AnalysisCategoryHeadersBtn.Name = "AnalysisCategoryHeadersBtn";
            this.AnalysisCategoryHeadersBtn.ShowImage = true;
            this.AnalysisCategoryHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AnalysisCategoryHeadersBtn_Click);
            // 
            // AttributeCategoryHeadersBtn
            // 
            this.AttributeCategoryHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.AttributeCategories;
            resources.ApplyResources(this.AttributeCategoryHeadersBtn, "AttributeCategoryHeadersBtn");
            this.AttributeCategoryHeadersBtn.Name = "AttributeCategoryHeadersBtn";
            this.AttributeCategoryHeadersBtn.ShowImage = true;
            this.AttributeCategoryHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AttributeCategoryHeadersBtn_Click);
            // 
            // ElementCategoryHeadersBtn
            // 
            this.ElementCategoryHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.ElementCategories;
            resources.ApplyResources(this.ElementCategoryHeadersBtn, "ElementCategoryHeadersBtn");
            this.ElementCategoryHeadersBtn.Name = "ElementCategoryHeadersBtn";
            this.ElementCategoryHeadersBtn.ShowImage = true;
            this.ElementCategoryHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ElementCategoryHeadersBtn_Click);
            // 
            // NotificationRuleCategoryHeadersBtn
            // 
            this.NotificationRuleCategoryHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.NotificationRuleCategories;
            resources.ApplyResources(this.NotificationRuleCategoryHeadersBtn, "NotificationRuleCategoryHeadersBtn");
            this.NotificationRuleCategoryHeadersBtn.Name = "NotificationRuleCategoryHeadersBtn";
            this.NotificationRuleCategoryHeadersBtn.ShowImage = true;
            this.NotificationRuleCategoryHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.NotificationRuleCategoryHeadersBtn_Click);
            // 
            // ReferenceTypeCategoryHeadersBtn
            // 
            this.ReferenceTypeCategoryHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.ReferenceTypeCategories;
            resources.ApplyResources(this.ReferenceTypeCategoryHeadersBtn, "ReferenceTypeCategoryHeadersBtn");
            this.ReferenceTypeCategoryHeadersBtn.Name = "ReferenceTypeCategoryHeadersBtn";
            this.ReferenceTypeCategoryHeadersBtn.ShowImage = true;
            this.ReferenceTypeCategoryHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ReferenceTypeCategoryHeadersBtn_Click);
            // 
            // TableCategoryHeadersBtn
            // 
            this.TableCategoryHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.TableCategories;
            resources.ApplyResources(this.TableCategoryHeadersBtn, "TableCategoryHeadersBtn");
            this.TableCategoryHeadersBtn.Name = "TableCategoryHeadersBtn";
            this.TableCategoryHeadersBtn.ShowImage = true;
            this.TableCategoryHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.TableCategoryHeadersBtn_Click);
            // 
            // ImportTemplatesMenu
            // 
            this.ImportTemplatesMenu.Image = global::PIAFBuilder.Properties.Resources.Template;
            this.ImportTemplatesMenu.Items.Add(this.FindTemplatesBtn);
            this.ImportTemplatesMenu.Items.Add(this.ImportCaseTemplatesBtn);
            this.ImportTemplatesMenu.Items.Add(this.ImportElementTemplatesBtn);
            this.ImportTemplatesMenu.Items.Add(this.ImportEventFrameTemplatesBtn);
            this.ImportTemplatesMenu.Items.Add(this.ImportModelTemplatesBtn);
            this.ImportTemplatesMenu.Items.Add(this.ImportTransferTemplatesBtn);
            this.ImportTemplatesMenu.Items.Add(this.TemplatesHeadersMenu);
            this.ImportTemplatesMenu.Items.Add(this.separator10);
            this.ImportTemplatesMenu.Items.Add(this.ImportAnalysisTemplatesBtn);
            this.ImportTemplatesMenu.Items.Add(this.ImportNotificationTemplatesBtn);
            resources.ApplyResources(this.ImportTemplatesMenu, "ImportTemplatesMenu");
            this.ImportTemplatesMenu.Name = "ImportTemplatesMenu";
            this.ImportTemplatesMenu.ShowImage = true;
            // 
            // FindTemplatesBtn
            // 
            this.FindTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.FindTemplates;
            resources.ApplyResources(this.FindTemplatesBtn, "FindTemplatesBtn");
            this.FindTemplatesBtn.Name = "FindTemplatesBtn";
            this.FindTemplatesBtn.ShowImage = true;
            this.FindTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindTemplatesBtn_Click);
            // 
            // ImportCaseTemplatesBtn
            // 
            this.ImportCaseTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.CaseTemplates;
            resources.ApplyResources(this.ImportCaseTemplatesBtn, "ImportCaseTemplatesBtn");
            this.ImportCaseTemplatesBtn.Name = "ImportCaseTemplatesBtn";
            this.ImportCaseTemplatesBtn.ShowImage = true;
            this.ImportCaseTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportCaseTemplatesBtn_Click);
            // 
            // ImportElementTemplatesBtn
            // 
            this.ImportElementTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.ElementTemplates;
            resources.ApplyResources(this.ImportElementTemplatesBtn, "ImportElementTemplatesBtn");
            this.ImportElementTemplatesBtn.Name = "ImportElementTemplatesBtn";
            this.ImportElementTemplatesBtn.ShowImage = true;
            this.ImportElementTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportElementTemplatesBtn_Click);
            // 
            // ImportEventFrameTemplatesBtn
            // 
            this.ImportEventFrameTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.EventFrameTemplates;
            resources.ApplyResources(this.ImportEventFrameTemplatesBtn, "ImportEventFrameTemplatesBtn");
            this.ImportEventFrameTemplatesBtn.Name = "ImportEventFrameTemplatesBtn";
            this.ImportEventFrameTemplatesBtn.ShowImage = true;
            this.ImportEventFrameTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportEventFrameTemplatesBtn_Click);
            // 
            // ImportModelTemplatesBtn
            // 
            this.ImportModelTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.ModelTemplates;
            resources.ApplyResources(this.ImportModelTemplatesBtn, "ImportModelTemplatesBtn");
            this.ImportModelTemplatesBtn.Name = "ImportModelTemplatesBtn";
            this.ImportModelTemplatesBtn.ShowImage = true;
            this.ImportModelTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportModelTemplatesBtn_Click);
            // 
            // ImportTransferTemplatesBtn
            // 
            this.ImportTransferTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.TransferTemplates;
            resources.ApplyResources(this.ImportTransferTemplatesBtn, "ImportTransferTemplatesBtn");
            this.ImportTransferTemplatesBtn.Name = "ImportTransferTemplatesBtn";
            this.ImportTransferTemplatesBtn.ShowImage = true;
            this.ImportTransferTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportTransferTemplatesBtn_Click);
            // 
            // TemplatesHeadersMenu
            // 
            this.TemplatesHeadersMenu.Image = global::PIAFBuilder.Properties.Resources.Headers;
            this.TemplatesHeadersMenu.Items.Add(this.CaseTemplateHeadersBtn);
            this.TemplatesHeadersMenu.Items.Add(this.ElementTemplateHeadersBtn);
            this.TemplatesHeadersMenu.Items.Add(this.EventFrameTemplateHeadersBtn);
            this.TemplatesHeadersMenu.Items.Add(this.ModelTemplateHeadersBtn);
            this.TemplatesHeadersMenu.Items.Add(this.TransferTemplateHeadersBtn);
            resources.ApplyResources(this.TemplatesHeadersMenu, "TemplatesHeadersMenu");
            this.TemplatesHeadersMenu.Name = "TemplatesHeadersMenu";
            this.TemplatesHeadersMenu.ShowImage = true;
            // 
            // CaseTemplateHeadersBtn
            // 
            this.CaseTemplateHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.CaseTemplates;
            resources.ApplyResources(this.CaseTemplateHeadersBtn, "CaseTemplateHeadersBtn");
            this.CaseTemplateHeadersBtn.Name = "CaseTemplateHeadersBtn";
            this.CaseTemplateHeadersBtn.ShowImage = true;
            this.CaseTemplateHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.CaseTemplateHeadersBtn_Click);
            // 
            // ElementTemplateHeadersBtn
            // 
            this.ElementTemplateHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.ElementTemplates;
            resources.ApplyResources(this.ElementTemplateHeadersBtn, "ElementTemplateHeadersBtn");
            this.ElementTemplateHeadersBtn.Name = "ElementTemplateHeadersBtn";
            this.ElementTemplateHeadersBtn.ShowImage = true;
            this.ElementTemplateHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ElementTemplateHeadersBtn_Click);
            // 
            // EventFrameTemplateHeadersBtn
            // 
            this.EventFrameTemplateHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.EventFrameTemplates;
            resources.ApplyResources(this.EventFrameTemplateHeadersBtn, "EventFrameTemplateHeadersBtn");
            this.EventFrameTemplateHeadersBtn.Name = "EventFrameTemplateHeadersBtn";
            this.EventFrameTemplateHeadersBtn.ShowImage = true;
            this.EventFrameTemplateHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.EventFrameTemplateHeadersBtn_Click);
            // 
            // ModelTemplateHeadersBtn
            // 
            this.ModelTemplateHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.ModelTemplates;
            resources.ApplyResources(this.ModelTemplateHeadersBtn, "ModelTemplateHeadersBtn");
            this.ModelTemplateHeadersBtn.Name = "ModelTemplateHeadersBtn";
            this.ModelTemplateHeadersBtn.ShowImage = true;
            this.ModelTemplateHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ModelTemplateHeadersBtn_Click);
            // 
            // TransferTemplateHeadersBtn
            // 
            this.TransferTemplateHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.TransferTemplates;
            resources.ApplyResources(this.TransferTemplateHeadersBtn, "TransferTemplateHeadersBtn");
            this.TransferTemplateHeadersBtn.Name = "TransferTemplateHeadersBtn";
            this.TransferTemplateHeadersBtn.ShowImage = true;
            this.TransferTemplateHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.TransferTemplateHeadersBtn_Click);
            // 
            // separator10
            // 
            this.separator10.Name = "separator10";
            // 
            // ImportAnalysisTemplatesBtn
            // 
            resources.ApplyResources(this.ImportAnalysisTemplatesBtn, "ImportAnalysisTemplatesBtn");
            this.ImportAnalysisTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.AnalysisTemplates;
            this.ImportAnalysisTemplatesBtn.Name = "ImportAnalysisTemplatesBtn";
            this.ImportAnalysisTemplatesBtn.ShowImage = true;
            this.ImportAnalysisTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAnalysisTemplatesBtn_Click);
            // 
            // ImportNotificationTemplatesBtn
            // 
            resources.ApplyResources(this.ImportNotificationTemplatesBtn, "ImportNotificationTemplatesBtn");
            this.ImportNotificationTemplatesBtn.Image = global::PIAFBuilder.Properties.Resources.NotificationTemplates;
            this.ImportNotificationTemplatesBtn.Name = "ImportNotificationTemplatesBtn";
            this.ImportNotificationTemplatesBtn.ShowImage = true;
            this.ImportNotificationTemplatesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportNotificationTemplatesBtn_Click);
            // 
            // ImportEnumSetsBtn
            // 
            this.ImportEnumSetsBtn.Image = global::PIAFBuilder.Properties.Resources.EnumSet;
            this.ImportEnumSetsBtn.Items.Add(this.ImportAllEnumSetsBtn);
            this.ImportEnumSetsBtn.Items.Add(this.FindEnumSetsBtn);
            this.ImportEnumSetsBtn.Items.Add(this.EnumerationSetHeadersBtn);
            resources.ApplyResources(this.ImportEnumSetsBtn, "ImportEnumSetsBtn");
            this.ImportEnumSetsBtn.Name = "ImportEnumSetsBtn";
            this.ImportEnumSetsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportEnumSetsBtn_Click);
            // 
            // ImportAllEnumSetsBtn
            // 
            this.ImportAllEnumSetsBtn.Image = global::PIAFBuilder.Properties.Resources.EnumSets;
            resources.ApplyResources(this.ImportAllEnumSetsBtn, "ImportAllEnumSetsBtn");
            this.ImportAllEnumSetsBtn.Name = "ImportAllEnumSetsBtn";
            this.ImportAllEnumSetsBtn.ShowImage = true;
            this.ImportAllEnumSetsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllEnumSetsBtn_Click);
            // 
            // FindEnumSetsBtn
            // 
            this.FindEnumSetsBtn.Image = global::PIAFBuilder.Properties.Resources.FindEnumSets;
            resources.ApplyResources(this.FindEnumSetsBtn, "FindEnumSetsBtn");
            this.FindEnumSetsBtn.Name = "FindEnumSetsBtn";
            this.FindEnumSetsBtn.ShowImage = true;
            this.FindEnumSetsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindEnumSetsBtn_Click);
            // 
            // EnumerationSetHeadersBtn
            // 
            this.EnumerationSetHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.EnumerationSetHeadersBtn, "EnumerationSetHeadersBtn");
            this.EnumerationSetHeadersBtn.Name = "EnumerationSetHeadersBtn";
            this.EnumerationSetHeadersBtn.ShowImage = true;
            this.EnumerationSetHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.EnumerationSetHeadersBtn_Click);
            // 
            // ImportReferenceTypesBtn
            // 
            this.ImportReferenceTypesBtn.Image = global::PIAFBuilder.Properties.Resources.ReferenceType;
            this.ImportReferenceTypesBtn.Items.Add(this.ImportAllReferenceTypesBtn);
            this.ImportReferenceTypesBtn.Items.Add(this.FindRefTypesBtn);
            this.ImportReferenceTypesBtn.Items.Add(this.ReferenceTypeHeadersBtn);
            resources.ApplyResources(this.ImportReferenceTypesBtn, "ImportReferenceTypesBtn");
            this.ImportReferenceTypesBtn.Name = "ImportReferenceTypesBtn";
            this.ImportReferenceTypesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportReferenceTypesBtn_Click);
            // 
            // ImportAllReferenceTypesBtn
            // 
            this.ImportAllReferenceTypesBtn.Image = global::PIAFBuilder.Properties.Resources.ReferenceTypes;
            resources.ApplyResources(this.ImportAllReferenceTypesBtn, "ImportAllReferenceTypesBtn");
            this.ImportAllReferenceTypesBtn.Name = "ImportAllReferenceTypesBtn";
            this.ImportAllReferenceTypesBtn.ShowImage = true;
            this.ImportAllReferenceTypesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllReferenceTypesBtn_Click);
            // 
            // FindRefTypesBtn
            // 
            this.FindRefTypesBtn.Image = global::PIAFBuilder.Properties.Resources.FindRefTypes;
            resources.ApplyResources(this.FindRefTypesBtn, "FindRefTypesBtn");
            this.FindRefTypesBtn.Name = "FindRefTypesBtn";
            this.FindRefTypesBtn.ShowImage = true;
            this.FindRefTypesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindRefTypesBtn_Click);
            // 
            // ReferenceTypeHeadersBtn
            // 
            this.ReferenceTypeHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.ReferenceTypeHeadersBtn, "ReferenceTypeHeadersBtn");
            this.ReferenceTypeHeadersBtn.Name = "ReferenceTypeHeadersBtn";
            this.ReferenceTypeHeadersBtn.ShowImage = true;
            this.ReferenceTypeHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ReferenceTypeHeadersBtn_Click);
            // 
            // ImportTablesBtn
            // 
            resources.ApplyResources(this.ImportTablesBtn, "ImportTablesBtn");
            this.ImportTablesBtn.Image = global::PIAFBuilder.Properties.Resources.Tables;
            this.ImportTablesBtn.Items.Add(this.ImportAllTablesBtn);
            this.ImportTablesBtn.Items.Add(this.FindTablesBtn);
            this.ImportTablesBtn.Items.Add(this.BrowseTablesBtn);
            this.ImportTablesBtn.Name = "ImportTablesBtn";
            // 
            // ImportAllTablesBtn
            // 
            this.ImportAllTablesBtn.Image = global::PIAFBuilder.Properties.Resources.Tables;
            resources.ApplyResources(this.ImportAllTablesBtn, "ImportAllTablesBtn");
            this.ImportAllTablesBtn.Name = "ImportAllTablesBtn";
            this.ImportAllTablesBtn.ShowImage = true;
            // 
            // FindTablesBtn
            // 
            this.FindTablesBtn.Image = global::PIAFBuilder.Properties.Resources.FindTables;
            resources.ApplyResources(this.FindTablesBtn, "FindTablesBtn");
            this.FindTablesBtn.Name = "FindTablesBtn";
            this.FindTablesBtn.ShowImage = true;
            // 
            // BrowseTablesBtn
            // 
            this.BrowseTablesBtn.Image = global::PIAFBuilder.Properties.Resources.BrowseTables;
            resources.ApplyResources(this.BrowseTablesBtn, "BrowseTablesBtn");
            this.BrowseTablesBtn.Name = "BrowseTablesBtn";
            this.BrowseTablesBtn.ShowImage = true;
            // 
            // separator11
            // 
            this.separator11.Name = "separator11";
            // 
            // UnitOfMeasureMenu
            // 
            this.UnitOfMeasureMenu.Image = global::PIAFBuilder.Properties.Resources.Uom;
            this.UnitOfMeasureMenu.Items.Add(this.ImportUOMDBBtn);
            this.UnitOfMeasureMenu.Items.Add(this.UOMDatabaseHeadersBtn);
            this.UnitOfMeasureMenu.Items.Add(this.separator13);
            this.UnitOfMeasureMenu.Items.Add(this.FindUOMClassessBtn);
            this.UnitOfMeasureMenu.Items.Add(this.UOMClassHeadersBtn);
            resources.ApplyResources(this.UnitOfMeasureMenu, "UnitOfMeasureMenu");
            this.UnitOfMeasureMenu.Name = "UnitOfMeasureMenu";
            this.UnitOfMeasureMenu.ShowImage = true;
            // 
            // ImportUOMDBBtn
            // 
            this.ImportUOMDBBtn.Image = global::PIAFBuilder.Properties.Resources.UOMDatabase;
            resources.ApplyResources(this.ImportUOMDBBtn, "ImportUOMDBBtn");
            this.ImportUOMDBBtn.Name = "ImportUOMDBBtn";
            this.ImportUOMDBBtn.ShowImage = true;
            this.ImportUOMDBBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportUOMDBBtn_Click);
            // 
            // UOMDatabaseHeadersBtn
            // 
            this.UOMDatabaseHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.UOMDatabaseHeadersBtn, "UOMDatabaseHeadersBtn");
            this.UOMDatabaseHeadersBtn.Name = "UOMDatabaseHeadersBtn";
            this.UOMDatabaseHeadersBtn.ShowImage = true;
            this.UOMDatabaseHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.UOMDatabaseHeadersBtn_Click);
            // 
            // separator13
            // 
            this.separator13.Name = "separator13";
            // 
            // FindUOMClassessBtn
            // 
            this.FindUOMClassessBtn.Image = global::PIAFBuilder.Properties.Resources.FindUOMClasses;
            resources.ApplyResources(this.FindUOMClassessBtn, "FindUOMClassessBtn");
            this.FindUOMClassessBtn.Name = "FindUOMClassessBtn";
            this.FindUOMClassessBtn.ShowImage = true;
            this.FindUOMClassessBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindUOMClassesBtn_Click);
            // 
            // UOMClassHeadersBtn
            // 
            this.UOMClassHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.UOMClassHeadersBtn, "UOMClassHeadersBtn");
            this.UOMClassHeadersBtn.Name = "UOMClassHeadersBtn";
            this.UOMClassHeadersBtn.ShowImage = true;
            this.UOMClassHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.UOMClassHeadersBtn_Click);
            // 
            // ContactsMenu
            // 
            this.ContactsMenu.Image = global::PIAFBuilder.Properties.Resources.Contacts;
            this.ContactsMenu.Items.Add(this.ImportAllContactsBtn);
            this.ContactsMenu.Items.Add(this.FindContactsBtn);
            this.ContactsMenu.Items.Add(this.ContactHeadersBtn);
            this.ContactsMenu.Items.Add(this.separator12);
            this.ContactsMenu.Items.Add(this.ImportAllNotificationEndpointsBtn);
            this.ContactsMenu.Items.Add(this.FindNotificationEndpointsBtn);
            this.ContactsMenu.Items.Add(this.NotificationEndpointHeadersBtn);
            resources.ApplyResources(this.ContactsMenu, "ContactsMenu");
            this.ContactsMenu.Name = "ContactsMenu";
            this.ContactsMenu.ShowImage = true;
            // 
            // ImportAllContactsBtn
            // 
            this.ImportAllContactsBtn.Image = global::PIAFBuilder.Properties.Resources.Contacts;
            resources.ApplyResources(this.ImportAllContactsBtn, "ImportAllContactsBtn");
            this.ImportAllContactsBtn.Name = "ImportAllContactsBtn";
            this.ImportAllContactsBtn.ShowImage = true;
            this.ImportAllContactsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllContactsBtn_Click);
            // 
            // FindContactsBtn
            // 
            this.FindContactsBtn.Image = global::PIAFBuilder.Properties.Resources.FindContacts;
            resources.ApplyResources(this.FindContactsBtn, "FindContactsBtn");
            this.FindContactsBtn.Name = "FindContactsBtn";
            this.FindContactsBtn.ShowImage = true;
            this.FindContactsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindContactsBtn_Click);
            // 
            // ContactHeadersBtn
            // 
            this.ContactHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.ContactHeadersBtn, "ContactHeadersBtn");
            this.ContactHeadersBtn.Name = "ContactHeadersBtn";
            this.ContactHeadersBtn.ShowImage = true;
            this.ContactHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ContactHeadersBtn_Click);
            // 
            // separator12
            // 
            this.separator12.Name = "separator12";
            // 
            // ImportAllNotificationEndpointsBtn
            // 
            resources.ApplyResources(this.ImportAllNotificationEndpointsBtn, "ImportAllNotificationEndpointsBtn");
            this.ImportAllNotificationEndpointsBtn.Name = "ImportAllNotificationEndpointsBtn";
            this.ImportAllNotificationEndpointsBtn.ShowImage = true;
            this.ImportAllNotificationEndpointsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllNotificationEndpointsBtn_Click);
            // 
            // FindNotificationEndpointsBtn
            // 
            this.FindNotificationEndpointsBtn.Image = global::PIAFBuilder.Properties.Resources.FindNotificationEndpoints;
            resources.ApplyResources(this.FindNotificationEndpointsBtn, "FindNotificationEndpointsBtn");
            this.FindNotificationEndpointsBtn.Name = "FindNotificationEndpointsBtn";
            this.FindNotificationEndpointsBtn.ShowImage = true;
            this.FindNotificationEndpointsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindNotificationEndpointsBtn_Click);
            // 
            // NotificationEndpointHeadersBtn
            // 
            this.NotificationEndpointHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.NotificationEndpointHeadersBtn, "NotificationEndpointHeadersBtn");
            this.NotificationEndpointHeadersBtn.Name = "NotificationEndpointHeadersBtn";
            this.NotificationEndpointHeadersBtn.ShowImage = true;
            this.NotificationEndpointHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.NotificationEndpointHeadersBtn_Click);
            // 
            // ImportElementsMenu
            // 
            this.ImportElementsMenu.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.ImportElementsMenu.Image = global::PIAFBuilder.Properties.Resources.Elements;
            this.ImportElementsMenu.Items.Add(this.ImportAllElementsBtn);
            this.ImportElementsMenu.Items.Add(this.FindElementsBtn);
            this.ImportElementsMenu.Items.Add(this.BrowseElementsBtn);
            this.ImportElementsMenu.Items.Add(this.FindElementAttributesBtn);
            this.ImportElementsMenu.Items.Add(this.ElementHeadersBtn);
            this.ImportElementsMenu.Items.Add(this.separator3);
            this.ImportElementsMenu.Items.Add(this.ImportAllModelsBtn);
            this.ImportElementsMenu.Items.Add(this.FindModelsBtn);
            this.ImportElementsMenu.Items.Add(this.ModelHeadersBtn);
            resources.ApplyResources(this.ImportElementsMenu, "ImportElementsMenu");
            this.ImportElementsMenu.Name = "ImportElementsMenu";
            this.ImportElementsMenu.ShowImage = true;
            // 
            // ImportAllElementsBtn
            // 
            this.ImportAllElementsBtn.Image = global::PIAFBuilder.Properties.Resources.SmallElements;
            resources.ApplyResources(this.ImportAllElementsBtn, "ImportAllElementsBtn");
            this.ImportAllElementsBtn.Name = "ImportAllElementsBtn";
            this.ImportAllElementsBtn.ShowImage = true;
            this.ImportAllElementsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllElementsBtn_Click);
            // 
            // FindElementsBtn
            // 
            this.FindElementsBtn.Image = global::PIAFBuilder.Properties.Resources.FindElements;
            resources.ApplyResources(this.FindElementsBtn, "FindElementsBtn");
            this.FindElementsBtn.Name = "FindElementsBtn";
            this.FindElementsBtn.ShowImage = true;
            this.FindElementsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindElementsBtn_Click);
            // 
            // BrowseElementsBtn
            // 
            this.BrowseElementsBtn.Image = global::PIAFBuilder.Properties.Resources.BrowseElements;
            resources.ApplyResources(this.BrowseElementsBtn, "BrowseElementsBtn");
            this.BrowseElementsBtn.Name = "BrowseElementsBtn";
            this.BrowseElementsBtn.ShowImage = true;
            this.BrowseElementsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.BrowseElementsBtn_Click);
            // 
            // FindElementAttributesBtn
            // 
            this.FindElementAttributesBtn.Image = global::PIAFBuilder.Properties.Resources.FindElementAttributes;
            resources.ApplyResources(this.FindElementAttributesBtn, "FindElementAttributesBtn");
            this.FindElementAttributesBtn.Name = "FindElementAttributesBtn";
            this.FindElementAttributesBtn.ShowImage = true;
            this.FindElementAttributesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindElementAttributesBtn_Click);
            // 
            // ElementHeadersBtn
            // 
            this.ElementHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.ElementHeadersBtn, "ElementHeadersBtn");
            this.ElementHeadersBtn.Name = "ElementHeadersBtn";
            this.ElementHeadersBtn.ShowImage = true;
            this.ElementHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ElementHeadersBtn_Click);
            // 
            // separator3
            // 
            this.separator3.Name = "separator3";
            // 
            // ImportAllModelsBtn
            // 
            this.ImportAllModelsBtn.Image = global::PIAFBuilder.Properties.Resources.Models;
            resources.ApplyResources(this.ImportAllModelsBtn, "ImportAllModelsBtn");
            this.ImportAllModelsBtn.Name = "ImportAllModelsBtn";
            this.ImportAllModelsBtn.ShowImage = true;
            this.ImportAllModelsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllModelsBtn_Click);
            // 
            // FindModelsBtn
            // 
            this.FindModelsBtn.Image = global::PIAFBuilder.Properties.Resources.FindModels;
            resources.ApplyResources(this.FindModelsBtn, "FindModelsBtn");
            this.FindModelsBtn.Name = "FindModelsBtn";
            this.FindModelsBtn.ShowImage = true;
            this.FindModelsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindModelsBtn_Click);
            // 
            // ModelHeadersBtn
            // 
            this.ModelHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.ModelHeadersBtn, "ModelHeadersBtn");
            this.ModelHeadersBtn.Name = "ModelHeadersBtn";
            this.ModelHeadersBtn.ShowImage = true;
            this.ModelHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ModelHeadersBtn_Click);
            // 
            // ImportAnalysesMenu
            // 
            this.ImportAnalysesMenu.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.ImportAnalysesMenu, "ImportAnalysesMenu");
            this.ImportAnalysesMenu.Image = global::PIAFBuilder.Properties.Resources.Analyses;
            this.ImportAnalysesMenu.Items.Add(this.ImportAllAnalysesBtn);
            this.ImportAnalysesMenu.Items.Add(this.FindAnalysesBtn);
            this.ImportAnalysesMenu.Items.Add(this.BrowseAnalysesBtn);
            this.ImportAnalysesMenu.Name = "ImportAnalysesMenu";
            this.ImportAnalysesMenu.ShowImage = true;
            // 
            // ImportAllAnalysesBtn
            // 
            this.ImportAllAnalysesBtn.Image = global::PIAFBuilder.Properties.Resources.SmallAnalyses;
            resources.ApplyResources(this.ImportAllAnalysesBtn, "ImportAllAnalysesBtn");
            this.ImportAllAnalysesBtn.Name = "ImportAllAnalysesBtn";
            this.ImportAllAnalysesBtn.ShowImage = true;
            // 
            // FindAnalysesBtn
            // 
            this.FindAnalysesBtn.Image = global::PIAFBuilder.Properties.Resources.FindAnalyses;
            resources.ApplyResources(this.FindAnalysesBtn, "FindAnalysesBtn");
            this.FindAnalysesBtn.Name = "FindAnalysesBtn";
            this.FindAnalysesBtn.ShowImage = true;
            // 
            // BrowseAnalysesBtn
            // 
            this.BrowseAnalysesBtn.Image = global::PIAFBuilder.Properties.Resources.BrowseAnalyses;
            resources.ApplyResources(this.BrowseAnalysesBtn, "BrowseAnalysesBtn");
            this.BrowseAnalysesBtn.Name = "BrowseAnalysesBtn";
            this.BrowseAnalysesBtn.ShowImage = true;
            // 
            // ImportNotificationsBtn
            // 
            this.ImportNotificationsBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.ImportNotificationsBtn, "ImportNotificationsBtn");
            this.ImportNotificationsBtn.Image = global::PIAFBuilder.Properties.Resources.Notification;
            this.ImportNotificationsBtn.Items.Add(this.ImportAllNotificationsBtn);
            this.ImportNotificationsBtn.Items.Add(this.FindNotificationsBtn);
            this.ImportNotificationsBtn.Items.Add(this.BrowseNotificationsBtn);
            this.ImportNotificationsBtn.Name = "ImportNotificationsBtn";
            this.ImportNotificationsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportNotificationsBtn_Click);
            // 
            // ImportAllNotificationsBtn
            // 
            this.ImportAllNotificationsBtn.Image = global::PIAFBuilder.Properties.Resources.SmallNotifications;
            resources.ApplyResources(this.ImportAllNotificationsBtn, "ImportAllNotificationsBtn");
            this.ImportAllNotificationsBtn.Name = "ImportAllNotificationsBtn";
            this.ImportAllNotificationsBtn.ShowImage = true;
            this.ImportAllNotificationsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllNotificationsBtn_Click);
            // 
            // FindNotificationsBtn
            // 
            this.FindNotificationsBtn.Image = global::PIAFBuilder.Properties.Resources.FindNotifications;
            resources.ApplyResources(this.FindNotificationsBtn, "FindNotificationsBtn");
            this.FindNotificationsBtn.Name = "FindNotificationsBtn";
            this.FindNotificationsBtn.ShowImage = true;
            this.FindNotificationsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindNotificationsBtn_Click);
            // 
            // BrowseNotificationsBtn
            // 
            this.BrowseNotificationsBtn.Image = global::PIAFBuilder.Properties.Resources.BrowseNotifications;
            resources.ApplyResources(this.BrowseNotificationsBtn, "BrowseNotificationsBtn");
            this.BrowseNotificationsBtn.Name = "BrowseNotificationsBtn";
            this.BrowseNotificationsBtn.ShowImage = true;
            // 
            // ImportEventFramesMenu
            // 
            this.ImportEventFramesMenu.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.ImportEventFramesMenu.Image = global::PIAFBuilder.Properties.Resources.EventFrames;
            this.ImportEventFramesMenu.Items.Add(this.FindEventFramesBtn);
            this.ImportEventFramesMenu.Items.Add(this.FindEventFrameAttributesBtn);
            this.ImportEventFramesMenu.Items.Add(this.PersistedEventFrameSearchesBtn);
            this.ImportEventFramesMenu.Items.Add(this.EventFrameHeadersBtn);
            this.ImportEventFramesMenu.Items.Add(this.separator4);
            this.ImportEventFramesMenu.Items.Add(this.FindTransfersBtn);
            this.ImportEventFramesMenu.Items.Add(this.FindTransferAttributesBtn);
            this.ImportEventFramesMenu.Items.Add(this.PersistedTransferSearchesBtn);
            this.ImportEventFramesMenu.Items.Add(this.TransferHeadersBtn);
            resources.ApplyResources(this.ImportEventFramesMenu, "ImportEventFramesMenu");
            this.ImportEventFramesMenu.Name = "ImportEventFramesMenu";
            this.ImportEventFramesMenu.ShowImage = true;
            // 
            // FindEventFramesBtn
            // 
            this.FindEventFramesBtn.Image = global::PIAFBuilder.Properties.Resources.FindEventFrames;
            resources.ApplyResources(this.FindEventFramesBtn, "FindEventFramesBtn");
            this.FindEventFramesBtn.Name = "FindEventFramesBtn";
            this.FindEventFramesBtn.ShowImage = true;
            this.FindEventFramesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindEventFramesBtn_Click);
            // 
            // FindEventFrameAttributesBtn
            // 
            this.FindEventFrameAttributesBtn.Image = global::PIAFBuilder.Properties.Resources.FindEventFrameAttributes;
            resources.ApplyResources(this.FindEventFrameAttributesBtn, "FindEventFrameAttributesBtn");
            this.FindEventFrameAttributesBtn.Name = "FindEventFrameAttributesBtn";
            this.FindEventFrameAttributesBtn.ShowImage = true;
            this.FindEventFrameAttributesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindEventFrameAttributesBtn_Click);
            // 
            // PersistedEventFrameSearchesBtn
            // 
            this.PersistedEventFrameSearchesBtn.Image = global::PIAFBuilder.Properties.Resources.EventFrames;
            resources.ApplyResources(this.PersistedEventFrameSearchesBtn, "PersistedEventFrameSearchesBtn");
            this.PersistedEventFrameSearchesBtn.Name = "PersistedEventFrameSearchesBtn";
            this.PersistedEventFrameSearchesBtn.ShowImage = true;
            this.PersistedEventFrameSearchesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PersistedEventFrameSearchesBtn_Click);
            // 
            // EventFrameHeadersBtn
            // 
            this.EventFrameHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.EventFrameHeadersBtn, "EventFrameHeadersBtn");
            this.EventFrameHeadersBtn.Name = "EventFrameHeadersBtn";
            this.EventFrameHeadersBtn.ShowImage = true;
            this.EventFrameHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.EventFrameHeadersBtn_Click);
            // 
            // separator4
            // 
            this.separator4.Name = "separator4";
            // 
            // FindTransfersBtn
            // 
            this.FindTransfersBtn.Image = global::PIAFBuilder.Properties.Resources.FindTransfers;
            resources.ApplyResources(this.FindTransfersBtn, "FindTransfersBtn");
            this.FindTransfersBtn.Name = "FindTransfersBtn";
            this.FindTransfersBtn.ShowImage = true;
            this.FindTransfersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindTransfersBtn_Click);
            // 
            // FindTransferAttributesBtn
            // 
            this.FindTransferAttributesBtn.Image = global::PIAFBuilder.Properties.Resources.FindTransferAttributes;
            resources.ApplyResources(this.FindTransferAttributesBtn, "FindTransferAttributesBtn");
            this.FindTransferAttributesBtn.Name = "FindTransferAttributesBtn";
            this.FindTransferAttributesBtn.ShowImage = true;
            this.FindTransferAttributesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindTransferAttributesBtn_Click);
            // 
            // PersistedTransferSearchesBtn
            // 
            this.PersistedTransferSearchesBtn.Image = global::PIAFBuilder.Properties.Resources.Transfers;
            resources.ApplyResources(this.PersistedTransferSearchesBtn, "PersistedTransferSearchesBtn");
            this.PersistedTransferSearchesBtn.Name = "PersistedTransferSearchesBtn";
            this.PersistedTransferSearchesBtn.ShowImage = true;
            this.PersistedTransferSearchesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.persistedTransferSearchesBtn_Click);
            // 
            // TransferHeadersBtn
            // 
            this.TransferHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.TransferHeadersBtn, "TransferHeadersBtn");
            this.TransferHeadersBtn.Name = "TransferHeadersBtn";
            this.TransferHeadersBtn.ShowImage = true;
            this.TransferHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.TransferHeadersBtn_Click);
            // 
            // separator9
            // 
            this.separator9.Name = "separator9";
            // 
            // ImportSecurityMenu
            // 
            this.ImportSecurityMenu.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.ImportSecurityMenu.Items.Add(this.dataServerSecurityMenu);
            this.ImportSecurityMenu.Items.Add(this.assetServerSecurityMenu);
            resources.ApplyResources(this.ImportSecurityMenu, "ImportSecurityMenu");
            this.ImportSecurityMenu.Name = "ImportSecurityMenu";
            this.ImportSecurityMenu.OfficeImageId = "Lock";
            this.ImportSecurityMenu.ShowImage = true;
            // 
            // dataServerSecurityMenu
            // 
            this.dataServerSecurityMenu.Image = global::PIAFBuilder.Properties.Resources.PIServer;
            this.dataServerSecurityMenu.Items.Add(this.ImportAllPIIdentitiesBtn);
            this.dataServerSecurityMenu.Items.Add(this.FindPIIdentitiesBtn);
            this.dataServerSecurityMenu.Items.Add(this.PIIdentityHeadersBtn);
            this.dataServerSecurityMenu.Items.Add(this.separator14);
            this.dataServerSecurityMenu.Items.Add(this.ImportAllPIMappingsBtn);
            this.dataServerSecurityMenu.Items.Add(this.FindPIMappingsBtn);
            this.dataServerSecurityMenu.Items.Add(this.PIIdentityMappingHeadersBtn);
            resources.ApplyResources(this.dataServerSecurityMenu, "dataServerSecurityMenu");
            this.dataServerSecurityMenu.Name = "dataServerSecurityMenu";
            this.dataServerSecurityMenu.ShowImage = true;
            // 
            // ImportAllPIIdentitiesBtn
            // 
            this.ImportAllPIIdentitiesBtn.Image = global::PIAFBuilder.Properties.Resources.SecurityIdentities;
            resources.ApplyResources(this.ImportAllPIIdentitiesBtn, "ImportAllPIIdentitiesBtn");
            this.ImportAllPIIdentitiesBtn.Name = "ImportAllPIIdentitiesBtn";
            this.ImportAllPIIdentitiesBtn.ShowImage = true;
            this.ImportAllPIIdentitiesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllPIIdentitiesBtn_Click);
            // 
            // FindPIIdentitiesBtn
            // 
            this.FindPIIdentitiesBtn.Image = global::PIAFBuilder.Properties.Resources.FindSecurityIdentities;
            resources.ApplyResources(this.FindPIIdentitiesBtn, "FindPIIdentitiesBtn");
            this.FindPIIdentitiesBtn.Name = "FindPIIdentitiesBtn";
            this.FindPIIdentitiesBtn.ShowImage = true;
            this.FindPIIdentitiesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindPIIdentitiesBtn_Click);
            // 
            // PIIdentityHeadersBtn
            // 
            this.PIIdentityHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.PIIdentityHeadersBtn, "PIIdentityHeadersBtn");
            this.PIIdentityHeadersBtn.Name = "PIIdentityHeadersBtn";
            this.PIIdentityHeadersBtn.ShowImage = true;
            this.PIIdentityHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PIIdentityHeadersBtn_Click);
            // 
            // separator14
            // 
            this.separator14.Name = "separator14";
            // 
            // ImportAllPIMappingsBtn
            // 
            this.ImportAllPIMappingsBtn.Image = global::PIAFBuilder.Properties.Resources.SecurityMappings;
            resources.ApplyResources(this.ImportAllPIMappingsBtn, "ImportAllPIMappingsBtn");
            this.ImportAllPIMappingsBtn.Name = "ImportAllPIMappingsBtn";
            this.ImportAllPIMappingsBtn.ShowImage = true;
            this.ImportAllPIMappingsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllPIMappingsBtn_Click);
            // 
            // FindPIMappingsBtn
            // 
            this.FindPIMappingsBtn.Image = global::PIAFBuilder.Properties.Resources.FindSecurityMappings;
            resources.ApplyResources(this.FindPIMappingsBtn, "FindPIMappingsBtn");
            this.FindPIMappingsBtn.Name = "FindPIMappingsBtn";
            this.FindPIMappingsBtn.ShowImage = true;
            this.FindPIMappingsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindPIMappingsBtn_Click);
            // 
            // PIIdentityMappingHeadersBtn
            // 
            this.PIIdentityMappingHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.PIIdentityMappingHeadersBtn, "PIIdentityMappingHeadersBtn");
            this.PIIdentityMappingHeadersBtn.Name = "PIIdentityMappingHeadersBtn";
            this.PIIdentityMappingHeadersBtn.ShowImage = true;
            this.PIIdentityMappingHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.PIIdentityMappingHeadersBtn_Click);
            // 
            // assetServerSecurityMenu
            // 
            this.assetServerSecurityMenu.Image = global::PIAFBuilder.Properties.Resources.PIAFServer;
            this.assetServerSecurityMenu.Items.Add(this.ImportAllSecurityIdentitiesBtn);
            this.assetServerSecurityMenu.Items.Add(this.FindSecurityIdentitiesBtn);
            this.assetServerSecurityMenu.Items.Add(this.SecurityIdentityHeadersBtn);
            this.assetServerSecurityMenu.Items.Add(this.separator15);
            this.assetServerSecurityMenu.Items.Add(this.ImportAllSecurityMappingsBtn);
            this.assetServerSecurityMenu.Items.Add(this.FindSecurityMappingsBtn);
            this.assetServerSecurityMenu.Items.Add(this.SecurityMappingHeadersBtn);
            resources.ApplyResources(this.assetServerSecurityMenu, "assetServerSecurityMenu");
            this.assetServerSecurityMenu.Name = "assetServerSecurityMenu";
            this.assetServerSecurityMenu.ShowImage = true;
            // 
            // ImportAllSecurityIdentitiesBtn
            // 
            this.ImportAllSecurityIdentitiesBtn.Image = global::PIAFBuilder.Properties.Resources.SecurityIdentities;
            resources.ApplyResources(this.ImportAllSecurityIdentitiesBtn, "ImportAllSecurityIdentitiesBtn");
            this.ImportAllSecurityIdentitiesBtn.Name = "ImportAllSecurityIdentitiesBtn";
            this.ImportAllSecurityIdentitiesBtn.ShowImage = true;
            this.ImportAllSecurityIdentitiesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllSecurityIdentitiesBtn_Click);
            // 
            // FindSecurityIdentitiesBtn
            // 
            this.FindSecurityIdentitiesBtn.Image = global::PIAFBuilder.Properties.Resources.FindSecurityIdentities;
            resources.ApplyResources(this.FindSecurityIdentitiesBtn, "FindSecurityIdentitiesBtn");
            this.FindSecurityIdentitiesBtn.Name = "FindSecurityIdentitiesBtn";
            this.FindSecurityIdentitiesBtn.ShowImage = true;
            this.FindSecurityIdentitiesBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindSecurityIdentitiesBtn_Click);
            // 
            // SecurityIdentityHeadersBtn
            // 
            this.SecurityIdentityHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.SecurityIdentityHeadersBtn, "SecurityIdentityHeadersBtn");
            this.SecurityIdentityHeadersBtn.Name = "SecurityIdentityHeadersBtn";
            this.SecurityIdentityHeadersBtn.ShowImage = true;
            this.SecurityIdentityHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SecurityIdentityHeadersBtn_Click);
            // 
            // separator15
            // 
            this.separator15.Name = "separator15";
            // 
            // ImportAllSecurityMappingsBtn
            // 
            this.ImportAllSecurityMappingsBtn.Image = global::PIAFBuilder.Properties.Resources.SecurityMappings;
            resources.ApplyResources(this.ImportAllSecurityMappingsBtn, "ImportAllSecurityMappingsBtn");
            this.ImportAllSecurityMappingsBtn.Name = "ImportAllSecurityMappingsBtn";
            this.ImportAllSecurityMappingsBtn.ShowImage = true;
            this.ImportAllSecurityMappingsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ImportAllSecurityMappingsBtn_Click);
            // 
            // FindSecurityMappingsBtn
            // 
            this.FindSecurityMappingsBtn.Image = global::PIAFBuilder.Properties.Resources.FindSecurityMappings;
            resources.ApplyResources(this.FindSecurityMappingsBtn, "FindSecurityMappingsBtn");
            this.FindSecurityMappingsBtn.Name = "FindSecurityMappingsBtn";
            this.FindSecurityMappingsBtn.ShowImage = true;
            this.FindSecurityMappingsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FindSecurityMappingsBtn_Click);
            // 
            // SecurityMappingHeadersBtn
            // 
            this.SecurityMappingHeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.SecurityMappingHeadersBtn, "SecurityMappingHeadersBtn");
            this.SecurityMappingHeadersBtn.Name = "SecurityMappingHeadersBtn";
            this.SecurityMappingHeadersBtn.ShowImage = true;
            this.SecurityMappingHeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SecurityMappingHeadersBtn_Click);
            // 
            // separator6
            // 
            this.separator6.Name = "separator6";
            // 
            // RefreshBtn
            // 
            this.RefreshBtn.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            resources.ApplyResources(this.RefreshBtn, "RefreshBtn");
            this.RefreshBtn.Name = "RefreshBtn";
            this.RefreshBtn.OfficeImageId = "AfterUpdate";
            this.RefreshBtn.ShowImage = true;
            this.RefreshBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.RefreshBtn_Click);
            // 
            // DataGroup
            // 
            this.DataGroup.Items.Add(this.ShowValuesInRowsCheckBox);
            this.DataGroup.Items.Add(this.ShowValuesInColumnsCheckBox);
            this.DataGroup.Items.Add(this.timeContextCombo);
            resources.ApplyResources(this.DataGroup, "DataGroup");
            this.DataGroup.Name = "DataGroup";
            // 
            // ShowValuesInRowsCheckBox
            // 
            resources.ApplyResources(this.ShowValuesInRowsCheckBox, "ShowValuesInRowsCheckBox");
            this.ShowValuesInRowsCheckBox.Name = "ShowValuesInRowsCheckBox";
            this.ShowValuesInRowsCheckBox.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShowValuesInRowsCheckBox_Click);
            // 
            // ShowValuesInColumnsCheckBox
            // 
            resources.ApplyResources(this.ShowValuesInColumnsCheckBox, "ShowValuesInColumnsCheckBox");
            this.ShowValuesInColumnsCheckBox.Name = "ShowValuesInColumnsCheckBox";
            this.ShowValuesInColumnsCheckBox.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ShowValuesInColumnsCheckBox_Click);
            // 
            // timeContextCombo
            // 
            resources.ApplyResources(this.timeContextCombo, "timeContextCombo");
            this.timeContextCombo.Name = "timeContextCombo";
            this.timeContextCombo.ShowItemImage = false;
            this.timeContextCombo.ShowLabel = false;
            this.timeContextCombo.TextChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.timeContextCombo_TextChanged);
            // 
            // ResourcesGroup
            // 
            this.ResourcesGroup.Items.Add(this.HeadersBtn);
            this.ResourcesGroup.Items.Add(this.SettingsBtn);
            this.ResourcesGroup.Items.Add(this.ErrorsBtn);
            this.ResourcesGroup.Items.Add(this.separator5);
            this.ResourcesGroup.Items.Add(this.AboutButton);
            this.ResourcesGroup.Items.Add(this.HelpButton);
            this.ResourcesGroup.Items.Add(this.FeedbackButton);
            resources.ApplyResources(this.ResourcesGroup, "ResourcesGroup");
            this.ResourcesGroup.Name = "ResourcesGroup";
            // 
            // HeadersBtn
            // 
            this.HeadersBtn.Image = global::PIAFBuilder.Properties.Resources.Headers;
            resources.ApplyResources(this.HeadersBtn, "HeadersBtn");
            this.HeadersBtn.Name = "HeadersBtn";
            this.HeadersBtn.ShowImage = true;
            this.HeadersBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HeadersBtn_Click);
            // 
            // SettingsBtn
            // 
            resources.ApplyResources(this.SettingsBtn, "SettingsBtn");
            this.SettingsBtn.Name = "SettingsBtn";
            this.SettingsBtn.OfficeImageId = "PropertySheet";
            this.SettingsBtn.ShowImage = true;
            this.SettingsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.SettingsBtn_Click);
            // 
            // ErrorsBtn
            // 
            resources.ApplyResources(this.ErrorsBtn, "ErrorsBtn");
            this.ErrorsBtn.Name = "ErrorsBtn";
            this.ErrorsBtn.OfficeImageId = "ErrorChecking";
            this.ErrorsBtn.ShowImage = true;
            this.ErrorsBtn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ErrorsBtn_Click);
            // 
            // separator5
            // 
            this.separator5.Name = "separator5";
            // 
            // AboutButton
            // 
            resources.ApplyResources(this.AboutButton, "AboutButton");
            this.AboutButton.Name = "AboutButton";
            this.AboutButton.OfficeImageId = "Info";
            this.AboutButton.ShowImage = true;
            this.AboutButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.AboutButton_Click);
            // 
            // HelpButton
            // 
            resources.ApplyResources(this.HelpButton, "HelpButton");
            this.HelpButton.Name = "HelpButton";
            this.HelpButton.OfficeImageId = "Help";
            this.HelpButton.ShowImage = true;
            this.HelpButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.HelpButton_Click);
            // 
            // FeedbackButton
            // 
            resources.ApplyResources(this.FeedbackButton, "FeedbackButton");
            this.FeedbackButton.Name = "FeedbackButton";
            this.FeedbackButton.OfficeImageId = "ReportIssueGiveFeedback";
            this.FeedbackButton.ShowImage = true;
            this.FeedbackButton.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.FeedbackButton_Click);
            // 
            // separator7
            // 
            this.separator7.Name = "separator7";
            // 
            // PIAFBuilderRibbon
            // 
            this.Name = "PIAFBuilderRibbon";
            this.RibbonType = "Microsoft.Excel.Workbook";
            this.Tabs.Add(this.PIAFBuilderRibbonTab);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.PIAFBuilderRibbon_Load);
            this.PIAFBuilderRibbonTab.ResumeLayout(false);
            this.PIAFBuilderRibbonTab.PerformLayout();
            this.ConnectionGroup.ResumeLayout(false);
            this.ConnectionGroup.PerformLayout();
            this.EditPIAFGroup.ResumeLayout(false);
            this.EditPIAFGroup.PerformLayout();
            this.ImportGroup.ResumeLayout(false);
            this.ImportGroup.PerformLayout();
            this.DataGroup.ResumeLayout(false);
            this.DataGroup.PerformLayout();
            this.ResourcesGroup.ResumeLayout(false);
            this.ResourcesGroup.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
