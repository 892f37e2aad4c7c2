/*
 * Declares the ribbon's menus, split buttons and buttons as internal fields of the partial ribbon
 * class, so every part of the class works on one shared set of control references. Each field is a
 * plain reference and holds null until the setup code assigns it, so any handler that touches a
 * control must run after that point. ThisRibbonCollection keeps no state of its own: it passes the
 * factory to RibbonCollectionBase and returns the ribbon by type through GetRibbon, so callers get
 * the instance the host built rather than a new one.
 */
namespace PIAFBuilder
{
    /// <summary>
    /// The ribbon's controls that InitializeComponent creates and the other parts use, beside the
    /// ones declared in PIAFBuilderRibbon.cs.
    /// </summary>
    partial class PIAFBuilderRibbon
    {
        /// <summary>
        /// The fields are internal rather than private, so any code in this assembly can reach the
        /// controls, not just the other parts of the partial class. The order of these declarations
        /// has no effect on where a control appears on the ribbon.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu PIServerMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu AFServerMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu AFDBMenu;
        /// <summary>
        /// Buttons and the menus that hold them are separate, unrelated fields here. Nesting comes
        /// from adding controls to each other's Items collections, not from these declarations.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PublishBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton DeleteBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu BuildMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton CreateTagsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton CreateElementsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton Models;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton CreateEventFramesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton CreateTransfersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SelectAllBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton DeselectAllBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ResetToTemplateBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu ImportPIPointsMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllPIPointsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindPIPointsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PIPointHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllDigitalStatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindDigitalStatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton DigitalStateHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu ImportDigitalStatesMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu ImportLibraryMenu;
        /// <summary>
        /// A RibbonSplitButton pairs a main button, which has its own Click, with a drop-down of
        /// items. Code can therefore handle a click on ImportCategoriesBtn itself as well as on the
        /// controls it holds.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton ImportCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAnalysisCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAttributeCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportElementCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportNotificationRuleCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportReferenceTypeCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportTableCategoriesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu CategoriesHeadersMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton AnalysisCategoryHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton AttributeCategoryHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ElementCategoryHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton NotificationRuleCategoryHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ReferenceTypeCategoryHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton TableCategoryHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu ImportTemplatesMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportCaseTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportElementTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportEventFrameTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportModelTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportTransferTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu TemplatesHeadersMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton CaseTemplateHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ElementTemplateHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton EventFrameTemplateHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ModelTemplateHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton TransferTemplateHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAnalysisTemplatesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportNotificationTemplatesBtn;
        /// <summary>
        /// ImportEnumSetsBtn, ImportReferenceTypesBtn, ImportTablesBtn and ImportNotificationsBtn
        /// are also split buttons. Changing any of them to a RibbonButton or RibbonMenu changes
        /// which members, such as Items or the main-part Click, code may use on it.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton ImportEnumSetsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllEnumSetsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindEnumSetsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton EnumerationSetHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton ImportReferenceTypesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllReferenceTypesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindRefTypesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ReferenceTypeHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton ImportTablesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllTablesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindTablesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BrowseTablesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu UnitOfMeasureMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportUOMDBBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton UOMDatabaseHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindUOMClassessBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton UOMClassHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu ContactsMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllContactsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindContactsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ContactHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllNotificationEndpointsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindNotificationEndpointsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton NotificationEndpointHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu ImportElementsMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllElementsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindElementsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BrowseElementsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindElementAttributesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ElementHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllModelsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindModelsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ModelHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu ImportAnalysesMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllAnalysesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindAnalysesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BrowseAnalysesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonSplitButton ImportNotificationsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllNotificationsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindNotificationsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton BrowseNotificationsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu ImportEventFramesMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindEventFramesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindEventFrameAttributesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PersistedEventFrameSearchesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton EventFrameHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindTransfersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindTransferAttributesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PersistedTransferSearchesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton TransferHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu ImportSecurityMenu;
        /// <summary>
        /// Unlike most fields here, this name starts in lower case, and a rename must follow it
        /// exactly. Any use elsewhere in the class that still spells the old name stops the class
        /// from compiling.
        /// </summary>
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu dataServerSecurityMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllPIIdentitiesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindPIIdentitiesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PIIdentityHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllPIMappingsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindPIMappingsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton PIIdentityMappingHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonMenu assetServerSecurityMenu;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllSecurityIdentitiesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindSecurityIdentitiesBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SecurityIdentityHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ImportAllSecurityMappingsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FindSecurityMappingsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SecurityMappingHeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton RefreshBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton HeadersBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton SettingsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ErrorsBtn;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton AboutButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton HelpButton;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton FeedbackButton;
    }

    /// <summary>
    /// Globals.Ribbons: the add-in's ribbons as the host made them.
    /// </summary>
    internal sealed partial class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase
    {
        /// <summary>
        /// The constructor does no work of its own. All of the collection's state lives in
        /// RibbonCollectionBase, built over the factory passed in here.
        /// </summary>
        internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory)
            : base(factory)
        {
        }

        /// <summary>
        /// The property has the same name as its type. Inside GetRibbon&lt;PIAFBuilderRibbon&gt;,
        /// the name is read as the type, because a type argument is looked up only among types, so
        /// the property never refers to itself.
        /// </summary>
        internal PIAFBuilderRibbon PIAFBuilderRibbon
        {
            // Nothing is cached. Each read asks GetRibbon<T> again for the ribbon of that type
            // held by the collection, which is where the fields above are reached from outside the
            // class.
            get { return this.GetRibbon<PIAFBuilderRibbon>(); }
        }
    }
}
