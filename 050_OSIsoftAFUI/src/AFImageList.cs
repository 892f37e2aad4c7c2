/*
 * Builds and caches the WinForms image lists used to draw AF objects, and turns an AF object plus
 * its display state into a string key into those lists. Each list is made on first access from a
 * bitmap strip in the resources and kept in a static field, so all callers share one instance.
 * ImageIndex maps an object, mostly through its AFIdentity, to a position in the object strip, and
 * GetState collects overlay flags such as dirty, checked out, default, shortcut or connected.
 * InternalGetStateImageKey joins the two into a key of the form "index_state": the first time a
 * key is seen, it draws the overlays onto the base image and adds the result to the list. A key
 * with no state is the bare index, which matches the numeric key names the object lists carry, and
 * the object lists are rescaled in place on lookup when the display scale factor is not 1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
    /// <summary>
    ///	AF image list support.
    /// </summary>
	public static class AFImageList
	{
        // States
        static private ImageList imageListState;
        // Icons
        static private ImageList imageListAFObject16;
        /// <summary>
        /// Object icons in cells 20 wide by 16 high; InitializeImageList right-aligns each
        /// object-strip icon inside the wider cell, and InternalGetStateImageKey draws its overlays
        /// into these cells.
        /// </summary>
        static private ImageList imageListAFObject20;
        // Small
        static private ImageList imageListSmallButton;
        // Extendable
        static private ImageList imageListAFImageMenu;

        #region Images

        // States
        private const int AF_IMAGE_STATE_DIRTY               = 0;
        /// <summary>
        /// The state constants are positions in the afimageState strip, which
        /// InternalGetStateImageKey reads by index. Their order must follow the order of the images
        /// in that strip.
        /// </summary>
        private const int AF_IMAGE_STATE_CHECKED_OUT_BY_ME   = 1;
        private const int AF_IMAGE_STATE_CHECKED_OUT         = 2;
        private const int AF_IMAGE_STATE_NEW                 = 3;
        private const int AF_IMAGE_STATE_HISTORY             = 4;
        private const int AF_IMAGE_STATE_SHORTCUT            = 5;
        private const int AF_IMAGE_STATE_WEAKSHORTCUT        = 6;
        private const int AF_IMAGE_STATE_ISDEFAULT           = 7;
        private const int AF_IMAGE_STATE_DISCONNECT          = 8;
        private const int AF_IMAGE_STATE_FIND                = 9;
        private const int AF_IMAGE_STATE_TEMPLATE            = 10;
        private const int AF_IMAGE_STATE_FOLDER              = 11;
        private const int AF_IMAGE_STATE_CONNECTED           = 12;	// only drawn if connected
        private const int AF_IMAGE_STATE_UNSAVED             = 13;
        private const int AF_IMAGE_STATE_CONNECTED_BUT_UNSUPPORTED = 14;
        // AFObject
        private const int AF_IMAGE_NONE                      =  0;
        /// <summary>
        /// Positions in the afimageObject strip. ImageIndex returns these values, and the object
        /// lists name each image with this number as an invariant-culture string.
        /// </summary>
        private const int AF_IMAGE_SYSTEMS                   =  1;
        private const int AF_IMAGE_SYSTEM                    =  2;   // AFSystem
        private const int AF_IMAGE_LIBRARY                   =  3;   // AFLibrary
        private const int AF_IMAGE_PLUGIN                    =  4;
        private const int AF_IMAGE_PLUGIN_ANALYSISRULE       =  5;
        private const int AF_IMAGE_PLUGIN_DATAREFERENCE      =  6;
        private const int AF_IMAGE_PLUGIN_TIMERULE           =  7;
        private const int AF_IMAGE_PLUGIN_DELIVERYCHANNEL    =  8;
        private const int AF_IMAGE_DATABASE                  =  9;   // AFDatabase
        private const int AF_IMAGE_ELEMENTTEMPLATES          = 10;
        private const int AF_IMAGE_ELEMENTTEMPLATE           = 11;   // AFElementTemplate
        private const int AF_IMAGE_ELEMENTS                  = 12;
        private const int AF_IMAGE_BASEELEMENT               = 13;   // AFBaseElement abstract class
        /// <summary>
        /// Shares position 13 with AF_IMAGE_BASEELEMENT, so both names select the same icon.
        /// </summary>
        private const int AF_IMAGE_ELEMENT                   = 13;   // AFElement
        private const int AF_IMAGE_ATTRIBUTETEMPLATES        = 14;
        private const int AF_IMAGE_ATTRIBUTETEMPLATE         = 15;   // AFAttributeTemplate
        private const int AF_IMAGE_ATTRIBUTES                = 16;
        private const int AF_IMAGE_ATTRIBUTE                 = 17;   // AFAttribute
        private const int AF_IMAGE_TRANSFER                  = 18;
        private const int AF_IMAGE_TRANSFER_SEARCH           = 19;
        private const int AF_IMAGE_TABLES                    = 20;
        private const int AF_IMAGE_TABLE                     = 21;   // AFTable
        private const int AF_IMAGE_CATEGORY                  = 22;   // AFCategory
        private const int AF_IMAGE_CATEGORY_ELEMENT          = 23;   // AFElementSpecialization
        private const int AF_IMAGE_CATEGORY_ATTRIBUTE        = 24;   // AFAttributeSpecialization
        private const int AF_IMAGE_CATEGORY_REFERENCE_TYPE   = 25;   // AFRefTypeSpecialization
        private const int AF_IMAGE_CATEGORY_TABLE            = 26;   // AFTableSpecialization
        private const int AF_IMAGE_CATEGORY_VIEW             = 27;   // AFViewSpecialization
        private const int AF_IMAGE_CATEGORY_ANALYSIS         = 28;   // AFAnalysisSpecialization
        private const int AF_IMAGE_ENUMERATIONSETS           = 29;
        private const int AF_IMAGE_ENUMERATIONSET            = 30;   // AFEnumerationSet
        private const int AF_IMAGE_ENUMERATIONVALUE          = 31;   // AFEnumerationValue
        private const int AF_IMAGE_REFERENCETYPES            = 32;
        private const int AF_IMAGE_REFERENCETYPE             = 33;   // AFRefType
        private const int AF_IMAGE_VIEWS                     = 34;
        private const int AF_IMAGE_VIEW                      = 35;   // AFView
        private const int AF_IMAGE_MODELS                    = 36;
        private const int AF_IMAGE_MODEL                     = 37;   // AFModel
        private const int AF_IMAGE_ANALYSIS                  = 38;   // AFAnalysis
        private const int AF_IMAGE_LAYER                     = 39;   // abstract AFLayer
        private const int AF_IMAGE_CASE                      = 40;   // AFCase
        private const int AF_IMAGE_PORTS                     = 41;
        private const int AF_IMAGE_PORT                      = 42;   // AFPort
        private const int AF_IMAGE_CONNECTION                = 43;
        private const int AF_IMAGE_RESULT                    = 44;
        private const int AF_IMAGE_RESULT_INPUT              = 45;
        private const int AF_IMAGE_RESULT_OUTPUT             = 46;
        private const int AF_IMAGE_ADJUSTMENT                = 47;
        private const int AF_IMAGE_ADJUSTMENT_INPUT          = 48;
        private const int AF_IMAGE_ADJUSTMENT_OUTPUT         = 49;
        private const int AF_IMAGE_UOMDATABASE               = 50;   // AFUOMDatabase
        private const int AF_IMAGE_UOMCLASS                  = 51;   // AFUOMClass
        private const int AF_IMAGE_UOM                       = 52;   // AFUOM
        private const int AF_IMAGE_PIPOINTS_TEMPLATE         = 53;
        private const int AF_IMAGE_PIPOINT_TEMPLATE          = 54;
        private const int AF_IMAGE_PIPOINTS                  = 55;
        private const int AF_IMAGE_PIPOINT                   = 56;
        private const int AF_IMAGE_MODEL_TEMPLATE            = 57;
        /// <summary>
        /// Reached both from ImageIndex(object), for an element template whose Type is 16, and from
        /// identity 4179 in the switch.
        /// </summary>
        private const int AF_IMAGE_TRANFER_TEMPLATE          = 58;
        private const int AF_IMAGE_CASE_TEMPLATE             = 59;
        private const int AF_IMAGE_ELEMENTTEMPLATE_INSTANCE  = 60;
        private const int AF_IMAGE_UNITS                     = 61;
        private const int AF_IMAGE_UNIT                      = 62;
        private const int AF_IMAGE_PROPERTY                  = 63;
        private const int AF_IMAGE_SEARCH                    = 64;
        private const int AF_IMAGE_CONTACTS                  = 65;
        private const int AF_IMAGE_CONTACT                   = 66;
        private const int AF_IMAGE_CONTACTTEMPLATES          = 67;
        private const int AF_IMAGE_CONTACTTEMPLATE           = 68;
        private const int AF_IMAGE_NOTIFICATION              = 69;
        private const int AF_IMAGE_PAGE_PREVIOUS             = 70;
        private const int AF_IMAGE_PAGE_NEXT                 = 71;
        private const int AF_IMAGE_ANALYSISTEMPLATES         = 72;
        private const int AF_IMAGE_ANALYSISTEMPLATE          = 73;
        private const int AF_IMAGE_EVENTFRAMES               = 74;
        private const int AF_IMAGE_EVENTFRAME                = 75;
        private const int AF_IMAGE_EVENTFRAME_TEMPLATE       = 76;
        private const int AF_IMAGE_NOTIFICATIONTEMPLATE      = 77;
        private const int AF_IMAGE_NOTIFICATIONTEMPLATES     = 78;
        private const int AF_IMAGE_ELEMENT_OTHER             = 79;
        private const int AF_IMAGE_ELEMENT_MEASUREMENT       = 80;
        private const int AF_IMAGE_ELEMENT_FLOW              = 81;
        private const int AF_IMAGE_ELEMENT_BOUNDARY          = 82;
        private const int AF_IMAGE_SYSTEM_COLLECTIVE         = 83;
        private const int AF_IMAGE_TEMPLATES                 = 84; // AFTemplateList
        private const int AF_IMAGE_CASETEMPLATES             = 85;
        private const int AF_IMAGE_EVENTFRAMETEMPLATES       = 86;
        private const int AF_IMAGE_MODELTEMPLATES            = 87;
        private const int AF_IMAGE_TRANSFERTEMPLATES         = 88;
        private const int AF_IMAGE_PISERVER                  = 89;
        private const int AF_IMAGE_PICOLLECTIVE              = 90;
        private const int AF_IMAGE_TABLECONNECTIONS          = 91;
        private const int AF_IMAGE_TABLECONNECTION           = 92;
        private const int AF_IMAGE_MODELANALYSIS             = 93;
        private const int AF_IMAGE_MODELANALYSISTEMPLATES    = 94;
        private const int AF_IMAGE_MODELANALYSISTEMPLATE     = 95;
        private const int AF_IMAGE_SECURITY_IDENTITIES       = 96;
        private const int AF_IMAGE_SECURITY_IDENTITY         = 97;
        private const int AF_IMAGE_SECURITY_MAPPINGS         = 98;
        private const int AF_IMAGE_SECURITY_MAPPING          = 99;
        private const int AF_IMAGE_DIGITAL_STATE_SET         = 100;
        private const int AF_IMAGE_ATTRIBUTETEMPLATE_EXCLUDED                = 101;
        private const int AF_IMAGE_ATTRIBUTETEMPLATE_EXCLUDED_PIPOINTS       = 102;
        private const int AF_IMAGE_ATTRIBUTETEMPLATE_EXCLUDED_PIPOINT        = 103;
        /// <summary>
        /// The only object-image position visible outside this class; the others are private.
        /// </summary>
        internal const int AF_IMAGE_PROTOCOL_TRANSFER                        = 104;
        private const int AF_IMAGE_CATEGORY_NOTIFICATIONRULE                 = 105;
        // Not a UOM Group - since that is also used for actual groupings
        private const int AF_IMAGE_UOMGROUP                                  = 106;

        #region Small images
        // Enabled/Disabled
        public const int AF_IMAGE_SMALL_BUTTON_FIRST    = 0;
        /// <summary>
        /// Positions in the 14×14 afimageSmallButton strip, shared with the SmallButtonIndex enum
        /// further down.
        /// </summary>
        public const int AF_IMAGE_SMALL_BUTTON_PREVIOUS = 1;
        public const int AF_IMAGE_SMALL_BUTTON_NEXT     = 2;
        public const int AF_IMAGE_SMALL_BUTTON_LAST     = 3;
        public const int AF_IMAGE_SMALL_BUTTON_ELLIPSIS = 4;
        public const int AF_IMAGE_SMALL_BUTTON_PROPERTIES = 5;
        public const int AF_IMAGE_SMALL_BUTTON_NEW      = 6;
        public const int AF_IMAGE_SMALL_BUTTON_DELETE   = 7;
        public const int AF_IMAGE_SMALL_BUTTON_FIND     = 8;
        public const int AF_IMAGE_SMALL_BUTTON_CALENDAR = 9;
        public const int AF_IMAGE_SMALL_BUTTON_MENU_RIGHT = 10;
        public const int AF_IMAGE_SMALL_BUTTON_MENU_DOWN  = 11;
        public const int AF_IMAGE_SMALL_BUTTON_MENU_LEFT  = 12;
        public const int AF_IMAGE_SMALL_BUTTON_CHECK    = 13;
        public const int AF_IMAGE_SMALL_BUTTON_MOVE_DOWN = 14;
        public const int AF_IMAGE_SMALL_BUTTON_MOVE_UP  = 15;
        public const int AF_IMAGE_SMALL_BUTTON_PARENT_CHILD = 16;
        public const int AF_IMAGE_SMALL_BUTTON_REFRESH      = 17;
        public const int AF_IMAGE_SMALL_BUTTON_HOME         = 18;
        public const int AF_IMAGE_SMALL_BUTTON_HORIZONTAL_RIGHT_ARROW = 19;
        public const int AF_IMAGE_SMALL_BUTTON_HORIZONTAL_LEFT_ARROW = 20;
        public const int AF_IMAGE_SMALL_BUTTON_HORIZONTAL_DOUBLE_RIGHT_ARROW = 21;
        public const int AF_IMAGE_SMALL_BUTTON_HORIZONTAL_DOUBLE_LEFT_ARROW = 22;
        public const int AF_IMAGE_SMALL_BUTTON_DELETE_ALL = 23;
        public const int AF_IMAGE_SMALL_BUTTON_ALTERNATE_FIND = 24;
        public const int AF_IMAGE_SMALL_BUTTON_RESTORE_DEFAULTS = 25;
        public const int AF_IMAGE_SMALL_BUTTON_GO_TO_PREVIOUS = 26;
        public const int AF_IMAGE_SMALL_BUTTON_GO_TO_NEXT = 27;
        public const int AF_IMAGE_SMALL_BUTTON_REMOVE = 28;
        #endregion Small images
        #endregion Images

        #region AFObject ImageList
        /// <summary>
        /// AFImageList.ImageListAFObject16
        /// </summary>
        static public ImageList ImageListAFObject16
        {
            // Created on the first read and cached, so later reads return the same list.
            get
            {
                if (imageListAFObject16 == null)
                {
                    // Magenta pixels in the strip become transparent. The 16×16 size decides how
                    // AddStrip cuts the strip.
                    imageListAFObject16 = new ImageList()
                    {
                        ColorDepth = ColorDepth.Depth8Bit,
                        ImageSize = new Size(16, 16),
                        TransparentColor = Color.Magenta
                    };
                    Bitmap _bitmap = Properties.Resources.afimageObject;
                    // AddStrip splits the bitmap into 16-pixel-wide images in left-to-right order.
                    // ImageList throws if the strip's height is not 16 or its width is not a
                    // multiple of 16.
                    imageListAFObject16.Images.AddStrip(_bitmap);
                    // Each image is named by its position ("0", "1", ...). InvariantCulture keeps
                    // these names identical to the keys built later by GetStatelessImageKey and
                    // InternalGetStateImageKey, whatever the thread culture.
                    for (int i = 0; i < imageListAFObject16.Images.Count; ++i)
                    {
						imageListAFObject16.Images.SetKeyName(i, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
                return imageListAFObject16;
            }
        }
		/// <summary>
		/// AFImageList.ImageList20
		/// </summary>
		static public ImageList ImageListAFObject20
        {
            // Unlike the 16-pixel list, the images here do not come straight from AddStrip.
            // InitializeImageList pads every object icon to the list width and names it by
            // position.
            get
            {
                if (imageListAFObject20 == null)
                {
                    imageListAFObject20 = new ImageList()
                    {
                        ColorDepth = ColorDepth.Depth8Bit,
                        ImageSize = new Size(20, 16),
                        TransparentColor = Color.Magenta
                    };
                    // InitializeImageList clears the new list and fills it from the object strip,
                    // so the list is complete before it is first returned.
                    InitializeImageList(imageListAFObject20);
                }
                return imageListAFObject20;
            }
        }

        /// <summary>
        /// AFImageList.ImageListState
        /// </summary>
        static public ImageList ImageListState
        {
            // The state overlays carry no key names; InternalGetStateImageKey reads them only by
            // their AF_IMAGE_STATE_* positions.
            get
            {
                if (imageListState == null)
                {
                    imageListState = new ImageList()
                    {
                        ColorDepth = ColorDepth.Depth8Bit,
                        ImageSize = new Size(16, 16),
                        TransparentColor = Color.Magenta
                    };
                    // Cut into 16×16 images in the same way as the object strip.
                    Bitmap _bitmap = Properties.Resources.afimageState;
                    imageListState.Images.AddStrip(_bitmap);
                }
                return imageListState;
            }
        }
        #endregion AFObject ImageList

        /// <summary>
        /// AFImageList.ImageSmallButton
        /// </summary>
        static public ImageList ImageListSmallButton
        {
            // The 14×14 small-button images are addressed by the AF_IMAGE_SMALL_BUTTON_* constants
            // and SmallButtonIndex.
            get
            {
                if (imageListSmallButton == null)
                {
                    imageListSmallButton = new ImageList()
                    {
                        ColorDepth = ColorDepth.Depth8Bit,
                        ImageSize = new Size(14, 14),
                        TransparentColor = Color.Magenta
                    };
                    Bitmap _bitmap = Properties.Resources.afimageSmallButton;
                    imageListSmallButton.Images.AddStrip(_bitmap);
                }
                return imageListSmallButton;
            }
        }

        /// <summary>
        /// AFImageList.imageListAFImageMenu 
		/// </summary>
        static public ImageList AFImageMenu
        {
            get
            {
                if (imageListAFImageMenu == null)
                {
                    // Unlike the other lists, this one uses 24-bit colour.
                    imageListAFImageMenu = new ImageList()
                    {
                        ColorDepth = ColorDepth.Depth24Bit,
                        ImageSize = new Size(16, 16),
                        TransparentColor = Color.Magenta
                    };
                    Bitmap _bitmap = Properties.Resources.afimageMenu;
                    imageListAFImageMenu.Images.AddStrip(_bitmap);
                    // The extension strip is added after the base menu strip, so its images take
                    // the indices that follow the last image of the first strip.
                    Bitmap _bitmap2 = Properties.Resources.afimageMenuExtension;
                    imageListAFImageMenu.Images.AddStrip(_bitmap2);
                }
                return imageListAFImageMenu;
            }
        }

        /// <summary>
        /// Positions of the images in the small-button strip (<see cref="ImageListSmallButton"/>),
        /// as the pages and dialogs use them: 5 the browse button beside a text box, 6 New, 7
        /// Delete, 8 Find, 14/15 down/up, 17 Refresh, ...
        /// </summary>
        public enum SmallButtonIndex
        {
            /// <summary>
            /// The values mirror the AF_IMAGE_SMALL_BUTTON_* constants: File uses the ellipsis
            /// image (4) and HidePane/ShowPane use the right and left menu arrows (10, 12).
            /// MoveSelected/MoveAll use the single and double right arrows (19, 21), and
            /// SelectAttributes uses the alternate find image (24).
            /// </summary>
            File = 4,
            /// <summary>
            /// Browse shares the value 5 with ManageServers and SecurityMapping, so turning 5 back
            /// into a name with Enum.ToString can give any of the three.
            /// </summary>
            Browse = 5,
            New = 6,
            Delete = 7,
            Search = 8,
            HidePane = 10,
            ShowPane = 12,
            DownArrow = 14,
            UpArrow = 15,
            Refresh = 17,
            MoveSelected = 19,
            MoveAll = 21,
            DeleteAll = 23,
            SelectAttributes = 24,
            /// <summary>The button that opens the server list (a browse button).</summary>
            ManageServers = Browse,
            /// <summary>The button that picks the account of a security mapping (a browse button).</summary>
            SecurityMapping = Browse,
        }

        /// <summary>
        /// AFImageList.IsValidSmallButtonImageIndex
		/// </summary>
        static public bool IsValidSmallButtonImageIndex(int imageIndex)
        {
            // A negative index is rejected before the list is touched.
            if (imageIndex < 0)
                return false;
            bool result = false;
            // Reading the property builds the small-button list if it does not exist yet, so this
            // check can trigger the resource load.
            ImageList imageList = AFImageList.ImageListSmallButton;
            // Valid indices run from 0 to Count - 1; an index equal to Count is already out of
            // range.
            if (imageList != null && imageIndex < imageList.Images.Count)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// AFImageList.GetStatelessImageKey
		/// </summary>
        static public string GetStatelessImageKey(ImageList imagelist, object obj)
        {
            // Only the shared 16-pixel object list is rescaled here; any other list goes straight
            // to the key computation.
            if (imagelist == AFImageList.ImageListAFObject16)
            {
                // After ImageSize is set to the scaled size, this width test fails on later calls
                // as long as the scaled width differs from 16, so the images are not resized a
                // second time.
                if (imagelist.ImageSize.Width == 16 && AFOperations.scaleFactor != 1.0f)
                {
                    // Keys and resized images are collected before Clear removes every entry, then
                    // re-added in the same order under the same names, so existing numeric keys
                    // still resolve.
                    List<Bitmap> images = new List<Bitmap>();
                    List<String> keys = new List<String>();
                    for (int i = 0; i < imagelist.Images.Count; i++)
                    {
                        keys.Add(imagelist.Images.Keys[i]);
                        images.Add(AFOperations.ResizeImage(imagelist.Images[i], 0, 0, false));
                    }
                    imagelist.ImageSize = AFOperations.ScaleSize(new Size(16, 16));
                    imagelist.Images.Clear();
                    for (int i = 0; i < images.Count; i++)
                    {
                        imagelist.Images.Add(keys[i], images[i]);
                    }
                }
            }
            // The key is only the object's base index, e.g. "17". An unmapped object gets index -1
            // and so the key "-1", which matches no name set on the object lists.
            int index = AFImageList.ImageIndex(obj);
            return index.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

		/// <summary>
		/// AFImageList.GetStateImageKey
		/// </summary>
		static public string GetStateImageKey(ImageList imagelist, object obj)
        {
            // Passes 0 as the base index, which the four-argument overload treats as "derive it
            // from obj", and passes no parent.
            return GetStateImageKey(imagelist, obj, null, 0);
        }
        /// <summary>
        /// AFImageList.GetStateImageKey
		/// </summary>
        static public string GetStateImageKey(ImageList imagelist, object obj, object parent)
        {
            // The parent feeds the shortcut and weak-shortcut tests in GetState; the base index is
            // again derived from obj.
            return GetStateImageKey(imagelist, obj, parent, 0);
        }

        /// <summary>
        /// AFImageList.GetStateImageKey
		/// </summary>
        static public string GetStateImageKey(ImageList imagelist, object obj, int baseImageIndex)
        {
            // Any positive baseImageIndex replaces the icon derived from obj, while the state
            // flags still come from obj.
            return GetStateImageKey(imagelist, obj, null, baseImageIndex);
        }

        /// <summary>
        /// AFImageList.GetStateImageKey - optionally adds the dirty state of the parent.
        /// </summary>
        static internal string GetStateImageKey(ImageList imagelist, object obj, object parent, int baseImageIndex, bool combineParentDirtyState)
        {
            // Any base index of 0 or below is replaced by ImageIndex(obj), so index 0
            // (AF_IMAGE_NONE) can never be asked for directly. A result of -1 still reaches
            // InternalGetStateImageKey and gives the plain key "-1".
            if (baseImageIndex <= 0)
                baseImageIndex = AFImageList.ImageIndex(obj);
            AFImageState objState = GetState(obj, parent);
            // The parent's flags are added only when combining was requested, the parent is dirty
            // by AFHelper.IsDirty, and obj is not dirty itself. GetDirtyState can add Dirty,
            // CheckedOutByMe or CheckedOut, and only the highest of these is drawn, so a dirty
            // parent shows its dirty mark on a child that is only checked out.
            if ((objState & AFImageState.Dirty) == 0 && combineParentDirtyState
                && parent != null && AFHelper.IsDirty(parent))
            {
                objState |= GetDirtyState(parent);
            }
            return InternalGetStateImageKey(imagelist, obj, parent, baseImageIndex, objState);
        }

        /// <summary>
		/// AFImageList.GetStateImageKey
		/// </summary>
		static public string GetStateImageKey(ImageList imagelist, object obj, object parent, int baseImageIndex)
        {
            // Same as the internal five-argument overload with combining turned off: only obj's
            // own state is used.
            if (baseImageIndex <= 0)
                baseImageIndex = AFImageList.ImageIndex(obj);
            AFImageState objState = GetState(obj, parent);
            return InternalGetStateImageKey(imagelist, obj, parent, baseImageIndex, objState);
        }

        /// <summary>
        /// AFImageList.GetStateImageKeyForParentList
        /// </summary>
        static internal string GetStateImageKeyForParentList(ImageList imagelist, object obj, object child)
        {
            // The state is computed with no parent, so GetState never adds shortcut flags here.
            // The IsDefault flag added below marks which entry in a list of possible parents is
            // the child's actual parent.
            int index = AFImageList.ImageIndex(obj);
            AFImageState objState = GetState(obj, null);
            if (child is AFElement)
            {
                if (obj != null)
                {
                    // obj counts as the element's parent when it equals child.Parent, or, when
                    // Parent is null, when it equals the element's Database.
                    if (Equals(obj, ((AFElement) child).Parent)
                        || (((AFElement) child).Parent == null
                            && Equals(obj, ((AFElement) child).Database)))
                    {
                        objState |= AFImageState.IsDefault;
                    }
                }
            }
            if (child is AFEventFrame)
            {
                if (obj != null)
                {
                    // Same test as for elements, applied to an event frame's Parent and Database.
                    if (Equals(obj, ((AFEventFrame)child).Parent)
                        || (((AFEventFrame)child).Parent == null
                            && Equals(obj, ((AFEventFrame)child).Database)))
                    {
                        objState |= AFImageState.IsDefault;
                    }
                }
            }
            // Always uses the index derived from obj; unlike the GetStateImageKey overloads, no
            // base index can be supplied here.
            return InternalGetStateImageKey(imagelist, obj, null, index, objState);
        }

        /// <summary>
        /// AFImageList.InternalGetStateImageKey
		/// </summary>
		static internal string InternalGetStateImageKey(ImageList imagelist, object obj, object parent, int baseImageIndex, AFImageState objState)
        {
            // Same one-time rescale as in GetStatelessImageKey, applied to the shared 20-pixel
            // list and its 20×16 size.
            if (imagelist == AFImageList.ImageListAFObject20)
            {
                if (imagelist.ImageSize.Width == 20 && AFOperations.scaleFactor != 1.0f)
                {
                    List<Bitmap> images = new List<Bitmap>();
                    List<String> keys = new List<String>();
                    for (int i = 0; i < imagelist.Images.Count; i++)
                    {
                        keys.Add(imagelist.Images.Keys[i]);
                        images.Add(AFOperations.ResizeImage(imagelist.Images[i], 0, 0, false));
                    }
                    imagelist.ImageSize = AFOperations.ScaleSize(new Size(20, 16));
                    imagelist.Images.Clear();
                    for (int i = 0; i < images.Count; i++)
                    {
                        imagelist.Images.Add(keys[i], images[i]);
                    }
                }
            }
            AFImageState state = objState;
            string key;
            // With no state flags, no list, or a negative base index, the plain numeric key is
            // returned and nothing is drawn or cached. This matches the keys set on the object
            // lists, e.g. index 17 gives "17".
            if (imagelist == null || state == AFImageState.None || baseImageIndex < 0)
            {
                key = baseImageIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);
                return key;
            }
            // Initialize images in the list, if not already there
            if (imagelist.Images.Count <= 0)
            {
                // A list passed in with no images is filled from the object strip, each icon
                // padded to this list's width. If it is still empty afterwards, an empty key is
                // returned.
                InitializeImageList(imagelist);
                if (imagelist.Images.Count <= 0)
                    return String.Empty;		// unlikely!
            }

            // The cache key joins the base index and the integer value of the state flags; e.g.
            // index 17 with a state whose integer value is 3 gives "17_3". Each distinct
            // combination is drawn once and found by ContainsKey on later calls.
            key = baseImageIndex.ToString(System.Globalization.CultureInfo.InvariantCulture) + "_" + ((int)state).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (!imagelist.Images.ContainsKey(key))
            {
                // The overlays are drawn onto the bitmap that ResizeImage returns for the base
                // index, and that bitmap is stored under the new key. baseImageIndex must be below
                // Images.Count or the ImageList indexer throws.
                Bitmap bimg = AFOperations.ResizeImage(imagelist.Images[baseImageIndex], 0, 0, false);
                Graphics g = Graphics.FromImage(bimg);
                // Right-side overlays are placed at the list width minus this scaled 16-pixel
                // width, which lines them up with the right edge of the cell. Left-side overlays
                // go at (0, 0).
                int width = AFOperations.ScaleInt(16);

                // Dirty, CheckedOutByMe, CheckedOut and New share the top-left spot, so only the
                // first one present in that order is drawn; e.g. Dirty together with
                // CheckedOutByMe shows just the dirty mark.
                if ((state & AFImageState.Dirty) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_DIRTY], 0, 0, false), new Point(0, 0));
                }
                else if ((state & AFImageState.CheckedOutByMe) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_CHECKED_OUT_BY_ME], 0, 0, false), new Point(0, 0));
                }
                else if ((state & AFImageState.CheckedOut) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_CHECKED_OUT], 0, 0, false), new Point(0, 0));
                }
                else if ((state & AFImageState.New) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_NEW], 0, 0, false), new Point(0, 0));
                }
                // Disconnect is tested on its own, so it is drawn at the left on top of whichever
                // of the four marks above was drawn.
                if ((state & AFImageState.Disconnect) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_DISCONNECT], 0, 0, false), new Point(0, 0));
                }
                // History goes on the right side, independent of the left-side marks.
                if ((state & AFImageState.History) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_HISTORY], 0, 0, false), new Point(imagelist.ImageSize.Width - width, 0));
                }
                // Shortcut takes precedence over WeakShortcut; only one of the two is drawn.
                if ((state & AFImageState.Shortcut) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_SHORTCUT], 0, 0, false), new Point(imagelist.ImageSize.Width - width, 0));
                }
                else if ((state & AFImageState.WeakShortcut) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_WEAKSHORTCUT], 0, 0, false), new Point(imagelist.ImageSize.Width - width, 0));
                }
                // IsDefault, Find, Template and Folder are each tested on their own and drawn at
                // the same right-side spot, so later ones are painted over earlier ones.
                if ((state & AFImageState.IsDefault) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_ISDEFAULT], 0, 0, false), new Point(imagelist.ImageSize.Width - width, 0));
                }
                if ((state & AFImageState.Find) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_FIND], 0, 0, false), new Point(imagelist.ImageSize.Width - width, 0));
                }
                if ((state & AFImageState.Template) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_TEMPLATE], 0, 0, false), new Point(imagelist.ImageSize.Width - width, 0));
                }
                if ((state & AFImageState.Folder) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_FOLDER], 0, 0, false), new Point(imagelist.ImageSize.Width - width, 0));
                }
                // The connection and unsaved marks are drawn last at (0, 0), so they sit on top of
                // any left-side mark drawn earlier.
                if ((state & AFImageState.Connected) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_CONNECTED], 0, 0, false), new Point(0, 0));
                }
                if ((state & AFImageState.Unsaved) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_UNSAVED], 0, 0, false), new Point(0, 0));
                }
                if ((state & AFImageState.ConnectedButUnsupported) != 0)
                {
                    g.DrawImage(AFOperations.ResizeImage(AFImageList.ImageListState.Images[AF_IMAGE_STATE_CONNECTED_BUT_UNSUPPORTED], 0, 0, false), new Point(0, 0));
                }

                // The Graphics object is released before the finished bitmap is handed to the
                // list.
                g.Dispose();
                // Adding the image under its key caches the composite. The list grows with each
                // new index/state pair, and a later rescale block resizes and re-adds these
                // composites along with the base icons.
                imagelist.Images.Add(key, bimg);
            }
            return key;
        }

        /// <summary>
        /// AFElement related -
        /// AFImageList.GetDirtyState, IAFTransactable only.
        /// </summary>
        static private AFImageState GetDirtyState(object obj)
        {
            // Returns at most one flag: Dirty first, then CheckedOutByMe, then CheckedOut whenever
            // any check-out info exists. An object that is not IAFTransactable gives None.
            AFImageState state = AFImageState.None;
            IAFTransactable transactable = obj as IAFTransactable;
            if (transactable != null)
            {
                if (transactable.IsDirty)
                {
                    state |= AFImageState.Dirty;
                }
                else if (transactable.CheckOutInfo != null
                    && transactable.CheckOutInfo.IsCheckedOutToMe)
                {
                    state |= AFImageState.CheckedOutByMe;
                }
                else if (transactable.CheckOutInfo != null)
                {
                    state |= AFImageState.CheckedOut;
                }
            }
            return state;
        }

        /// <summary>
        /// AFImageList.GetState
        /// </summary>
        static private AFImageState GetState(object obj, object parent)
		{
            AFImageState state = AFImageState.None;
            // An object that AFHelper.AFValid rejects gets no flags, so its key falls back to the
            // bare index.
            if (!AFValid(obj))
                return state;
            // Each block below tests obj for its own type and ORs in flags, so the result is the
            // union of every block that matches.
            try
            {
                #region IAFTransactable
				// The same precedence as GetDirtyState: dirty, then checked out to the current
				// user, then checked out to anyone.
				IAFTransactable transactable = obj as IAFTransactable;
                if (transactable != null && transactable.IsDirty)
                {
                    state |= AFImageState.Dirty;
                }
				else if (transactable != null && transactable.CheckOutInfo != null
                    && transactable.CheckOutInfo.IsCheckedOutToMe)
                {
                    state |= AFImageState.CheckedOutByMe;
                }
				else if (transactable != null && transactable.CheckOutInfo != null)
                {
                    state |= AFImageState.CheckedOut;
                }
                #endregion IAFTransactable
				#region IAFHistory
				IAFVersionable history = obj as IAFVersionable;
                // History is flagged only when the version info reports more than one version, not
                // merely when versioning is present.
                if (history != null && history.Version != null && history.Version.HasMultipleVersions)
                {
                    state |= AFImageState.History;
                }
				#endregion IAFHistory
				#region PISystem
				PISystem system = obj as PISystem;
                if (system != null)
                {
					// A connected PISystem is marked Connected; being the default system adds
					// IsDefault on top.
					if (system.ConnectionInfo.IsConnected)
                    {
                        state |= AFImageState.Connected;
                    }
                    if (AFHelper.IsDefaultPISystem(system))
                    {
                        state |= AFImageState.IsDefault;
                    }
                }
				#endregion PISystem
				#region PIServer
				PIServer server = obj as PIServer;
                if (server != null)
                {
					if(server.ConnectionInfo.IsConnected)
                    {
                        // A connected server that AFHelper.UnsupportedVersion rejects gets
                        // ConnectedButUnsupported instead of Connected, never both. A server that
                        // is not connected gets neither flag.
                        if (!AFHelper.UnsupportedVersion(server))
                        {
                            state |= AFImageState.Connected;
                        }
                        else
                        {
                            state |= AFImageState.ConnectedButUnsupported;
                        }
                    }
                    if (AFHelper.IsDefaultPIServer(server))
                    {
                        state |= AFImageState.IsDefault;
                    }
                }
				#endregion PIServer
				#region PICollectiveMember
				PICollectiveMember co = obj as PICollectiveMember;
                if (co != null)
                {
                    if (co.IsConnected)
                    {
                        state |= AFImageState.Connected;
                    }
                    // The primary member of a collective is shown with the default mark.
                    if (co.ServerRole == AF.Collective.AFServerRole.Primary)
                    {
                        state |= AFImageState.IsDefault;
                    }
                }
				#endregion PICollectiveMember
				#region AFCollectiveMember
				AF.Collective.AFCollectiveMember collaborationCp = obj as AF.Collective.AFCollectiveMember;
                if (collaborationCp != null)
                {
                    // Connected wins. Disconnect is added only when the member is neither
                    // connected nor available.
                    if (collaborationCp.IsConnected)
                    {
                        state |= AFImageState.Connected;
                    }
                    else if (!collaborationCp.IsAvailable)
                    {
                        state |= AFImageState.Disconnect;
                    }
                    if (collaborationCp.ServerRole == AF.Collective.AFServerRole.Primary)
                    {
                        state |= AFImageState.IsDefault;
                    }
                }
				#endregion AFCollectiveMember
				#region AFDatabase
				AFDatabase database = obj as AFDatabase;
                // Databases, attribute templates, attributes and ports each get IsDefault when the
                // matching AFHelper default test accepts them.
                if (database != null && AFHelper.IsDefaultDatabase(database))
                {
                    state |= AFImageState.IsDefault;
                }
				#endregion AFDatabase
				#region AFAttributeTemplate
				AFAttributeTemplate attributeT = obj as AFAttributeTemplate;
                if (attributeT != null && AFHelper.IsDefaultAttributeTemplate(attributeT))
                {
                    state |= AFImageState.IsDefault;
                }
				#endregion AFAttributeTemplate
				#region AFAttribute
				AFAttribute attribute = obj as AFAttribute;
                if (attribute != null && AFHelper.IsDefaultAttribute(attribute))
                {
                    state |= AFImageState.IsDefault;
                }
				#endregion AFAttribute
				#region AFPort and AFChildPort
				AFPort port = obj as AFPort;
                if (port != null && AFHelper.IsDefaultPort(port))
                {
                    state |= AFImageState.IsDefault;
                }
				#endregion AFPort and AFChildPort
				#region AFUOM
				UOM uom = obj as UOM;
                if (AFValid(uom))
                {
                    // A unit of measure is marked default when it is the canonical UOM of its own
                    // class.
                    if (uom.Equals(uom.Class.CanonicalUOM))
                    {
                        state |= AFImageState.IsDefault;
                    }
                }
                #endregion AFUOM
                #region AFElement
                if (obj is AFElement)
                {
                    AFElement element = obj as AFElement;
                    if (element != null && AFValid(parent))
                    {
                        // An AFElements collection passed as the parent is replaced by the object
                        // that owns it, so the tests below compare the element with that owner.
                        if (parent is AFElements)
                            parent = AFHelper.GetOwningObject(parent);
                        // Under an element or database parent, the element is a shortcut when that
                        // parent is not its real one: its Parent when it has one, otherwise its
                        // Database. E.g. an element whose Parent is X, shown under Y, gets
                        // Shortcut.
                        if ((parent is AFElement || parent is AFDatabase)
                            && ((element.Parent != null && !Equals(parent, element.Parent))
                                || (element.Parent == null && !Equals(parent, element.Database))))
                        {
                            state |= AFImageState.Shortcut;
                        }
                        else if (AFHelper.IsActualEventFrame(parent))
                        {
                            AFEventFrame eventFrame = parent as AFEventFrame;
                            if (element.Equals(eventFrame.PrimaryReferencedElement))
                                state |= AFImageState.IsDefault;
                            state |= AFImageState.WeakShortcut;
                        }
                    }
                }
                #endregion AFElement
				#region AFEventFrame
				if (obj is AFEventFrame)
                {
                    AFEventFrame eventFrame = obj as AFEventFrame;
                    if(eventFrame != null && AFValid(parent))
                    {
                        // As with elements, an AFEventFrames collection parent is replaced by its
                        // owner before the comparison.
                        if (parent is AFEventFrames)
                            parent = AFHelper.GetOwningObject(parent);
                        if (AFHelper.IsActualEventFrame(parent))
                        {
                            // Under an event frame, a root event frame, or one whose own Parent is
                            // a different frame, is shown as a shortcut.
                            if (eventFrame.IsRoot 
                                || (eventFrame.Parent != null && !Equals(parent, eventFrame.Parent))
                                )
                            {
                                state |= AFImageState.Shortcut;
                            }
                        }
                    }
                }
                #endregion AFEventFrame
				#region AFSearchBase
				AFSearchBase search = obj as AFSearchBase;
                // AFSearchResult is tested before the general search types, so its branch wins:
                // Find, plus Unsaved when no persisted data exists.
                if (obj is AFSearchResult)
                {
                    state |= AFImageState.Find;
                    if (!(obj as AFSearchResult).PersistedDataExists)
                    {
                        state |= AFImageState.Unsaved;
                    }
                }
                else if (obj is AFBaseSearches)
				{
                    state |= AFImageState.Find;
                }
                else if (search != null)
                {
                    state |= AFImageState.Find;
					// A search marked SpecialInternalUse never gets the Unsaved mark, even when
					// nothing is persisted.
					if (!search.PersistedDataExists && !search.SpecialInternalUse)
						state |= AFImageState.Unsaved;
				}
				#endregion AFSearchBase
				#region AFList Searches
				IAFList list = obj as IAFList;
                // A list whose identity value is 2 gets the Find mark; lists with other identities
                // get no flag from this block.
                if (list != null && (int)list.Identity == 2)
                {
                    state |= AFImageState.Find;
                }
				#endregion AFList Searches
			}
			catch
            {
                // Corrupted connection information may cause exceptions.
                state |= AFImageState.Disconnect;
            }
            // On an exception, the flags set before the failing block are kept and Disconnect is
            // added to them.
            return state;
        }

        /// <summary>
        /// AFImageList.ImageIndex
		/// </summary>
		static public int ImageIndex(object obj)
        {
            // The identity from AFHelper decides the index, except for the object-specific
            // overrides that follow. A search collection uses the identity of its items instead.
            AFIdentity afidentity = AFHelper.GetIdentity(obj);
            if (obj is AFBaseSearches)
            {
                afidentity = ((AFBaseSearches)obj).ItemIdentity;
            }
            // For identity 8257, a search result with a known contents identity takes its icon
            // from that identity. These calls pass an AFIdentity, so they go straight to the
            // switch, which maps 8257 itself to AF_IMAGE_SEARCH.
            if ((int)afidentity == 8257)
            {
                AFSearchResult searchResult = obj as AFSearchResult;
                if (searchResult != null && AFIdentity.Unknown != searchResult.SearchContentsIdentity)
                {
                    return AFImageList.ImageIndex(searchResult.SearchContentsIdentity);
                }
                else
                {
                    return AFImageList.ImageIndex(afidentity);
                }
            }
            else if ((int)afidentity == 2
                || (int)afidentity == 1
                )
            {
                // For identities 1 and 2, an IAFList takes the icon of its item identity. Any
                // other object with those identities falls through, and the switch maps it to
                // AF_IMAGE_SEARCH.
                if (obj is IAFList)
                {
                    return AFImageList.ImageIndex(((IAFList)obj).ItemIdentity);
                }
            }

            // Element templates are split by kind. The tests run in order and the first match
            // returns.
            if ((int)afidentity == 47)
            {
                AFElementTemplate elementTemplate = obj as AFElementTemplate;
                // A missing or deleted template is not inspected further and gets the plain
                // element-template icon (11).
                if (elementTemplate == null || elementTemplate.IsDeleted)
                {
                    return AF_IMAGE_ELEMENTTEMPLATE;
                }
                // A template whose Type value is 16 gets the transfer-template icon before
                // InstanceType is looked at.
                if ((int)elementTemplate.Type == 16)
                {
                    return AF_IMAGE_TRANFER_TEMPLATE;
                }
                if (elementTemplate.InstanceType == typeof(AFModel))
                {
                    return AF_IMAGE_MODEL_TEMPLATE;
                }
                if (elementTemplate.InstanceType == typeof(AFEventFrame))
                {
                    return AF_IMAGE_EVENTFRAME_TEMPLATE;
                }
                if (elementTemplate.InstanceType == typeof(AFCase))
                {
                    return AF_IMAGE_CASE_TEMPLATE;
                }
                // Any template not caught above gets the instance icon (60), not
                // AF_IMAGE_ELEMENTTEMPLATE (11).
                return AF_IMAGE_ELEMENTTEMPLATE_INSTANCE;
            }

            AFPlugIn plugin = null;
            AFAttribute afAttribute = obj as AFAttribute;
            // A live attribute whose data-reference plug-in is named exactly "PI Point" or "PI
            // Point Array" gets a PI point icon. The name test is case-sensitive, and any other
            // plug-in falls through to the identity switch.
            if (afAttribute != null && !afAttribute.IsDeleted)
            {
                plugin = afAttribute.DataReferencePlugIn;
                if (plugin != null && plugin.Name == "PI Point")
                {
                    return AF_IMAGE_PIPOINT;
                }
                if (plugin != null && plugin.Name == "PI Point Array")
                {
                    return AF_IMAGE_PIPOINTS;
                }
            }
            AFAttributeTemplate afAttributeTemplate = obj as AFAttributeTemplate;
            if (afAttributeTemplate != null && !afAttributeTemplate.IsDeleted)
            {
                plugin = afAttributeTemplate.DataReferencePlugIn;
                // Excluded attribute templates always return one of three excluded icons chosen by
                // plug-in name. Included ones return only for the two PI point plug-ins and
                // otherwise fall through.
                if (afAttributeTemplate.IsExcluded)
                {
                    if (plugin != null && plugin.Name == "PI Point")
                    {
                        return AF_IMAGE_ATTRIBUTETEMPLATE_EXCLUDED_PIPOINT;
                    }
                    if (plugin != null && plugin.Name == "PI Point Array")
                    {
                        return AF_IMAGE_ATTRIBUTETEMPLATE_EXCLUDED_PIPOINTS;
                    }
                    return AF_IMAGE_ATTRIBUTETEMPLATE_EXCLUDED;
                }
                else
                {
                    if (plugin != null && plugin.Name == "PI Point")
                    {
                        return AF_IMAGE_PIPOINT_TEMPLATE;
                    }
                    if (plugin != null && plugin.Name == "PI Point Array")
                    {
                        return AF_IMAGE_PIPOINTS_TEMPLATE;
                    }
                }
            }
            PISystem pisystem = obj as PISystem;
            // Systems and servers that belong to a collective get the collective icons instead of
            // their single-server ones.
            if (pisystem != null && !pisystem.IsDeleted && pisystem.Collective != null)
            {
                return AF_IMAGE_SYSTEM_COLLECTIVE;
            }
            PIServer piserver = obj as PIServer;
            if (piserver != null && !piserver.IsDeleted && piserver.Collective != null)
            {
                return AF_IMAGE_PICOLLECTIVE;
            }
            // An enumeration set tied to a PIServer gets the digital-state-set icon.
            if ((obj is AFEnumerationSet) && ((AFEnumerationSet)obj).PIServer != null)
            {
                return AF_IMAGE_DIGITAL_STATE_SET;
            }
            if (obj is PIIdentity)
            {
                return AF_IMAGE_SECURITY_IDENTITY;
            }
            if (obj is PIIdentityMapping)
            {
                return AF_IMAGE_SECURITY_MAPPING;
            }
            AFAnalysis afAnalysis = obj as AFAnalysis;
            if (afAnalysis != null && !afAnalysis.IsDeleted)
            {
                // Analyses that target a model do not return here: afidentity is overwritten with
                // 12304, which the switch maps to AF_IMAGE_MODELANALYSIS. Other analyses keep
                // their own identity.
                if (afAnalysis.HasTarget && afAnalysis.Target is AFModel)
                {
                    afidentity = (AFIdentity)12304;
                }
            }
            AFAnalysisTemplate afAnalysisTemplate = obj as AFAnalysisTemplate;
            if (afAnalysisTemplate != null && !afAnalysisTemplate.IsDeleted)
            {
                if (afAnalysisTemplate.HasTarget)
                {
                    AFElementTemplate elementTarget = afAnalysisTemplate.Target;
                    if (elementTarget != null && !elementTarget.IsDeleted && elementTarget.InstanceType == typeof(AFModel))
                    {
                        // Likewise, an analysis template whose target template creates AFModel
                        // instances is mapped through 12308 to AF_IMAGE_MODELANALYSISTEMPLATE.
                        afidentity = (AFIdentity)12308;
                    }
                }
            }
            return ImageIndex(afidentity);
        }

        /// <summary>
        /// AFImageList.ImageIndex
        /// </summary>
        static public int ImageIndex(AFIdentity afidentity)
        {
            // Any identity not listed leaves -1. Several identities can share one image; e.g. 12
            // and 13 both give AF_IMAGE_DATABASE (9).
            int index = -1;
            switch ((int)afidentity)
            {
				case 4:
					index = AF_IMAGE_SYSTEMS;
					break;
				case 3:
				case 85:
					index = AF_IMAGE_SYSTEM;
					break;
				case 54:
				case 55:
					index = AF_IMAGE_LIBRARY;
					break;
				case 4161:
					index = AF_IMAGE_PLUGIN;
					break;
				case 18:
				case 65:
				case 66:
					index = AF_IMAGE_PLUGIN_ANALYSISRULE;
					break;
				case 43:
				case 69:
				case 70:
					index = AF_IMAGE_PLUGIN_DATAREFERENCE;
					break;
				case 67:
				case 68:
				case 81:
					index = AF_IMAGE_PLUGIN_TIMERULE;
					break;
				case 44:
				case 71:
				case 72:
					index = AF_IMAGE_PLUGIN_DELIVERYCHANNEL;
					break;
				case 12:
				case 13:
					index = AF_IMAGE_DATABASE;
					break;
				case 48:
					index = AF_IMAGE_ELEMENTTEMPLATES;
					break;
				case 28:
				case 46:
					index = AF_IMAGE_ELEMENTS;
					break;
				case 45:
				case 4142:
					index = AF_IMAGE_ELEMENT;
					break;
				case 26:
					index = AF_IMAGE_ATTRIBUTETEMPLATES;
					break;
				case 25:
					index = AF_IMAGE_ATTRIBUTETEMPLATE;
					break;
				case 23:
				case 24:
					index = AF_IMAGE_ATTRIBUTES;
					break;
				case 22:
				case 4120:
					index = AF_IMAGE_ATTRIBUTE;
					break;
				case 83:
				case 4123:
				case 8219:
					index = AF_IMAGE_TRANSFER;
					break;
				case 8220:
					index = AF_IMAGE_TRANSFER_SEARCH;
					break;
				case 80:
					index = AF_IMAGE_TABLES;
					break;
				case 79:
					index = AF_IMAGE_TABLE;
					break;
				case 4131:
					index = AF_IMAGE_CATEGORY;
					break;
				case 34:
				case 35:
					index = AF_IMAGE_CATEGORY_ELEMENT;
					break;
				case 32:
				case 33:
					index = AF_IMAGE_CATEGORY_ATTRIBUTE;
					break;
				case 36:
				case 37:
					index = AF_IMAGE_CATEGORY_REFERENCE_TYPE;
					break;
				case 38:
				case 39:
					index = AF_IMAGE_CATEGORY_TABLE;
					break;
				case 30:
				case 31:
					index = AF_IMAGE_CATEGORY_ANALYSIS;
					break;
				case 50:
					index = AF_IMAGE_ENUMERATIONSETS;
					break;
				case 49:
					index = AF_IMAGE_ENUMERATIONSET;
					break;
				case 51:
					index = AF_IMAGE_ENUMERATIONVALUE;
					break;
				case 76:
					index = AF_IMAGE_REFERENCETYPES;
					break;
				case 75:
					index = AF_IMAGE_REFERENCETYPE;
					break;
				case 56:
					index = AF_IMAGE_MODEL;
					break;
				case 16:
				case 17:
					index = AF_IMAGE_ANALYSIS;
					break;
				case 52:
				case 53:
					index = AF_IMAGE_LAYER;
					break;
				case 29:
				case 4125:
				case 4126:
					index = AF_IMAGE_CASE;
					break;
				case 74:
					index = AF_IMAGE_PORTS;
					break;
				case 73:
					index = AF_IMAGE_PORT;
					break;
				case 40:
				case 41:
					index = AF_IMAGE_CONNECTION;
					break;
				case 77:
				case 78:
					index = AF_IMAGE_RESULT;
					break;
				case 14:
				case 15:
					index = AF_IMAGE_ADJUSTMENT;
					break;
				case 5:
					index = AF_IMAGE_UOMDATABASE;
					break;
				case 8:
				case 9:
				case 10:
				case 11:
					index = AF_IMAGE_UOMCLASS;
					break;
				case 6:
				case 7:
					index = AF_IMAGE_UOM;
					break;
				case 95:
				case 4100:
				case 4102:
				case 12380:
				case 12381:
					index = AF_IMAGE_PIPOINT;
					break;
				case 4179:
					index = AF_IMAGE_TRANFER_TEMPLATE;
					break;
				case 47:
					index = AF_IMAGE_ELEMENTTEMPLATE_INSTANCE;
					break;
				case 1:
				case 2:
				case 8257:
					index = AF_IMAGE_SEARCH;
					break;
				case 60:
				case 116:
					index = AF_IMAGE_CONTACTS;
					break;
				case 42:
				case 59:
				case 115:
				case 4138:
					index = AF_IMAGE_CONTACT;
					break;
				case 62:
					index = AF_IMAGE_CONTACTTEMPLATES;
					break;
				case 61:
					index = AF_IMAGE_CONTACTTEMPLATE;
					break;
				case 57:
				case 58:
				case 109:
				case 114:
					index = AF_IMAGE_NOTIFICATION;
					break;
				case 4097:
					index = AF_IMAGE_PAGE_PREVIOUS;
					break;
				case 4098:
					index = AF_IMAGE_PAGE_NEXT;
					break;
				case 21:
					index = AF_IMAGE_ANALYSISTEMPLATES;
					break;
				case 20:
					index = AF_IMAGE_ANALYSISTEMPLATE;
					break;
				case 88:
					index = AF_IMAGE_EVENTFRAMES;
					break;
				case 87:
				case 4184:
					index = AF_IMAGE_EVENTFRAME;
					break;
				case 4183:
					index = AF_IMAGE_EVENTFRAME_TEMPLATE;
					break;
				case 89:
				case 110:
					index = AF_IMAGE_NOTIFICATIONTEMPLATE;
					break;
				case 113:
				case 4186:
					index = AF_IMAGE_NOTIFICATIONTEMPLATES;
					break;
				case 84:
				case 86:
					index = AF_IMAGE_SYSTEM_COLLECTIVE;
					break;
				case 4117:
					index = AF_IMAGE_TEMPLATES;
					break;
				case 4128:
					index = AF_IMAGE_CASETEMPLATES;
					break;
				case 8279:
					index = AF_IMAGE_EVENTFRAMETEMPLATES;
					break;
				case 4152:
					index = AF_IMAGE_MODELTEMPLATES;
					break;
				case 4180:
					index = AF_IMAGE_TRANSFERTEMPLATES;
					break;
				case 91:
				case 93:
					index = AF_IMAGE_PISERVER;
					break;
				case 90:
				case 92:
					index = AF_IMAGE_PICOLLECTIVE;
					break;
				case 97:
					index = AF_IMAGE_TABLECONNECTIONS;
					break;
				case 96:
					index = AF_IMAGE_TABLECONNECTION;
					break;
				case 12304:
					index = AF_IMAGE_MODELANALYSIS;
					break;
				case 12309:
					index = AF_IMAGE_MODELANALYSISTEMPLATES;
					break;
				case 12308:
					index = AF_IMAGE_MODELANALYSISTEMPLATE;
					break;
				case 100:
				case 101:
					index = AF_IMAGE_SECURITY_IDENTITY;
					break;
				case 102:
				case 103:
					index = AF_IMAGE_SECURITY_MAPPING;
					break;
				case 111:
				case 118:
					index = AF_IMAGE_CATEGORY_NOTIFICATIONRULE;
					break;
				case 220:
				case 221:
					index = AF_IMAGE_UOMGROUP;
					break;
				default:
					break;
			}
            return index;
        }

        /// <summary>
        /// AFImageList.PropertyIndex
		/// </summary>
		static public int PropertyIndex
        {
            get
            {
                // Exposes AF_IMAGE_PROPERTY (63), which no identity in the switch maps to.
                return AF_IMAGE_PROPERTY;
            }
        }

        /// <summary>
        /// AFImageList.InitializeImageList
		/// </summary>
		static private void InitializeImageList(ImageList imagelist)
        {
            // The target cell width is the scaled form of the list's current width; the icons keep
            // their own height.
            int width = AFOperations.ScaleInt(imagelist.ImageSize.Width);
            // Existing images, including any cached composites, are removed so the list holds only
            // the freshly padded icons.
            imagelist.Images.Clear();
			// A temporary 16×16 list cuts the object strip into icons; it is disposed in the
			// finally block.
			ImageList templist = new ImageList()
            {
                ColorDepth = ColorDepth.Depth8Bit,
                ImageSize = new Size(16, 16),
                TransparentColor = Color.Magenta
            };
            Bitmap _bitmap = Properties.Resources.afimageObject;
            templist.Images.AddStrip(_bitmap);
            Graphics g = null;
            try
            {
                for (int i = 0; i < templist.Images.Count; ++i)
                {
                    Image img = templist.Images[i];
                    img = AFOperations.ResizeImage(img, 0, 0, false);
                    // Each icon is drawn right-aligned into a bitmap of the target width. E.g. a
                    // 16-wide icon in a 20-wide cell starts at x = 4, leaving the four left
                    // columns empty.
                    Bitmap bimg = new Bitmap(width, img.Height);
                    g = Graphics.FromImage(bimg);
                    g.DrawImage(img, new Point(width - img.Width, 0));
                    g.Dispose();
                    // g is set back to null after each dispose, so the finally block disposes only
                    // a Graphics left open when an exception interrupts the loop.
                    g = null;
                    // The images are named by position, matching the numeric keys that
                    // ImageIndex-based lookups produce.
                    imagelist.Images.Add(i.ToString(System.Globalization.CultureInfo.InvariantCulture), bimg);
                }
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                    g = null;
                }
                if (templist != null)
                {
                    templist.Dispose();
                    templist = null;
                }
            }
        }

        static private bool AFValid(object inObj)
        {
            // Validity is judged only by AFHelper.AFValid.
            return AFHelper.AFValid(inObj);
        }

        /// <summary>
        /// AFImageList.SetupImageList
		/// </summary>
		static internal ImageList SetupImageList(ColorDepth depth, Size size, Bitmap image)
        {
            // Wraps the single strip in a list and builds the image list from it.
            return SetupImageList(depth, size, new List<Bitmap>() { image });
        }

        /// <summary>
        /// AFImageList.SetupImageList
		/// </summary>
		static internal ImageList SetupImageList(ColorDepth depth, Size size, List<Bitmap> images)
        {
			// Builds a new list on every call and caches nothing. No TransparentColor is set;
			// magenta is made transparent in each source bitmap instead.
			var returnImageList = new ImageList()
            {
                ColorDepth = depth,
                ImageSize = AFOperations.ScaleSize(size)
            };

            foreach (var image in images)
            {
                // MakeTransparent changes the caller's bitmap in place, so the passed-in images
                // are altered too.
                image.MakeTransparent(Color.Magenta);
                // The strips are appended in list order, so indices run on from one bitmap to the
                // next. Each resized strip must split into whole images of the scaled size, or
                // AddStrip throws.
                returnImageList.Images.AddStrip(AFOperations.ResizeImage(image, 0, 0, true, true));
            }
            return returnImageList;
        }
    }
}
