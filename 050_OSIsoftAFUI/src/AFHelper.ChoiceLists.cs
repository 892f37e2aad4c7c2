using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
	public static partial class AFHelper
	{
        #region Private

        ///<summary>
        ///Returns the reference type that is the closest match for the given parameters.
        ///</summary>
        ///<param name="parent">The parent element the child element will be added beneath.</param>
        ///<param name="parentReferenceTypes">The reference types shared by the parent and child.</param>
        ///<param name="childTemplates">The templates of the child element and its base templates.</param>
        ///<param name="allowWeakReferences">Indicates if weak reference types are allowed.</param>
        ///<param name="allowCompositionReferences">Indicates if composition reference types are allowed.</param>
        ///<param name="allowedReferenceTypes">An output set containing all of the valid reference types given parameters.</param>
        ///<returns>An AFReferenceType if a suitable match is found; otherwise, null.</returns>
        internal static AFReferenceType BestReferenceTypeMatch(
            AFBaseElement parent,
            List<AFReferenceType> parentReferenceTypes,
            List<OSIsoft.AF.Asset.AFElementTemplate> childTemplates,
            bool allowWeakReferences,
            bool allowCompositionReferences,
            AFNamedCollectionList<AFReferenceType> allowedReferenceTypes)
        {
            // Tracks the strongest match level found so far. A candidate replaces bestMatch only
            // when its level is strictly greater, so among equally strong candidates the first one
            // in iteration order wins.
            AFReferenceType bestMatch = null;
            AFReferenceTypeMatch matchFlags = AFReferenceTypeMatch.None;

            //If the parent element has not template, or it does and it does not restrict its child templates.
            if (parent.Template == null || !AFHelper.AFValid(parent.Template) || parent.Template.ChildReferenceTypes == null || parent.Template.ChildReferenceTypes.Count <= 0)
            {
                //No template is set for the parent or there are no parent reference type rules.
                //Thus, we should fall back on the reference type rules defined by the child
                //reference type rules define the menu of reference types and if the
                //selected child template is allowed.

                foreach (AFReferenceType refType in parentReferenceTypes)
                {
                    // Invalid reference types are neither scored nor added to
                    // allowedReferenceTypes.
                    if (AFValid(refType))
                    {
                        //Skip reference types with parent templates set (don't match).
                        if (!AFValid(refType.AllowedParentElementTemplate))
                        {
                            // Strong types are the composition types. They are dropped entirely,
                            // both from scoring and from the allowed list, unless composition is
                            // permitted.
                            if (allowCompositionReferences || refType.Strength != AFReferenceStrength.Strong)
                            {
                                // Weak types are dropped the same way unless weak references are
                                // permitted. Medium strength always passes both filters.
                                if (allowWeakReferences || refType.Strength != AFReferenceStrength.Weak)
                                {
                                    // On this path every accepted candidate has no parent
                                    // template. A type with no child template counts only once
                                    // matchFlags has reached AnyParentAnyChild, but nothing on
                                    // this path ever sets that level, so such types are listed
                                    // without being picked as bestMatch.
                                    if (AFValid(refType.AllowedChildElementTemplate) || matchFlags >= AFReferenceTypeMatch.AnyParentAnyChild)
                                    {
                                        //Determine our child template matching strength. The
                                        //two conditionals deal with exact and/or derived child template match
                                        //cases.

                                        //An exact match to our child template.
                                        if (childTemplates.Contains(refType.AllowedChildElementTemplate) && matchFlags < AFReferenceTypeMatch.AnyParentExactChild)
                                        {
                                            // An exact child template match ranks above a derived
                                            // one. Its lower guard keeps it from being overwritten
                                            // later by a derived match.
                                            matchFlags = AFReferenceTypeMatch.AnyParentExactChild;
                                            bestMatch = refType;
                                        }
                                        //A derived match for our child template. i.e. This reference type has been specifically set for the derived templates
                                        else if (childTemplates.Any<Asset.AFElementTemplate>(c => TemplatesAreTypeMatch(c, refType.AllowedChildElementTemplate)) && matchFlags < AFReferenceTypeMatch.AnyParentDerivedChild)
                                        {
                                            matchFlags = AFReferenceTypeMatch.AnyParentDerivedChild;
                                            bestMatch = refType;
                                        }
                                    }

                                    // Every type that passes the strength filters is listed as
                                    // allowed, even if it did not become bestMatch or match the
                                    // child at all.
                                    allowedReferenceTypes.Add(refType);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //A template is set for the parent and the parent restricts its child templates.
                //Use those restrictions to build the reference type menu.
                foreach (AFReferenceType refType in parent.Template.ChildReferenceTypes)
                {
                    // This branch is taken only when the parent's template is valid and defines at
                    // least one child reference type, so parent.Template is non-null throughout.
                    if (AFValid(refType))
                    {
                        //The reference type is only added if it belongs to the parent's reference type list.
                        //The problem here is that the parent ref types also has only the parent ref types
                        //OR it has the concrete ref type (i.e. derived case).
                        if (parentReferenceTypes.Contains(refType) || (parent.Template != null && (refType.AllowedParentElementTemplate == parent.Template || refType.AllowedChildElementTemplate == parent.Template)))
                        {
                            // The strength filters mirror the no-template branch, so composition
                            // and weak types are excluded here in the same way.
                            if (allowCompositionReferences || refType.Strength != AFReferenceStrength.Strong)
                            {
                                if (allowWeakReferences || refType.Strength != AFReferenceStrength.Weak)
                                {
                                    //This is the "best" matching case to return with the least stringent
                                    //level and is involved in each match level.
                                    if (!AFValid(refType.AllowedParentElementTemplate))
                                    {
                                        //The first three conditionals deal with exact and/or derived child template match
                                        //cases.

                                        //Any child template match for the ref type. DerivedParent cases are covered by the "best" matching case.
                                        if (!AFValid(refType.AllowedChildElementTemplate) && matchFlags < AFReferenceTypeMatch.AnyParentAnyChild)
                                        {
                                            // A type with neither a parent nor a child template is
                                            // the weakest scored case. Any more specific match
                                            // found later overrides it.
                                            matchFlags = AFReferenceTypeMatch.AnyParentAnyChild;
                                            bestMatch = refType;
                                        }
                                        //An exact match for our child template.
                                        else if (childTemplates.Contains(refType.AllowedChildElementTemplate) && matchFlags < AFReferenceTypeMatch.AnyParentExactChild)
                                        {
                                            // If/else order matters: a missing child template is
                                            // tested first. Otherwise Contains or
                                            // TemplatesAreTypeMatch would be evaluated against an
                                            // invalid template.
                                            matchFlags = AFReferenceTypeMatch.AnyParentExactChild;
                                            bestMatch = refType;
                                        }
                                        //A derived match for our child template. i.e. This reference type has been specifically set fo the derived templates
                                        else if (childTemplates.Any<Asset.AFElementTemplate>(c => TemplatesAreTypeMatch(c, refType.AllowedChildElementTemplate)) && matchFlags < AFReferenceTypeMatch.AnyParentDerivedChild)
                                        {
                                            matchFlags = AFReferenceTypeMatch.AnyParentDerivedChild;
                                            bestMatch = refType;
                                        }
                                    }
                                    //Exact parent template match
                                    else if (parent.Template == refType.AllowedParentElementTemplate)
                                    {
                                        //The first three conditionals deal with exact and/or derived child template match
                                        //cases.

                                        //Only the parent template matches and any child template. Good, but not as strong as an exact match on parent and child templates.
                                        if (!AFValid(refType.AllowedChildElementTemplate) && matchFlags < AFReferenceTypeMatch.ExactParentAnyChild)
                                        {
                                            // The level names rank exact parent above derived
                                            // parent and exact child above derived or any child.
                                            // The strict comparison makes each assignment raise
                                            // the level only if it is the strongest seen so far.
                                            matchFlags = AFReferenceTypeMatch.ExactParentAnyChild;
                                            bestMatch = refType;
                                        }
                                        //The parent match is exact and the child template matches exactly. Strongest match.
                                        else if (childTemplates.Contains(refType.AllowedChildElementTemplate) && matchFlags < AFReferenceTypeMatch.ExactParentExactChild)
                                        {
                                            // Exact parent with exact child is the strongest case.
                                            // Once it is reached, no later candidate can replace
                                            // it.
                                            matchFlags = AFReferenceTypeMatch.ExactParentExactChild;
                                            bestMatch = refType;
                                        }
                                        //The parent match is exact, but the child match is only a derived match (i.e. the reference type has been previously configured for derived templates).
                                        else if (childTemplates.Any<Asset.AFElementTemplate>(c => TemplatesAreTypeMatch(c, refType.AllowedChildElementTemplate)) && matchFlags < AFReferenceTypeMatch.ExactParentDerivedChild)
                                        {
                                            matchFlags = AFReferenceTypeMatch.ExactParentDerivedChild;
                                            bestMatch = refType;
                                        }
                                    }
                                    //Derived parent template match
                                    else if (TemplatesAreTypeMatch(parent.Template, refType.AllowedParentElementTemplate))
                                    {
                                        //The first three conditionals deal with exact and/or derived child template match
                                        //cases.

                                        //The parent is only a derived match and the child template is any template. Good, but not as strong a match as either of the exact parent rows.
                                        if (!AFValid(refType.AllowedChildElementTemplate) && matchFlags < AFReferenceTypeMatch.DerivedParentAnyChild)
                                        {
                                            // A derived parent match is checked only after the
                                            // exact-parent test has failed. A type whose parent
                                            // template equals the parent's own template is
                                            // therefore never scored as derived.
                                            matchFlags = AFReferenceTypeMatch.DerivedParentAnyChild;
                                            bestMatch = refType;
                                        }
                                        //The parent is only a derived match, but the child match is exact (i.e. the reference type has been configured for the current child template and one of its base templates).
                                        //Defer to exact matches that with any child.
                                        else if (childTemplates.Contains(refType.AllowedChildElementTemplate) && matchFlags < AFReferenceTypeMatch.DerivedParentExactChild)
                                        {
                                            matchFlags = AFReferenceTypeMatch.DerivedParentExactChild;
                                            bestMatch = refType;
                                        }
                                        //The parent is only a derived match, but the child match isexact (i.e. the reference type has been previously configured for derived templates).
                                        else if (childTemplates.Any<Asset.AFElementTemplate>(c => TemplatesAreTypeMatch(c, refType.AllowedChildElementTemplate)) && matchFlags < AFReferenceTypeMatch.DerivedParentDerivedChild)
                                        {
                                            matchFlags = AFReferenceTypeMatch.DerivedParentDerivedChild;
                                            bestMatch = refType;
                                        }
                                    }

                                    // As in the other branch, the allowed list receives every
                                    // filtered type regardless of match strength, and in
                                    // parent.Template.ChildReferenceTypes order.
                                    allowedReferenceTypes.Add(refType);
                                }
                            }
                        }
                    }
                }
            }

            //We do not want to use StandardComposition because it is weaker than any specific (i.e. non-standard composition)
            //reference type.
            return bestMatch == StandardComposition(parent.Database) ? StandardParentChild(parent.Database) : bestMatch;
        }

        /// <summary>
		/// Gets the categories names from the given collection, and returns all of the category names separated by a semi colon.
		/// </summary>
        internal static string GetCategories(AFCategories inCategories, ref Exception error)
        {
            // Returns an empty string for a null collection, and also when no entries are valid.
            string outCategories = string.Empty;

            if (inCategories == null)
                return outCategories;

            // ArrayList.Sort uses the default comparer, so names sort culture-sensitively.
            // Duplicate names are kept.
            ArrayList sorter = new ArrayList();

            foreach (AFCategory obj in inCategories)
            {
                if (AFValid(obj))
                {
                    try
                    {
                        sorter.Add(obj.Name);
                    }
                    catch (Exception e)
                    {
                        // The error is recorded only when the caller passes a non-null Exception.
                        // Passing null suppresses reporting, and the loop continues either way.
                        if (error != null)
                            error = e;
                    }
                }
            }

            //Sort the collection first
            sorter.Sort();

            foreach (Object obj in sorter)
            {
                // The separator goes only between entries, so one category yields a bare name with
                // no trailing separator.
                if (outCategories.Length > 0)
                {
                    outCategories += Properties.NonTranslatable.LABEL_SemicolonSeparator;
                    outCategories += obj;
                }
                else
                {
                    outCategories += obj;
                }
            }

            return outCategories;
        }

        /// <summary>
		/// Loads a hybrid collection with the unique category names from the given element templates, and returns all of 
        /// the category names separated by a semi colon.
		/// </summary>
        internal static string GetCategories(AFElementTemplates templates)
        {
            string outCategories = string.Empty;

            if (templates == null)
                return outCategories;

            //Use a hybrid dictionary to automatically filter out duplicates
            HybridDictionary filter = new HybridDictionary();

            for (int i = 0; i < templates.Count; i++)
            {
                AFElementTemplate template = templates[i];

                if (AFValid(template))
                {
                    foreach (AFCategory obj in template.Categories)
                    {
                        // Assigning by key instead of calling Add means a repeated category name
                        // overwrites itself instead of throwing. Only the keys are used.
                        filter[obj.Name] = null;
                    }
                }
            }

            // HybridDictionary keys come back in no guaranteed order, so sorting is required for
            // stable output.
            ArrayList sorter = new ArrayList(filter.Keys);

            //Sort the collection first
            sorter.Sort();

            foreach (Object obj in sorter)
            {
                if (outCategories.Length > 0)
                {
                    outCategories += Properties.NonTranslatable.LABEL_SemicolonSeparator;
                    outCategories += obj;
                }
                else
                {
                    outCategories += obj;
                }
            }

            return outCategories;
        }

        /// <summary>
        /// Get the localized "true" and "false" values.
        /// </summary>
        internal static System.Collections.ArrayList Booleans()
        {
            // Falls back to an empty list when no boolean list is available, so callers never
            // receive null.
            ComboResourceCollection c = DrawingHelper.GetBooleanList();

            if (c != null)
            {
                return new ArrayList(c);
            }

            return new ArrayList();
        }

        /// <summary>
        /// Gets the unfiltered list of data reference plug-ins installed on the application server identified by the database.
        /// </summary>
        /// <param name="database">
        /// Any object that identifies the Root AF Database server.
        /// </param>
        internal static ArrayList DataReferences(AFDatabase database)
        {
            return DataReferences(database, false);
        }

        /// <summary>
        /// Gets the named data reference plug-in.
        /// </summary>
        /// <param name="database">
        /// An object that identifies the AF database server
        /// </param>
        /// <param name="name">
        /// The name of the data reference
        /// </param>
        /// <returns>
        /// Returns the named data reference or NULL if not found.
        /// </returns>
        internal static AFPlugIn GetDataReferencePlugIn(AFDatabase database, string name)
        {
            AFPlugIn plugin = null;

            if (database != null && !string.IsNullOrEmpty(name))
            {
                // This indexer is reached only for a non-null database and a non-empty name. Any
                // other input returns null.
                plugin = database.PISystem.DataReferencePlugIns[name];
            }

            return plugin;
        }

        /// <summary>
		/// Sorts the specified AFList.  The list will be sorted in a case-insensitive manner, while treating numbers 
        /// contained in the list as numbers and not strings.
		/// </summary>
        public static void SortNumerically(IAFList list)
        {
            if (AFValid(list))
            {
                // A null comparer leaves the list unsorted instead of failing.
                IComparer comparer = GetNumericStringComparer(list);
                if (comparer != null)
                    list.Sort(comparer);
            }
        }

        /// <summary>
        /// Get all reference types from the AF database.
        /// </summary>
        /// <param name="database">
        /// The AF database.
        /// </param>
        /// <param name="bAddNoneEntry">
        /// Insert a None entry into the list if true.
        /// </param>
        public static ArrayList GetReferenceTypes(AFDatabase database, bool bAddNoneEntry)
        {
            ArrayList list = new ArrayList();

            if (database != null)
            {
                foreach (AFReferenceType arg in database.ReferenceTypes)
                {
                    if (AFValid(arg))
                    {
                        list.Add(arg);
                    }
                }

                if (bAddNoneEntry)
                {
                    // The None label is inserted before sorting, so its final position depends on
                    // how it compares with the reference types. It is not guaranteed to stay
                    // first.
                    list.Insert(0, Properties.Resources.LABEL_NoneEntry);
                }
            }

            // Sorting a list that mixes a string and AFReferenceType objects relies on the default
            // comparer being able to compare those types with each other.
            list.Sort();

            return list;
        }

        /// <summary>
        /// Gets a Boolean value that indicates if enumeration values should be displayed in hexadecimal.
        /// </summary>
        /// <returns>True if enumeration values should be displayed in hexadecimal, false otherwise.</returns>
        public static bool ShowEnumermationValuesInHexadecimal
        {
            // Defaults to false when the setting has never been saved.
            get { return UserSettings.GetBool(ksEnumerationValueKey, ksHexadecimal, false); }
            set { UserSettings.SaveBool(ksEnumerationValueKey, ksHexadecimal, value); }
        }

        #region Reference Strengths

        /// <summary>
		/// Converts the reference strength enum type to a string.
		/// </summary>
		/// <param name="strength">The reference strength enum type.</param>
        /// <returns>The string representation of the given reference type.</returns>
        public static string ReferenceStrengthString(AFReferenceStrength strength)
        {
            System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(AFReferenceStrength));

            // Uses the enum's registered TypeConverter, so the display text is whatever that
            // converter produces. GetReferenceStrength parses it back with the same converter.
            return converter.ConvertToString(strength);
        }


		/// <summary>
        /// Loads the given combo box control with all of the available reference strength types.
		/// </summary>
        /// <param name="comboBox">The combo box control to be filled.</param>
		/// <param name="strength">The reference strength.</param>
		public static void FillReferenceStrengthsCombo(ComboBox comboBox, AFReferenceStrength strength)
		{
			if (comboBox == null)
				return;

			// The strength argument is not used, and no item is selected here. The order Strong,
			// Medium, Weak is fixed.
			comboBox.Items.Clear();
            comboBox.Items.Add(ReferenceStrengthString(AFReferenceStrength.Strong));
            comboBox.Items.Add(ReferenceStrengthString(AFReferenceStrength.Medium));
            comboBox.Items.Add(ReferenceStrengthString(AFReferenceStrength.Weak));
        }

        /// <summary>
        /// Converts the reference strength string representation to its AFReferenceStrength enum counter part.
        /// </summary>
        /// <param name="str">The string to convert.</param>
        /// <returns>The reference strength enum that matches the given string. If no match is found, then
        /// by default it returns medium.</returns>
        public static AFReferenceStrength GetReferenceStrength(String str)
        {
            // Null or empty text maps to Medium. Unrecognised non-empty text is handed to the
            // converter, which may throw instead of returning Medium.
            if (string.IsNullOrEmpty(str))
            {
                return AFReferenceStrength.Medium;
            }

            // Trimming allows padded combo text to still match the converter's strings.
            str = str.Trim();
            
            return (AFReferenceStrength)System.ComponentModel.TypeDescriptor.GetConverter(typeof(AFReferenceStrength)).ConvertFromString(str);
        }

        /// <summary>
        /// Create a reference strength list.
        /// </summary>
        internal static ArrayList ReferenceStrengths()
        {
            ArrayList strengths = new ArrayList()
            {
                AFReferenceStrength.Strong, 
                AFReferenceStrength.Medium, 
                AFReferenceStrength.Weak 
            };

            // Sorting the enum values orders them by their underlying numeric values, not by their
            // listed order.
            strengths.Sort();

            return strengths;
        }

        #endregion

        /// <summary>
		/// Gets the unfiltered list of data reference plug-ins installed on the identified application server.
        /// </summary>
        /// <param name="database">
		/// Any object that identifies the Root AF Database server.
        /// </param>
        /// <param name="specialEntry">
		/// Any text string that might be supplied. If not null or empty, the list of 
        /// data references will contain an extra entry, effectively in the first position, 
        /// for the specified text string.
        /// </param>
        internal static ArrayList DataReferences(AFDatabase database, string specialEntry)
        {
            ArrayList list = new ArrayList();

            if (database != null)
            {
                // Only browsable, non-null plug-ins are listed, so hidden data references never
                // appear in pickers.
                for (int count = 0; count < database.PISystem.DataReferencePlugIns.Count; count++)
                {
                    AFPlugIn referencePlugIn = database.PISystem.DataReferencePlugIns[count];

                    if ((referencePlugIn != null) && referencePlugIn.IsBrowsable)
                    {
                        list.Add(referencePlugIn);
                    }
                }

                // The special entry is added only when a database was given. With a null database
                // the result is empty even if a label was requested.
                if (!string.IsNullOrEmpty(specialEntry))
                {
                    // Inserting at index 0 after the loop keeps the special entry first, ahead of
                    // the plug-ins.
                    list.Insert(0, specialEntry);
                }
            }

            return list;
        }

        /// <summary>
		/// Gets the unfiltered list of data reference plug-ins installed on the identified application server.
        /// </summary>
        /// <param name="database">
        /// Any object that specifies the Root AF Database server.
        /// </param>
        /// <param name="bAddNoneEntry">
		/// Insert a None entry into the list if true.
        /// </param>
        internal static ArrayList DataReferences(AFDatabase database, bool bAddNoneEntry)
        {
            return DataReferences(database, bAddNoneEntry ? Properties.Resources.LABEL_NoneEntry : null);
        }

        /// <summary>
		/// Gets a filtered list of All or Model (analysis model only) or Non Model (non-analysis model only) analysis rule plug-ins installed 
        /// on the identified application server based on the filter parameter provided.
        /// </summary>
        /// <param name="pisystem">
		/// An object that identifies the application server.
        /// </param>
        /// <param name="ruleType">
        /// A filter enumerator which is used to listing only selected analysis rule plug-ins,for example, AFUIRuleType.AllTimeRules.
        /// </param>
        /// <param name="compatibilityVersion">
        /// A filter container which is used to listing only selected analysis rule plug-ins for a minimum compatibility version.
        /// </param>
        /// <param name="specialEntry">
		/// Any text string that might be supplied. If not null or empty, the list of analysis rule 
        /// plug-ins will contain an extra entry, effectively in the first position, for the specified text string.
        /// </param>
        internal static ArrayList GetRules(PISystem pisystem, AFUIRuleType ruleType, int compatibilityVersion, string specialEntry)
        {
            ArrayList list = new ArrayList();

            AFPlugIn plugin = null;

            if (pisystem != null)
            {
                // Time rules and analysis rules come from separate plug-in collections.
                // AllTimeRules ignores the model/non-model distinction.
                if (ruleType == AFUIRuleType.AllTimeRules)
                {
                    for (int count = 0; count < pisystem.TimeRulePlugIns.Count; count++)
                    {
                        plugin = pisystem.TimeRulePlugIns[count];
                        if (plugin != null && plugin.IsBrowsable)
                        {
                            // A compatibility version of zero or less disables the version filter.
                            // Otherwise the plug-in's version must be at least the requested
                            // value.
                            if (compatibilityVersion <= 0 || plugin.CompatibilityVersion >= compatibilityVersion)
                            {
                                list.Add(plugin);
                            }
                        }
                    }
                }
                else
                {
                    for (int count = 0; count < pisystem.AnalysisRulePlugIns.Count; count++)
                    {
                        plugin = pisystem.AnalysisRulePlugIns[count];
                        if (plugin != null && plugin.IsBrowsable)
                        {
                            if (compatibilityVersion <= 0 || plugin.CompatibilityVersion >= compatibilityVersion)
                            {
                                // A ruleType matching none of these branches adds nothing, which
                                // yields only the optional special entry.
                                if (ruleType == AFUIRuleType.AllAnalysisRules)
                                {
                                    list.Add(plugin);
                                }
                                else if (ruleType == AFUIRuleType.ModelAnalysisRulesOnly)
                                {
                                    if (OSIsoft.AF.Analysis.AFAnalysisRule.IsModelAnalysisRule(plugin))
                                        list.Add(plugin);
                                }
                                else if (ruleType == AFUIRuleType.NotModelAnalysisRulesOnly)
                                {
                                    if (!OSIsoft.AF.Analysis.AFAnalysisRule.IsModelAnalysisRule(plugin))
                                        list.Add(plugin);
                                }
                            }
                        }
                    }
                }

                // As with the data references, the special entry appears only when pisystem is
                // non-null.
                if (!string.IsNullOrEmpty(specialEntry))
                {
                    list.Insert(0, specialEntry);
                }
            }

            return list;
        }

        /// <summary>
        /// Gets a filtered list of All or Model (analysis model only) or Non Model (non-analysis model only) analysis rule plug-ins installed 
        /// on the identified application server based on the filter parameter provided.
        /// </summary>
        /// <param name="pisystem">
        /// An object that identifies the application server.
        /// </param>
        /// <param name="ruleType">
        /// A filter enumerator which is used to listing only selected analysis rule plug-ins, for example, AFUIRuleType.AllTimeRules.
        /// </param>
        /// <param name="compatibilityVersion">
        /// A filter container which is used to listing only selected analysis rule plug-ins for a minimum compatibility version.
        /// </param>
        /// <param name="bAddNoneEntry">
        /// Insert a None entry into the list if true.
        /// </param>
        internal static ArrayList GetRules(PISystem pisystem, AFUIRuleType ruleType, int compatibilityVersion, bool bAddNoneEntry)
        {
            return GetRules(pisystem, ruleType, compatibilityVersion, bAddNoneEntry ? Properties.Resources.LABEL_NoneEntry : null);
        }

        /// <summary>
		/// Gets all AFPortType enumerations
        /// </summary>
        internal static ArrayList PortTypes()
        {
            // NotSet is deliberately listed last, after the two real port directions.
            return new ArrayList()
            {
                AFPortType.Input,
                AFPortType.Output,
                AFPortType.Undirected
            };
        }

        /// <summary>
		/// Gets this list of all available time zones.
        /// </summary>
        /// <param name="bAddNoneEntry">
		/// Insert a None entry into the list if true.
        /// </param>
        internal static ArrayList TimeZones(bool bAddNoneEntry)
        {
            ArrayList list = new ArrayList();

            if (bAddNoneEntry)
            {
                // With an empty list, Insert(0) behaves like Add. The None entry stays first
                // because zones are appended after it.
                list.Insert(0, Properties.Resources.LABEL_NoneEntry);
            }

            // Zones keep the order returned by GetSystemTimeZones and are not sorted here.
            IList<AFTimeZone> zones = AFTimeZone.GetSystemTimeZones();

            if (zones != null && zones.Count > 0)
            {
                foreach (AFTimeZone zone in zones)
                {
                    list.Add(zone);
                }
            }

            return list;
        }

        /// <summary>
        /// Get the specified AF element type templates.
        /// </summary>
        /// <param name="database">
		/// An AF Database.
        /// </param>
        /// <param name="addAllEntry">
        /// Insert an All entry into the list if true.
        /// </param>
        /// <param name="addNoneEntry">
        /// Insert a None entry into the list if true.
        /// </param>
        /// <param name="addAnyEntry">
        /// Insert an Any entry into the list if true.
        /// </param>
        /// <param name="insertEntry">
        /// Insert the entry as the first element if true. Otherwise, it will be added as the last element.
        /// </param>
        internal static List<object> ElementTypeTemplatesOnly(AFDatabase database, bool addAllEntry, bool addNoneEntry, bool addAnyEntry, bool insertEntry)
        {
            List<object> templateList = new List<object>();
            if (database == null)
            {
                return templateList;
            }
            // If there are no templates, no All/None/Any entry is added either, and the list is
            // returned empty.
            IList templates = GetTemplates(database, AFIdentity.Element, true);

            if (templates != null && templates.Count > 0)
            {
                for (int i = 0; i < templates.Count; i++)
                {
                    AFElementTemplate template = templates[i] as AFElementTemplate;

                    if (AFValid(template))
                    {
                        templateList.Add(template);
                    }
                }

                string str = null;
                // The flags are mutually exclusive by priority: All wins over None, and None wins
                // over Any. At most one extra entry is added.
                if (addAllEntry)
                    str = Properties.Resources.LABEL_AllEntry;
                else if (addNoneEntry)
                    str = Properties.Resources.LABEL_NoneEntry;
                else if (addAnyEntry)
                    str = Properties.Resources.LABEL_Any;

                if (!string.IsNullOrEmpty(str))
                {
                    if (!insertEntry)
                        templateList.Add(str);
                    else
                        templateList.Insert(0, str);
                }
            }
            
            return templateList;
        }

        /// <summary>
        /// Get the specified AF templates.
        /// </summary>
        /// <param name="templates">
        /// An AF Templates collection.
        /// </param>
        /// <param name="addAllEntry">
        /// Insert an All entry into the list if true.
        /// </param>
        /// <param name="addNoneEntry">
        /// Insert a None entry into the list if true.
        /// </param>
        internal static ArrayList ElementTemplates(AFElementTemplates templates, bool addAllEntry, bool addNoneEntry)
        {
            return ElementTemplates(templates, addAllEntry, addNoneEntry, false, AFIdentity.NotSet, false);
        }

        /// <summary>
        /// Get the specified AF templates.
        /// </summary>
        /// <param name="templates">
        /// An AF Templates collection.
        /// </param>
        /// <param name="addAllEntry">
        /// Insert an All entry into the list if true.
        /// </param>
        /// <param name="addNoneEntry">
        /// Insert a None entry into the list if true.
        /// </param>
        /// <param name="addAnyEntry">
        /// Insert an Any entry into the list if true.
        /// </param>
        /// <param name="identity">
        /// AF identity
        /// </param>
        /// <param name="insertEntry">
        /// Insert the entry as the first element if true. Otherwise, it will be added as the last element.
        /// </param>
        internal static ArrayList ElementTemplates(AFElementTemplates templates, bool addAllEntry, bool addNoneEntry, bool addAnyEntry, AFIdentity identity, bool insertEntry)
        {
            // Transfer-related and event-frame-related identities return filtered subsets instead.
            // Those paths honour only addAllEntry and always append it last, ignoring
            // addNoneEntry, addAnyEntry and insertEntry.
            switch (identity)
            {
                case AFIdentity.AnalysisTemplate:
                case AFIdentity.Transfer:
                case AFIdentity.SecurityIdentity:
                case AFIdentity.SecurityIdentityMapping:
                    return TransferTemplates(templates, addAllEntry);
                case AFIdentity.EventFrame:
                case AFIdentity.EventFrameAttribute:
                case AFIdentity.EventFrameAttributeTemplate:
                case AFIdentity.EventFrameTemplate:
                    return EventFrameTemplates(templates, addAllEntry);
                default:
                    ArrayList list = new ArrayList();
                    // An invalid collection gives an empty list with no extra entry.
                    if (AFValid(templates))
                    {
                        for (int i = 0; i < templates.Count; i++)
                        {
                            AFElementTemplate template = templates[i];

                            if (AFValid(template))
                            {
                                list.Add(template);
                            }
                        }

                        string str = null;
                        if (addAllEntry)
                            str = Properties.Resources.LABEL_AllEntry;
                        else if (addNoneEntry)
                            str = Properties.Resources.LABEL_NoneEntry;
                        else if (addAnyEntry)
                            str = Properties.Resources.LABEL_Any;

                        if (!string.IsNullOrEmpty(str))
                        {
                            if (!insertEntry)
                                list.Add(str);
                            else
                                list.Insert(0, str);
                        }
                    }
                    return list;
            }
        }

        /// <summary>
        /// All valid templates of the collection with an optional All/None/Any entry (first when
        /// <paramref name="insertEntry"/>, else last), the templates ordered by
        /// <paramref name="sortField"/> (by name for <see cref="AFSearchField.Name"/>, else in the
        /// collection's order).
        /// </summary>
        internal static ArrayList ElementTemplates(AFElementTemplates templates, bool addAllEntry, bool addNoneEntry, bool addAnyEntry, AFSearchField sortField, bool insertEntry)
        {
            ArrayList list = ElementTemplates(templates, addAllEntry, addNoneEntry, addAnyEntry, AFIdentity.ElementTemplate, insertEntry);
            if (sortField == AFSearchField.Name)
            {
                List<AFElementTemplate> sorted = new List<AFElementTemplate>();
                foreach (object item in list)
                {
                    AFElementTemplate template = item as AFElementTemplate;
                    if (template != null)
                        sorted.Add(template);
                }
                sorted.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
                int next = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] is AFElementTemplate)
                        list[i] = sorted[next++];
                }
            }
            return list;
        }

        /// <summary>
        /// Get the specified AF categories.
        /// </summary>
        /// <param name="categories">
        /// An AF Categories collection.
        /// </param>
        /// <param name="bAddAllEntry">
        /// Insert an All entry into the list if true.
        /// </param>
        internal static ArrayList Categories(AFCategories categories, bool bAddAllEntry)
        {
            ArrayList list = new ArrayList();

            if (AFValid(categories))
            {
                for (int i = 0; i < categories.Count; i++)
                {
                    AFCategory category = categories[i];

                    if (AFValid(category))
                    {
                        list.Add(category);
                    }
                }

                if (bAddAllEntry)
                {
                    // The All entry is appended after the categories, so it appears last.
                    list.Add(Properties.Resources.LABEL_AllEntry);
                }
            }
            return list;
        }

        /// <summary>
        /// Get the specified transfer templates.
        /// </summary>
        /// <param name="templates">
		/// An AF element templates collection.
        /// </param>
        /// <param name="bAddAllEntry">
        /// Insert an All entry into the list if true.
        /// </param>
        internal static ArrayList TransferTemplates(AFElementTemplates templates, bool bAddAllEntry)
        {
            ArrayList list = new ArrayList();

            if (AFValid(templates))
            {
                for (int i = 0; i < templates.Count; i++)
                {
                    AFElementTemplate template = templates[i];

                    if (AFValid(template))
                    {
                        // The InstanceType comparison is exact, so only templates whose instance
                        // type is exactly AFTransfer are kept.
                        if (template.InstanceType == typeof(AFTransfer))
                        {
                            list.Add(template);
                        }
                    }
                }

                if (bAddAllEntry)
                {
                    list.Add(Properties.Resources.LABEL_AllEntry);
                }
            }
            return list;
        }

        /// <summary>
        /// Get the specified event frame templates.
        /// </summary>
        /// <param name="templates">
		/// An AF element templates collection.
        /// </param>
        /// <param name="bAddAllEntry">
        /// Insert an All entry into the list if true.
        /// </param>
        internal static ArrayList EventFrameTemplates(AFElementTemplates templates, bool bAddAllEntry)
        {
            ArrayList list = new ArrayList();

            if (AFValid(templates))
            {
                for (int i = 0; i < templates.Count; i++)
                {
                    AFElementTemplate template = templates[i];

                    if (AFValid(template))
                    {
                        // The comparison is exact here too: only templates whose instance type is
                        // exactly AFEventFrame are kept.
                        if (template.InstanceType == typeof(AFEventFrame))
                        {
                            list.Add(template);
                        }
                    }
                }

                if (bAddAllEntry)
                {
                    list.Add(Properties.Resources.LABEL_AllEntry);
                }
            }
            return list;
        }

        /// <summary>
		/// Determines if the transfer template name is valid.
        /// </summary>
        /// <param name="database">
        /// An AF Database.
        /// </param>
        /// <param name="templateName">
        /// The template name.
        /// </param>
        internal static bool ValidTransferTemplate(AFDatabase database, string templateName)
        {
            if (!AFValid(database) || string.IsNullOrEmpty(templateName))
                return false;

            bool foundTemplate = false;

            try
            {
                // Any exception from the name lookup is swallowed and reported as false, the same
                // result as a missing template.
                AFElementTemplate template = database.ElementTemplates[templateName];

                if (AFValid(template))
                {
                    if (template.InstanceType == typeof(AFTransfer))
                    {
                        foundTemplate = true;
                    }
                }
            }
            catch (Exception) { }

            return foundTemplate;
        }

        /// <summary>
        /// Determines if the event frame template name is valid.
        /// </summary>
        /// <param name="database">
        /// An AF Database.
        /// </param>
        /// <param name="templateName">
        /// The template name.
        /// </param>
        internal static bool ValidEventFrameTemplate(AFDatabase database, string templateName)
        {
            if (!AFValid(database) || string.IsNullOrEmpty(templateName))
                return false;

            bool foundTemplate = false;

            try
            {
                // Lookup failures are treated as "not an event frame template" rather than
                // surfacing an error.
                AFElementTemplate template = database.ElementTemplates[templateName];

                if (AFValid(template))
                {
                    if (template.InstanceType == typeof(AFEventFrame))
                    {
                        foundTemplate = true;
                    }
                }
            }
            catch (Exception) { }

            return foundTemplate;
        }

        /// <summary>
		/// Builds a list of AF elements from an AFElements collection.
        /// </summary>
        /// <param name="elements">
        /// An AF elements collection.
        /// </param>
        internal static AFNamedCollectionList<AFBaseElement> GetElements(AFElements elements)
        {
            AFNamedCollectionList<AFBaseElement> list = new AFNamedCollectionList<AFBaseElement>();

            if (AFValid(elements))
            {
                for (int i = 0; i < elements.Count; i++)
                {
                    AFBaseElement element = elements[i];

                    if (AFValid(element))
                    {
                        list.Add(element);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Get the canonical UOM string for the current UOM.
        /// </summary>
        /// <param name="uom">
        /// The current UOM.
        /// </param>
        internal static string GetCanonicalUOMString(UOM uom)
        {
            if (!AFValid(uom))
                return string.Empty;

            string str = string.Empty;
            // A zero factor or a class without a canonical UOM yields an empty string, as does an
            // invalid uom.
            if (uom.Factor != 0 && (null != uom.Class.CanonicalUOM))
            {
                string canonicalUOM = uom.Class.CanonicalUOM.Abbreviation;
                string currentUOM = uom.Abbreviation;

                // The absolute offset is used because its sign is expressed by choosing + or - in
                // the format. For example, an offset of -273.15 prints as "- 273.15", not "+
                // -273.15".
                string offset = Math.Abs(uom.Offset).ToString(CultureInfo.CurrentCulture);
                string factor = uom.Factor.ToString(CultureInfo.CurrentCulture);

                //ax + b
                //Straight factor
                if (uom.Offset == 0)
                {
                    // With no offset, the result is simply the factor followed by the canonical
                    // unit, e.g. "1000 m".
                    str = factor +  " " + canonicalUOM;
                }
                //y = x + n
                //dC = dK - 273.15
                else if (uom.Factor == 1)
                {
                    if (uom.Offset > 0)
                    {
                        // This builds both directions. With factor 1, offset 5, canonical c and
                        // current u, the result is "c = u + 5, u = c - 5".
                        str = string.Format(CultureInfo.CurrentCulture, "{0} = {1} + {2}, {3} = {4} - {5}", canonicalUOM, currentUOM, offset, currentUOM, canonicalUOM, offset);
                    }
                    else
                    {
                        str = string.Format(CultureInfo.CurrentCulture, "{0} = {1} - {2}, {3} = {4} + {5}", canonicalUOM, currentUOM, offset, currentUOM, canonicalUOM, offset);
                    }
                }
                // y = (kx) + n
                // dF = (1.8 dC + 17.777) + 32
                else
                {
                    if (uom.Offset > 0)
                    {
                        // This builds both directions. With factor 1.8, offset 32, canonical c and
                        // current u, the result is "c = (1.8 * u) + 32, u = (c - 32) / 1.8".
                        // Factor is non-zero here, so the division text is well formed.
                        str = string.Format(CultureInfo.CurrentCulture, "{0} = ({1} * {2}) + {3}, {4} = ({5} - {6}) / {7}", canonicalUOM, factor, currentUOM, offset, currentUOM, canonicalUOM, offset, factor);
                    }
                    else
                    {
                        str = string.Format(CultureInfo.CurrentCulture, "{0} = ({1} * {2}) - {3}, {4} = ({5} + {6}) / {7}", canonicalUOM, factor, currentUOM, offset, currentUOM, canonicalUOM, offset, factor);
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// Get the reference UOM string for the current UOM.
        /// </summary>
        /// <param name="uom">
        /// The current UOM.
        /// </param>
        internal static string GetReferenceUOMString(UOM uom)
        {
            string formulaTo = string.Empty;
            string formulaFrom = string.Empty;

            // The out formulas are discarded, and only the combined display string is returned.
            return GetReferenceUOMString(uom, out formulaTo, out formulaFrom);
        }

        /// <summary>
        /// Get the reference UOM string for the current UOM.
        /// </summary>
        /// <param name="uom">
        /// The current UOM.
        /// </param>
        /// <param name="formulaTo">
        /// The mathematical formula for determining the 'to' relationship.
		/// For example, 'Pounds (m) = Kilograms (m) * 2.20462' .
        /// </param>
        /// <param name="formulaFrom">
        /// The mathematical formula for determining the 'from' relationship.
		/// For example, 'Kilograms (m) = Pounds (m) * 0.453592' .
        /// </param>
        internal static string GetReferenceUOMString(UOM uom, out string formulaTo, out string formulaFrom)
        {
            formulaTo = string.Empty;
            formulaFrom = string.Empty;

            if (!AFValid(uom))
                return string.Empty;

            string str = string.Empty;
            // Explicit formula text takes precedence over factor/offset. Formulas are used
            // whenever RefFormulaTo is non-empty, even if RefFormulaFrom is empty.
            if ((uom.RefUOM != null) && (!String.IsNullOrEmpty(uom.RefFormulaTo)))
            {
                str = string.Format(CultureInfo.CurrentCulture, "{0} = {1}, {2} = {3}", uom.RefUOM.Abbreviation, uom.RefFormulaTo, uom.Abbreviation, uom.RefFormulaFrom);
                formulaTo = uom.RefFormulaTo;
                formulaFrom = uom.RefFormulaFrom;
            }
            else if ((uom.RefUOM != null) && (uom.RefFactor != 0))
            {
                // The factor/offset form is used only when no formula text exists and RefFactor is
                // non-zero. Otherwise the result is empty.
                str = GetReferenceUOMString(uom.Abbreviation, uom.RefUOM.Abbreviation, uom.RefFactor, uom.RefOffset, out formulaTo, out formulaFrom);
            }

            return str;
        }

        /// <summary>
        /// Get the reference UOM string for the current UOM.
        /// </summary>
        /// <param name="uom">
        /// The current UOM.
        /// </param>
        /// <param name="referenceUOM">
        /// The current UOM's reference UOM.
        /// </param>
        /// <param name="formulaTo">
        /// The mathematical formula for determining the 'to' relationship.
		/// For example, 'Degrees Celsius (m) = (Degrees Kelvin (m) * 1) + (-273.15)' .
        /// </param>
        /// <param name="formulaFrom">
        /// The mathematical formula for determining the 'from' relationship.
		/// For example, 'Degrees Kelvin (m) = (Degrees Celsius (m) - -273.15) / 1' .
        /// </param>
        internal static string GetReferenceUOMString(UOM uom, UOM referenceUOM, out string formulaTo, out string formulaFrom)
        {
            formulaTo = string.Empty;
            formulaFrom = string.Empty;

            if (!AFValid(uom))
                return string.Empty;

            string str = string.Empty;
            // The supplied referenceUOM overrides uom.RefUOM, while the factor and offset still
            // come from uom. Formula text on uom is ignored here.
            if ((referenceUOM != null) && (uom.RefFactor != 0))
            {
                str = GetReferenceUOMString(uom.Abbreviation, referenceUOM.Abbreviation, uom.RefFactor, uom.RefOffset, out formulaTo, out formulaFrom);
            }

            return str;
        }
        #endregion
    }
}
