namespace OSIsoft.AF.UnitsOfMeasure
{
    #region Using Directives

    using System;
    using System.Text;
	using System.Security.Permissions;

    using OSIsoft.AF;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Properties;
    using OSIsoft.AF.Support;
    using OSIS = OSIsoft.AF.Service;

    #endregion	

    /// <summary>
    /// This class is the base collection of base units of measure. The items in this collection
    /// represent the compound units of measure to be interpreted by the parent unit of measure.
    /// </summary>
    public sealed class UOMBaseClasses : AFNamedCollection<UOMBaseClass>
    {
        // Non-persistent data
        UOMClass _uomClass;


        /// <summary>
        /// A UOMClass owner is required; Database and the self-reference check both depend on it.
        /// </summary>
        internal UOMBaseClasses(AFCollectionType collectionType, UOMClass uomClass)
            : base(AFIdentity.UOMBaseClasses, collectionType, uomClass)
        {
            AFObject.CheckNullOrDeleted("uomClass", uomClass);

            _uomClass = uomClass;
        }


        /// <summary>
        /// Collection of units of measure.
        /// </summary>
        public UOMDatabase Database		
        {
            get { return _uomClass.Database; }
        }


        /// <summary>
        /// Adds the specified unit of measure to the end of this collection, with default properties.
        /// </summary>
        /// <param name="baseClass">The unit of measure to be included in the overall unit of measure definition for the parent unit of measure.</param>
        /// <param name="power">Exponent used when determining the unit of measure.</param>
        /// <returns>The newly created unit of measure base.</returns>
        public UOMBaseClass Add(UOMClass baseClass, short power)
        {
            AFObject.CheckNullOrDeleted("baseClass", baseClass);
            // A direct self reference is rejected here. Longer cycles are caught in InsertItem
            // through CheckBaseUOM.
            if (baseClass == _uomClass)
                throw new ArgumentException(AFSupport.FormatString(Resources.ERR_CANNOT_ADD_SELFREFERENCE, baseClass.Name));

            bool initArgs = InitEventItems();
            try
            {
                // Checkout runs before the item is built, so a failure leaves the collection
                // unchanged.
                AFCollectionMode mode = AutoCheckOut(true, false);
                UOMBaseClass item = new UOMBaseClass(this, baseClass.ID, baseClass.Name, false);
                item.Initialize(_uomClass, baseClass, power);
                // AddItem goes through InsertItem, which runs the circular-reference check and can
                // throw after the checkout.
                AddItem(item, mode, null);
                return item;
            }
            finally
            {
                RaiseEventItems(initArgs);
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// The string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Load first, because an unloaded collection would otherwise render as empty.
            Load();

            if (Count == 0)
                return string.Empty;

            int numPositive = 0;
            int numNegative = 0;
            StringBuilder posText = new StringBuilder();
            StringBuilder negText = new StringBuilder();

            // A sorted copy gives stable text such as "m / s^2" no matter what order the items
            // were stored in.
            UOMBaseClass[] baseClasses = CopyToSortedArray();
            foreach (UOMBaseClass bc in baseClasses)
            {
                UOMClass cls = bc.Class;
                string name = (cls == null) ? "<null Class>" : cls.Name;
                int power = bc.Power;
                // A power of zero falls into the numerator and is written as "name^0".
                if (power >= 0)
                {
                    numPositive++;
                    if (numPositive > 1)
                        posText.Append(" * ");
                    posText.Append(name);
                    if (power != 1)
                        posText.Append("^" + power.ToString(Resources.Culture));
                }
                else
                {
                    numNegative++;
                    if (numNegative > 1)
                        negText.Append(" * ");
                    negText.Append(name);

                    if (power != -1)
                        negText.Append("^" + (-power).ToString(Resources.Culture));
                }
            }

            // Only negative powers: s^-1 renders as "1 / s".
            if (numPositive == 0 && numNegative > 0)
                posText.Append("1");

            // Several numerator terms are wrapped only when a denominator follows, e.g. "(kg * m)
            // / s^2". SetBaseUnits strips these parentheses when parsing the text back.
            if (numPositive > 1 && numNegative > 0)
            {
                posText.Insert(0, "(");
                posText.Append(")");
            }
            if (numNegative > 1)
            {
                negText.Insert(0, "(");
                negText.Append(")");
            }

            if (numNegative > 0)
                return posText.ToString() + " / " + negText.ToString();
            return posText.ToString();
        }



        #region Other

        /// <summary>
        /// The header is assumed to be a dcUOMBaseClass; SetData links it to the database data
        /// before the item is built from it.
        /// </summary>
        internal static UOMBaseClass CreateLoadItem(AFCollection parentCollection, OSIS.IdcObjectData data, OSIS.IdcObjectHeader header, AFCollectionType collType)
        {
            OSIS.dcUOMBaseClass basec = header as OSIS.dcUOMBaseClass;
            OSIS.dcUOMDatabase uomDB = data as OSIS.dcUOMDatabase;
            basec.SetData(uomDB);

            // Base functions agree not to return null
            UOMBaseClass item = new UOMBaseClass(parentCollection, header.UniqueID, header.Name, true);
            item.UpdateData(data, header, false, true);
            return item;
        }

        internal override UOMBaseClass CreateLoadItem(OSIS.IdcObjectData data, OSIS.IdcObjectHeader header)
        {
            return CreateLoadItem(this, data, header, CollectionType);
        }
        #endregion

        #region Site Load/Update Functions
        internal override void InsertItem(IAFCollectionPage<UOMBaseClass> list, int index, UOMBaseClass item, int mode, AFReferenceType refType = null)
        {
            // Null or deleted items are silently ignored rather than inserted.
            if (item == null || item.IsDeleted)
                return;

            // The cycle check is skipped during load, because stored data is accepted as it is and
            // classes may still be only partly loaded.
            if (!AFCollection.IsInLoadMode(mode) && _uomClass != null && item != null && item.Class != null)
            {
                AFCollectionMode addMode = (AFCollectionMode)mode;
                // The check runs on the new base class's own base units, looking for the owning
                // class anywhere below it.
                item.Class.BaseClasses.CheckBaseUOM(_uomClass.Name, item.Name, ref addMode);
                mode = (int)addMode;
            }

            base.InsertItem(list, index, item, mode, refType);
        }

        /// <summary>
        /// Recursive depth-first search. It throws when baseClassName appears anywhere in this
        /// class's chain of base units, which would make a cycle. Names are compared exactly with
        /// ==.
        /// </summary>
        internal void CheckBaseUOM(string baseClassName, string newClassName, ref AFCollectionMode mode)
        {
            Load(ref mode);

            foreach (UOMBaseClass bc in this)
            {
                UOMClass c = bc.Class;
                // Class is assumed non-null here; a base item whose class was deleted would throw
                // a NullReferenceException.
                if (c.Name == baseClassName)
                {
                    throw new ArgumentException(
                        AFSupport.FormatString(Resources.ERR_UOMCLASS_CIRCULAR_REFERENCE,
                        newClassName, baseClassName), "baseClass");
                }

                c.BaseClasses.CheckBaseUOM(baseClassName, newClassName, ref mode);
            }
        }
        #endregion  Site Load/Update Functions
    }
}
