using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    #region IANObject

    /// <summary>
    /// Extended AFObject-like interface used to rationalize the various AF objects
    /// presented in the UI.
    /// </summary>
    internal interface IANObject
    {
        /// <summary>
        /// An image of the object that does not reflect its state.
        /// </summary>
        ImageSource StatelessImage { get; }
        /// <summary>
        /// A state aware version of the StatelessImage.
        /// </summary>
        ImageSource StateImage { get; }

        /// <summary>
        /// The underlying AFObject.
        /// </summary>
        AFObject AFObject { get; }

        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <returns></returns>
        string GetPath();


        // GetPath based on relative path to another object
        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <param name="relativeTo">The relative to.</param>
        /// <returns></returns>
        string GetPath(IANObject relativeTo);
    }
    #endregion

    #region categories
    /// <summary>
    /// UI model for categories collection
    /// </summary>
    internal interface IANCategories : ICollection<IANCategory>
    {
        /// <summary>
        /// Categories as expressed in a separated string
        /// </summary>
        string CategoriesString { get; }


        /// <summary>
        /// The underlying AFCategories
        /// </summary>
        AFCategories AFCategories { get; }

        /// <summary>
        /// Creates a new category that has an empty name and a representation in the UI --
        /// the caller can rename it for the new UI representation.
        /// </summary>
        /// <returns>The new category that has an empty name and a representation in the UI.</returns>
        IANCategory CreateCategory();
        /// <summary>
        /// Deletes the category.
        /// </summary>
        /// <param name="category">The category.</param>
        void DeleteCategory(IANCategory category);
    }

    /// <summary>
    /// Besides its description, a category is a named UI object, so its name and images come from
    /// the inherited interfaces.
    /// </summary>
    internal interface IANCategory : IANObject, IAFNamedObject
    {
        /// <summary>
        /// description
        /// </summary>
        string Description { get; set; }
    }

    #endregion

    #region objects
    /// <summary>
    /// Interface into the viewmodel that is presented in the AttributeTemplatesTreeView
    /// </summary>
    internal interface IANAttributeViewModel : IANObject, IAFNamedObject
    {
        /// <summary>
        /// description
        /// </summary>
        string Description { get; }
        /// <summary>
        /// defaultUOM
        /// </summary>
        AF.UnitsOfMeasure.UOM DefaultUOM { get; set; }

        /// <summary>
        /// Parent returns the target view model, not another attribute, even though attributes also
        /// nest through Attributes.
        /// </summary>
        IANTargetViewModel Parent { get; }

        /// <summary>
        /// Attributes
        /// </summary>
        ICollection<IANAttributeViewModel> Attributes { get; }

        /// <summary>
        /// Relative path
        /// </summary>
        string RelativePath { get; }
    }


    // selected target (root) in the tree model
    /// <summary>
    /// AFTarget viewmodel interface
    /// </summary>
    internal interface IANTargetViewModel : IANObject, IAFNamedObject, IANTransactableObject
    {
        /// <summary>
        /// database
        /// </summary>
        AFDatabase Database { get; }

        /// <summary>
        /// description
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// attributes
        /// </summary>
        ICollection<IANAttributeViewModel> Attributes { get; }

        /// <summary>
        /// child elements
        /// </summary>
        ICollection<IAFNamedObject> ChildElements { get; }
    }
    #endregion

    /// <summary>
    /// Worker that acquires a result asynchronously
    /// </summary>
    internal interface IANAsyncWorker<T>
    {
        /// <summary>
        /// Occurs when [work completed background].
        /// </summary>
        event EventHandler<WorkCompleteEventArgs<T>> WorkCompletedBackground;
        /// <summary>
        /// Occurs when [work completed foreground].
        /// </summary>
        event EventHandler<WorkCompleteEventArgs<T>> WorkCompletedForeground;

        /// <summary>
        /// Currently in work cookie.
        /// </summary>
        int CurrentlyInWorkCookie { get; }

        // will queue work -- if Idle spawn, if busy (until it's done)
        /// <summary>
        /// Sets the next work to process async.
        /// </summary>
        /// <param name="nextWorkToProcess">The next work to process.</param>
        /// <returns></returns>
        int SetNextWorkToProcessAsync(Func<T> nextWorkToProcess);
    }


    /// <summary>
    /// Default attribute type provider
    /// </summary>
    internal interface IDefaultAttributeTypeProvider
    {
        /// <summary>
        /// Gets the or create default attribute datatype.  Lets the module editor
        /// decide on the default datatype to use when the user creates a new
        /// attribute in the traditional module editor.
        /// </summary>
        /// <value>The or create default attribute datatype.</value>
        AFType GetOrCreateDefaultAttributeType { get; }
        /// <summary>
        /// Gets or sets the default attribute name of the PI point type.  Lets the
        /// module editor browse into PI to find a PI Point with the specified
        /// SERVER\NAME pi point type info to use as the base for a new attribute
        /// in the traditional module editor.
        /// </summary>
        /// <value>The default attribute pi point type info.</value>
        string DefaultAttributePIPointTypeInfo { get; set; }
    }

    /// <summary>
    /// Evaluation interface for the AttributeValidatationRule infrastructure
    /// of the ANVariableViewModel
    /// </summary>
    internal interface IANVariableValidator
    {
        /// <summary>
        /// Validates the specified variable view model.
        /// </summary>
        /// <param name="variableViewModel">The variable view model.</param>
        /// <param name="attribute">The attribute.</param>
        /// <param name="config">The config.</param>
        /// <returns></returns>
        ValidationResult Validate(ANVariableViewModel variableViewModel, IAFAttribute attribute, IEnumerable<Tuple<AFAnalysisRuleConfiguration, IAFNamedObject>> config);


        /// <summary>
        /// Refreshes the validations.
        /// </summary>
        void RefreshValidations();
    }   
}
