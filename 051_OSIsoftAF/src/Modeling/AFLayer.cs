/*
 * Models a named, described group within a model that refers to a subset of the model's elements.
 * The element list is a reference sub-collection, created in the constructor and again if needed
 * by UpdateData. GetChanges writes one of two header kinds: a full dcLayer with description and
 * element references on the model's change list when the layer is owned directly, or a bare
 * dcCaseLayer on the case's list when the layer sits in a reference collection. CSV import and
 * export cover only the name and description, while XML export writes the element references.
 * Import resolves references by name and ID and queues unresolved ones for ImportDeferred to
 * retry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Permissions;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Data;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.Modeling
{
    [Serializable()]
	public sealed class AFLayer : AFObject, IAFNamedObject, IAFObjectDescription, IComparable<AFLayer>
	{
        #region Private members

        /// <summary>
        /// May hold null; the Description getter passes it through NonNullString.
        /// </summary>
        private String _description;
        private AFModel _model;
        /// <summary>
        /// A reference sub-collection that points at elements owned elsewhere, created by
        /// CreateSubCollections.
        /// </summary>
        private AFElements _elements;

        #endregion

        #region Constants

        private const String XML_DESCRIPTION_COL = "Description";
        private const String XML_LAYERS_COL = "Layers";

        internal const String CSV_DESCRIPTION_COL = "Description";
        internal const String CSV_LAYERS_COL = "Layers";

        private static System.Collections.Specialized.StringDictionary _csvColNameDictionary;
        #endregion

		#region Private Methods

		/// <summary>
		/// The header type depends on the collection the layer is written from: IsRefCollection
		/// selects dcCaseLayer, while an owning collection or none selects dcLayer.
		/// </summary>
		internal override void GetChanges(
			OSIsoft.AF.Service.IdcObjectData changes,
			OSIsoft.AF.Service.IdcObjectHeader header,
            AFCollection parentCollection = null,
			int idx = 0)
		{
			OSIsoft.AF.Service.IdcObjectHeader myHeader;
            if (parentCollection != null && parentCollection.IsRefCollection)
                myHeader = new OSIsoft.AF.Service.dcCaseLayer();
            else
                myHeader = new OSIsoft.AF.Service.dcLayer();

			base.GetChanges(changes, myHeader, parentCollection, idx);

            // On the owning path the cast to dcLayer and dcModel is expected to succeed. Element
            // references are gathered only for a layer that is not deleted, by filling
            // LayerElementList and copying it into the LayerElements array.
            if (parentCollection == null || !parentCollection.IsRefCollection)
            {
                OSIsoft.AF.Service.dcLayer layerHeader = myHeader as OSIsoft.AF.Service.dcLayer;
                OSIsoft.AF.Service.dcModel myChanges = changes as OSIsoft.AF.Service.dcModel;
                // Description
                layerHeader.Description = _description;
                // Elements
                if (!IsDeleted)
                {
                    _elements.GetChanges(changes, layerHeader);
                    layerHeader.LayerElements = layerHeader.LayerElementList.ToArray();
                }
                // Model changes
                myChanges.LayerList.Add(layerHeader);
            }
            else
            {
                // A case-level reference carries only the base header fields and goes on the
                // case's layer list, which expects changes to be a dcCase.
                OSIsoft.AF.Service.dcCaseLayer myHeader2 = myHeader as OSIsoft.AF.Service.dcCaseLayer;
 
                OSIsoft.AF.Service.dcCase myChanges = changes as OSIsoft.AF.Service.dcCase;
                myChanges.LayerList.Add(myHeader2);
            }
		}

		/// <summary>
		/// Only the description is layer-specific here; a difference reported by
		/// AFSupport.StringCompare marks the update as local and takes the incoming value.
		/// </summary>
		internal override bool UpdateHeaderImplementation(
			OSIsoft.AF.Service.IdcObjectData data,
			OSIsoft.AF.Service.IdcObjectHeader header)
		{
			bool updateLocal = base.UpdateHeaderImplementation(data, header);

			OSIsoft.AF.Service.dcLayer myData = header as OSIsoft.AF.Service.dcLayer;
			if (myData != null)
			{
				if (!AFSupport.StringCompare(_description, myData.Description, true))
				{
					AFObject.SetBool(ref updateLocal);
					_description = myData.Description;
				}
			}

			return updateLocal;
		}

		/// <summary>
		/// Makes sure the element collection exists before loading the header's layer elements in
		/// Full mode with the caller's event and load flags. The result is true if the base update
		/// or the element load changed anything.
		/// </summary>
		internal override bool UpdateData(
			OSIsoft.AF.Service.IdcObjectData data,
			OSIsoft.AF.Service.IdcObjectHeader header,
			bool raiseEvents,
			bool inLoad)
		{
			bool updateLocal = base.UpdateData(data, header, raiseEvents, inLoad);

            this.CreateSubCollections();
			OSIsoft.AF.Service.dcLayer myData = header as OSIsoft.AF.Service.dcLayer;
			AFCollectionMode collectionMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
            if (_elements.Load(data, myData.LayerElements, collectionMode))
                AFObject.SetBool(ref updateLocal);

            return updateLocal;
		}
		#endregion

        #region Storage properties

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.Layer; }
        }

        internal sealed override AFName StorageForName { get; set; }

		internal override bool StorageForIsDeleted { get; set; }

        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The name is set before the parent lookup, and the model is taken from a parent AFLayers
        /// when one is given.
        /// </summary>
        internal AFLayer(
            AFCollection parentCollection,
			Guid id,
			String name,
			bool inLoad) : base(parentCollection, id)
		{
			this.StorageForName = AFName.Create(this, name, inLoad);
			AFLayers myParentCollection = parentCollection as AFLayers;
			if (myParentCollection != null)
				_model = myParentCollection.Model;
            CreateSubCollections();
        }

        private void CreateSubCollections()
        {
            if (_elements == null)
                _elements = new AFElements(AFCollectionType.RefSubCollection, this);
        }

        #endregion

        #region IComparable implementation

        /// <summary>
        /// Orders layers by name, case-insensitively in the current culture, with null sorting
        /// first.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
		int IComparable<AFLayer>.CompareTo(AFLayer other)
		{
			if (other == null)
				return 1;

			return String.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}
		#endregion

		#region Object overrides

		/// <summary>
		/// Skips deleted layers, sorts the remaining names with the default string comparer and
		/// ends each with ';'; for example, layers "B" and "A" give "A;B;". A null list, an empty
		/// list or a list of only deleted layers gives an empty string.
		/// </summary>
		internal static String BuildLayerString(IList<AFLayer> list)
		{
			if (list == null || list.Count == 0)
				return String.Empty;

			List<string> names = new List<string>(list.Count);
			foreach (AFLayer layer in list)
			{
				if (!layer.IsDeleted)
					names.Add(layer.Name);
			}

			// Sort the names
			names.Sort();

			StringBuilder retVal = new StringBuilder();
			for (int i = 0; i < names.Count; ++i)
			{
				retVal.Append(names[i]);
				retVal.Append(';');
			}

			return retVal.ToString();
		}

		#endregion

		#region Public Properties

		public String Name
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return MyName; }
			set { MyName = value; }
		}

		public String Description
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return NonNullString(_description); }
			// Does nothing when the value equals the current non-null description. Otherwise it
			// validates first, then checks the layer out before storing, so a failed checkout
			// leaves the old value; queued events are raised in finally even when that fails.
			set
			{
				if (this.Description != value)
				{
					ValidateDescription(value);
					bool initEvents = this.InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						_description = value;
					}
					finally
					{
						this.RaiseEventItems(initEvents);
					}
				}
			}
		}

		public AFDatabase Database
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return MyDatabase; }
		}

		public AFModel Model
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _model; }
		}

		public AFElements Elements
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _elements; }
		}

		#endregion

        #region Protected methods

        /// <summary>
        /// Layer names must be unique within the parent AFLayers collection.
        /// </summary>
        protected override void ValidateNameInParentCollection(String newName)
        {
            ValidateName<AFLayer>(ParentCollection<AFLayers>(), newName, "name");
        }

        /// <summary>
        /// The rename goes through the parent collection so its name lookup stays consistent; with
        /// no parent AFLayers nothing is updated.
        /// </summary>
        protected override void ChangeItemName(String oldName, String newName, bool force, bool inLoad)
        {
            AFLayers myParentCollection = ParentCollection<AFLayers>();
            if (myParentCollection != null)
                myParentCollection.ChangeItemName(this, newName);
        }

        #endregion

        #region CSV support

        /// <summary>
        /// Holds only the Description mapping, which keeps the same name in CSV.
        /// </summary>
        private static System.Collections.Specialized.StringDictionary CsvColumnDictionary
        {
            get
            {
                if (_csvColNameDictionary == null)
                {
                    _csvColNameDictionary = new System.Collections.Specialized.StringDictionary();
                    _csvColNameDictionary[XML_DESCRIPTION_COL] = CSV_DESCRIPTION_COL;
                }
                return _csvColNameDictionary;
            }
        }

        /// <summary>
        /// Appends the single description column after the standard object columns.
        /// </summary>
        internal static AFCsvColumns GetCsvColumns()
        {
            AFCsvColumns cols = AFObject.GetStandardCsvColumns(true);
            if (cols == null)
                cols = new AFCsvColumns();

            if (cols != null)
            {
                cols.Add(new AFCsvColumn(false, String.Empty, CSV_DESCRIPTION_COL, "The description of the layer", typeof(AFLayer), typeof(String)));
                cols.SetType(typeof(AFLayer));
            }
            return cols;
        }

        /// <summary>
        /// CSV rows carry the parent model's path and ID and the identity. The description is
        /// written when non-empty, or always when default values are requested.
        /// </summary>
        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            Boolean defVals = exportInfo.DefaultValues;

            if (exportInfo.UseCSV)
            {
                AFModel model = this.Model;
                if (model != null && !model.IsDeleted)
                {
                    exportInfo.ExportStringValue(CSV_PARENT_COL, model.PrimaryPathFromDatabase);
                    exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, System.Xml.XmlConvert.ToString(model.ID));
                }
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, this.Identity.ToString());
            }

            // Description
            if (!String.IsNullOrEmpty(this.Description) || defVals)
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(CsvColumnDictionary, CSV_DESCRIPTION_COL), this.Description);

            if (exportInfo.UseCSV)
                exportInfo.ExportFinishCurrentLine((AFObject)this);
        }

        /// <summary>
        /// CSV export writes no children. XML writes each element as a reference, in the order
        /// given by CopyToSortedArray.
        /// </summary>
        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            // Skip exporting is we are exporting to CSV
            if (exportInfo.UseCSV)
                return;

            base.ExportChildren(exportInfo);

            foreach (AFElement element in this.Elements.CopyToSortedArray())
            {
                element.ExportReference(exportInfo);
            }
        }

        /// <summary>
        /// Sets the name, then the description only when that column is present. Catchable failures
        /// go to the progress event and end the update, and other exceptions are rethrown.
        /// </summary>
        internal override void ImportNodeUpdate(AFImportInfo importInfo, String newName, System.Collections.IDictionary nodeValues)
        {
            try {
                this.Name = newName;

                string description = nodeValues[CSV_DESCRIPTION_COL] as String;
                if (description != null)
                    this.Description = description;
            }
            catch (Exception ex) {
                if (AFImportInfo.IsCatchableException(ex)) {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                        return;
                }
                else
                    throw;
            }
        }

        /// <summary>
        /// Never creates anything and always returns null. Only a paste links an element: one that
        /// exists in the model by the ID column and is not yet in this layer. A malformed ID string
        /// makes the Guid constructor throw FormatException.
        /// </summary>
        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, String childName, Guid childID, System.Collections.IDictionary nodeValues)
        {
            System.Collections.Specialized.StringDictionary colDict = null;
            if (importInfo.UseCSV)
                colDict = AFObject.CsvColumnDictionary;

            if (identity == AFIdentity.Element || identity == AFIdentity.Model)
            {
                if (importInfo.PasteOperation)
                {
                    string elementIdStr = nodeValues[AFCsvColumn.GetColumnName(colDict, XML_ID_COL)] as String;
                    if (!String.IsNullOrEmpty(elementIdStr))
                    {
                        Guid elementId = new Guid(elementIdStr);
                        if (this.Model != null && this.Model.Elements.Contains(elementId) && !this.Elements.Contains(elementId))
                        {
                            this.Elements.Add(this.Model.Elements[elementId]);
                        }
                    }
                }
            }

            // Element reference not allowed in a CREATE via import
            return null;
        }

        /// <summary>
        /// Looks the element up in the model by name and ID. When found, it is added with the given
        /// reference type and returned. When not found, a deferred change is queued whose array
        /// holds the layer, the message, a type tag, the name and the ID, in the positions
        /// ImportDeferred reads back.
        /// </summary>
        internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, String refName, Guid refID, AFReferenceType refType)
        {
            try {
                if (identity == AFIdentity.Element || identity == AFIdentity.Model)
                {
                    AFElement element = this.Model.Elements.FindItemInCollection(refName, refID, false, false);
                    if (element != null)
                        this.Elements.Add(element, refType);
                    else
                    {
                        String errMsg = AFSupport.FormatString(Properties.Resources.ERR_IMPORT_REFERENCED_ELEMENT_NOT_FOUND, refName, this.FriendlyName(true, false));
                        AFDeferredChange dc = new AFDeferredChange(new object[] { this, errMsg, typeof(AFElement).Name + XML_REF, refName, refID }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
                        importInfo.AddDeferredChange(dc);
                    }
                    return element;
                }
            }
            catch (Exception ex) {
                if (AFImportInfo.IsCatchableException(ex)) {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                        return null;
                }
                else
                    throw;
            }
            return null;
        }

        /// <summary>
        /// Element and model references are removed from this layer's list; every other identity
        /// goes to the base handling.
        /// </summary>
        internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
        {
            AFIdentity identity = afobject.Identity;

            if (identity == AFIdentity.Element || identity == AFIdentity.Model)
                this.Elements.Remove(afobject as AFElement);
            else
                base.ImportRemove(importInfo, afobject);
        }

        /// <summary>
        /// Reads the type tag at index 2, the name at 3 and the ID at 4 of the array built by
        /// ImportAddReference, and retries the lookup; it returns true only when the element is now
        /// found and added.
        /// </summary>
        internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChanges)
        {
            string messageType = deferredChanges[2] as string;

            if (messageType == typeof(AFElement).Name + XML_REF)
            {
                string name = deferredChanges[3] as string;
                Guid id = (Guid)deferredChanges[4];
                AFElement element = this.Model.Elements.FindItemInCollection(name, id, false, false);
                if (element != null)
                {
                    this.Elements.Add(element);
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
