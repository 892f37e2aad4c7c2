/*
 * Fills and arranges grid rows for AF attributes. Value statuses are decoded with bit masks into
 * state image indices, and per-column values are extracted for sorting and display. UpdateRow
 * writes every cell of one attribute row in a fixed column order, then recurses into visible child
 * rows whose attributes carry traits. New rows are either appended singly or produced by
 * rebuilding the grouped display, and the parent helpers nest a row under its parent row and move
 * it to sit right after that parent. When mCaseContext is set, value lookups switch from live
 * attribute data to case results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Used to provide AF context-sensitive editing of various items.
    /// </summary>
    public partial class AFGridViewBase : AFPropertyPage, 
                                                  IAFControlSecurity,
                                                  IGridViewCellParent,
                                                  IRawElementProviderFragmentRoot,
                                                  IRawElementProviderFragment,
                                                  IRawElementProviderSimple, 
                                                  ISelectionProvider, 
                                                  ITableProvider, 
                                                  IGridProvider
    {
        /// <summary>
        /// Quality bits of a value status.
        /// </summary>
        private const int kiStatusQualityMask = 192;
        /// <summary>
        /// Quality is the two bits selected by kiStatusQualityMask (192 is bits 6 and 7). A masked
        /// value of 192 means good, 64 means questionable and 0 means bad.
        /// </summary>
        private const int kiStatusQualityGood = 192;
        private const int kiStatusQualityQuestionable = 64;
        private const int kiStatusQualityBad = 0;
        /// <summary>
        /// Substatus bits of a value status.
        /// </summary>
        private const int kiStatusSubstatusMask = 60;
        /// <summary>
        /// Substatus is read after masking with 60 (bits 2 to 5). Each quality has its own
        /// substituted code, and the bad code equals the whole mask, so all four substatus bits
        /// must be set for a bad value to count as substituted.
        /// </summary>
        private const int kiStatusSubstatusGoodSubstituted = 24;
        private const int kiStatusSubstatusQuestionableSubstituted = 8;
        private const int kiStatusSubstatusBadSubstituted = 60;
        /// <summary>
        /// Annotated bit of a value status.
        /// </summary>
        private const int kiStatusAnnotated = 32768;

        /// <summary>
        /// Server feature that allows writing the attribute description.
        /// </summary>
        private const PISystemFeatures kWriteAttributeDescriptionFeature = (PISystemFeatures)3;

        /// <summary>
        /// Gets the cellstate image index to represent substitute and not good values.
        /// </summary>
        /// <param name="status">AFValueStatus</param>
        /// <returns>Returns the image index for the CellState image</returns>
        internal static int GetSubstitutedStatus(AFValueStatus status)
        {
            // Returns 9 only when the substatus equals the substituted code for the value's own
            // quality; every other combination gives 0, so the -1 start is always overwritten.
            // Example: 216 masks to quality 192 (good) and substatus 24 (good substituted), giving
            // 9. Status 88 masks to quality 64 and substatus 24, which is not the questionable
            // code 8, so it gives 0.
            int cellStateImageIndex = -1;

            if (((((int)status & kiStatusQualityMask) == kiStatusQualityGood) && (((int)status & kiStatusSubstatusMask) == kiStatusSubstatusGoodSubstituted)) ||
                ((((int)status & kiStatusQualityMask) == kiStatusQualityQuestionable) && (((int)status & kiStatusSubstatusMask) == kiStatusSubstatusQuestionableSubstituted)) ||
                ((((int)status & kiStatusQualityMask) == kiStatusQualityBad) && (((int)status & kiStatusSubstatusMask) == kiStatusSubstatusBadSubstituted)))
            {
                cellStateImageIndex = 9;
            }
            else
            {
                cellStateImageIndex = 0;
            }

            return cellStateImageIndex;
        }

        /// <summary>
        /// Gets the cellstate image index to represent annotated values.
        /// </summary>
        internal static int GetAnnotatedStatus(AFValueStatus status)
        {
            int cellStateImageIndex = -1;
            // Example: 32960 (32768 + 192) has bit 15 set and returns 10 whatever its quality; a
            // status without bit 15 returns 0.
            if (((int)status & kiStatusAnnotated) == kiStatusAnnotated)
                cellStateImageIndex = 10;
            else
                cellStateImageIndex = 0;

            return cellStateImageIndex;
        }

        /// <summary>
        /// Ascending sort image.
        /// </summary>
        internal static int AscendingImageIndex
        {
            // Returns a fixed literal, whereas DescendingImageIndex below reads
            // kiImageIndexSortDescending.
            get { return 16; }
        }

        /// <summary>
        /// Descending sort image.
        /// </summary>
        internal static int DescendingImageIndex
        {
            get { return kiImageIndexSortDescending; }
        }

        /// <summary>
        /// Gets the cellstate image index to represent annotated values.
        /// </summary>
        internal static int GetAnnotatedStatus(AFValue afvalue, AFValueStatus status, out string annotations)
        {
            // annotations is cleared first so that every return path leaves the out parameter
            // assigned. It is filled only when the annotated bit is set and a value object is
            // given, and the lookup goes through the value's own attribute.
            annotations = null;
            int cellStateImageIndex = -1;
            if (((int)status & kiStatusAnnotated) == kiStatusAnnotated)
            {
                cellStateImageIndex = 10;
                if (afvalue != null)
                {
                    annotations = GetAnnotation(afvalue.Attribute, afvalue);
                }
            }
            else
                cellStateImageIndex = 0;

            return cellStateImageIndex;
        }

        /// <summary>
        /// Gets the index of the status bitmap list.
        /// </summary>
        internal static int GetStatusIndex(AFValue afvalue)
        {
            int cellStateImageIndex = -1;
            // The checks run in priority order. A bad or questionable value shows its quality
            // image even if it is also substituted or annotated, and the annotated image appears
            // only for good values that are not substituted. afvalue is dereferenced without a
            // null check. Example: 32960 has quality 192, 32960 & 24 = 0 so it is not substituted,
            // and bit 15 is set, giving 10.
            AFValueStatus status = afvalue.Status;
            if (((int)status & kiStatusQualityMask) == kiStatusQualityBad)
            {
                // A bad value whose payload is an AFEnumerationValue gets
                // kiImageIndexQualitySystemState; any other bad value gets 7.
                if (afvalue.Value is AFEnumerationValue)
                    cellStateImageIndex = kiImageIndexQualitySystemState;
                else
                    cellStateImageIndex = 7;
            }
            else if (((int)status & kiStatusQualityMask) == kiStatusQualityQuestionable)
            {
                cellStateImageIndex = 8;
            }
            else if ((((int)status & kiStatusQualityMask) == kiStatusQualityGood) && (((int)status & kiStatusSubstatusGoodSubstituted) == kiStatusSubstatusGoodSubstituted))
            {
                // This branch tests that both bits of 24 (8 and 16) are set, rather than comparing
                // the masked substatus with 24 as GetSubstitutedStatus does. A good status whose
                // substatus holds those two bits plus others therefore also maps to 9 here.
                cellStateImageIndex = 9;
            }
            else if (((int)status & kiStatusAnnotated) == kiStatusAnnotated)
            {
                cellStateImageIndex = 10;
            }
            else
            {
                cellStateImageIndex = 0;
            }

            return cellStateImageIndex;
        }

        #region <Methods>

        #region <Helper>
        /// <summary>
        /// Gets the column value.
        /// </summary>
        /// <param name="attribute">Attribute for data.</param>
        /// <param name="sortColumn">Column index based on column display index.</param>
        /// <returns>
        /// Value based on column display name.
        /// </returns>
        protected object GetColumnValue(AFAttribute attribute, int sortColumn)
        {
            // sortColumn is a position in Columns. A null attribute or a position that ValidColumn
            // rejects gives null. Otherwise the lookup is sent on by the column's ID, or by its
            // header text, and a null column entry also gives null.
            if (attribute == null || !ValidColumn(sortColumn))
            {
                return null;
            }

            //use column id instead of column name in case user changed the name of the Value column
            AFGridViewColumn col = this.Columns[sortColumn];
            object value = null;
            if (col != null)
            {
                // Only columns whose ID is UnKnown fall through to header-text matching.
                if (col.ColumnID != GridViewColumnNameIDs.UnKnown)
                {
                    return GetColumnValue(attribute, col.ColumnID);
                }
                else
                {
                    return GetColumnValue(attribute, col.Name);
                }
            }

            return value;
        }

        /// <summary>
        /// Gets the value based on column name.
        /// </summary>
        /// <param name="attribute">Attribute for data.</param>
        /// <param name="columnName">Column name in column display header used in ComparableObjectNodeColumnCollection.</param>
        /// <returns>
        /// Value based on column header.
        /// </returns>
        protected object GetColumnValue(AFAttribute attribute, string columnName)
        {
            // Turns header text back into a column ID and delegates to the ID overload. The text
            // is compared ordinally and case-sensitively with FindColumnString for each listed ID
            // in turn, so the first match wins. Text that matches none of them returns null.
            if (attribute == null || string.IsNullOrEmpty(columnName))
            {
                return null;
            }

            object value = null;
            if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Name)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.Name);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Description)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.Description);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Category)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.Category);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Template)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.Template);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.TemplateBitmapQualifier)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.TemplateBitmapQualifier);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Path)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.Path);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Value)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.Value);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.TimeStamp)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.TimeStamp);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.UnitOfMeasure)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.UnitOfMeasure);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.ValueType)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.ValueType);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.DataReference)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.DataReference);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.ConfigurationItemBitmapQualifier)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.ConfigurationItemBitmapQualifier);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.ConfigurationItem)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.ConfigurationItem);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Quality)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.Quality);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.AnalysisItemBitmapQualifier)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.AnalysisItemBitmapQualifier);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Hidden)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.Hidden);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.DisplayDigits)))
            {
                return GetColumnValue(attribute, GridViewColumnNameIDs.DisplayDigits);
            }
            return value;
        }

        /// <summary>
        /// Gets the value based on column name.
        /// </summary>
        protected object GetColumnValue(AFAttribute attribute, GridViewColumnNameIDs columnID)
        {
            if (attribute == null)
            {
                return null;
            }

            // Each branch produces the display or sort value for one column ID. IDs without a
            // branch, and branches whose data is missing, leave value null. Value, TimeStamp and
            // Quality all read the current value through GetAFValueInfo, which also reports an
            // exception flag and the display UOM.
            object value = null;
            AFValue afval = null;
            bool exception = false;
            UOM displayUOM = null;
            if (columnID == GridViewColumnNameIDs.Name)
            {
                // notSet keeps the plain name as the fallback. The full path is used only when
                // ShowFullPathInNameColumn is on and the attribute is a member of AFList.
                bool notSet = true;
                if (ShowFullPathInNameColumn && (AFList != null) && ((IList)AFList).Contains(attribute))
                {
                    value = AFGridViewCellBase.GetPathName(attribute);
                    notSet = false;
                }

                if (notSet)
                {
                    value = attribute.Name;
                }
            }
            else if (columnID == GridViewColumnNameIDs.Description)
            {
                value = attribute.Description;
            }
            else if (columnID == GridViewColumnNameIDs.Category)
            {
                value = attribute.CategoriesString;
            }
            else if (columnID == GridViewColumnNameIDs.Template)
            {
                // Template and TemplateBitmapQualifier both yield the element template, so the two
                // columns compare alike; non-templated attributes give null.
                if (attribute.Template != null)
                {
                    value = attribute.Template.ElementTemplate;
                }
            }
            else if (columnID == GridViewColumnNameIDs.TemplateBitmapQualifier)
            {
                if (attribute.Template != null)
                {
                    value = attribute.Template.ElementTemplate;
                }
            }
            else if (columnID == GridViewColumnNameIDs.Path)
            {
                value = attribute.GetPath(attribute.Database);
            }
            else if (columnID == GridViewColumnNameIDs.Value)
            {
                // Outside a case, the live value is formatted only when it was read without an
                // exception and is not null. Inside a case, the attribute's case result is
                // converted to the display UOM before formatting.
                if (mCaseContext == null)
                {
                    GetAFValueInfo(attribute, ref afval, ref exception, ref displayUOM);
                    if (!exception && afval != null)
                        value = GetValueDisplay(afval, attribute, displayUOM);
                }
                else
                {
                    // don't display results that aren't there
                    if (mCaseContext.Results[attribute] == null)
                        return null;

                    displayUOM = GetDisplayUOM(attribute);
                    afval = mCaseContext.GetResult(attribute, displayUOM);
                    value = GetValueDisplay(afval, attribute, displayUOM);
                }
            }
            else if (columnID == GridViewColumnNameIDs.TimeStamp)
            {
                // This branch does not check the exception flag, so any value returned is enough
                // for its timestamp to be formatted.
                GetAFValueInfo(attribute, ref afval, ref exception, ref displayUOM);
                if (afval != null)
                    value = afval != null ? AFHelper.GetTimeStringWithMilliseconds(afval.Timestamp, true) : String.Empty;
            }
            else if (columnID == GridViewColumnNameIDs.UnitOfMeasure)
            {
                value = attribute.DefaultUOM;
            }
            else if (columnID == GridViewColumnNameIDs.ValueType)
            {
                value = new AFType(attribute.Type);
            }
            else if (columnID == GridViewColumnNameIDs.DataReference)
            {
                value = (attribute.DataReference != null) ? attribute.DataReference.Name : String.Empty;
            }
            else if (columnID == GridViewColumnNameIDs.Settings)
            {
                value = (attribute.DataReference != null) ? attribute.DataReference.ConfigString : String.Empty;
            }
            else if (columnID == GridViewColumnNameIDs.DisplayDigits)
            {
                value = attribute.DisplayDigits;
            }
            else if (columnID == GridViewColumnNameIDs.ConfigurationItemBitmapQualifier)
            {
                // Builds the same tooltip text that UpdateRow puts in the configuration image
                // cell. The image index GetStatusInformation sets is discarded here. The
                // data-reference status is queried only when a plug-in is set; otherwise OK leads
                // to the configuration-item text.
                int imageIndex = -1;
                DataReferenceConfigStatus configStatus = DataReferenceConfigStatus.OK;
                if (attribute.DataReferencePlugIn != null)
                {
                    configStatus = GetDataReferenceConfigStatus(attribute);
                }
                value = GetStatusInformation(attribute, ref imageIndex, configStatus);  // tooltip string
            }
            else if (columnID == GridViewColumnNameIDs.ConfigurationItem)
            {
                value = attribute.IsConfigurationItem;
            }
            else if (columnID == GridViewColumnNameIDs.Quality)
            {
                GetAFValueInfo(attribute, ref afval, ref exception, ref displayUOM);
                if (!exception && afval != null)
                    value = new QualityString(afval);
            }
            else if (columnID == GridViewColumnNameIDs.AnalysisItemBitmapQualifier)
            {
                AFAnalysis analysis = null;
                string name = String.Empty;
                // The column value is the boolean result of IsBoundToAnalysis; its analysis and
                // name outputs are not used.
                value = IsBoundToAnalysis(attribute, out analysis, out name);
            }
            else if (columnID == GridViewColumnNameIDs.Hidden)
            {
                value = attribute.IsHidden;
            }

            return value;
        }

        /// <summary>
        /// Updates the row with attribute data.
        /// </summary>
        protected void UpdateRow(AFGridViewRow row, AFAttribute attribute)
        {
            // Does nothing for a null row or an attribute that fails AFValid. Each cell block
            // advances columnIndex in its finally clause, so a failing cell still leaves the next
            // block writing to the next column. The order of the blocks must therefore match the
            // grid's column order exactly, including the case, analysis and path columns that
            // appear only conditionally.
            if (row == null || !AFBaseUserControl.AFValid(attribute))
            {
                return;
            }

            row.ClearSafeStrings();

            int columnIndex = 0;
            // These flags are computed once and reused by many cells below. A cell is locked when
            // the attribute is templated or read-only.
            bool readOnlyAtt = IsReadOnly(attribute);
            bool canWrite = OSIsoft.AF.UI.PropertyPage.AFAttributesPage.CanWriteTheData(attribute);

            bool isTemplated = attribute.Template != null;
            bool isHidden = attribute.IsHidden;
            bool isTemplateExtensible = (!readOnlyAtt) && TemplateExtensible(attribute);

            // get the data for attribute's data base behaviors
            AFValue afvalBase = null;
            // Inside a case, an attribute with a case result shows that result converted to
            // displayUOM. Otherwise, including in a case with no result for this attribute, the
            // live value from GetAFValue is used. afresult stays null outside a case, and the
            // case-only cells below test it.
            AFResult afresult = null;
            UOM displayUOM = GetDisplayUOM(attribute);

            if (mCaseContext != null)
                afresult = mCaseContext.Results[attribute];
            if (afresult == null)
                afvalBase = GetAFValue(attribute);
            else
            {
                afvalBase = mCaseContext.GetResult(attribute, displayUOM);
            }

            // A waiting exception replaces the quality image with a waiting icon and skips the
            // data-reference lookup further down.
            bool waitingException = IsWaitingException(afvalBase);
            // clear the quality cell
            SetErrorString(this.QualityColumnIndex, row, null);

            // configuration item cell
            try
            {
                // Configuration cell: the data-reference status takes precedence over the
                // configuration-item flag, and without a plug-in the status stays OK. Exceptions
                // in this block are swallowed, leaving the empty string just written.
                this.InitializeCellsValue(row, columnIndex, string.Empty);

                // configuration image
                int imageIndex = -1;
                DataReferenceConfigStatus configStatus = DataReferenceConfigStatus.OK;
                if (attribute.DataReferencePlugIn != null)
                {
                    configStatus = GetDataReferenceConfigStatus(attribute);
                }
                string statusText = GetStatusInformation(attribute, ref imageIndex, configStatus);
                SetBitmapCell(row, columnIndex, imageIndex, statusText, null);
            }
            catch (Exception)
            {
            }
            finally
            {
                columnIndex++;
            }

            // value quality cell
            try
            {
                this.InitializeCellsValue(row, columnIndex, string.Empty);
                // The row's expander state is copied from the attribute. The grid's
                // ContainsChildren is set when this row has children or the attribute is itself a
                // child.
                row.HasChildren = attribute.HasChildren;
                if (row.HasChildren || attribute.Parent != null)
                {
                    this.ContainsChildren = true;
                }

                // quality image
                if (!waitingException)
                {
                    // GetStatusIndex dereferences the value, so a null afvalBase throws here and
                    // the catch leaves this cell empty.
                    int imageIndex = GetStatusIndex(afvalBase);
                    SetBitmapCell(row, columnIndex, imageIndex, new QualityString(afvalBase), null);
                }
                else
                {
                    SetWaitingIconCell(row, columnIndex);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                columnIndex++;
            }

            // the following two images are only visible on case tabs
            if (this.mCaseContext != null)
            {
                // input result cell
                try
                {
                    // 0 means no result. An output result gets 13 and an input result gets
                    // kiImageIndexResultInput, and GetResultType turns the chosen index into the
                    // tooltip.
                    int imageIndex = 0;
                    if (afresult != null)
                    {
                        imageIndex = afresult.IsOutput ? 13 : kiImageIndexResultInput;
                    }
                    SetBitmapCell(row, columnIndex, imageIndex, GetResultType(imageIndex), null);
                }
                catch (Exception)
                {
                }
                finally
                {
                    columnIndex++;
                }

                // adjusted cell
                try
                {
                    // Only adjusted results get an image: 3 for adjusted output and 2 for adjusted
                    // input, the same two numbers GetAdjustedResultType maps to labels. Anything
                    // else keeps 0 and the not-adjusted label.
                    int imageIndex = 0;
                    if (afresult != null && afresult.IsAdjusted)
                    {
                        imageIndex = afresult.IsOutput ? 3 : 2;
                    }
                    SetBitmapCell(row, columnIndex, imageIndex, GetAdjustedResultType(imageIndex), null);
                }
                catch (Exception)
                {
                }
                finally
                {
                    columnIndex++;
                }
            }

            // template cell
            try
            {
                // clear cell
                this.InitializeCellsValue(row, columnIndex, string.Empty);

                object toolTip = null;

                // Excluded templated attributes get a different image from included ones.
                // Non-templated attributes keep image 0 and a null tooltip object, and toolTipText
                // stays empty in both cases.
                int imageIndex = 0;
                string toolTipText = string.Empty;
                if (isTemplated)
                {
                    toolTip = attribute.Template.ElementTemplate;
                    if (attribute.Template.IsExcluded)
                    {
                        imageIndex = AFGridViewBase.kiImageIndexAttributeTemplateExcluded;
                    }
                    else
                    {
                        imageIndex = AFGridViewBase.kiImageIndexAttributeTemplate;
                    }
                }

                SetBitmapCell(row, columnIndex, imageIndex, toolTip, attribute.Template, toolTipText);
            }
            catch (Exception)
            {
            }
            finally
            {
                columnIndex++;
            }

            // analysis cell
            if (this.ShowAnalysisBitmapColumn)
            {
                try
                {
                    // clear cell
                    this.InitializeCellsValue(row, columnIndex, string.Empty);

                    object toolTip = null;

                    int imageIndex = 0;
                    string toolTipText = string.Empty;
                    AFAnalysis analysis = null;
                    string name = string.Empty;
                    // A bound analysis supplies both the tooltip object and the name text; an
                    // unbound attribute keeps image 0 with empty text.
                    if (IsBoundToAnalysis(attribute, out analysis, out name))
                    {
                        toolTip = analysis;
                        imageIndex = AFGridViewBase.kiImageIndexAnalysisItem;
                    }

                    SetBitmapCell(row, columnIndex, imageIndex, toolTip, null, name);
                }
                catch (Exception)
                {
                }
                finally
                {
                    columnIndex++;
                }
            }

            // hidden state
            try
            {
                // clear cell
                this.InitializeCellsValue(row, columnIndex, string.Empty);

                object toolTip = null;

                string tt = string.Empty;
                int imageIndex = 0;
                // Tooltip text is set for both states, but only hidden attributes get a nonzero
                // image.
                if (isHidden)
                {
                    imageIndex = AFGridViewBase.kiImageIndexHidden;
                    toolTip = Properties.Resources.TT_Hidden;
                    tt = Properties.Resources.TT_Hidden;
                }
                else
                {
                    toolTip = Properties.Resources.TT_NotHidden;
                    tt = Properties.Resources.TT_NotHidden;
                }

                SetBitmapCell(row, columnIndex, imageIndex, toolTip, null, tt);
            }
            catch (Exception)
            {
            }
            finally
            {
                columnIndex++;
            }


            // The tree image is replaced only when the image list yields a key for this attribute;
            // otherwise the previous TreeImage stays. This step sits outside any try block and
            // does not move columnIndex.
            string key = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, attribute);
            if (!String.IsNullOrEmpty(key))
            {
                row.TreeImage = AFImageList.ImageListAFObject20.Images[key];
            }

            // template name
            try
            {
                // The name cell is locked for templated or read-only attributes. Unlike the image
                // cells, a failure here puts an error in the cell instead of being swallowed.
                SetTagCell(row, columnIndex, (isTemplated || readOnlyAtt));
            }
            catch (Exception ex)
            {
                SetErrorCell(row, columnIndex, ex);
            }
            finally
            {
                columnIndex++;
            }

            // value
            UpdateAttributeValue(row, attribute, ref columnIndex, afvalBase, displayUOM, true, ((readOnlyAtt) && !canWrite), true);

            // timestamp
            DateTime dtime = (DateTime)(afvalBase != null ? afvalBase.Timestamp : AFTime.MinValue);
            // dtime falls back to AFTime.MinValue when there is no value. UpdateAttributeValue
            // above advances columnIndex through its ref parameter, so this block writes the
            // column that follows the value cells.
            try
            {
                SetDateCell(row, columnIndex, dtime, true);
            }
            catch (Exception ex)
            {
                SetErrorCell(row, columnIndex, ex);
            }
            finally
            {
                columnIndex++;
            }


            // digits
            try
            {
                // Display digits are locked for templated or read-only attributes, for a PI System
                // below 2.10.0, and when a trait is present whose AllowDisplayDigits is false.
                // Because && binds tighter than ||, the trait test needs both parts to be true.
                SetTextCell(row, columnIndex, attribute.DisplayDigits.ToString(), 
                    (isTemplated || readOnlyAtt) || !AFHelper.PISystemVersionIsMinimum(attribute.PISystem, new System.Version(2, 10, 0)) || (attribute.Trait != null) && !attribute.Trait.AllowDisplayDigits);
            }
            catch (Exception)
            {
            }
            finally
            {
                columnIndex++;
            }

            // hasTrait locks the type and UOM cells below and decides whether a trait abbreviation
            // is shown.
            bool hasTrait = attribute.Trait != null;
            // type
            try
            {
                // Enumeration-typed attributes are exempt from the trait lock on the type cell,
                // but a HealthStatus trait still locks it.
                bool hasTraitForType = (attribute.Type == typeof(AFEnumerationValue))? false: hasTrait;
                SetTypesDropDownCell(row, columnIndex, attribute.Type, (isTemplated || readOnlyAtt || hasTraitForType || (attribute.Trait == AFAttributeTrait.HealthStatus)));
            }
            catch (Exception)
            {
            }
            finally
            {
                columnIndex++;
            }

            // full path
            if (this.ShowPath)
            {
                try
                {
                    // The path is always read-only; an error getting it is shown in the cell.
                    SetTextCell(row, columnIndex, attribute.GetPath(attribute.Database), true);
                }
                catch (Exception ex)
                {
                    SetErrorCell(row, columnIndex, ex);
                }
                finally
                {
                    columnIndex++;
                }
            }

            // value description
            try
            {
                // The feature check writes the shared static
                // AFOperations.ServerSupportsModifyAttributeDescription on every row update, so it
                // holds the answer for the most recently filled row. When the feature is
                // supported, editability follows the per-item privilege and ignores templating;
                // otherwise the templated/read-only lock applies.
                AFOperations.ServerSupportsModifyAttributeDescription = attribute.PISystem.Supports(kWriteAttributeDescriptionFeature);
                if (AFOperations.ServerSupportsModifyAttributeDescription)
                {
                    // check individual access
                    bool hasAccess = false;
                    // hasAccess starts false, so the cell stays read-only unless HasItemPrivilege
                    // sets it to true.
                    AFHelper.HasItemPrivilege(attribute, ref hasAccess);

                    SetTextCell(row, columnIndex, attribute.Description, !hasAccess);
                }
                else
                {
                    SetTextCell(row, columnIndex, attribute.Description, (isTemplated || readOnlyAtt));
                }
            }
            catch (Exception ex)
            {
                SetErrorCell(row, columnIndex, ex);
            }
            finally
            {
                columnIndex++;
            }

            // category
            try
            {
                SetAFCategoriesDialogCell(row, columnIndex, attribute, (isTemplated || readOnlyAtt));
            }
            catch (Exception)
            {
            }
            finally
            {
                columnIndex++;
            }

            // configuration item
            try
            {
                // The configuration-item flag is shown as a combo box, locked like the other
                // template-controlled cells.
                SetComboBoxCell(row, columnIndex, attribute.IsConfigurationItem, (isTemplated || readOnlyAtt), false, false);
            }
            catch (Exception)
            {
            }
            finally
            {
                columnIndex++;
            }

            // annotated (editable)
            try
            {
                // The manual-data-entry flag uses the same combo box and lock as the
                // configuration-item cell.
                SetComboBoxCell(row, columnIndex, attribute.IsManualDataEntry, (isTemplated || readOnlyAtt), false, false);
            }
            catch (Exception)
            {
            }
            finally
            {
                columnIndex++;
            }

                        // trait abbreviation
            try
            {
                // The trait abbreviation is always read-only, and attributes without a trait show
                // an empty string.
                SetTextCell(row, columnIndex, hasTrait ? attribute.Trait.Abbreviation : String.Empty, true);
            }
            catch (Exception)
            {
            }
            finally
            {
                columnIndex++;
            }

            // units of measure
            try
            {
                // The default UOM is locked when the attribute has a trait, as well as when it is
                // templated or read-only.
                SetUOMDropDownCell(row, columnIndex, attribute.DefaultUOM, (isTemplated || readOnlyAtt || hasTrait));
            }
            catch (Exception)
            {
            }
            finally
            {
                columnIndex++;
            }

            // Data reference
            // first get the info, then use it
            string pointname = string.Empty;
            bool permitConfigChange = false;
            string permitConfigChangeReason = string.Empty;
            AFPlugIn plugin = null;
            // The data-reference lookup runs before the two cells that use it. Under a waiting
            // exception it is skipped, so plugin stays null and pointname stays empty.
            if (!waitingException)
            {
                plugin = GetAFDataReference(attribute, out pointname, out permitConfigChange, out permitConfigChangeReason);
            }

            try
            {
                // Only read-only locks the data-reference cell; templating does not.
                SetDataReferenceComboBoxCell(row, columnIndex, plugin, readOnlyAtt, true, false);
            }
            catch (Exception)
            {
            }
            finally
            {
                columnIndex++;
            }

            // Configstring
            try
            {
                // A null point name is shown as empty text. As with the data-reference cell, only
                // read-only locks this cell.
                SetTextCell(row, columnIndex, (pointname == null) ? String.Empty : pointname, readOnlyAtt);
            }
            catch (Exception ex)
            {
                SetErrorCell(row, columnIndex, ex);
            }
            finally
            {
                columnIndex++;
            }

            // update any children with traits
            UpdateChildrenWithTraitsRows(row, attribute);
        }

        /// <summary>
        /// Tries to update children rows with traits.
        /// </summary>
        private void UpdateChildrenWithTraitsRows(AFGridViewRow row, IAFAttribute attribute)
        {
            // Does nothing for null input, or when the row's children are not visible, so
            // collapsed parents are skipped entirely.
            if (row == null || attribute == null)
            {
                return;
            }

            if (!row.ChildRowsVisible())
            {
                return;
            }

            // Only children whose tag is an attribute with a trait are refreshed. AFAttribute
            // children go back through UpdateRow, which calls this method again for their own
            // children. Other attributes are passed as AFAttributeTemplate to the UpdateRow
            // overload that takes that type.
            foreach (AFGridViewRow childRow in row.Rows)
            {
                IAFAttribute childAttribute = childRow.Tag as IAFAttribute;
                if (childAttribute != null && childAttribute.Trait != null)
                {
                    AFAttribute att = childAttribute as AFAttribute;
                    if (att != null)
                    {
                        UpdateRow(childRow, att);
                    }
                    else
                    {
                        UpdateRow(childRow, childAttribute as AFAttributeTemplate);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the status information.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="imageIndex">Index of the image.</param>
        /// <param name="drConfigStatus">Data Reference Config Status.</param>
        /// <returns></returns>
        private string GetStatusInformation(AFAttribute attribute, ref int imageIndex, DataReferenceConfigStatus drConfigStatus)
        {
            string status;
            // Each data-reference status has its own tooltip. Mismatch statuses share
            // kiImageIndexConfigMismatch, and missing-ID or needs-configuration statuses share
            // kiImageIndexCreateConfig. Only when the status matches none of the listed cases does
            // the configuration-item flag choose between image 4 and 0, so a problem with the
            // reference hides the configuration-item image. imageIndex is assigned on every path.
            if (drConfigStatus == DataReferenceConfigStatus.Misconfigured)
            {
                imageIndex = AFGridViewBase.kiImageIndexConfigMismatch;
                status = Properties.Resources.TT_ConfigString_Misconfigured;
            }
            else if (drConfigStatus == DataReferenceConfigStatus.MisconfiguredPIPointName)
            {
                imageIndex = AFGridViewBase.kiImageIndexConfigMismatch;
                status = Properties.Resources.TT_ConfigString_MisconfiguredPIPointName;
            }
            else if (drConfigStatus == DataReferenceConfigStatus.NoPIPointID)
            {
                imageIndex = AFGridViewBase.kiImageIndexCreateConfig;
                status = Properties.Resources.TT_ConfigString_NoPIPointID;
            }
            else if (drConfigStatus == DataReferenceConfigStatus.MisconfiguredPIPointID)
            {
                imageIndex = AFGridViewBase.kiImageIndexConfigMismatch;
                status = Properties.Resources.TT_ConfigString_MisconfiguredPIPointID;
            }
            else if (drConfigStatus == DataReferenceConfigStatus.MisconfiguredPIServerName )
            {
                imageIndex = AFGridViewBase.kiImageIndexConfigMismatch;
                status = Properties.Resources.TT_ConfigString_MisconfiguredPIServerName;
            }
            else if (drConfigStatus == DataReferenceConfigStatus.NoPIServerID)
            {
                imageIndex = AFGridViewBase.kiImageIndexCreateConfig;
                status = Properties.Resources.TT_ConfigString_NoPIServerID;
            }
            else if (drConfigStatus == DataReferenceConfigStatus.MisconfiguredPIServerID)
            {
                imageIndex = AFGridViewBase.kiImageIndexConfigMismatch;
                status = Properties.Resources.TT_ConfigString_MisconfiguredPIServerID;
            }
            else if (drConfigStatus == DataReferenceConfigStatus.NeedsAutoPointCreate)
            {
                imageIndex = 25; // DataReferenceConfigStatus.NeedsAutoPointCreate
                // When the attribute uses the PI Point data reference of its own PI System, the PI
                // Point wording is shown; any other plug-in gets the generic text.
                if (attribute.DataReferencePlugIn == AFDataReference.GetPIPointDataReference(attribute.PISystem))
                {
                    status = Properties.Resources.TT_ConfigString_NeedsCreateConfigPIPoint;
                }
                else
                {
                    status = Properties.Resources.TT_ConfigString_NeedsCreateConfig;
                }
            }
            else if (drConfigStatus == DataReferenceConfigStatus.NeedsConfiguration)
            {
                imageIndex = AFGridViewBase.kiImageIndexCreateConfig;
                // Same choice of wording as the auto-create case above, but with the
                // create-configuration image.
                if (attribute.DataReferencePlugIn == AFDataReference.GetPIPointDataReference(attribute.PISystem))
                {
                    status = Properties.Resources.TT_ConfigString_NeedsCreateConfigPIPoint;
                }
                else
                {
                    status = Properties.Resources.TT_ConfigString_NeedsCreateConfig;
                }
            }
            else if (attribute.IsConfigurationItem)
            {
                imageIndex = 4; // configuration item image
                status = GetConfigurationItemString(true);
            }
            else
            {
                imageIndex = 0;
                status = GetConfigurationItemString(false);
            }
            return status;
        }

        /// <summary>
        /// Gets the configuration item string.
        /// </summary>
        protected string GetConfigurationItemString(bool isConfigurationItem)
        {
            if (isConfigurationItem)
            {
                return Resources.MSG_IsConfigurationItem;
            }
            else
            {
                return Resources.MSG_IsNotConfigurationItem;
            }
        }

        /// <summary>
        /// Gets the type of the adjusted result (not adjusted as default).
        /// </summary>
        /// <param name="imageIndex">Index of the image.</param>
        /// <returns></returns>
        protected string GetAdjustedResultType(int imageIndex)
        {
            string type = String.Empty;
            // 2 and 3 are the adjusted-input and adjusted-output indices UpdateRow sets; every
            // other index, including 0, gets the not-adjusted label.
            switch (imageIndex)
            {
                case 2:
                    type = Resources.MSG_AdjustedInput;
                    break;
                case 3:
                    type = Resources.MSG_AdjustedOutput;
                    break;
                default:
                    type = Resources.MSG_NotAdjusted;
                    break;
            }

            return type;
        }

        /// <summary>
        /// Gets the type of the result (no associated result as default).
        /// </summary>
        /// <param name="imageIndex">Index of the image.</param>
        /// <returns></returns>
        protected string GetResultType(int imageIndex)
        {
            string type = String.Empty;
            // 12 gets the input label and 13, the index UpdateRow sets for output results, gets
            // the output label; every other index, including 0, means no associated result.
            switch (imageIndex)
            {
                case 12:
                    type = Resources.MSG_InputResult;
                    break;
                case 13:
                    type = Resources.MSG_OutputResult;
                    break;
                default:
                    type = Resources.MSG_NoAssociatedResult;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Selects the row with the tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="row">The select row.</param>
        /// <returns>
        /// Indicates whether the operation succeeded.
        /// </returns>
        protected bool SelectTheRow(object tag, ref AFGridViewRow row)
        {
            // A pending SavedParent is expanded first and then cleared, so the expansion happens
            // once even if the target row is not found.
            if (SavedParent != null)
            {
                AFGridViewRow rchild = FindTheTagRow(SavedParent);
                SavedParent = null;

                if (rchild != null)
                {
                    ToggleItemsOpened(rchild, true);
                }
            }


            // When no row carries the tag, row is left untouched and false is returned.
            AFGridViewRow tempRow = FindTheTagRow(tag);
            if (tempRow != null)
            {
                row = tempRow;
                return true;
            }

            return false;
        }
        #endregion // <Helper>

        /// <summary>
        /// Adds the attribute to the grid based on the current grouping.
        /// </summary>
        /// <param name="attribute">Attribute for the row.</param>
        /// <returns>
        /// Indicates whether the operation succeeded and the row if it does.
        /// </returns>
        protected AFGridViewRow AddRowToGroup(AFAttribute attribute)
        {
            AFGridViewRow row = null;
            // Evaluated as (!ShowCategories && !IncludeInherited) || FilterRows != null. An active
            // filter therefore always takes the single-row path, even when grouping is on.
            if (!ShowCategories && !IncludeInherited || this.FilterRows != null)
            {
                //Regular mode
                row = AddRow(attribute);

                //Rebuild the TopLevelRows
                RebuildTopLevelRows();

                EnsureHighlightedRow();
            }
            else
            {
                //Grouping by category
                try
                {
                    // Grouped display rebuilds every row from AFList cast to AFAttributes, and the
                    // wait cursor is reset in finally even if the rebuild throws. When
                    // SelectTheRow finds the new attribute's row, it replaces the row returned by
                    // DisplayAFAttributes.
                    this.SetToWaitCursor();

                    row = DisplayAFAttributes((IAFList)(AFList as AFAttributes), true);
                    SelectTheRow(attribute, ref row);

                    UpdateScrollbars = true;
                }
                finally
                {
                    this.ResetToDefaultCursor();
                }
            }

            return row;
        }

        /// <summary>
        /// Adds the attribute to the grid.
        /// </summary>
        protected AFGridViewRow AddRow(AFAttribute attribute)
        {
            return this.AddRow(attribute, null);
        }

        /// <summary>
        /// Adds row if not already there.
        /// </summary>
        protected bool AddToParent(AFGridViewRow parentRow, AFGridViewRow row)
        {
            // This overload opens the parent after adding.
            return AddToParent(parentRow, row, true);
        }

        /// <summary>
        /// Returns false for a null row or parent, or in flat-list mode. A newly added row is moved
        /// in Rows to the index right after its parent. Example: with the parent at 4 and the row
        /// appended at 10, pindex is 5, and the row is removed from 10 and inserted at 5.
        /// </summary>
        protected bool AddToParent(AFGridViewRow parentRow, AFGridViewRow row, bool setItemsOpened)
        {
            if (parentRow == null || row == null || ShowFlatList)
            {
                return false;
            }

            // no longer has place holder
            parentRow.HasChildren = false;

            // add the element
            bool atest = parentRow.AddUnique(row);

            // are those items opened?
            if (setItemsOpened)
            {
                // With setItemsOpened the parent is marked open. Otherwise a row added under a
                // closed parent is hidden.
                parentRow.ItemsOpened = true;
            }
            else if (!parentRow.ItemsOpened)
            {
                row.Visible = false;
            }

            // defaults...
            if (IncludeInherited && parentRow.ReadOnly)
            {
                // Under inheritance, a read-only parent makes the child read-only too, and the
                // parent's override information is copied down to it.
                row.ReadOnly = true;

                // pass the override down
                if (parentRow.HasOverride)
                {
                    row.CopyOverrideInfo(parentRow);
                }
            }

            // Reordering and setting ContainsChildren happen only when AddUnique returned true;
            // otherwise positions stay as they are and false is returned.
            if (atest)
            {
                // parent index
                int pindex = Rows.IndexOf(parentRow) + 1;
                // current place
                int cindex = Rows.IndexOf(row);
                // switch, if needed.  
                if (cindex != pindex)
                {
                    Rows.RemoveAt(cindex);
                    // When the slot after the parent lies beyond the current row count, the row is
                    // appended instead.
                    if (pindex < RowCount)
                    {
                        Rows.Insert(pindex, row);
                    }
                    else
                    {
                        Rows.Add(row);
                    }
                }

                this.ContainsChildren = true;
            }

            return atest;
        }

        /// <summary>
        /// Add row to parent without checking uniqueness.
        /// </summary>
        protected bool AddToParentNonUnique(AFGridViewRow parentRow, AFGridViewRow row, bool setItemsOpened)
        {
            // Same rules as AddToParent, except that the row is added without a uniqueness check
            // and without moving it within Rows. It returns true whenever both rows are given and
            // the grid is not a flat list.
            if (parentRow == null || row == null || this.ShowFlatList)
            {
                return false;
            }

            parentRow.HasChildren = false;

            // In the case of AFGridViewPageRow, the page row must be inserted at the beginning.
            if (!(row.IsPageRow && ((AFGridViewPageRow)row).InitialPageRow))
            {
                // regular row
                parentRow.Add(row);
            }
            else
            {
                // Put <Back to previous page> on top
                parentRow.Insert(0, row);
            }


            // Opening and hiding follow the same rule as in AddToParent.
            if (setItemsOpened)
            {
                parentRow.ItemsOpened = true;
            }
            else if (!parentRow.ItemsOpened)
            {
                row.Visible = false;
            }

            if (this.IncludeInherited && parentRow.ReadOnly)
            {
                row.ReadOnly = true;
                if (parentRow.HasOverride)
                {
                    row.CopyOverrideInfo(parentRow);
                }
            }

            if (parentRow.HasChildren)
            {
                ContainsChildren = true;
            }

            return true;
        }

        /// <summary>
        /// Fixs up parent.
        /// </summary>
        protected void FixUpParent(AFGridViewRow row, AFAttribute attribute, AFGridViewRow parentRow)
        {
            // This overload opens the parent after adding.
            FixUpParent(row, attribute, parentRow, true);
        }

        protected void FixUpParent(AFGridViewRow row, AFAttribute attribute, AFGridViewRow parentRow, bool setItemsOpened)
        {
            // Does nothing for a null row, an attribute that fails AFValid, or flat-list mode.
            // While filter results are shown, FilterRows is set and no tree is built.
            if (row == null || !AFBaseUserControl.AFValid(attribute) || ShowFlatList)
            {
                return;
            }

            // attrib is a filter result, don't build tree
            if (FilterRows == null)
            {
                // Any attribute that has children switches the grid into tree mode.
                if (!UseLikeATree && attribute.HasChildren && !ShowFlatList)
                {
                    UseLikeATree = true;
                }

                // With no parent row given, parent rows are looked up by the attribute's Parent as
                // a tag. With a parent row given, the row is nested under it through the
                // two-argument AddToParent, which opens the parent whatever setItemsOpened says.
                if (parentRow == null && attribute.Parent != null)
                {
                    ArrayList tagIndices = FindTagRowIndex(attribute.Parent, true);
                    if (tagIndices != null)
                    {
                        UseLikeATree = !ShowFlatList;
                        AFGridViewRows rows = Rows;
                        for (int i = 0; i < tagIndices.Count; i++)
                        {
                            parentRow = rows[(int)tagIndices[0]];
                            if (parentRow != null)
                            {
                                AddToParent(parentRow, row, setItemsOpened);
                            }
                        }
                    }
                } // if
                else if (parentRow != null)
                {
                    UseLikeATree = !ShowFlatList;
                    AddToParent(parentRow, row);
                }
            }
        }
        #endregion // <Methods>
    }
}
