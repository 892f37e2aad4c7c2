/*
 * Holds the state of one grid cell (value, tag, owning row and column, display flags, cached
 * display strings) and turns it into text, tooltips, painting and UI Automation values. Display
 * text flows from Value or Tag through ToString into GetPaintString, which formats dates, AF
 * types, arrays, mappings and durations. Long results are clipped against a character budget that
 * MaxCharactersForScreen caches per cell, and the clipped copies are cached in safe-string fields
 * that ClearSafeStrings resets whenever Value or Tag changes. Most layout and appearance settings
 * ask GridViewCellParent first, then GridView, and fall back to a fixed default when the cell is
 * attached to neither. Paint calls PaintBackground and PaintContents unless this is the active
 * control cell, and it always calls PaintBorder last.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Windows.Automation;
using System.Reflection;

using OSIsoft.AF.Asset;
using System.Collections;
using OSIsoft.AF.Time;


namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The AF Grid View Cell Base represents a single cell.  This object inherits from 
    /// IGridCellBase and can function individually or as a 
    /// base class for object specific cell objects.
    /// </summary>
    public class AFGridViewCellBase : IGridCellBase, System.ICloneable
    {
        /// <summary>
        /// A plain cell has no accessible object of its own; cells, rows and columns that have one
        /// map this member to theirs.
        /// </summary>
        AccessibleObject IGridCellBase.AccessibilityObject
        {
            get { return null; }
        }

        /// <summary>
        /// Static cache shared by every cell instance. DefaultNullImage fills it from the resources
        /// on first access, and later reads reuse the same Image object.
        /// </summary>
        private static Image mDefaultNullImage = null;

        protected const int kGanttLineWidth = 1;
        protected const int kGanttVerticalSpacingHeight = 5;
        protected const int kiTreeImageSpacing = 1;
        /// <summary>
        /// Spacing on both sides of a tree image, 1 + 1 = 2 pixels. TreeImageBounds and
        /// GetPreferredWidth add it to the tree image's own width.
        /// </summary>
        protected const int kiTotalTreeImageSpacing = kiTreeImageSpacing + kiTreeImageSpacing;
        protected const int kiOpenedClosedLeftMargin = 4;
        protected const int kiIndentSpacing = 8;

        /// <summary>
        /// When set, the owning column supplies ColumnIndex, Width, FixedSizeColumn, the
        /// bitmap-column flags, the fallback FloatingForm and the second fallback for Tag.
        /// </summary>
        protected AFGridViewColumn mOwningColumn;

        /// <summary>
        /// When set, the owning row supplies RowIndex, Height, RowCellStyle, the highlight colors,
        /// RowSelected, override drawing and the first fallback for Tag.
        /// </summary>
        protected AFGridViewRow mOwningRow;

        /// <summary>
        /// Raw stored value. The Value getter returns the tag name instead of this whenever
        /// UseTagName is on, and the Value setter clears the cached display strings when the new
        /// value differs.
        /// </summary>
        protected object mValue = null;
        /// <summary>
        /// Own tag. When it is null, the Tag getter falls back to the owning row's tag and then to
        /// the owning column's tag. BaseTag returns this field with no fallback.
        /// </summary>
        protected object mTag = null;
        protected object mAssociatedProperty = null;

        protected bool mbHighlighted;
        protected bool mbSelected;
        protected bool mbHidden;

        protected bool mbReadOnly;

        /// <summary>
        /// Visible and Selectable start true. Every other flag starts false except the two
        /// time-formatting flags below.
        /// </summary>
        protected bool mbVisible = true;
        protected bool mbSelectable = true;
        protected bool mbShowNoneEntry;
        protected bool mbShowNotApplicable;
        protected bool mbShowAllEntry;
        protected bool mbShowAnyEntry;
        protected bool mbMarkedForDeletion;
        /// <summary>
        /// Both flags start true. Together they make GetPaintString show DateTime values in local
        /// time and hide values at or past AFTime.MaxValue.
        /// </summary>
        protected bool mbUseAFTime = true;
        protected bool mbConvertBetweenLocalAndUniversalTime = true;

        protected bool mUsesBaseTag;
        /// <summary>
        /// When set, Value, ToString and GetPaintString all show the tag's name, or its full path
        /// when the grid shows full paths, in place of the stored value.
        /// </summary>
        protected bool mUseTagName;

        protected bool mShowNullImage;

        /// <summary>
        /// Used only by a cell with no owning column (for width) or no owning row (for height).
        /// When an owner exists, its size overrides these values.
        /// </summary>
        protected int mWidth;
        protected int mHeight;

        /// <summary>
        /// When non-empty, ToString returns this text before any other check.
        /// </summary>
        protected string mErrorString = null;

        protected Color mBackgroundHighlightColor = SystemColors.Control;

        protected Color mForegroundHighlightColor = SystemColors.ControlText;
        protected GridControlType mGridControlType = GridControlType.ValueTyped;
        /// <summary>
        /// Starts as AFType.MissingType. Array values are formatted with this type unless
        /// AFType.Uninitialized reports it unset, and an AFFile type with a null Value makes
        /// GetSafeToString return an empty string.
        /// </summary>
        protected System.Type mUnderLyingArrayType = AFType.MissingType;

        protected string mToolTip = null;

        protected AFGridViewBase mGridView = null;

        /// <summary>
        /// Most delegating members consult this parent before mGridView, so a cell hosted by a
        /// parent takes its fonts, hatch styles, images and focus from there even when a grid view
        /// is also set.
        /// </summary>
        protected IGridViewCellParent mGridViewCellParent;

        protected Image mImage = null;

        /// <summary>
        /// Maps raw values to display strings. SetMappingDictionary stores the caller's reference,
        /// while Clone gives the copy its own dictionary with the same entries.
        /// </summary>
        protected HybridDictionary mMappingDictionary = null;

        private bool mIsGanttCell = false;
        /// <summary>
        /// Start defaults to DateTime.MaxValue and end to DateTime.MinValue, so a Gantt cell whose
        /// times were never set has its start after its end. GanttRange still returns a positive
        /// span for it.
        /// </summary>
        private DateTime mStartTime = DateTime.MaxValue;
        private DateTime mEndTime = DateTime.MinValue;
        private int? mSortValue = null;
        private bool mIsAnnotationCell = false;
        private bool mIsDurationCell = false;
        private bool mShowUnitializedCell = false;

        /// <summary>
        /// Cache for MaxCharactersForScreen: the font height, the budget, the font it was computed
        /// with, and the first five characters of the text last measured. A budget of zero or less
        /// means nothing is cached yet.
        /// </summary>
        private int mFontHeight = 0;

        private int mMaxCharactersForScreen = 0;
        private System.Drawing.Font mMaxCharactersForScreenFont;
        private string mStartText;

        private IFloatingForm mFloatingForm = null;
        /// <summary>
        /// Annotation text and its clipped copy. The Annotations getter fetches the text from the
        /// grid view only while AnnotateToolTip is set.
        /// </summary>
        private string mAnnotations = null;
        private string mSafeAnnotations = null;
        private bool mAnnotateToolTip = false;
        /// <summary>
        /// Holds a tooltip of 100 or more characters until the ToolTip getter first reads it, so
        /// the screen-size clipping runs only when the tooltip is actually needed.
        /// </summary>
        private string mDelayedToolTip;

        private bool mDontIncludeFullPath = false;
        /// <summary>
        /// Used by GetTagName only while mCacheTagName is true, and reset by ClearSafeStrings.
        /// </summary>
        private string mCachedTagName = null;
        private bool mCacheTagName = false;
        /// <summary>
        /// Clipped copies of ToString, of the paint string and of the tooltip. Each is computed
        /// once and reused until ClearSafeStrings sets all three back to null.
        /// </summary>
        private string mSafeString = null;
        private string mSafePaintString = null;
        private string mSafeToolTipString = null;

        /// <summary>
        /// Static, so the edge style and visual style element are shared by every static
        /// button-drawing helper and every cell. Changing them through the protected setters
        /// affects all button drawing.
        /// </summary>
        protected static System.Windows.Forms.VisualStyles.EdgeStyle mEdgeStyle = System.Windows.Forms.VisualStyles.EdgeStyle.Raised;
        protected static System.Windows.Forms.VisualStyles.VisualStyleElement mVisualStyleElement = System.Windows.Forms.VisualStyles.VisualStyleElement.Header.Item.Normal;


        /// <summary>
        /// DrawText draws at most this many leading characters and StringWidth measures at most
        /// this many, which bounds GDI work for very long values.
        /// </summary>
        private const int kMaximumCharacterCountToDrawInCell = 1000;

        /// <summary>
        /// Leaves both the grid view and the parent null, so every delegating member returns its
        /// fixed default until GridView or GridViewCellParent is assigned.
        /// </summary>
        public AFGridViewCellBase()
        {
        }


        /// <summary>
        /// Loads the shared null image on first use and returns the same instance to every cell
        /// afterwards.
        /// </summary>
        protected Image DefaultNullImage
        {
            get
            {
                if (mDefaultNullImage == null)
                { 
                    mDefaultNullImage = OSIsoft.AF.UI.Properties.Resources.NullValue;
                }
                return mDefaultNullImage;
            }
        }

        /// <summary>
        /// Explicit ICloneable entry point. It forwards to the typed Clone, so the deep-copy step
        /// always runs.
        /// </summary>
        object ICloneable.Clone()
        {
            return (Clone());
        }

        /// <summary>
        /// Called by Clone right after MemberwiseClone, which leaves both cells sharing every
        /// reference field. This gives the clone its own mapping dictionary so that adding to one
        /// does not change the other. The keys and values themselves are still shared. An override
        /// that does not call this keeps the shared dictionary.
        /// </summary>
        protected virtual void DeepCopy(object clone)
        {
            AFGridViewCellBase cell = clone as AFGridViewCellBase;

            if (cell != null)
            {
                if (mMappingDictionary != null)
                {
                    cell.mMappingDictionary = new HybridDictionary();
                    foreach (DictionaryEntry entry in mMappingDictionary)
                    {
                        cell.mMappingDictionary.Add(entry.Key, entry.Value);
                    }
                }

            }
        }

        /// <summary>
        /// Returns true only for non-empty text of at least 100 characters. Shorter text skips the
        /// measuring in MaxCharactersForScreen and the delayed-tooltip path in the ToolTip setter.
        /// </summary>
        private bool NeedsScreenSizeCheck(string text)
        {
            // Perf improvement by checking length first

            //this is chosen to be 100 because this is the longest string of text 
            //to effectively use the max of tooltip string length without having to
            //go through the computation to get the max string length.  The tag max 
            //length is 1023 so I would at least like to have that much text in the tooltip.
            //If there is more text than that then the text is clipped anyway.
            const int kTooltipMaximumLength = 100;

            if (!string.IsNullOrEmpty(text) && text.Length >= kTooltipMaximumLength)
            {
                return true;
            }
           
            return false;
        }

        /// <summary>
        /// Returns how many characters of text fit on screen. Text under 100 characters and a null
        /// font both return 100 at once, so a 40-character string is never clipped. Otherwise a
        /// cached budget is reused unless the cache is empty, the cached font is smaller, or the
        /// text starts differently. Any exception is swallowed and the Graphics is disposed. A
        /// budget still zero or less becomes 100. The helper receives text by reference and may
        /// replace the caller's string.
        /// </summary>
        protected int MaxCharactersForScreen(System.Drawing.Font font, Control control, ref string text, string additionalText)
        {
            if (NeedsScreenSizeCheck(text) == false)
            {
                return 100; 
            }
            
            Graphics graphics = null;

           
            try
            {

                // Without a grid view, graphics stays null and the helper below receives a null
                // Graphics.
                if (GridView != null)
                {
                    graphics = GridView.CreateGraphics();
                }
  
                bool startTextChanged = false;
                bool fontChanged = false;

                if (font == null)
                {
                    return 100;
                }

                int fontHeight = font.Height;

                // If the font cached earlier is shorter than the one passed in, the cached font
                // and its height are used in its place, and fontChanged forces a recompute with
                // that smaller font.
                if (mMaxCharactersForScreenFont != null)
                {
                    if (mMaxCharactersForScreenFont.Height < fontHeight)
                    {
                        font = mMaxCharactersForScreenFont;
                        fontHeight = mFontHeight;
                        fontChanged = true;
                    }
                }
              
                // The budget is reused across different strings while they share the same first
                // five characters. For example, measuring a long text starting "Alpha" and then
                // one starting "Beta" forces a recompute, while two long texts starting "Alpha"
                // share one budget.
                if (mStartText != null)
                {
                    if (!text.StartsWith(mStartText))
                    {
                        startTextChanged = true;
                    }
                }

                // Safe because text is at least 100 characters long by this point. The prefix is
                // stored before the recompute, so the next call compares against this text.
                mStartText = text.Substring(0, 5);

                // The recompute also stores the font and height used, and these become the
                // baseline for the next call's font comparison.
                if ((mMaxCharactersForScreen <= 0) || fontChanged || startTextChanged)
                {
                    mMaxCharactersForScreenFont = font;
                    mFontHeight = fontHeight;
                    mMaxCharactersForScreen = AFTextBoxCtrl.MaxCharactersForScreen(graphics, font, control, ref text, additionalText);
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                    graphics = null;
                }
            }


            // Covers the cases where the helper threw before anything was cached or returned zero
            // or less. The fallback keeps the budget at 100.
            if (mMaxCharactersForScreen <= 0)
            {
                return 100;
            }
            return mMaxCharactersForScreen;
        }

        /// <summary>
        /// True when the AFTime built from date is empty or at or after AFTime.MaxValue. Gantt
        /// tooltips and duration cells treat such an end as open.
        /// </summary>
        protected bool InfiniteAFTime(DateTime date)
        {
            AFTime afTime = new AFTime(date);
            return (afTime.IsEmpty || afTime >= AFTime.MaxValue);
        }

        /// <summary>
        /// Builds the Gantt tooltip from start, duration and end using the FMT_GanttToolTip format.
        /// An open end is shown as TT_Open, and the duration is blank unless both ends are finite.
        /// For example, 10:00 to 12:30 gives a duration text of 02:30:00.
        /// </summary>
        protected string GetGanttString()
        {
            // Computed before the open-end checks. If the end precedes the start, the TimeSpan is
            // negative and prints with a leading minus sign.
            TimeSpan duration = this.EndTime - this.StartTime;

            bool startInfinite = InfiniteAFTime(this.StartTime);
            bool endInfinite = InfiniteAFTime(this.EndTime);

            String start = startInfinite ? OSIsoft.AF.UI.Properties.Resources.TT_Open : DateTimeToLocalString(this.StartTime);
            String end = endInfinite ? OSIsoft.AF.UI.Properties.Resources.TT_Open : DateTimeToLocalString(this.EndTime);
            String durationText = (!startInfinite && !endInfinite) ? duration.ToString() : String.Empty;

            return String.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.NonTranslatable.FMT_GanttToolTip, start, durationText, end);
        }

        /// <summary>
        /// Using time zone as a utility to convert a time to a string
        /// </summary>
        /// <param name="dt">time to convert to a local time string</param>
        /// <returns>string representation of time in local time.</returns>
        protected string DateTimeToLocalString(DateTime dt)
        {
            // Local times print as they are. Utc and Unspecified times inside the AFTime range are
            // converted through AFTime.LocalTime. Anything outside that range goes to the
            // milliseconds formatter with its flag set to true.
            if (dt.Kind == DateTimeKind.Local)
            {
                return dt.ToString();
            }

            if (dt >= AFTime.MinValue.UtcTime && dt <= AFTime.MaxValue.UtcTime)
            {
                AFTime afTime = new AFTime(dt);
                return (afTime.LocalTime.ToString());
            }

            return AFHelper.GetTimeStringWithMilliseconds(dt, true);
        }

        /// <summary>
        /// Returns the cell's own floating form if set, otherwise the owning column's. Setting null
        /// restores the column fallback.
        /// </summary>
        internal IFloatingForm FloatingForm
        {
            get
            {
                if (mFloatingForm != null)
                {
                    return mFloatingForm;
                }

                if (this.OwningColumn != null)
                {
                    return this.OwningColumn.FloatingForm;
                }

                return mFloatingForm;
            }
            set
            {
                mFloatingForm = value;
            }
        }

        /// <summary>
        /// Always false in the base class, and the setter ignores the value. As a result,
        /// GetDefaultEnumerationSetString returns an empty string unless a subclass overrides this.
        /// </summary>
        public virtual bool HasValueEditor
        {
            get
            {
                return (false);
            }
            set
            {
            }
        }


        /// <summary>
        /// Provides a string from the annotation list on the attribute.
        /// </summary>
        internal string Annotations
        {
            // Returns the clipped annotation once it is cached. Otherwise it fetches only while
            // AnnotateToolTip is set: it clears the flag so the lookup runs once, asks the grid
            // view for the annotation of the Tag as an AFAttribute, and clips it with
            // GetSafeToolTipString. Without a grid view the flag is still cleared and null comes
            // back.
            get
            {
                if (mSafeAnnotations != null)
                {
                    return mSafeAnnotations;
                }

                if (!AnnotateToolTip)
                {
                    return null;
                }

                AnnotateToolTip = false;

                if (GridView != null)
                {
                    mAnnotations = GridView.GetAnnotation(Tag as AFAttribute);
                    mSafeAnnotations = GetSafeToolTipString(mAnnotations);
                }

                return mSafeAnnotations;
            }
            // Stores raw text and drops the clipped copy. The getter rebuilds the clipped copy
            // only if AnnotateToolTip is set again.
            set
            {
                mAnnotations = value;
                mSafeAnnotations = null;
            }
        }

        /// <summary>
        /// Gets or sets boolean whether the tooltip value is the annotation string
        /// </summary>
        internal bool AnnotateToolTip
        {
            get { return mAnnotateToolTip; }
            set { mAnnotateToolTip = value; }
        }

        /// <summary>
        /// Tooltip for the item.
        /// </summary>
        public virtual string ToolTip
        {
            // A pending long tooltip is clipped on first read and moved into mToolTip. This branch
            // then falls through to the checks below. Annotations win next. An annotation cell
            // generates its tooltip from Tag on every read. A Gantt cell with no explicit tooltip
            // shows GetGanttString, and all other cells return mToolTip.
            get
            {
                if (mDelayedToolTip != null)
                {
                    mToolTip = GetSafeToolTipString(mDelayedToolTip);
                    mDelayedToolTip = null;
                }
                else if (AnnotateToolTip && !string.IsNullOrEmpty(Annotations))
                {
                    if (mSafeAnnotations == null)
                    {
                        mSafeAnnotations = GetSafeToolTipString(mAnnotations);
                    }

                    return mSafeAnnotations;
                }

                if (IsAnnotationCell)
                {
                    return AFOperations.GenerateAnnotatedToolTip(this.Tag);
                }

                return IsGanttCell && String.IsNullOrEmpty(mToolTip) ? GetGanttString() : mToolTip;
            }

            // Text of 100 or more characters is deferred to mDelayedToolTip and clipped on first
            // read. Shorter text is stored directly, and any pending long tooltip is dropped.
            set 
            {
                if (NeedsScreenSizeCheck(value))
                {
                    mDelayedToolTip = value;
                }
                else
                {
                    mToolTip = value;
                    mDelayedToolTip = null;
                }
                
            }
        }

        public bool IsGanttCell
        {
            get { return mIsGanttCell; }
            set { mIsGanttCell = value; }
        }

        public bool IsAnnotationCell
        {
            get { return mIsAnnotationCell; }
            set { mIsAnnotationCell = value; }
        }

        internal int? SortValue
        {
            get { return mSortValue; }
            set { mSortValue = value; }
        }

        public bool IsDurationCell
        {
            get { return mIsDurationCell; }
            set { mIsDurationCell = value; }
        }

        public DateTime StartTime
        {
            get { return mStartTime; }
            set { mStartTime = value; }
        }
        public DateTime EndTime
        {
            get { return mEndTime; }
            set { mEndTime = value; }
        }
        /// <summary>
        /// Absolute length of the Gantt span. For example, start 12:00 and end 10:00 give 2 hours,
        /// the same as the reverse order.
        /// </summary>
        public TimeSpan GanttRange()
        {
            return GanttRange(StartTime, EndTime);
        }
        protected virtual TimeSpan GanttRange(DateTime startTime, DateTime endTime)
        {
            return (startTime < endTime) ? (endTime - startTime) : (startTime - endTime);
        }
        
        /// <summary>
        /// ICloneable override
        /// </summary>
        public AFGridViewCellBase Clone()
        {
            // MemberwiseClone copies every field shallowly, including the owning row and column,
            // grid view, parent and cached strings. The virtual DeepCopy then separates whatever
            // must not be shared.
            AFGridViewCellBase cell = MemberwiseClone() as AFGridViewCellBase;
            DeepCopy(cell);
            return cell;
        }

        /// <summary>
        /// Required property for the RowCellStyle.
        /// </summary>
        public virtual AFRowCellStyle RowCellStyle
        {
            // Comes from the owning row, and is null without one. The setter ignores the value.
            get
            {
                if (OwningRow != null)
                {
                    return OwningRow.RowCellStyle;
                }
                return null;
            }

            set
            {
            }
        }

        /// <summary>
        /// Required property to say that the row has its own cell stye.
        /// </summary>
        public virtual bool UseIndividualRowColor
        {
            // True only when there is an owning row that uses its own color. The setter ignores
            // the value.
            get
            {
                return (OwningRow != null && OwningRow.UseIndividualRowColor);
            }

            set
            {
            }
        }

        protected AFGridViewCellBase CloneFilterCellBase()
        {
                AFGridViewCellBase cell = Clone();
                return (cell);
        }

        /// <summary>
        /// Error string to be displayed if the Value is in an error.
        /// </summary>
        public string ErrorString
        {
            get
            {
                return (mErrorString);
            }

            set
            {
                mErrorString = value;
            }
        }

        /// <summary>
        /// Property for Control class classes, if the Value is in an error,
        /// it will use the tag name.
        /// </summary>
        public bool UseTagName
        {
            get
            {
                return (mUseTagName);
            }

            set
            {
                mUseTagName = value;
            }

        }

        /// <summary>
        /// virtual member of the grid cell -- first bitmap cell
        /// </summary>
        public virtual bool FirstBitmapColumn
        {
            // Reads and writes go straight to the owning column, so setting this changes the flag
            // for every cell of that column. Without a column, the getter returns false and the
            // setter does nothing.
            get
            {
                return (OwningColumn != null && OwningColumn.FirstBitmapColumn);
            }
            set
            {
                if (OwningColumn != null)
                {
                    OwningColumn.FirstBitmapColumn = value;
                }
            }
        }

        /// <summary>
        /// virtual member of the grid cell -- last bitmap cell
        /// </summary>
        public virtual bool LastBitmapColumn
        {
            get
            {
                return (OwningColumn != null && OwningColumn.LastBitmapColumn);
            }
            set
            {
                if (OwningColumn != null)
                {
                    OwningColumn.LastBitmapColumn = value;
                }
            }
        }
        /// <summary>
        /// ProtectedMethod
        /// </summary>
        protected bool OwnerContainsChildren
        {
            // Asks the parent first, then the grid view, and is false when the cell is attached to
            // neither.
            get
            {
                if (GridViewCellParent != null)
                {
                    return (GridViewCellParent.ContainsChildren);
                }
                else
                {
                    return (GridView != null && GridView.ContainsChildren);
                }
            }
        }
        /// <summary>
        /// virtual member of GridCellBase, this is here to say if this cell is
        /// a column.
        /// </summary>
        public virtual bool IsColumn
        {
            get
            {
                return (false);
            }
        }

        /// <summary>
        /// virtual methot -- subclasses override if the cell width can be changed
        /// </summary>
        public virtual bool FixedSizeColumn
        {
            get
            {
                // Comes from the owning column, and is false without one. The setter ignores the
                // value.
                return (mOwningColumn != null && mOwningColumn.FixedSizeColumn);
            }

            set
            {
            }
        }

        /// <summary>
        /// if this cell uses fixed size column values and their are treeimages in the row
        /// then we need to add space to the column value so they will appear to line up with
        /// the cells not using fixed size but displaying the treeimage.
        /// </summary>
        public bool IsFixedSizeCell
        {
            // The parent or grid view decides for this specific cell. Width uses the answer to
            // subtract tree-image space in tree mode.
            get
            {
                if (GridViewCellParent != null)
                {
                    return (GridViewCellParent.IsFixedSizeCell(this));
                }
                else
                {
                    return (GridView != null && GridView.IsFixedSizeCell(this));
                }
            }
        }
        /// <summary>
        /// Marks this cell for deletion.
        /// </summary>
        public bool MarkedForDeletion
        {
            get
            {
                return (mbMarkedForDeletion);
            }
            set
            {
                mbMarkedForDeletion = value;
            }
        }

        /// <summary>
        /// Property that gets and sets the underlying array type.
        /// </summary>
        public System.Type UnderlyingArrayType
        {
            get
            {
                return (mUnderLyingArrayType);
            }
            set
            {
                mUnderLyingArrayType = value;
            }
        }

        /// <summary>
        /// Gets the enumeration set string without mappings.
        /// </summary>
        public string GetDefaultEnumerationSetString(AFEnumerationSet afEnumSet)
        {
            // Returns the set's name only when the set is non-null and HasValueEditor is true.
            // With the base HasValueEditor this is always an empty string.
            if (afEnumSet != null && HasValueEditor)
            {
                return (afEnumSet.Name);
            }
            return (String.Empty);
        }

        /// <summary>
        /// Uses the QualifierType or the TemplateValue to get the QualifierType.
        /// </summary>
        protected string GetDefaultEnumerationSetTypeString()
        {

            // Looks for an enumeration set as the type qualifier of the Tag, whether the Tag is an
            // AFAttribute or an AFAttributeTemplate. Returns the set's ToString when
            // AFHelper.AFValid accepts it, otherwise an empty string.
            AFEnumerationSet afEnumSet = null;
            if (Tag is AFAttribute)
            {

                AFAttribute afAttribute = Tag as AFAttribute;
                if (afAttribute.TypeQualifier is AFEnumerationSet)
                {
                    afEnumSet = afAttribute.TypeQualifier as AFEnumerationSet;
                }

            }

            if (Tag is AFAttributeTemplate)
            {

                AFAttributeTemplate afAttributeTemplate = Tag as AFAttributeTemplate;
                if (afAttributeTemplate.TypeQualifier is AFEnumerationSet)
                {
                    afEnumSet = afAttributeTemplate.TypeQualifier as AFEnumerationSet;
                }

            }

            if (AFHelper.AFValid(afEnumSet))
            {
                return (afEnumSet.ToString());
            }

            return (String.Empty);
        }

        /// <summary>
        /// Virtual parameter of the small image that appears next to a row,
        /// not all rows support this.
        /// </summary>
        public virtual Image TreeImage
        {
            // The base TreeImage is always null and the base ShowTreeImage always false. Because
            // of this, every tree-image branch in layout and painting is skipped unless a subclass
            // overrides both.
            get
            {
                return (null);
            }
            set
            {
            }
        }

        /// <summary>
        /// Virtual parameter to say that this row should show the tree image
        /// or not.
        /// </summary>
        public virtual bool ShowTreeImage
        {
            get
            {
                return (false);
            }
            set
            {
            }
        }

        /// <summary>
        /// The grid view when set. Otherwise the parent cast to Control, which is null if the
        /// parent is not a control.
        /// </summary>
        protected Control ParentControl
        {
            get
            {
                if (GridView == null)
                {
                    return (GridViewCellParent as Control);
                }
                else
                {
                    return (GridView);
                }
            }

        }

        /// <summary>
        /// Creates a Graphics from the parent control and measures with that control's font. If
        /// measuring throws, the result stays equal to cellBounds. Without a control, only the
        /// tree-image shift is applied.
        /// </summary>
        public virtual Rectangle TextBounds(Rectangle cellBounds)
        {
            Rectangle textBounds = new Rectangle(cellBounds.Location, cellBounds.Size);
            Control ctrl = ParentControl;
            if (ctrl != null)
            {
                Graphics graphics = null;
                try
                {
                    graphics = ctrl.CreateGraphics();
                    textBounds = TextBounds(graphics, ctrl.Font, cellBounds);
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (graphics != null)
                    {
                        graphics.Dispose();
                        graphics = null;
                    }
                }
            }
            else
            {
                textBounds = TextBounds(null, null, cellBounds);
            }
            return textBounds;
        }

        /// <summary>
        /// Bounds for the text of the cell
        /// </summary>
        public virtual Rectangle TextBounds(Graphics g, System.Drawing.Font font, Rectangle cellBounds)
        {
            // First shifts the text area right past the tree image. It then narrows the area to
            // the measured string width, never wider than what remains. For example, a cell at
            // x=10 with width 200 and an 18-pixel tree image gives x=28 and width 182, and a
            // 120-pixel string narrows that to 120.
            Rectangle textBounds = new Rectangle(cellBounds.Location, cellBounds.Size);

            if (ShowTreeImage && TreeImage != null)
            {
                Rectangle imageBounds = TreeImageBounds(cellBounds);
                int width = imageBounds.Width;
                textBounds = new Rectangle(textBounds.Left + width, textBounds.Top, textBounds.Width - width, textBounds.Height);
            }

            if (g != null && font != null)
            {
                int width = StringWidth(g, font);
                textBounds = new Rectangle(textBounds.Left, textBounds.Top, Math.Min(textBounds.Width, width), textBounds.Height);
            }

            return textBounds;
        }

        /// <summary>
        /// Bounds of the Tree image
        /// </summary>
        public virtual Rectangle TreeImageBounds(Rectangle cellBounds)
        {
            // Width is the image width plus 2 pixels of spacing. The box is centered vertically in
            // the cell and its X is pinned 1 pixel from the cell's left edge. For example, a
            // 16-pixel image in a cell starting at x=40 gives a box 18 wide at x=41. The result is
            // an empty rectangle when no tree image is shown.
            Rectangle emptyRect = new Rectangle(0, 0, 0, 0);
            if (ShowTreeImage && TreeImage != null)
            {
                int width = TreeImage.Width + (kiTotalTreeImageSpacing);
                Size size = new Size(width, TreeImage.Height);
                Point location = GetCenterLocation(cellBounds, size);
                location.X = cellBounds.Left + (kiTreeImageSpacing);
                Rectangle rectImage = new Rectangle(location, size);
                return (rectImage);
            }
            return (emptyRect);
        }

        /// <summary>
        /// Indicates whether the filter is active.
        /// </summary>
        public bool FilterActive
        {
            // Asks the parent first, then the grid view, and is false when the cell is detached.
            get
            {
                if (GridViewCellParent != null)
                {
                    return (GridViewCellParent.FilterActive);
                }
                return (GridView != null && GridView.FilterActive);
            }
        }

        /// <summary>
        /// Indicates whether or not the full path name should be shown.
        /// </summary>
        internal bool ShowFullPathInNameColumn
        {
            // Only the grid view is consulted here, not the parent. The result is false without a
            // grid view.
            get
            {
                if (GridView != null)
                {
                    return GridView.ShowFullPathInNameColumn;
                }
                return (false);
            }
        }

        /// <summary>
        /// Returns the parent name of an object.
        /// </summary>
        internal static string GetPathName(object tag)
        {
            // For an AFBaseElement the path is taken relative to its database. For other objects,
            // or when no database is found, it is relative to the owning object. An invalid tag
            // gives an empty string.
            if (AFHelper.AFValid(tag))
            {
                bool isElement = (tag is AFBaseElement);
                object parent = null;
                if (isElement)
                {
                    parent = AFHelper.GetDatabase(tag);
                }

                if (parent == null)
                {
                    parent = AFHelper.GetOwningObject(tag);
                }

                return AFHelper.GetParentPath(tag, parent);
            }
            return string.Empty;
        }

        protected bool DontIncludeFullPath
        {
            get
            {
                return mDontIncludeFullPath;
            }
            set
            {
                mDontIncludeFullPath = value;
            }
        }

        /// <summary>
        /// Returns the plain tag name when full paths are switched off for this cell, the grid does
        /// not show full paths, or the row has parent rows (ParentRowCount is 0 in the base class).
        /// Otherwise it returns the parent path. A null Tag gives an empty string.
        /// </summary>
        internal string GetFullPathName()
        {
            string path = string.Empty;
            object tag = Tag;
            if (tag != null)
            {
                if (DontIncludeFullPath || !ShowFullPathInNameColumn || ParentRowCount > 0)
                {
                    path = GetTagName();
                }
                else
                {
                    path = GetPathName(tag);
                }
            }
            return path;
        }

        internal bool CacheTagName
        {
            get
            {
                return mCacheTagName;
            }
            set
            {
                mCacheTagName = value;
            }
        }

        /// <summary>
        /// The cached name is used only while CacheTagName is on. An empty name is cached too.
        /// ClearSafeStrings resets the cache whenever Value or Tag changes.
        /// </summary>
        protected string GetTagName()
        {
            if (mCacheTagName && mCachedTagName != null)
            {
                return mCachedTagName;
            }

            string tagName = string.Empty;
            object tag = Tag;
            if (tag != null)
            {
                tagName = AFHelper.GetName(tag);
            }
            if (mCacheTagName)
            {
                mCachedTagName = tagName;
            }
            return tagName;
        }

        /// <summary>
        /// Gets returns the grid null string to use if we display the AFValue=null.
        /// </summary>
        public virtual string NullString
        {
            // Comes from the parent, then the grid view, and is otherwise null, in which case
            // ToString and GetPaintString fall back to the TYPE_Null resource. The setter ignores
            // the value.
            get
            {
                if (GridViewCellParent != null)
                {
                    return (GridViewCellParent.GetNullString());
                }
                else if (GridView != null)
                {
                    return (GridView.GetNullString());
                }
                return  null;
            }

            set
            {
            }
        }

        /// <summary>
        /// Becomes true once GetSafeToString has computed a clipped string, and false again after
        /// ClearSafeStrings.
        /// </summary>
        internal bool UsingSafeString
        {
            get
            {
                return mSafeString != null;
            }
        }

        /// <summary>
        /// Computes ToString once and clips it to the screen budget plus the more-information
        /// marker. For example, a 250-character string with a 120-character budget becomes its
        /// first 120 characters followed by the marker. The result is cached until ClearSafeStrings
        /// runs. An AFFile array type with a null Value returns an empty string without caching.
        /// </summary>
        internal virtual string GetSafeToString()
        {
            if (UnderlyingArrayType == typeof(AFFile) && Value == null)
            {
                return string.Empty;
            }

            if (mSafeString == null)
            {
                mSafeString = ToString();
                int maxCharacters = MaxCharactersForScreen(GetGridFont(), GridView, ref mSafeString, OSIsoft.AF.UI.Properties.NonTranslatable.MENU_DotDotDot);
                if (mSafeString.Length > maxCharacters)
                {
                    mSafeString = mSafeString.Substring(0, maxCharacters) + OSIsoft.AF.UI.Properties.NonTranslatable.MENU_DotDotDot;
                }
            }
            return mSafeString;
        }

        /// <summary>
        /// Returns the cached clipped tooltip if there is one. Otherwise it clips the current
        /// ToString through the caching overload.
        /// </summary>
        internal virtual string GetSafeToolTipString()
        {
            if (mSafeToolTipString != null)
            {
                return (mSafeToolTipString);
            }

            return (GetSafeToolTipString(ToString()));
        }


        /// <summary>
        /// Splits text on the characters of a newline, with empty pieces removed, so CRLF endings
        /// do not create blank lines. It returns the longest of the leading lines within
        /// DrawingHelper's line limit. For example, "ab", "cdef", "g" with a limit of 3 gives
        /// "cdef". Empty text or a null font returns text unchanged with split null and a limit of
        /// 1.
        /// </summary>
        private string GetStringToTest(string text, System.Drawing.Font font, out string[] split, out int maximumNumberOfLines)
        {
            split = null;

            maximumNumberOfLines = 1;

            string stringToTest = text;
            if (String.IsNullOrEmpty(text) || font == null)
            {
                return stringToTest;
            }

            StringBuilder builder = new StringBuilder();
            builder.AppendLine();
            int maxLineIndex = 0;

            maximumNumberOfLines = DrawingHelper.MaximumNumberOfRowsForScreen(GridView, font);
            split = text.Split(builder.ToString().ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (split != null && split.Length > 0)
            {

                if (split.Length > 1)
                {
                    int maxLength = split[0].Length;
                    // The limit check runs after each comparison, so the line at index equal to
                    // the limit is still considered. With a limit of 2, indices 1 and 2 are
                    // compared and the loop stops there.
                    for (int i = 1; i < split.Length; ++i)
                    {
                        if (! String.IsNullOrEmpty(split[i]))
                        {
                            int lineLength = split[i].Length;
                            if (lineLength > maxLength)
                            {
                                maxLength = lineLength;
                                maxLineIndex = i;
                            }
                            if (i >= maximumNumberOfLines)
                            {
                                break;
                            }
                        }
                    }

                }

                return split[maxLineIndex];

            }
            return stringToTest;
        }

        /// <summary>
        /// Uses the tooltip font. If the longest line exceeds the character budget, or there are
        /// more lines than fit on screen, the text is rebuilt: each line is clipped to the budget
        /// plus the marker, lines are joined with newlines, and once the line limit is reached the
        /// marker's characters are appended one per line. Otherwise the text is returned unchanged.
        /// </summary>
        private string GetMaxStringForScreen(string text)
        {
            string stringToTest = text;
            if (String.IsNullOrEmpty(text))
            {
                return stringToTest;
            }

            Font toolTipFont = DrawingHelper.GetToolTipFont();
            int maximumNumberOfLines = 1;
            string[] split;
            string longestString = GetStringToTest(text, toolTipFont, out split, out maximumNumberOfLines);

            if (split == null || split.Length == 0)
            {
                return stringToTest;
            }

            string moreInformationString = OSIsoft.AF.UI.Properties.NonTranslatable.MENU_DotDotDot;

            int maximumCharsAllowed = MaxCharactersForScreen(toolTipFont, GridView, ref longestString, moreInformationString);

            StringBuilder resultString = new StringBuilder();

            if ((longestString.Length > maximumCharsAllowed) || (split.Length > maximumNumberOfLines))
            {

                maximumNumberOfLines -= moreInformationString.Length;
                for (int i = 0; i < split.Length; ++i)
                {
                    if (i > 0)
                    {
                        resultString.AppendLine();
                    }

                    string line = split[i];
                    if (line.Length > maximumCharsAllowed)
                    {
                        line = line.Substring(0, maximumCharsAllowed) + moreInformationString;
                    }
                    resultString.Append(line);

                    if (i >= maximumNumberOfLines)
                    {
                        string moreInfo = moreInformationString;
                        for (int l = 0; l < moreInfo.Length; ++l)
                        {
                            char moreChar = moreInfo[l];
                            resultString.AppendLine();
                            resultString.Append(moreChar);
                        }

                        break;
                    }

                }

                stringToTest = resultString.ToString();
            }

            return stringToTest;
        }

        /// <summary>
        /// The first call fixes the result. Later calls return the same cached string even when
        /// given different text, until ClearSafeStrings runs.
        /// </summary>
        private string GetSafeToolTipString(string text)
        {
            if (mSafeToolTipString == null)
            {
                mSafeToolTipString = GetMaxStringForScreen(text);
            }

            return (mSafeToolTipString);
        }

        /// <summary>
        /// The allowance is the screen budget plus the marker's length, so a string longer than
        /// that is cut to exactly that many characters and then has the marker appended. Null or
        /// empty input comes back as it is.
        /// </summary>
        internal string AdjustStringSize(string str)
        {
            if (String.IsNullOrEmpty(str) == true)
            {
                return str;
            }
            int maxCharacters = MaxCharactersForScreen(GetGridFont(), GridView, ref str, OSIsoft.AF.UI.Properties.NonTranslatable.MENU_DotDotDot) + OSIsoft.AF.UI.Properties.NonTranslatable.MENU_DotDotDot.Length;
            if (str.Length > maxCharacters)
            {
                StringBuilder builder = new StringBuilder(str.Substring(0, maxCharacters));
                builder.Append(OSIsoft.AF.UI.Properties.NonTranslatable.MENU_DotDotDot);
                return builder.ToString();
            }
            return str;
        }
        
        /// <summary>
        /// Convert to display string.
        /// </summary>
        public override string ToString()
        {
            // Order of precedence: error text, full path or tag name, the painted Value, then the
            // N/A, None, All and Any labels, and finally the null string or the TYPE_Null
            // resource.
            if (String.IsNullOrEmpty(ErrorString) == false)
            {
                return (ErrorString);
            }

            if (UseTagName && ShowFullPathInNameColumn)
            {
                return (GetFullPathName());
            }

            if (UseTagName)
            {
                return (GetTagName());
            }

            if (Value != null)
            {
                return (GetPaintString(Value));
            }

            if (ShowNotApplicable)
            {
                return (OSIsoft.AF.UI.Properties.Resources.LABEL_NotApplicable);
            }

            if (ShowNoneEntry)
            {
                return (OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry);
            }

            if (ShowAllEntry)
            {
                return (OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry);
            }

            if (ShowAnyEntry)
            {
                return (OSIsoft.AF.UI.Properties.Resources.LABEL_Any);
            }

            if (Value == null)
            {
                if (NullString != null)
                {
                    return (NullString);
                }
                else
                {
                    return (OSIsoft.AF.UI.Properties.Resources.TYPE_Null);
                }
            }

            return (String.Empty);
        }

        /// <summary>
        /// Sets the mapping dictionary.
        /// </summary>
        public void SetMappingDictionary(HybridDictionary mappingDictionary)
        {
            // Stores the caller's dictionary reference, so later changes the caller makes to it
            // show up in this cell.
            mMappingDictionary = mappingDictionary;
        }

        /// <summary>
        /// ProtectedMethod
        /// </summary>
        public bool ShowReadOnlyBackground
        {
            // Asks the parent first. A cell with no grid view counts as showing the read-only
            // background.
            get
            {
                if (GridViewCellParent != null)
                {
                    return GridViewCellParent.ShowReadOnlyBackground;
                }
                return (GridView == null || GridView.ShowReadOnlyBackground);
            }
        }

        /// <summary>
        /// Empty text is replaced by a sample with tall and descending letters, so an empty cell
        /// still gets a full line height. The result is 0 without a Graphics or font.
        /// </summary>
        protected int GetStringHeight(System.Drawing.Graphics graphics, Font font, string str)
        {
            int strHeight = 0;
            if (str == null || str.Length <= 0)
            {
                str = "WgjTX";
            }

            if (graphics != null && font != null)
            {
                strHeight = DrawingHelper.MeasureDisplayStringHeight(graphics, str, font);
            }

            return (strHeight);
        }

        /// <summary>
        /// Returns a new GDI+ brush, which the caller owns and must dispose.
        /// </summary>
        protected Brush ForeBrush(Color foreColor)
        {
            Color color = (foreColor);
            return (new SolidBrush(color));
        }

        /// <summary>
        /// A dimBy of zero or less means 20. The subtraction is clamped at 0, so 200 becomes 180
        /// and 15 becomes 0.
        /// </summary>
        internal static byte DimTheColor(byte inColor, int dimBy)
        {
            if (dimBy <= 0)
            {
                dimBy = 20;
            }
            return ((byte)Math.Max(inColor - dimBy, 0));
        }

        protected byte DimColor(byte inColor)
        {
            return DimTheColor(inColor, -1);
        }
        /// <summary>
        /// Each channel of a non-black color is darkened, for example (100, 50, 10) with the
        /// default 20 becomes (80, 30, 0). Pure black, whatever its alpha, becomes gray (220, 220,
        /// 220) with the same alpha, because black cannot be darkened and a hatch on it would
        /// vanish.
        /// </summary>
        internal static Color GetTheDimColor(Color inColor, int dimBy)
        {
            bool isBlack = (inColor.R == 0 && inColor.G == 0 && inColor.B == 0);
            Color color = inColor;
            if (!isBlack)
            {

                color = Color.FromArgb(inColor.A,
                                       DimTheColor(inColor.R, dimBy),
                                       DimTheColor(inColor.G, dimBy),
                                       DimTheColor(inColor.B, dimBy));

            }
            else
            {
                color = Color.FromArgb(inColor.A, 220, 220, 220);
            }

            return (color);
        }

        protected Color GetDimColor(Color inColor)
        {
            return GetTheDimColor(inColor, -1);
        }

        /// <summary>
        /// Comes from the parent, then the grid view, with Percent90 when the cell is detached.
        /// </summary>
        protected HatchStyle UninitializedCellHatchStyle
        {
            get
            {
                if (GridViewCellParent != null)
                {
                    return (GridViewCellParent.UninitializedCellHatchStyle);
                }
                if (GridView != null)
                {
                    return (GridView.UninitializedCellHatchStyle);

                }

                return (HatchStyle.Percent90);
            }
        }

        public bool ShowUnitializedCell
        {
            get { return mShowUnitializedCell; }
            set { mShowUnitializedCell = value; }
        }

        /// <summary>
        /// Comes from the parent, then the grid view, with BackwardDiagonal when the cell is
        /// detached.
        /// </summary>
        protected HatchStyle ReadOnlyHatchStyle
        {
            get
            {
                if (GridViewCellParent != null)
                {
                    return (GridViewCellParent.ReadOnlyHatchStyle);
                }
                if (GridView != null)
                {
                    return (GridView.ReadOnlyHatchStyle);
                }

                return (HatchStyle.BackwardDiagonal);
            }
        }

        /// <summary>
        /// The read-only hatch applies only to non-column cells that show no image, are read-only,
        /// and sit where the read-only background is enabled.
        /// </summary>
        protected bool DisplayReadOnlyHatch
        {
            get
            {
                return (ShowReadOnlyBackground && ReadOnly && !IsColumn && Image == null);
            }
        }

        /// <summary>
        /// The uninitialized hatch takes precedence over the read-only hatch. A hatch uses the
        /// dimmed color for its lines over the original color, and a plain cell gets a solid brush.
        /// The caller disposes the brush.
        /// </summary>
        protected Brush BackBrush(Color backColor)
        {
            Color color = GetDimColor(backColor);
            Brush backBrush;
            if (ShowUnitializedCell)
            {
                backBrush = new HatchBrush(UninitializedCellHatchStyle, color, backColor);
            }
            else if (DisplayReadOnlyHatch)
            {
                backBrush = new HatchBrush(ReadOnlyHatchStyle, color, backColor);
            }
            else
            {
                backBrush = new SolidBrush(backColor);
            }

            return (backBrush);
        }

        /// <summary>
        /// Same choice as BackBrush, applied to the selection background color.
        /// </summary>
        protected Brush SelectionBackBrush(Color selectionBackColor)
        {
            Color color = GetDimColor(selectionBackColor);
            Brush backBrush;
            if (ShowUnitializedCell)
            {
                backBrush = new HatchBrush(UninitializedCellHatchStyle, color, selectionBackColor);
            }
            else if(DisplayReadOnlyHatch)
            {
                backBrush = new HatchBrush(ReadOnlyHatchStyle, color, selectionBackColor);
            }
            else
            {
                backBrush = new SolidBrush(selectionBackColor);
            }

            return (backBrush);
        }
        protected Brush SelectionForeBrush(Color selectionForeColor)
        {
            return (new SolidBrush(selectionForeColor));
        }

        protected Pen ForePen(Color foreColor)
        {
            Color color = (foreColor);
            return (new Pen(color));
        }

        protected Pen BackPen(Color backColor)
        {
            Color color = (backColor);
            return (new Pen(color));
        }

        /// <summary>
        /// A new solid pen in the grid-line color, owned and disposed by the caller. PaintBorder
        /// disposes it in its finally block.
        /// </summary>
        protected Pen GetGridLinePen(Color gridLineColor)
        {
            Pen pen = new Pen(gridLineColor);
            pen.DashStyle = DashStyle.Solid;
            pen.Color = gridLineColor;
            return (pen);
        }

        /// <summary>
        /// Images for the expanded state and, below, the collapsed state. Each comes from the
        /// parent, then the grid view, and is null when the cell is detached.
        /// </summary>
        protected Image OpenedImage
        {
            get
            {
                if (GridViewCellParent != null)
                {
                    return (GridViewCellParent.OpenedImage);
                }
                if (GridView != null)
                {
                    return (GridView.OpenedImage);
                }
                return (null);
            }
        }

        protected Image ClosedImage
        {
            get
            {
                if (GridViewCellParent != null)
                {
                    return (GridViewCellParent.ClosedImage);
                }
                if (GridView != null)
                {
                    return (GridView.ClosedImage);
                }
                return (null);
            }
        }

        protected static Point GetCenterLocation(Rectangle rect, Size size)
        {
            return (DrawingHelper.GetCenterLocation(rect, size));
        }

        protected static bool Empty(string str)
        {
            return (String.IsNullOrEmpty(str));
        }

        /// <summary>
        /// Utility to see how wide the bitmap width is.
        /// </summary>
        protected int BitmapColumnWidth()
        {
            int width = 0;

            if (mGridView != null)
            {
                width = mGridView.BitmapColumnWidth();
            }
            return (width);
        }

        /// <summary>
        /// Utility to see if the cell is actually displayed on the screen or not,
        /// false will be returned if the cell is not visible on the screen.
        /// </summary>
        protected bool IsVisibleCell(IGridCellBase cell)
        {
            // A null cell is never visible. The parent decides if present, and a cell with neither
            // a parent nor a grid view counts as visible.
            if (cell == null)
            {
                return (false);
            }

            if (GridViewCellParent != null)
            {
                return (GridViewCellParent.IsVisible(cell));
            }
            return (GridView == null || GridView.IsVisible(cell));
        }

        /// <summary>
        /// Utility to see what the last visible bitmap column is, returns 0 if their is no valid bitmap column.
        /// </summary>
        protected int LastVisibleBitmapColumnIndex
        {
            // Scans columns 0 through LastBitmapColumnIndex inclusive and keeps the highest index
            // that is visible. The result is also 0 when no column is visible or no column
            // collection exists, so it cannot be told apart from a visible column 0.
            get
            {
                int lastVisibleBitmapColumnIndex = 0;
                AFGridViewColumns columns = null;

                if (GridViewCellParent != null)
                {
                    columns = GridViewCellParent.Columns;
                }
                else if (GridView != null)
                {
                    columns = GridView.Columns;
                }

                if (columns != null)
                {
                    for (int i = 0; i <= columns.LastBitmapColumnIndex; i++)
                    {
                        AFGridViewColumn column = columns[i];
                        if (IsVisible(column))
                        {
                            lastVisibleBitmapColumnIndex = i;
                        }
                    }
                }
                return lastVisibleBitmapColumnIndex;
            }
        }

        /// <summary>
        /// Utility to see if the cellBase is actually displayed on the screen or not,
        /// false will be returned if the cellBase is not visible on the screen.
        /// </summary>
        protected bool IsVisible(AFGridViewCellBase cellBase)
        {
            if (cellBase == null)
            {
                return false;
            }
            return (IsVisibleCell(cellBase));
        }

        /// <summary>
        /// The grid view's horizontal scroll offset, or 0 without a grid view.
        /// </summary>
        protected int HorizontalScrollValue
        {
            get
            {
                if (GridView != null)
                {
                     return (GridView.HorizontalScrollValue);
                }
                return (0);
            }
        }

        /// <summary>
        /// utility to find out if the control cell is committed.
        /// </summary>
        protected bool ActiveControlCellEqual
        {
            // Passes this as an AFGridViewCell, which is null for a cell of another type. Paint
            // skips the background and contents when this is true.
            get
            {
                if (GridViewCellParent != null)
                {
                    return (GridViewCellParent.ActiveControlCellEqual(this as AFGridViewCell));
                }
                else
                {
                    return (GridView != null && GridView.ActiveControlCellEqual(this as AFGridViewCell));

                }
            }
        }


        /// <summary>
        /// Use this to see if a mapping exists.
        /// </summary>
        public virtual bool MappingExists(object inObj)
        {
            // True only when a dictionary has been set and it contains inObj as a key.
            return (mMappingDictionary != null && mMappingDictionary.Contains(inObj));
        }

        /// <summary>
        /// Displays the mapped values instead of the values.
        /// </summary>
        public virtual string GetValueMapping(object inObj)
        {
            // Null gives an empty string. A mapped value shows the mapping's ToString, and an
            // unmapped value or a key mapped to null shows its own ToString. For example, with {1:
            // "On"}, the value 1 shows "On" and 2 shows "2".
            if (inObj == null)
            {
                return (String.Empty);
            }
            string str = inObj.ToString();

            if (MappingExists(inObj))
            {
                if (mMappingDictionary.Contains(inObj))
                {
                    object tmp = mMappingDictionary[inObj];
                    if (tmp != null)
                    {
                        str = tmp.ToString();
                    }
                }
            }
            return (str);
        }

        /// <summary>
        /// Use this to see if two cells are equal, compares that the
        /// column indexes and the indexes are the same.
        /// </summary>
        public static bool CellsEqual(IGridCellBase obj1, IGridCellBase obj2)
        {
            // The same reference, including two nulls, is equal. A single null is not. Otherwise
            // the cells are equal when both the column and row indexes match, so two detached
            // cells, both reporting -1 and -1, compare equal.
            if (object.ReferenceEquals(obj1, obj2))
            {
                return (true);
            }

            if (obj1 == null || obj2 == null)
            {
                return (false);
            }

            return (obj1.ColumnIndex == obj2.ColumnIndex && obj1.RowIndex == obj2.RowIndex);
        }

        /// <summary>
        /// Use this to set and get the cell's owning row.
        /// </summary>
        public virtual AFGridViewRow OwningRow
        {
            get
            {
                return (mOwningRow);
            }
            set
            {
                mOwningRow = value;
            }
        }

        /// <summary>
        /// Use this to set and get the cell's owning column.
        /// </summary>
        public virtual AFGridViewColumn OwningColumn
        {
            get
            {
                return (mOwningColumn);
            }
            set
            {
                mOwningColumn = value;
            }
        }

        /// <summary>
        /// Sets the background highlight color.
        /// </summary>
        public virtual Color BackgroundHighlightColor
        {
            get
            {
                return (mBackgroundHighlightColor);
            }
            set
            {
                mBackgroundHighlightColor = value;
            }
        }

        /// <summary>
        /// Sets the background foreground color.
        /// </summary>
        public virtual Color ForegroundHighlightColor
        {
            get
            {
                return (mForegroundHighlightColor);
            }
            set
            {
                mForegroundHighlightColor = value;
            }
        }

        /// <summary>
        /// Asks the parent first, and counts as a tree when no grid view is attached.
        /// </summary>
        public bool UseLikeATree
        {
            get
            {
                if (GridViewCellParent != null)
                {
                    return (GridViewCellParent.UseLikeATree);
                }
                else
                {
                    return (GridView == null || GridView.UseLikeATree);
                }

            }
        }


        /// <summary>
        /// Use this to draw a pushed in button.
        /// </summary>
        public static void DrawSelectedButton(Graphics graphics, Rectangle rect, bool bSelected)
        {
            // Draws a filled raised button, then a highlight rectangle 2 pixels inside its edges.
            DrawButton(graphics, rect, true);
            rect.Inflate(-2, -2);
            graphics.DrawRectangle(SystemPens.ButtonHighlight, rect);
        }

        /// <summary>
        /// Draws a button with edges and fills the background.
        /// </summary>
        public static void DrawButton(Graphics graphics, Rectangle rect)
        {
            DrawButton(graphics, rect, true);
        }

        /// <summary>
        /// Use this to draw a button and its edges.
        /// </summary>
        public static void DrawButtonEdges(Graphics graphics, Rectangle rect)
        {
            // When visual styles are on and the shared element is defined, the renderer draws all
            // four edges in the shared EdgeStyle. Otherwise the four manual edge helpers run, each
            // of which repeats the same visual-style check.
            bool drawDefault = true;

            if (Application.RenderWithVisualStyles)
            {
                VisualStyleElement element = CurrentVisualStyleElement;
                if (VisualStyleRenderer.IsElementDefined(element))
                {
                    VisualStyleRenderer renderer = new VisualStyleRenderer(element);
                    if (renderer != null)
                    {
                        renderer.DrawEdge(graphics, rect, System.Windows.Forms.VisualStyles.Edges.Left | System.Windows.Forms.VisualStyles.Edges.Top | System.Windows.Forms.VisualStyles.Edges.Right | System.Windows.Forms.VisualStyles.Edges.Bottom, EdgeStyle, System.Windows.Forms.VisualStyles.EdgeEffects.None);
                        drawDefault = false;
                    }
                }
            }

            if (drawDefault)
            {
                DrawButtonTop(graphics, rect);
                DrawButtonRight(graphics, rect);
                DrawButtonBottom(graphics, rect);
                DrawButtonLeft(graphics, rect);
            }
        }

        /// <summary>
        /// Use this to draw a button and its edges, if bFill is true then the background is filled.
        /// </summary>
        public static void DrawButton(Graphics graphics, Rectangle rect, bool bFill)
        {
            // The fill happens before the edges so that the edges are drawn on top of it.
            if (bFill)
            {
                graphics.FillRectangle(SystemBrushes.Control, rect);
            }

            DrawButtonEdges(graphics, rect);
        }

        /// <summary>
        /// Use this to draw a button and its edges, if bFill is true then the background is filled,
        /// and if an image exists it also draws that image.
        /// </summary>
        public static void DrawButtonWithImage(Graphics graphics, Rectangle rect, Image image, bool bFill)
        {
            // The image is centered after the edges are drawn, at its natural size with no
            // scaling.
            if (bFill)
            {
                graphics.FillRectangle(SystemBrushes.Control, rect);
            }

            DrawButtonEdges(graphics, rect);

            if (image != null)
            {
                Point imgLocation = GetCenterLocation(rect, image.Size);
                graphics.DrawImage(image, imgLocation.X, imgLocation.Y);
            }
        }

        /// <summary>
        ///  Returns the EdgeStyle used to draw the bound of the button.
        /// </summary>
        protected static System.Windows.Forms.VisualStyles.EdgeStyle EdgeStyle
        {
            // Static, so setting it changes the edge style for every button drawn afterwards.
            get
            {
                return (mEdgeStyle);
            }
            set
            {
                mEdgeStyle = value;
            }
        }
        /// <summary>
        /// Returns the VIsualStyleElement used to draw the bound of the button.
        /// </summary>
        protected static System.Windows.Forms.VisualStyles.VisualStyleElement CurrentVisualStyleElement
        {
            get
            {
                return (mVisualStyleElement);
            }
            set
            {
                mVisualStyleElement = value;
            }
        }

        /// <summary>
        /// Use this to draw the button top.
        /// </summary>
        public static void DrawButtonTop(Graphics graphics, Rectangle rect)
        {
            bool drawDefault = true;

            if (Application.RenderWithVisualStyles)
            {
                VisualStyleElement element = CurrentVisualStyleElement;
                if (VisualStyleRenderer.IsElementDefined(element))
                {
                    VisualStyleRenderer renderer = new VisualStyleRenderer(element);
                    if (renderer != null)
                    {
                        renderer.DrawEdge(graphics, rect, System.Windows.Forms.VisualStyles.Edges.Top, EdgeStyle, System.Windows.Forms.VisualStyles.EdgeEffects.None);
                        drawDefault = false;
                    }
                }
            }


            if (drawDefault)
            {
                // Fallback: a single highlight line along the top, from Left to Right-1.
                Point p1 = new Point(rect.Left, rect.Top);
                Point p2 = new Point(rect.Right - 1, rect.Top);
                graphics.DrawLine(SystemPens.ButtonHighlight, p1, p2);
            }
        }

        /// <summary>
        /// Use this to draw the button bottom.
        /// </summary>
        public static void DrawButtonBottom(Graphics graphics, Rectangle rect)
        {
            bool drawDefault = true;
            if (Application.RenderWithVisualStyles)
            {
                VisualStyleElement element = CurrentVisualStyleElement;
                if (VisualStyleRenderer.IsElementDefined(element))
                {
                    VisualStyleRenderer renderer = new VisualStyleRenderer(element);
                    if (renderer != null)
                    {
                        renderer.DrawEdge(graphics, rect, System.Windows.Forms.VisualStyles.Edges.Bottom, EdgeStyle, System.Windows.Forms.VisualStyles.EdgeEffects.None);
                        drawDefault = false;
                    }
                }
            }

            if (drawDefault)
            {
                // Fallback: a shadow line at Bottom-2 and a dark gray line one row lower that
                // reaches one pixel further right. For example, the rectangle (0,0,20,10) gets
                // shadow from (-1,8) to (18,8) and dark gray from (-1,9) to (19,9).
                Point p1 = new Point(rect.Left - 1, rect.Bottom - 2);
                Point p2 = new Point(rect.Right - 2, rect.Bottom - 2);
                graphics.DrawLine(SystemPens.ButtonShadow, p1, p2);

                p2.X += 1;
                p1.Y += 1;
                p2.Y += 1;
                graphics.DrawLine(Pens.DimGray, p1, p2);
            }
        }

        /// <summary>
        /// Use this to draw the button right, calculates positions correctly.
        /// </summary>
        public static void DrawButtonRight(Graphics graphics, Rectangle rect)
        {
            bool drawDefault = true;
            if (Application.RenderWithVisualStyles)
            {
                VisualStyleElement element = CurrentVisualStyleElement;
                if (VisualStyleRenderer.IsElementDefined(element))
                {
                    VisualStyleRenderer renderer = new VisualStyleRenderer(element);
                    if (renderer != null)
                    {
                        renderer.DrawEdge(graphics, rect, System.Windows.Forms.VisualStyles.Edges.Right, EdgeStyle, System.Windows.Forms.VisualStyles.EdgeEffects.None);
                        drawDefault = false;
                    }
                }
            }

            if (drawDefault)
            {
                // Fallback: a shadow line at Right-2 from Top+1 to Bottom-3, then a dark gray line
                // at Right-1 from Top to Bottom-2. For a 20x10 rectangle at the origin, these are
                // x=18 for y 1 to 7 and x=19 for y 0 to 8.
                Point p1 = new Point(rect.Right - 2, rect.Top + 1);
                Point p2 = new Point(rect.Right - 2, rect.Bottom - 3);
                graphics.DrawLine(SystemPens.ButtonShadow, p1, p2);

                p1.X += 1;
                p2.X += 1;
                p1.Y = rect.Top;
                p2.Y = rect.Bottom - 2;
                graphics.DrawLine(Pens.DimGray, p1, p2);
            }
        }

        /// <summary>
        /// Use this to draw the button left, calculates positions appropriately.
        /// </summary>
        public static void DrawButtonLeft(Graphics graphics, Rectangle rect)
        {
            bool drawDefault = true;
            if (Application.RenderWithVisualStyles)
            {
                VisualStyleElement element = CurrentVisualStyleElement;
                if (VisualStyleRenderer.IsElementDefined(element))
                {
                    VisualStyleRenderer renderer = new VisualStyleRenderer(element);
                    if (renderer != null)
                    {
                        renderer.DrawEdge(graphics, rect, System.Windows.Forms.VisualStyles.Edges.Left, EdgeStyle, System.Windows.Forms.VisualStyles.EdgeEffects.None);
                        drawDefault = false;
                    }
                }
            }

            if (drawDefault)
            {
                // Fallback: a single highlight line down the left edge, from Top to Bottom-2.
                Point p1 = new Point(rect.Left, rect.Top);
                Point p2 = new Point(rect.Left, rect.Bottom - 2);
                graphics.DrawLine(SystemPens.ButtonHighlight, p1, p2);
            }
        }

        /// <summary>
        /// gets or sets the ShowNotApplicable, relavent only to ValueTypedCells.
        /// </summary>
        public virtual bool ShowNotApplicable
        {
            // ToString and GetPaintString check these labels in the order N/A, None, All, Any, and
            // only when there is no value to show.
            get
            {
                return (mbShowNotApplicable);
            }
            set
            {
                mbShowNotApplicable = value;
            }
        }

        /// <summary>
        /// gets or sets the ShowNoneEntry, relavent only to ValueTypedCells.
        /// </summary>
        public virtual bool ShowNoneEntry
        {

            get
            {
                return (mbShowNoneEntry);
            }
            set
            {
                mbShowNoneEntry = value;
            }
        }

        /// <summary>
        /// gets or sets the ShowAllEntry, relavent only to ValueTypedCells.
        /// </summary>
        public virtual bool ShowAllEntry
        {
            get
            {
                return (mbShowAllEntry);
            }
            set
            {
                mbShowAllEntry = value;
            }
        }

        /// <summary>
        /// gets or sets the ShowAnyEntry, relavent only to ValueTypedCells.
        /// </summary>
        public virtual bool ShowAnyEntry
        {
            get
            {
                return (mbShowAnyEntry);
            }
            set
            {
                mbShowAnyEntry = value;
            }
        }

        /// <summary>
        /// Use this to access the cell editor type.
        /// </summary>
        public virtual GridControlType GridControlType
        {
            get
            {
                return (mGridControlType);
            }
            set
            {
                mGridControlType = value;
            }
        }

        /// <summary>
        /// ProtectedMethod
        /// </summary>
        public virtual int ParentRowCount
        {
            // Always 0 in the base class, which lets GetFullPathName show a full path when the
            // grid asks for one.
            get
            {
                return (0);
            }
        }


        /// <summary>
        /// ProtectedMethod
        /// </summary>
        public virtual int TotalHeight
        {
            get
            {
                return (Height);
            }
        }

        /// <summary>
        /// Gets and sets the cells column index.
        /// </summary>
        public virtual int CurrentColumnIndex
        {
            // Forwards to ColumnIndex, whose base setter ignores the value.
            get
            {
                return (ColumnIndex);
            }
            set
            {
                ColumnIndex = value;
            }
        }

        /// <summary>
        /// virtual IsOpened methods for treeImages.
        /// </summary>
        public virtual bool ItemsOpened
        {
            get
            {
                return (false);
            }
            set
            {
            }
        }

        /// <summary>
        /// Use this to say if the row is a group row.
        /// </summary>
        public virtual bool IsGroupRow
        {
            get
            {
                return (false);
            }
        }

        /// <summary>
        /// Use this to say if the row is a page row.
        /// </summary>
        public virtual bool IsPageRow
        {
            get
            {
                return (false);
            }
        }

        /// <summary>
        /// Use this to get the bounds of the cell in the control.
        /// </summary>
        public Rectangle Bounds
        {
            // The grid view's screen coordinates for this cell, or an all-zero rectangle without a
            // grid view.
            get
            {
                Rectangle rect = new Rectangle(0, 0, 0, 0);

                if (mGridView != null)
                {
                    rect = mGridView.GetCellScreenCoordinates(this);
                }

                return (rect);
            }
        }

        /// <summary>
        /// Takes the cell bounds and passes them through the grid view's safe screen-coordinate
        /// conversion. The result is Rectangle.Empty without a grid view.
        /// </summary>
        internal virtual Rectangle ScreenRelativeBounds
        {
            get
            {
                Rectangle bounds = Rectangle.Empty;
                if (mGridView != null)
                {
                    bounds = Bounds;

                    bounds = mGridView.GetSafeScreenCoordinates(mGridView, bounds);
                }

                return bounds;
            }
        }

        /// <summary>
        /// Point.IsEmpty is true for (0,0), so the origin always counts as outside the grid.
        /// </summary>
        internal bool IsPointInGrid(Point screenPoint)
        {
            if (screenPoint.IsEmpty || mGridView == null)
            {
                return false;
            }
            return (mGridView.IsPointInThis(screenPoint));
        }

        internal Rectangle GetCellControlRect()
        {
            if (mGridView == null)
            {
                return Rectangle.Empty;
            }
            return (mGridView.GetCellControlRect());
        }

        /// <summary>
        /// Reads mGridView without a null check. Both callers reach it only after VisibleInParent
        /// has confirmed a grid view.
        /// </summary>
        internal Rectangle GetGridScreenCoordinate()
        {
            return mGridView.GetThisScreenCoordinates();
        }

        /// <summary>
        /// False when detached, hidden or without bounds. A row needs only vertical containment
        /// within the grid, while any other cell must lie fully inside it. For example, with the
        /// grid spanning Y 100 to 400, a row spanning 380 to 420 is not visible.
        /// </summary>
        internal bool VisibleInParent()
        {
            bool visibleInParent = false;
            if (mGridView == null)
            {
                return false;
            }

            if (!Visible)
            {
                return false;
            }

            Rectangle cell = ScreenRelativeBounds;
            if (!cell.IsEmpty)
            {
                Rectangle gridRect = GetGridScreenCoordinate();
                if (this is AFGridViewRow)
                {
                    return (gridRect.Y <= cell.Y && gridRect.Bottom >= cell.Bottom);
                }
                else
                {
                    visibleInParent = gridRect.Contains(cell);
                }
            }
            return (visibleInParent);
        }


        /// <summary>
        /// Use this to get the bounds of the cell in the control.
        /// </summary>
        public Rectangle InvalidateBounds
        {
            // Uses the grid view's cell position, not the screen coordinates that Bounds uses. The
            // result is an all-zero rectangle without a grid view.
            get
            {
                Rectangle rect = new Rectangle(0, 0, 0, 0);

                if (mGridView != null)
                {
                    rect = mGridView.GetCellPosition(this);
                }

                return (rect);
            }
        }

        public virtual bool ShowNullImage
        {
            get
            {
                return mShowNullImage;
            }
            set
            {
                mShowNullImage = value;
            }
        }

        /// <summary>
        /// The image returned is the shared DefaultNullImage resource.
        /// </summary>
        public virtual Image NullImage
        {
            get
            {
                Image image = DefaultNullImage;

                if (GridViewCellParent != null)
                {
                    GridViewCellParent.GetNullImage();
                }
                else if (GridView != null)
                {
                    GridView.GetNullImage();
                }
                return image;
            }

        }

        /// <summary>
        /// Use the property to access the cells image.
        /// </summary>
        public Image Image
        {
            get
            {
                return (mImage);
            }
            set
            {
                mImage = value;
            }
        }

        /// <summary>
        /// Virtual method for calculating cell string width
        /// </summary>
        protected virtual int StringWidth(System.Drawing.Graphics graphics, System.Drawing.Font font)
        {
            // Measures the full display text produced by ToString.
            return (StringWidth(graphics, font, ToString()));
        }

        /// <summary>
        /// Protected method to compute string width.
        /// </summary>
        protected virtual int StringWidth(System.Drawing.Graphics graphics, System.Drawing.Font font, string str)
        {
            // For multi-line text only the first line is measured. That line is cut to 1000
            // characters, then one average character width is added as padding. For example, 10
            // characters measuring 90 pixels give 99. A null Graphics or font gives 0.
            if (graphics == null || font == null)
            {
                return (0);
            }
              int width = 0;
            if (!Empty(str))
            {
                int maximumNumberOfLines = 1;
                string[] split = null;
                string testStr = GetStringToTest(str, font, out split, out maximumNumberOfLines);
                if (!string.IsNullOrEmpty(testStr))
                {
                    if ((split != null) && (split.Length > 1))
                    {
                        testStr = split[0];
                    }

                    if (testStr.Length > kMaximumCharacterCountToDrawInCell)
                    {
                        testStr = testStr.Substring(0, kMaximumCharacterCountToDrawInCell);
                    }
                                        width = DrawingHelper.MeasureDisplayStringWidth(graphics, testStr, font);
                    width += width / testStr.Length;
                }
            }

            return (width);
        }

        /// <summary>
        /// Protected virtual method to grab preferred width of a cell.
        /// </summary>
        public virtual int GetPreferredWidth(System.Drawing.Graphics graphics, System.Drawing.Font font)
        {
            // The string width plus, when a tree image is shown, the image width and 2 pixels of
            // spacing. A null Graphics or font gives 0.
            int width = 0;

            if (graphics == null || font == null)
            {
                return (width);
            }

            string str = ToString();

            if (!Empty(str))
            {
                width = StringWidth(graphics, font, str);
            }

            if (ShowTreeImage && TreeImage != null)
            {
                width += TreeImage.Width + (kiTotalTreeImageSpacing);
            }

            return (width);
        }


        /// <summary>
        /// ProtectedMethod
        /// </summary>
        public AFGridViewCellBase(AFGridViewBase gridView)
        {
            // Attaches the cell to a grid view. The parent stays null, so all delegation goes to
            // the grid view.
            mGridView = gridView;
        }

        /// <summary>
        /// ProtectedMethod
        /// </summary>
        public AFGridViewCellBase(IGridViewCellParent gridViewCellParent)
        {
            // Attaches the cell to a parent, which delegating members consult before any grid
            // view.
            mGridViewCellParent = gridViewCellParent;

        }

        /// <summary>
        /// Use this to get and set the cells column index.
        /// </summary>
        public virtual int ColumnIndex
        {
            // -1 without an owning column. The base setter ignores the value.
            get
            {
                if (OwningColumn != null)
                {
                    return (OwningColumn.ColumnIndex);
                }
                else
                {
                    return (-1);
                }
            }

            set
            {
            }
        }

        /// <summary>
        /// Use this to get and set the cell's row index within its column.
        /// </summary>
        public virtual int RowIndex
        {
            // -1 without an owning row. The base setter ignores the value.
            get
            {
                if (OwningRow != null)
                {
                    return (OwningRow.RowIndex);
                }
                else
                {
                    return (-1);
                }
            }

            set
            {
            }

        }
        /// <summary>
        /// ProtectedMethod
        /// </summary>
        public virtual bool Hidden
        {
            get
            {
                return (mbHidden);
            }
            set
            {
                mbHidden = value;
            }
        }

        /// <summary>
        /// Use this to determine if the cell is readonly,
        /// data cells are readonly by default, value cells are not.
        /// </summary>
        public virtual bool ReadOnly
        {
            get
            {
                return (mbReadOnly);
            }


            set
            {
                mbReadOnly = value;
            }
        }

        /// <summary>
        /// Use this to determine if the cell is selectable.
        /// </summary>
        public virtual bool Selectable
        {
            get
            {
                return (mbSelectable);
            }


            set
            {
                mbSelectable = value;
            }

        }
        /// <summary>
        /// use this method to determine if the GridView/DataGrid has the focus.
        /// </summary>
        public bool HasFocus
        {
            // A detached cell reports focus, so the focus-dependent selection colors apply to it.
            get
            {
                bool hasFocus = true;
                if (GridViewCellParent != null)
                {
                    hasFocus = GridViewCellParent.HasFocus;
                }
                else if (GridView != 	null)
                {
                    hasFocus = GridView.HasFocus;
                }
                return (hasFocus);
            }
        }
        /// <summary>
        /// Use this to get the GridView that own this cell.
        /// </summary>
        public AFGridViewBase GridView
        {
            get
            {
                return (mGridView);
            }
            set
            {
                mGridView = value;
            }
        }

        /// <summary>
        /// Use this to get the GridViewCellParent that own this cell.
        /// </summary>
        public IGridViewCellParent GridViewCellParent
        {
            get { return mGridViewCellParent; }
            set { mGridViewCellParent = value; }
        }


        /// <summary>
        /// A utility to get the start of the row
        /// </summary>
        public int RowStart(int index)
        {
            int rowStart = 0;
            if (GridViewCellParent != null)
            {
                rowStart = GridViewCellParent.RowStart(index);
            }
            else if (GridView != null)
            {
                rowStart = GridView.RowStart(index);

            }
            return (rowStart);

        }

        /// <summary>
        /// A utility to get the start of the column
        /// </summary>
        public int ColumnStart(int index)
        {
            int columnStart = 0;

            if (GridViewCellParent != null)
            {
                columnStart = GridViewCellParent.ColumnStart(index, this.RowIndex);
            }
            else if (GridView != null)
            {
                columnStart = GridView.ColumnStart(index, this.RowIndex);
            }
            return (columnStart);
        }

        /// <summary>
        /// Value of the cell, the underlying value of the cell, can be AFValue.
        /// </summary>
        public virtual object Value
        {
            // With UseTagName on, Value returns the tag name string, so every formatter sees that
            // string in place of the stored value.
            get
            {
                if (UseTagName)
                {
                    return GetTagName();
                }
                return (mValue);
            }
            // The caches are cleared only when Object.Equals finds a difference, so reassigning an
            // equal boxed value keeps the clipped strings already computed.
            set
            {
                if ( !Object.Equals(mValue, value) )
                {
                    ClearSafeStrings();
                }
                mValue = value;
            }
        }

        /// <summary>
        /// Clears the safe strings to allow dirty cells to get the new correct settings.
        /// </summary>
        internal virtual void ClearSafeStrings()
        {
            // Resets the clipped ToString, paint and tooltip strings and the cached tag name. The
            // clipped annotation and the character budget in MaxCharactersForScreen are not reset
            // here.
            mSafeString = null;
            mSafePaintString = null;
            mSafeToolTipString = null;
            mCachedTagName = null;
        }

        /// <summary>
        /// Returns the data property associated with the DataRow in the Value.
        /// </summary>
        public object AssociatedProperty
        {
            get
            {
                return (mAssociatedProperty);
            }
            set
            {
                mAssociatedProperty = value;
            }
        }

        /// <summary>
        /// Virtual member of the GridCellBase, returns whether the cell value is
        /// defined by it's UsesBaseTag property, or it's parent's.
        /// </summary>
        public virtual bool UsesBaseTag
        {
            get
            {
                return (mUsesBaseTag);
            }
            set
            {
                mUsesBaseTag = value;
            }
        }

        /// <summary>
        /// Virtual which data Tag the cell uses, cell or parent
        /// </summary>
        public object BaseTag
        {
            // The raw stored tag, without the row and column fallback that Tag applies.
            get
            {
                return (mTag);
            }
        }

        /// <summary>
        /// Tag of the cell, the underlying owning object of this cell,
        /// such as the AFAttribute being shown, etc
        /// </summary>
        public virtual object Tag
        {
            // Setting null brings back the fallback to the row's tag, then the column's. The
            // setter clears the cached strings only when the tag actually changes.
            get
            {
                if (mTag == null)
                {
                    if (OwningRow != null && OwningRow.Tag != null)
                    {
                        return (OwningRow.Tag);
                    }
                    if (OwningColumn != null && OwningColumn.Tag != null)
                    {
                        return (OwningColumn.Tag);
                    }
                }
                return (mTag);
            }
            set
            {
                if (!Object.Equals(mTag, value))
                {
                    ClearSafeStrings();
                }
                mTag = value;
            }
        }

        /// <summary>
        /// Use this to determine if the data is shown or not.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return (mbVisible);
            }
            set
            {
                mbVisible = value;
            }
        }

        /// <summary>
        /// Virtual method to see if the cell is highlighted or not.
        /// </summary>
        public virtual bool Highlighted
        {
            get
            {
                return (mbHighlighted);
            }
            set
            {
                mbHighlighted = value;
            }
        }

        /// <summary>
        /// Asks the parent first, and is on when the cell has no grid view.
        /// </summary>
        public bool ShowWordEllipsis
        {
            get
            {
                if (GridViewCellParent != null)
                {
                    return GridViewCellParent.ShowWordEllipsis;
                }
                return (GridView == null || GridView.ShowWordEllipsis);
            }
        }

        /// <summary>
        /// Use this to get and set if the cell is selected or not.
        /// </summary>
        public virtual bool Selected
        {
            get
            {
                return (mbSelected);
            }
            set
            {
                mbSelected = value;
            }
        }


        /// <summary>
        /// UseAFTime uses the AFTime when displaying DateTime.MaxValue.
        /// </summary>
        public virtual bool UseAFTime
        {
            get
            {
                return (mbUseAFTime);
            }
            set
            {
                mbUseAFTime = value;
            }
        }

        /// <summary>
        /// ConvertBetweenLocalAndUniversalTime converts Universal and Local Time, by default
        /// if the value is a Universal time it converts it to local using the AFTimeZone 
        /// if the value is a Local time it converts it to Universal using the AFTimeZone.
        /// 
        /// If the value is a AFTime, and ConvertBetweenLocalAndUniversalTime is true
        /// then the time is shown in local time and if false it is shown in Universal Time.
        /// </summary>
        public virtual bool ConvertBetweenLocalAndUniversalTime
        {
            get
            {
                return (mbConvertBetweenLocalAndUniversalTime);
            }
            set
            {
                mbConvertBetweenLocalAndUniversalTime = value;
            }
        }


        /// <summary>
        /// Order: tag name or path, mapping (checked on the raw argument), unwrapping an AFValue,
        /// DateTime, AFTime, arrays, DataTable, enumeration set, enumeration type, Exception, enum,
        /// cached safe string, PI object string, AFTimeSpan, duration, and finally the general
        /// string. Several of these checks read the Value property rather than the argument. A null
        /// value ends with the labels and the null string.
        /// </summary>
        protected virtual string GetPaintString(object value, bool testForSafeString)
        {
            if (UseTagName && ShowFullPathInNameColumn)
            {
                return (GetFullPathName());
            }

            if (UseTagName)
            {
                return (GetTagName());
            }

            if (MappingExists(value))
            {
                return (GetValueMapping(value));
            }

            AFValue afValue = value as AFValue;
            string result = null;
            if (afValue != null)
            {
                value = afValue.Value;
            }

            if (value != null)
            {
                AFType type = new AFType(value);

                //
                // If we found a DateTime value, we localize it before
                // we format it.
                //
                if (value is DateTime)
                {
                    DateTime dt = (DateTime)value;

                    // With both flags on, times at or past AFTime.MaxValue show as empty and
                    // everything else is converted to local time through AFTime.
                    if (UseAFTime && ConvertBetweenLocalAndUniversalTime)
                    {
                        AFTime afTime = new AFTime(dt);

                        if (afTime >= AFTime.MaxValue)
                        {
                            return string.Empty;
                        }

                        if (ConvertBetweenLocalAndUniversalTime)
                        {
                            dt = afTime.LocalTime;
                        }
                        else
                        {
                            dt = afTime.UtcTime;
                        }
                    }
                    else
                    {
                        // With UseAFTime off and conversion on, times inside the AFTime range
                        // convert through AFTime and others through DateTime.ToLocalTime. With
                        // conversion off, the time is formatted unchanged.
                        if (ConvertBetweenLocalAndUniversalTime)
 
                        {
                            if (dt >= AFTime.MinValue.LocalTime && dt <= AFTime.MaxValue.LocalTime)
                            {
                                AFTime afTime = new AFTime(dt);
                                dt = afTime.LocalTime;
                            }
                            else
                            {
                                dt = dt.ToLocalTime();
                            }
                        }

                    }

                    return (AFHelper.GetTimeStringWithMilliseconds(dt, false));
                }
                else if (value is AFTime)
                {
                    AFTime afTime = (AFTime)value;

                    // AFTime.MaxValue and later show as empty only when UseAFTime is on. With
                    // conversion on, the helper formats in local time, and otherwise
                    // AFTime.ToString is used.
                    if (UseAFTime &&  afTime >= AFTime.MaxValue)
                    {
                        return string.Empty;
                    }

                    if (ConvertBetweenLocalAndUniversalTime)
                    {
                        return AFHelper.GetLocalTimeString(afTime);
                    }
                    else
                    {
                        return (afTime.ToString());
                    }
                }

                //
                // Do specialize formating based on type
                //
                if (type.IsArray)
                {
                    // Arrays are formatted with UnderlyingArrayType, or with their own element
                    // type when that property is still uninitialized.
                    if (AFType.Uninitialized(UnderlyingArrayType))
                    {
                        return (type.ToString(type.BaseType));
                    }
                    return (type.ToString(UnderlyingArrayType));
                }
                else if (type.IsDataTable)
                {
                    return (OSIsoft.AF.UI.Properties.Resources.LABEL_DataTable);
                }
                else if (Value is AFEnumerationSet)
                {
                    return (GetDefaultEnumerationSetString(Value as AFEnumerationSet));
                }
                else if (Value is AFType && ((AFType)Value).BaseType == typeof(AFEnumerationValue))
                {
                    string qualifierType = GetDefaultEnumerationSetTypeString();

                    if (String.IsNullOrEmpty(qualifierType))
                    {
                        qualifierType = ((AFType)Value).ToString();
                    }
                    return (qualifierType);
                }
                else if (Value is Exception)
                {
                    return ((Value as Exception).Message);
                }
                else if (type.IsEnum)
                {
                    return (System.ComponentModel.TypeDescriptor.GetConverter(type.BaseType).ConvertToString(value));
                }

                // Comes after all the type-specific branches, so only the PI-object and general
                // string results are ever cached. It is used only when the caller asks for safe
                // strings.
                if (testForSafeString && mSafePaintString != null)
                {
                    return (mSafePaintString);
                }

                // When the helper recognizes a PI object and safe strings are requested, text
                // longer than the budget is clipped by AdjustStringSize and cached in
                // mSafePaintString.
                if (AFHelper.GetPIObjectString(value, true, out result) && result != null)
                {

                    if (testForSafeString)
                    {
                        int maxCharacters = MaxCharactersForScreen(GetGridFont(), GridView, ref result, null);

                        if (result != null && result.Length > maxCharacters)
                        {
                            mSafePaintString = AdjustStringSize(result);
                            return (mSafePaintString);
                        }
                    }

                    return (result);
                }


                if (Value is AFTimeSpan)
                {
                    AFTimeSpan afTimeSpan = (AFTimeSpan)Value;
                    return (afTimeSpan.ToString(CultureInfo.CurrentCulture, false));
                }

                // Only duration cells format a TimeSpan this way. An open start shows TT_Open. An
                // open end measures from StartTime to now, using UtcNow for Utc or Unspecified
                // start kinds and local Now otherwise.
                if (Value is TimeSpan && IsDurationCell)
                {
                    TimeSpan timeSpan = (TimeSpan)Value;

                    bool startInfinite = InfiniteAFTime(StartTime);
                    bool endInfinite = InfiniteAFTime(EndTime);

                    if (startInfinite)
                    {
                        return OSIsoft.AF.UI.Properties.Resources.TT_Open;
                    }

                    DateTime now = (StartTime.Kind == DateTimeKind.Utc || StartTime.Kind == DateTimeKind.Unspecified) ? DateTime.UtcNow : DateTime.Now;

                    DateTime end = now;
                    if (endInfinite)
                    {
                        timeSpan = end - StartTime;
                    }

                    // The unit comes from ChangeDuration.CurrentDurationUnit, read through the
                    // type name, so every duration cell uses the same unit. For example, 90
                    // minutes shows 1.5 in Hours, 90 in Minutes, 0.1 in Days, and 1:30:00 in Time.
                    switch (ChangeDuration.CurrentDurationUnit)
                    {
                        case DurationUnit.Days:
                            return (string.Format(OSIsoft.AF.UI.Properties.Resources.FMT_DurationDays, timeSpan.TotalDays.ToString("0.#")));
                        case DurationUnit.Hours:
                            return (string.Format(OSIsoft.AF.UI.Properties.Resources.FMT_DurationHours, timeSpan.TotalHours.ToString("0.#")));
                        case DurationUnit.Minutes:
                            return (string.Format(OSIsoft.AF.UI.Properties.Resources.FMT_DurationMinutes, timeSpan.TotalMinutes.ToString("0.#")));
                        case DurationUnit.Seconds:
                            return (string.Format(OSIsoft.AF.UI.Properties.Resources.FMT_DurationSeconds, timeSpan.TotalSeconds.ToString("0.###")));
                        case DurationUnit.Time:
                        default:
                            timeSpan = TimeSpan.FromSeconds(Math.Round(timeSpan.TotalSeconds, 3));
                            return timeSpan.ToString("g", CultureInfo.CurrentCulture);
                    }
                }

                // Any other value goes through AFValueTypedCell.GetString and is then clipped and
                // cached the same way as a PI object string.
                string text = AFValueTypedCell.GetString(value);

                if (testForSafeString)
                {
                    int maxCharacters = MaxCharactersForScreen(GetGridFont(), GridView, ref text, null);

                    if (text != null && text.Length > maxCharacters)
                    {
                        mSafePaintString = AdjustStringSize(text);
                        return mSafePaintString;
                    }
                }

                return (text);
            }

            // Reached when the value is null, including an AFValue whose inner value is null.
            if (ShowNotApplicable == true)
            {
                return (OSIsoft.AF.UI.Properties.Resources.LABEL_NotApplicable);
            }

            if (ShowNoneEntry == true)
            {
                return (OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry);
            }

            if (ShowAllEntry == true)
            {
                return (OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry);
            }

            if (ShowAnyEntry == true)
            {
                return (OSIsoft.AF.UI.Properties.Resources.LABEL_Any);
            }


            if (value == null)
            {
                if (NullString != null)
                {
                    return (NullString);
                }
                else
                {
                    return (OSIsoft.AF.UI.Properties.Resources.TYPE_Null);
                }
            }

            return (string.Empty);
        }

        /// <summary>
        /// Converts an AFValue to a string.
        /// </summary>
        public virtual string GetPaintString(object value)
        {
            // Never uses or fills the clipped paint-string cache.
            return GetPaintString(value, false);
        }


        /// <summary>
        /// Use this to create a grid alignment.
        /// </summary>
        public virtual StringFormat GetStringFormat(DataGridViewContentAlignment alignment)
        {
            // Returns a new StringFormat for the alignment. PaintContentsSpecial disposes it in
            // its finally blocks.
            return (DrawingHelper.GetCellFormat(alignment));
        }


        internal bool DrawSelected
        {
            get
            {
                // Drawn as selected only with focus, with selection, and when the cell is
                // highlighted or the grid view displays attribute values.
                return HasFocus && Selected && (Highlighted || (GridView != null && GridView.DisplayAttributeValues));
            }
        }

        protected bool RowSelected
        {
            get
            {
                return (OwningRow != null && OwningRow.Selected);
            }
        }

        /// <summary>
        /// Use this to paint the background of the cell, override this
        /// default method to provide a different background paint.
        /// </summary>
        public virtual void PaintBackground(Graphics graphics, Rectangle cellBounds, DataGridViewCellStyle style, Color gridLineColor, bool bHighlightBackgroundOnly)
        {
            // A highlighted cell that is not drawn as selected uses its row's highlight color, and
            // a selected cell uses the style's selection color. Any other cell uses BackBrush,
            // which may be hatched. The fill happens only for selected or highlighted cells, when
            // the caller asks for a full paint, or when a read-only hatch applies. Paint passes
            // true, so plain cells are not filled there.
            Brush backBrush = null;
            try
            {
                bool bDrawSelected = DrawSelected;
                bool bDraw = bDrawSelected || Highlighted;
                if (bDraw)
                {

                    if ((OwningRow != null) && (Highlighted == true) && (bDrawSelected == false))
                    {
                        backBrush = SelectionBackBrush(OwningRow.BackgroundHighlightColor);
                    }
                    else
                    {
                        backBrush = SelectionBackBrush(style.SelectionBackColor);
                    }
                }
                else
                {
                    backBrush = BackBrush(style.BackColor);
                }

                if (bDraw || !bHighlightBackgroundOnly || DisplayReadOnlyHatch)
                {
                    graphics.FillRectangle(backBrush, cellBounds);
                }
            }
            finally
            {
                if (backBrush != null)
                {
                    backBrush.Dispose();
                    backBrush = null;
                }
            }
        }

        /// <summary>
        /// Use this to paint the border of the cell, override this
        /// default method to provide a different border paint.
        /// </summary>
        public virtual void PaintBorder(Graphics graphics, Rectangle cellBounds, DataGridViewCellStyle style, Color gridLineColor)
        {
            // The bounds shift one pixel left so that neighboring cells share a line. Columns get
            // only vertical lines. Cells up to the last visible bitmap column get top and bottom
            // lines, plus a left line in the first and a right line in the last bitmap column, so
            // those columns look like one strip. Other cells get a full rectangle. A detached
            // cell's index of -1 always takes the bitmap branch.
            bool bIsColumn = this is AFGridViewColumn;
            Pen gridLinePen = null;
            try
            {
                gridLinePen = GetGridLinePen(gridLineColor);
                gridLinePen.Alignment = PenAlignment.Center;

                cellBounds.Offset(-1, 0);

                if (bIsColumn)
                {
                    graphics.DrawLine(gridLinePen, cellBounds.Left, cellBounds.Top, cellBounds.Left, cellBounds.Bottom);
                    graphics.DrawLine(gridLinePen, cellBounds.Right, cellBounds.Top, cellBounds.Right, cellBounds.Bottom);
                }
                else if (!bIsColumn && this.ColumnIndex <= LastVisibleBitmapColumnIndex)
                {
                    graphics.DrawLine(gridLinePen, cellBounds.Left, cellBounds.Top, cellBounds.Right, cellBounds.Top);
                    graphics.DrawLine(gridLinePen, cellBounds.Left, cellBounds.Bottom, cellBounds.Right, cellBounds.Bottom);

                    if (FirstBitmapColumn)
                    {
                        graphics.DrawLine(gridLinePen, cellBounds.Left, cellBounds.Top, cellBounds.Left, cellBounds.Bottom);
                    }

                    if (LastBitmapColumn)
                    {
                        graphics.DrawLine(gridLinePen, cellBounds.Right, cellBounds.Top, cellBounds.Right, cellBounds.Bottom);
                    }
                }
                else
                {
                    graphics.DrawRectangle(gridLinePen, cellBounds);
                }
            }
            finally
            {
                if (gridLinePen != null)
                {
                    gridLinePen.Dispose();
                    gridLinePen = null;
                }
            }
        }

        /// <summary>
        /// Use this to paint the content of the cell, override this
        /// default method to provide a different cell content paint.
        /// </summary>
        public virtual void PaintContents(Graphics graphics, Rectangle cellBounds, DataGridViewCellStyle style, Color gridLineColor, bool bFillCellBackground)
        {
            // Plain text drawing, with no link underline.
            PaintContentsSpecial(graphics, cellBounds, style, gridLineColor, bFillCellBackground, false);
        }


        /// <summary>
        /// Use this to paint the content of the cell, override this
        /// default method to provide a different cell content paint.
        /// </summary>
        protected virtual void PaintContentsSpecial(Graphics graphics, Rectangle cellBounds, DataGridViewCellStyle style, Color gridLineColor, bool bFillCellBackground, bool drawLink)
        {
            // Order: checkbox, override column of an overriding row, null image, cell image,
            // uninitialized text in the inactive caption color, then normal text. A null Graphics
            // or an empty cell rectangle draws nothing.
            if (graphics == null)
            {
                return;
            }

            if (cellBounds.Width <= 0 || cellBounds.Height <= 0)
            {
                return;
            }

            bool overrideRow = (OwningRow != null && OwningRow.HasOverride);

            // A bool Value draws a checked or unchecked box, disabled when read-only, and clears
            // the tooltip. Any other value takes its state from the grid's select-all column
            // state, is also disabled for an owning attribute from a template, and shows the value
            // as its tooltip. Nothing else is drawn afterwards.
            if (GridControlType == GridControlType.AFCheckBox)
            {
                CheckBoxState state;

                Point location;

                if (Value is bool)
                {
                    if ((bool)Value)
                    {
                        if (ReadOnly)
                        {
                            state = CheckBoxState.CheckedDisabled;
                        }
                        else
                        {
                            state = CheckBoxState.CheckedNormal;
                        }
                    }
                    else
                    {
                        if (ReadOnly)
                        {
                            state = CheckBoxState.UncheckedDisabled;
                        }
                        else
                        {
                            state = CheckBoxState.UncheckedNormal;
                        }
                    }

                    cellBounds.Inflate(-1, -1);
                    location = GetCheckLocation(cellBounds, CheckBoxRenderer.GetGlyphSize(graphics,  state));
                    CheckBoxRenderer.DrawCheckBox(graphics, location, state);
                    ToolTip = string.Empty;
                }
                else
                {
                    bool readOnly = ReadOnly || this.GridView.OwningAttributeIsFromATemplate;
                    if (GridView.SelectAllColumnState)
                    {
                        if (readOnly)
                        {
                            state = CheckBoxState.CheckedDisabled;
                        }
                        else
                        {
                            state = CheckBoxState.CheckedNormal;
                        }
                    }
                    else
                    {
                        if (readOnly)
                        {
                            state = CheckBoxState.UncheckedDisabled;
                        }
                        else
                        {
                            state = CheckBoxState.UncheckedNormal;
                        }
                    }

                    cellBounds.Inflate(-1, -1);
                    Point glyphCenter = GetCheckLocation(cellBounds, CheckBoxRenderer.GetGlyphSize(graphics, state));
                    CheckBoxRenderer.DrawCheckBox(graphics, glyphCenter, state);
                    ToolTip = (Value != null) ? Value.ToString() : string.Empty;
                }

                return;
            }

            // The owning row draws its override. An excluded attribute gets a tooltip that depends
            // on whether its template is excluded too.
            if (overrideRow && OwningRow.OverrideColumnIndex == this.ColumnIndex)
            {
                OwningRow.DrawOverride(graphics, cellBounds, style);

                AFAttribute afAttribute = Tag as AFAttribute;
                if (afAttribute != null && afAttribute.IsExcluded)
                {
                    if( afAttribute.Template != null && afAttribute.Template.IsExcluded )
                    {
                        ToolTip = String.Format(OSIsoft.AF.UI.Properties.Resources.TT_ExcludedAttributeValue);

                    } else {

                        ToolTip = String.Format(OSIsoft.AF.UI.Properties.Resources.TT_ExcludedAttributeValueNotTemplate);
                    }
                }
            }
            else if (ShowNullImage && Value == null && NullImage != null)
            {
                Point location = GetCenterLocation(cellBounds, NullImage.Size);
                graphics.DrawImage(NullImage, location.X, location.Y);

            }
            else if (Image != null)
            {
                Point location = GetCenterLocation(cellBounds, Image.Size);
                graphics.DrawImage(Image, location.X, location.Y);
            }
            else if (ShowUnitializedCell)
            {
                string paintString = GetPaintString(Value, false);
                if (string.IsNullOrEmpty(paintString))
                {
                    return;
                }
                StringFormat format = null;
                try
                {
                    format = GetStringFormat(style.Alignment);
                    format.FormatFlags |= StringFormatFlags.NoWrap;
                    //Flags
                    TextFormatFlags flags = DrawingHelper.ConvertFlags(format);
                    Font font = StyleFontChanged(style) ? style.Font : GetGridFont();

                    if (drawLink)
                    {
                        font = AFTextBoxCtrl.GetNewStyle(font, font.Style | FontStyle.Underline);
                    }

                    if (ShowWordEllipsis)
                    {
                        flags |= TextFormatFlags.WordEllipsis;
                    }

                    Rectangle rect = cellBounds;

                    Color color = SystemColors.InactiveCaptionText;

                    DrawText(graphics, paintString, font, rect, color, flags | TextFormatFlags.NoPrefix, GridView);
                }
                finally
                {
                    if (format != null)
                    {
                        format.Dispose();
                        format = null;
                    }
                }
            }
            else
            {
                // Nothing is drawn for empty text unless a filled background is requested. With
                // focus and no fill, selected cells in a selected row and highlighted cells use
                // the selection fore color, and a highlighted but unselected cell uses the row's
                // highlight fore color. With a fill, DrawFilledBackground picks both colors.
                string paintString = GetPaintString(Value, false);
                if (string.IsNullOrEmpty(paintString) && !bFillCellBackground)
                {
                    return;
                }
                Color foreColor = style.ForeColor;
                if (HasFocus && !bFillCellBackground)
                {
                    if ((Selected && RowSelected) || Highlighted)
                    {
                        foreColor = style.SelectionForeColor;

                        if (OwningRow != null && Highlighted == true && Selected == false)
                        {
                            foreColor = OwningRow.ForegroundHighlightColor;
                        }
                    }
                }
                else if (bFillCellBackground)
                {
                    DrawFilledBackground(graphics, cellBounds, style, ref foreColor);
                }

                if (string.IsNullOrEmpty(paintString))
                {
                    return;
                }
                StringFormat format = null;
                try
                {


                    format = GetStringFormat(style.Alignment);
                    format.FormatFlags |= StringFormatFlags.NoWrap;

                    // draw image and shift draw string area to the right.
                    Rectangle textRectangle = cellBounds;
                    // The tree image is drawn at its bounds, and the text area shifts right by the
                    // image box's width.
                    if (ShowTreeImage && TreeImage != null)
                    {
                        Rectangle rectImage = TreeImageBounds(cellBounds);
                        int width = rectImage.Width;
                        textRectangle = new Rectangle(cellBounds.Left + width,
                                                        cellBounds.Top,
                                                        cellBounds.Width - width,
                                                        cellBounds.Height);
                        graphics.DrawImage(TreeImage, rectImage.Location);
                    }

                    //Flags
                    TextFormatFlags flags = DrawingHelper.ConvertFlags(format);
                    Font font = StyleFontChanged(style) ? style.Font : GetGridFont();

                    if (ShowWordEllipsis)
                    {
                        flags |= TextFormatFlags.WordEllipsis;
                    }

                    if (drawLink)
                    {
                        font = AFTextBoxCtrl.GetNewStyle(font, font.Style | FontStyle.Underline);
                    }

                    // In the attribute column of a combo-box grid that displays traits, attributes
                    // that are not among the temporary trait attributes are drawn bold.
                    if (GridControlType == GridControlType.ComboBox && GridView.DisplayingTraits)
                    {
                        if (OwningColumn != null && OwningColumn.ColumnID == GridViewColumnNameIDs.AFAttribute)
                        {
                            IAFAttribute attribute = Tag as IAFAttribute;
                            if (attribute != null && !this.GridView.TempTraitAttributesCreated.Contains(attribute))
                            {
                                font = new Font(font, FontStyle.Bold);
                            }
                        }
                    }

                    DrawText(graphics, paintString, font, textRectangle, foreColor, flags | TextFormatFlags.NoPrefix, GridView);
                }
                finally
                {
                    if (format != null)
                    {
                        format.Dispose();
                        format = null;
                    }
                }
            }
        }

        /// <summary>
        /// Shrinks the rectangle by one pixel at its top-left and centers the glyph. For example,
        /// (10,10,21,17) with a 13x13 glyph becomes (11,11,20,16) and gives the location (14,12).
        /// The horizontal centering uses the glyph's height.
        /// </summary>
        private Point GetCheckLocation(Rectangle rect, Size size)
        {
            rect.Offset(new Point(1, 1));
            rect.Width -= 1;
            rect.Height -= 1;

            Point loc = rect.Location;
            loc.Y = (rect.Top) + ((rect.Height - size.Height) / 2);
            loc.X = (loc.X) + ((rect.Width - size.Height) / 2);
            return loc;
        }

        /// <summary>
        /// Null graphics, empty text or a null font draws nothing. Text longer than 1000 characters
        /// is cut before TextRenderer draws it.
        /// </summary>
        internal static void DrawText(Graphics graphics, string str, Font font, Rectangle stringBounds, Color foreColor, TextFormatFlags flags, Control control)
        {
            if (graphics == null)
            {
                return;
            }

            if (String.IsNullOrEmpty(str))
            {
                return;
            }

            if (font == null)
            {
                return;
            }

            if (str.Length <= kMaximumCharacterCountToDrawInCell)
            {
                TextRenderer.DrawText(graphics, str, font, stringBounds, foreColor, flags);
            }
            else
            {
                TextRenderer.DrawText(graphics, str.Substring(0, kMaximumCharacterCountToDrawInCell), font, stringBounds, foreColor, flags);
            }
        }

        /// <summary>
        /// A selected cell with focus uses the selection colors, and a highlighted cell with an
        /// owning row uses the row's highlight colors. Otherwise it is the style's back color, and
        /// the fore color is left as it is. The fill is always solid, never hatched, and the chosen
        /// fore color is returned through foreColor.
        /// </summary>
        protected void DrawFilledBackground(Graphics graphics, Rectangle cellBounds, DataGridViewCellStyle style, ref Color foreColor)
        {
            Color backColor = style.BackColor;

            if (Selected && HasFocus)
            {
                foreColor = style.SelectionForeColor;
                backColor = style.SelectionBackColor;
            }
            else if (OwningRow != null && Highlighted == true)
            {
                foreColor = OwningRow.ForegroundHighlightColor;
                backColor = OwningRow.BackgroundHighlightColor;
            }

            Brush backBrush = null;
            try
            {
                backBrush = new SolidBrush(backColor);
                graphics.FillRectangle(backBrush, cellBounds);
            }
            finally
            {
                if (backBrush != null)
                {
                    backBrush.Dispose();
                    backBrush = null;
                }
            }
        }

        /// <summary>
        /// The parent's font, then the grid view's, and null when the cell is detached. A null font
        /// makes MaxCharactersForScreen return 100 and DrawText draw nothing.
        /// </summary>
        protected Font GetGridFont()
        {
            Font gridFont = null;
            if (GridViewCellParent != null)
            {
                gridFont = GridViewCellParent.Font;
            }
            else if (GridView != null)
            {
                gridFont = GridView.Font;
            }
            return gridFont;
        }

        /// <summary>
        /// False for a null style or a detached cell. In that case painting uses GetGridFont rather
        /// than the style's font.
        /// </summary>
        protected bool StyleFontChanged(DataGridViewCellStyle style)
        {
            if (style == null)
            {
                return (false);
            }

            bool fontChanged = false;

            if (GridViewCellParent != null)
            {
                fontChanged = GridViewCellParent.StyleFontChanged(style);
            }

            else if (GridView != null)
            {
                fontChanged = GridView.StyleFontChanged(style);
            }

            return fontChanged;
        }

        /// <summary>
        /// Use this to control the painting of the cell.
        /// </summary>
        public virtual void Paint(Graphics graphics, Rectangle cellBounds, DataGridViewCellStyle style, Color gridLineColor, bool bFillCellBackground)
        {
            // For the active control cell only the border is painted. Every other cell gets
            // background, contents and border, in that order. The background is filled only where
            // PaintBackground's own conditions apply.
            if (graphics == null)
            {
                return;
            }

            if (cellBounds.Width <= 0 || cellBounds.Height <= 0)
            {
                return;
            }

            Rectangle clip = cellBounds; 

          
            if (!ActiveControlCellEqual)
            {
                // Paint the background of the cell
                PaintBackground(graphics, clip, style, gridLineColor, true);

                // Paint the cell itself
                PaintContents(graphics, clip, style, gridLineColor, bFillCellBackground);

            }
            // Paint the the border itself
            PaintBorder(graphics, clip, style, gridLineColor);

        }

        /// <summary>
        /// gets and sets the cell width.
        /// </summary>
        public virtual int Width
        {
            // The owning column's width overrides mWidth. In tree mode a fixed-size cell loses the
            // opened/closed image width minus the row's shift. For example, with a column width of
            // 150, an image width of 20 and a shift of 8, the cell width is 138.
            get
            {
                int width = mWidth;
                if (OwningColumn != null)
                {
                    width = OwningColumn.Width;
 
                }
                if (OwningRow != null && this.UseLikeATree && IsFixedSizeCell)  
                {
                    width -= (OwningRow.OpenedClosedImageWidth(false) - OwningRow.ShiftWidth);
                }
                return (width);
            }
            set
            {
                mWidth = value;
            }
        }


        /// <summary>
        /// virtual method to return the height of the cell.
        /// </summary>
        public virtual int Height
        {
            // The owning row's height overrides mHeight.
            get
            {
                if (OwningRow != null)
                {
                    return (OwningRow.Height);
                }
                return (mHeight);
            }
            set
            {
                mHeight = value;
            }
        }

        /// <summary>
        /// Null in the base class, which is what DefaultPropertyValue reports for
        /// RuntimeIdProperty.
        /// </summary>
        protected virtual int[] GetTheRuntimeId()
        {
            return (null);
        }


        /// <summary>
        /// This is a utility method to compute the clickable point of the control,
        /// it returns a point in the control client screens coordinates.
        /// </summary>
        protected System.Windows.Point GetClickablePoint(out bool valid)
        {
            // Takes the cell's center, clamps it into the grid's screen rectangle, and keeps it
            // only if the grid contains that point. For example, the cell (100,200)-(300,220)
            // gives (200,210). When the cell is not visible, the point lies outside, or anything
            // throws, valid stays false and (Int32.MinValue, Int32.MinValue) is returned.
            valid = false;
            System.Windows.Point point = new System.Windows.Point(Int32.MinValue, Int32.MinValue);
            try
            {
                if (!VisibleInParent())
                {
                    return point;
                }

                Rectangle cell = ScreenRelativeBounds;
                Point loc = new Point((cell.Left + cell.Right) / 2, (cell.Top + cell.Bottom) / 2);
                Rectangle gridRect = GetGridScreenCoordinate();
                
                // Check X bounds.
                if (loc.X < gridRect.X)
                {
                    loc.X = gridRect.X;
                }
                if (loc.X > gridRect.Right)
                {
                    loc.X = gridRect.Right;
                }

                // Check Y bounds.
                if (loc.Y < gridRect.Y)
                {
                    loc.Y = gridRect.Y;
                }

                if (loc.Y > gridRect.Bottom)
                {
                    loc.Y = gridRect.Bottom;
                }

                if (!IsPointInGrid(loc))
                {
                    return (point);
                }
                valid = true;
                return (new System.Windows.Point(loc.X, loc.Y));
            }
            catch (Exception)
            {
                valid = false;
            }
            return (point);
        }

        /// <summary>
        /// This is a method for UIA support needed for the standard property identifiers.
        /// Controls such  as Textboxes, DataGrid Cells and DataGridView Cells need to
        /// support all the UIA Property Identifiers.
        /// </summary>
        protected object DefaultPropertyValue(int propertyId)
        {
            // AutomationId by default is pre-pended by parent automation ids, we want it to just be the row and column.
            if (AutomationElementIdentifiers.AutomationIdProperty.Id == propertyId)
            {
                // Only the row and column indexes, for example "3 2", or "-1 -1" for a detached
                // cell.
                return (string.Format("{0} {1}", this.RowIndex, this.ColumnIndex));
            }


            if (AutomationElementIdentifiers.BoundingRectangleProperty.Id == propertyId)
            {
                // Gets the rectangle through GetScreenBounds, which runs on the grid view's
                // thread.
                Rectangle rect = GetScreenBounds();

                return (new System.Windows.Rect(rect.X, rect.Y, rect.Width, rect.Height));
            }

            if (AutomationElementIdentifiers.ControlTypeProperty.Id == propertyId)
            {
                return (ControlType.Custom.Id);
            }

            if (AutomationElementIdentifiers.FrameworkIdProperty.Id == propertyId)
            {
                return ("Custom");
            }

            if (AutomationElementIdentifiers.HasKeyboardFocusProperty.Id == propertyId)
            {
                // Reports Selected as keyboard focus.
                return (Selected);
            }


            if (AutomationElementIdentifiers.IsContentElementProperty.Id == propertyId)
            {
                return (true);
            }

            if (AutomationElementIdentifiers.IsControlElementProperty.Id == propertyId)
            {
                return (true);
            }

            if (AutomationElementIdentifiers.IsEnabledProperty.Id == propertyId)
            {
                // False without a grid view.
                return (GridView != null ? GridView.Enabled : false);
            }

            if (AutomationElementIdentifiers.IsExpandCollapsePatternAvailableProperty.Id == propertyId)
            {
                return (false);
            }

            if (AutomationElementIdentifiers.IsInvokePatternAvailableProperty.Id == propertyId)
            {
                return (false);
            }

            if (AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id == propertyId)
            {
                // Focusable only when the cell is both selectable and visible.
                return (this.Selectable && this.Visible);
            }

            if (AutomationElementIdentifiers.IsOffscreenProperty.Id == propertyId)
            {
                // Offscreen exactly when no valid clickable point exists.
                bool valid = false;
                this.GetClickablePoint(out valid);
                return (!valid);
            }

            if (AutomationElementIdentifiers.ClickablePointProperty.Id == propertyId)
            {
                bool valid = false;
                System.Windows.Point p = this.GetClickablePoint(out valid);
                // Null when there is no valid point, otherwise the X and Y as two doubles.
                if (!valid)
                {
                    return (null);
                }
                return (new double[] { p.X, p.Y });
            }

            if (AutomationElementIdentifiers.IsSelectionItemPatternAvailableProperty.Id == propertyId)
            {
                return (false);
            }

            if (AutomationElementIdentifiers.IsSelectionPatternAvailableProperty.Id == propertyId)
            {
                return (false);
            }

            if (AutomationElementIdentifiers.IsValuePatternAvailableProperty.Id == propertyId)
            {
                return (false);
            }

            if (AutomationElementIdentifiers.NativeWindowHandleProperty.Id == propertyId)
            {
                // A cell has no window of its own, so a zero handle is reported.
                return (IntPtr.Zero);
            }

            if (AutomationElementIdentifiers.ProcessIdProperty.Id == propertyId)
            {
                Process current = Process.GetCurrentProcess();
                if (current != null)
                {
                    return (current.Id);
                }
                return (0);
            }

            if (AutomationElementIdentifiers.RuntimeIdProperty.Id == propertyId)
            {
                return (GetTheRuntimeId());
            }

            // Any other property ID gets null.
            return (null);
        }

        /// <summary>
        /// Gets the rectangle of the screen that the cell occupies.
        /// </summary>
        /// <returns>the cell's current boundaries</returns>
        protected Rectangle GetScreenBounds()
        {
            // Control.Invoke runs the lookup synchronously on the grid view's thread, and the
            // lambda writes the result into bounds. Without a grid view, Rectangle.Empty is
            // returned.
            Rectangle bounds = Rectangle.Empty;
            if (GridView != null)
            {
                GridView.Invoke(new MethodInvoker(() =>
                {
                    bounds = GridView.GetScreenBounds(this);
                }));
            }
            return (bounds);
        }

    }
}
