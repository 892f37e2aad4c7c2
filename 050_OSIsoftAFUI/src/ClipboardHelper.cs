/*
 * Builds and reads clipboard and drag-and-drop data for AF objects, PI points and lists of them,
 * and decides whether that data may be pasted or dropped onto a target. On export,
 * GetClipboardString walks a single object, an IAFList or another list. It collects each item's
 * persist string or path, works out the PI system, database and identity the items share, and puts
 * the header's text in front. SetClipboardFormats and GetClipboardData then store plain text,
 * header text and the full string under separate clipboard formats. On import, the header text
 * gives the identity and element type that ValidDropTarget, ValidListTarget and CanDrop match
 * against a target's identity, and GetClipboardContentsObject resolves each stored path back into
 * objects. The only shared state is the system clipboard and the constant format names;
 * modifier-key helpers read Shift, Ctrl and Alt for drag operations.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Cut, copy and paste helper class.
    /// </summary>
    internal static class ClipboardHelper
    {
        /// <summary>
        /// Key to retrieve and AF Object on the clipboard
        /// </summary>
        private const string ksAFClipboardID = "AFClipboardData";
        /// <summary>
        /// Key to retrieve and AF Object header on the clipboard
        /// </summary>
        private const string ksAFClipboardHeaderID = "AFClipboardDataHeader";

        /// <summary>
        /// Substitute keyword for the database's path during serialization.
        /// </summary>
        private const string ksDatabaseSubstitute = "%DB%";
        /// <summary>
        /// Database keyword used by databases to indicate a specific database
        /// </summary>
        private const string ksDatabase = "AFDatabase";

        /// <summary>
        /// Joins the header text to the item list and each item to the next in the strings
        /// GetClipboardString builds. For example, items "a" and "b" become "a\nb" after the header
        /// line.
        /// </summary>
        private const string ksObjectSeparator = "\n";

        /// <summary>
        /// Key state flag of the shift key during a drag operation.
        /// </summary>
        private const int MK_SHIFT = 4;
        /// <summary>
        /// Key state flag of the control key during a drag operation.
        /// </summary>
        private const int MK_CONTROL = 8;
        /// <summary>
        /// Key state flag of the alt key during a drag operation.
        /// </summary>
        private const int MK_ALT = 32;

        /// <summary>		
        /// Determines if the link key is on for dragging.		
        /// Typically, the drop effect is based off of the drag providers effect.		
        /// However, there are some cases in which we may want to change 		
        /// the drop effect from being Move to Copy, associated with the link flag.		
        /// </summary>		
        /// <param name="drgevent">the DragEventArgs that has been passed into the provider.</param>		
        /// <returns>true if the link flag is on</returns>		
        public static bool LinkModifierIsOn(DragEventArgs drgevent)
        {
            // Mask off the shift, control and alt keys
            int modifierKeys = MK_SHIFT | MK_CONTROL | MK_ALT;

            // Only the Shift, Ctrl and Alt bits are compared, so mouse-button bits in KeyState
            // have no effect. Every combination counts as linking except Shift alone (4) or Ctrl
            // alone (8). No modifier (0), Ctrl+Shift (12) and Alt (32) all return true.
            bool isLinkModifier = ((drgevent.KeyState & modifierKeys) != MK_SHIFT &&
                                          (drgevent.KeyState & modifierKeys) != MK_CONTROL);

            return isLinkModifier;
        }

        /// <summary>
        /// Returns true if the modifier for linking is down (used for Drag operations)
        /// </summary>
        /// <returns></returns>
        public static bool LinkModifierIsOn()
        {
            // Same rule as the DragEventArgs overload, but it reads the keys held right now
            // through Control.ModifierKeys, so it needs no drag event.
            const Keys modifierKeys = Keys.Control | Keys.Shift | Keys.Alt;
            Keys modifier = Control.ModifierKeys;

            // Example: Ctrl+Shift masks to Control|Shift, which matches neither single key, so the
            // result is true; Ctrl alone gives false.
            bool isLinkModifier = ((modifier & modifierKeys) != Keys.Shift &&
                                   (modifier & modifierKeys) != Keys.Control);

            return isLinkModifier;
        }

        /// <summary>		
        /// Determines if the move key is on for dragging.		
        /// Typically, the drop effect is based off of the drag providers effect.		
        /// However, there are some cases in which we may want to change 		
        /// the drop effect from being Copy to Move.
        /// Neither OLE or .NET allow this in the drag operations.
        /// </summary>		
        /// <param name="drgevent">the DragEventArgs that has been passed into the provider.</param>		
        /// <returns>true if the move flag is on</returns>		
        public static bool MoveModifierIsOn(DragEventArgs drgevent)
        {
            // Mask off the shift, control and alt keys
            int modifierKeys = MK_SHIFT | MK_CONTROL | MK_ALT;

            // True only when Shift is the sole modifier held. Shift+Ctrl (12) or Shift+Alt (36)
            // gives false, and mouse-button bits are masked out first.
            bool isMoveModifier = ((drgevent.KeyState & modifierKeys) == MK_SHIFT);

            return isMoveModifier;
        }

        /// <summary>
        /// Returns true if the modifier for moving is down (used for Drag operations)
        /// </summary>
        /// <returns></returns>
        public static bool MoveModifierIsOn()
        {
            const Keys modifierKeys = Keys.Control | Keys.Shift | Keys.Alt;

            // Same Shift-only test applied to the keys currently held instead of an event's key
            // state.
            bool isMoveModifier = ((Control.ModifierKeys & modifierKeys) == Keys.Shift);

            return isMoveModifier;
        }

        /// <summary>
        /// Determines if the key event is the "Select All" key press.
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>        
        public static bool IsHighlightAllKey(Keys keyData)
        {
            // This is an exact match, so keyData must hold only A plus Control. Ctrl+Shift+A or
            // Ctrl+Alt+A returns false.
            return (keyData == (Keys.A | Keys.Control));
        }

        #region Clipboard Support

        internal static string ObjectSeparator => ksObjectSeparator;

        /// <summary>
        /// Export a simple string to the clipboard.
        /// </summary>
        /// <param name="str">String to place in clipboard.</param>
        internal static void SetSimpleClipboard(string str)
        {
            // Null or empty text returns early, so whatever is already on the clipboard stays
            // there.
            if (String.IsNullOrEmpty(str))
                return;
            
            // Only the Text format is set, so this content gives no AF header and
            // IsAFObjectOnClipboard stays false.
            DataObject obj = new DataObject();
            obj.SetData(DataFormats.Text, str);
            // Use SetDataObject - Overload (2) to copy from app to app.
            Clipboard.SetDataObject(obj, true);
        }

        /// <summary>
        /// Import a simple string from the data object.
        /// </summary>
        /// <param name="dataObject">The source data object</param>
        /// <returns>The text held by the data object.</returns>
        internal static string GetTextFrom(DataObject dataObject)
        {
            // Gives string.Empty for a null data object. It gives null when the object has no Text
            // format or holds a non-string there, because of the as cast.
            string strText = string.Empty;

            if (dataObject != null)
            {
                strText = dataObject.GetData(DataFormats.Text) as string;
            }

            return strText;
        }

        #region Import/Export functionality

        /// <summary>
        /// Sets the standard text and AFIdentifier clipboard formats for the specified object.
        /// </summary>
        public static void SetClipboardFormats(Object inObj, string text)
        {
            // With null turned into empty, the Text format is always written as a string once a
            // header exists below.
            if(text == null)
                text = string.Empty;
            ClipboardExportHeader header;
            string objectString;
            //Retrieves the clipboard string and populates the correct ClipboardExportHeader
            string persistedString = GetClipboardString(inObj, out header, false, out objectString);
            IDataObject dataObject = null;
            
            //if the header is null, then there is nothing valid in inObj
            if (header == null)
            {
                // Falls back to plain text only when there is some. With empty text, the clipboard
                // is left as it was.
                if (!string.IsNullOrEmpty(text))
                {
                    dataObject = new DataObject();
                    dataObject.SetData(DataFormats.Text, text);
                    Clipboard.SetDataObject(dataObject, true);
                }
                return;
            }
            
            AFHelper.GetIdentityString(header.AFIdentity);

            dataObject = new DataObject();
            // The caller's text, not the object paths, becomes the Text format here; the
            // parameterless overload uses the path list instead.
            dataObject.SetData(DataFormats.Text, text);
            // The header format gets the path-pass header. The AFClipboardID string set below
            // starts with its own header text, and GetClipboardObject and GetClipboardContents
            // parse that one.
            dataObject.SetData(AFClipboardHeaderID, header.ToString());

            //Get Serialized Object
            objectString = GetClipboardString(inObj, out header, true);

            // When nothing was persisted, only the Text and header formats are written.
            // IsAFObjectHeaderOnClipboard is then true while IsAFObjectOnClipboard is false.
            if (string.IsNullOrEmpty(objectString) == false)
            {
                dataObject.SetData(AFClipboardID, objectString);
            }
            Clipboard.SetDataObject(dataObject, true);
        }

        /// <summary>
        /// Sets the standard text and AFIdentifier clipboard formats for the specified object.
        /// </summary>
        public static void SetClipboardFormats(Object inObj)
        {
            ClipboardExportHeader header;
            string objectString;
            //Retrieves the clipboard string and populates the correct ClipboardExportHeader
            string persistedString = GetClipboardString(inObj, out header, false, out objectString);
            // Both the path-form item list and a header are needed. A single object with no path
            // still gets a header with count 1, so the empty-text check is what stops it here.
            if (string.IsNullOrEmpty(objectString) || header == null)
                return;

            string identityString = AFHelper.GetIdentityString(header.AFIdentity);

            IDataObject dataObject = new DataObject();
            // Text holds only the item paths joined by the separator, with no header, so a paste
            // into another program gets readable paths.
            dataObject.SetData(DataFormats.Text, objectString);
            dataObject.SetData(AFClipboardHeaderID, header.ToString());
            
            //Get Serialized Object
            persistedString = GetClipboardString(inObj, out header, true);

            if (string.IsNullOrEmpty(persistedString) == false)
            {
                dataObject.SetData(AFClipboardID, persistedString);
            }
            // Passing true to SetDataObject keeps the data on the clipboard after this application
            // exits.
            Clipboard.SetDataObject(dataObject, true);
        }

        /// <summary>
        /// Gets the clipboard object
        /// </summary>
        /// <param name="header">The clipboard header information</param>
        /// <returns>The list of AFObjects, pis, etc., for this operation</returns>
        public static object GetClipboardObject(out ClipboardExportHeader header)
        {
            // header stays null on every early return, so callers can test it to learn whether
            // anything was parsed.
            header = null;

            // This checks the full data format, not the header format, because the objects are
            // rebuilt from the persisted string.
            if (IsAFObjectOnClipboard == false)
                return null;

            // Non-string data or an empty string yields null here.
            string persistedClipboardString = Clipboard.GetData(AFClipboardID) as string;
            if (string.IsNullOrEmpty(persistedClipboardString))
                return null;

            // The header is rebuilt from the full persisted string, whose leading text was written
            // by ClipboardExportHeader.ToString in GetClipboardString.
            header = new ClipboardExportHeader();
            header.InitializeExport(persistedClipboardString);

            // May return a single object, a list, or null, and throws InvalidOperationException
            // when a stored path cannot be found or added.
            return ClipboardHelper.GetClipboardContentsObject(header);
        }

        /// <summary>
        /// Determines if serialized AF objects are on the clipboard.
        /// </summary>
        /// <returns>true if AF object data is on the clipboard.</returns>
        public static bool IsAFObjectOnClipboard
        {
            get { return Clipboard.ContainsData(AFClipboardID); }
        }

        /// <summary>
        /// Determines if an AF object header is on the clipboard.
        /// </summary>
        /// <returns>true if an AF object header is on the clipboard.</returns>
        public static bool IsAFObjectHeaderOnClipboard
        {
            get { return Clipboard.ContainsData(AFClipboardHeaderID); }
        }

        /// <summary>
        /// Tries AFHelper.AFPersist first. For a PI point, when that yields nothing, it falls back
        /// to the point's path. Null input returns string.Empty.
        /// </summary>
        public static string BuildClipboardPersistString(object inObj)
        {
            string persistString = string.Empty;
            if (inObj != null)
                persistString = AFHelper.AFPersist(inObj);

            if (string.IsNullOrEmpty(persistString) && (inObj is OSIsoft.AF.PI.PIPoint))
                persistString = ((OSIsoft.AF.PI.PIPoint)inObj).GetPath();

            return persistString;
        }

        /// <summary>
        /// Used for path-form export and to find the database path that GetClipboardString swaps
        /// out for the substitute keyword. Null gives string.Empty.
        /// </summary>
        public static string BuildClipboardPathString(AFObject inObj)
        {
            if (inObj != null)
                return inObj.GetPath();
            return string.Empty;
        }
        #endregion

        #region Clipboard Helpers to fix bads in .NET

        
        internal static string AFClipboardHeaderID => ksAFClipboardHeaderID;

        internal static string AFClipboardID => ksAFClipboardID;

        /// <summary>
        /// Retrieves a copy of the DataObject for an object by internalizing the AF Object into a Serialized state.
        /// </summary>
        /// <param name="inObj">AFObject to be serialized to clipboard</param>
        /// <param name="header">An instance of the clipboard header for AF copy/paste operations.</param>
        /// <returns></returns>
        public static IDataObject GetClipboardDatax(object inObj, out ClipboardExportHeader header)
        {
            // Always passes true. That value becomes GetClipboardString's bUsePersist, so this
            // always yields persist strings.
            return ClipboardHelper.GetClipboardData(inObj, out header, true);
        }

        /// <summary>
        /// Retrieves a copy of the DataObject for an object by internalizing the AF Object into a Serialized state.
        /// </summary>
        /// <param name="inObj">AFObject to be serialized to clipboard</param>
        /// <param name="header">An instance of the clipboard header for AF copy/paste operations.</param>
        /// <param name="moving">Boolean, true for moving, false for copying</param>
        /// <returns></returns>
        public static IDataObject GetClipboardData(object inObj, out ClipboardExportHeader header, bool moving)
        {
            // Stays null when GetClipboardString returns null or empty, or gives no header, so
            // callers must check for null before starting a drag.
            DataObject dataObject = null;
            string objectString = null;

            //Retrieves the clipboard string and populates the correct ClipboardExportHeader
            string persistedClipboardString = GetClipboardString(inObj, out header, moving, out objectString);

            if (string.IsNullOrEmpty(persistedClipboardString) == false && header != null)
            {
                // The constructor stores the header text under the header format. The other two
                // formats are added to the same object.
                dataObject = new DataObject(AFClipboardHeaderID, header.ToString());
                // Text gets the bare item list (paths or persist strings), not the string with the
                // header.
                dataObject.SetData(DataFormats.Text, objectString);
                // autoConvert false keeps the serialized string only under the AF format, not
                // under converted formats.
                dataObject.SetData(AFClipboardID, false, persistedClipboardString);
            }

            return dataObject;
        }

        /// <summary>
        /// Retrieves a copy of the DataObject for an object by internalizing the AF Object into a Serialized state.
        /// </summary>
        /// <param name="inObj">AFObject to be serialized to clipboard</param>
        public static IDataObject GetClipboardData(object inObj)
        {
            // moving defaults to true, which selects persist strings.
            return GetClipboardData(inObj, true);
        }

        /// <summary>
        /// Retrieves a copy of the DataObject for an object by internalizing the AF Object into a Serialized state.
        /// </summary>
        /// <param name="inObj">AFObject to be serialized to clipboard</param>
        /// <param name="moving">Boolean, true for moving, false for copying</param>
        public static IDataObject GetClipboardData(object inObj, bool moving)
        {
            ClipboardExportHeader header;

            // The header is discarded; callers that need it use the three-argument overload.
            return GetClipboardData(inObj, out header, moving);
        }
        
        /// <summary>
        /// Get the Header for the inObject.
        /// </summary>
        /// <param name="inObj">AFObject to be serialized to clipboard</param>
        public static ClipboardExportHeader GetHeader(object inObj)
        {
            ClipboardExportHeader header = null;
            // Builds only a header, with no item strings, so it counts items differently from
            // GetClipboardString.
            if (inObj == null)
                return null;

            // Only an ArrayList or an array is walked item by item. Any other object, including an
            // IAFList that is not an ArrayList, is treated as a single item.
            ArrayList inObjArrayList = inObj as ArrayList;
            if (inObjArrayList == null && inObj is Array)
                inObjArrayList = new ArrayList((Array)inObj);

            int numItems = 0;
            OSIsoft.AF.PISystem pisys = null;
            OSIsoft.AF.AFDatabase database = null;
            AFIdentity identity = AFIdentity.Unknown;
            // An empty array or ArrayList fails this test and goes to the single-object branch,
            // where it counts as one item.
            if (inObjArrayList != null && inObjArrayList.Count > 0)
            {
                for (int i = 0; i < inObjArrayList.Count; i++)
                {
                    object current = inObjArrayList[i];
                    OSIsoft.AF.PISystem sys = AFHelper.GetPISystem(current);
                    // Items with no PI system are skipped entirely: they add nothing to the count
                    // and set no shared value. If the item at index 0 is skipped, the shared
                    // system, database and identity are never set.
                    if (sys == null)
                        continue;

                    // The shared value is taken only from index 0 and cleared on the first later
                    // difference, and once cleared it stays null. Example: systems A, A, B give A,
                    // then A, then null.
                    if (i > 0 && pisys != null && Object.Equals(pisys, sys) == false)
                        pisys = null;
                    else if (i == 0)
                        pisys = sys;

                    OSIsoft.AF.AFDatabase db = AFHelper.GetDatabase(current);
                    // Same rule for the database. A later item whose database is null also clears
                    // a shared database.
                    if (i > 0 && database != null && Object.Equals(database, db) == false)
                        database = null;
                    else if (i == 0)
                        database = db;

                    AFIdentity ident = AFHelper.GetIdentity(current);
                    // Same rule for identity, with Unknown meaning mixed or not set. Example:
                    // Element, Element, Attribute ends as Unknown.
                    if (i > 0 && identity != AFIdentity.Unknown && identity != ident)
                        identity = AFIdentity.Unknown;
                    else if (i == 0)
                        identity = ident;

                    numItems++;
                }
            }
            else
            {
                // A single object always counts as one, even when it has no PI system.
                numItems = 1;
                pisys = AFHelper.GetPISystem(inObj);
                database = AFHelper.GetDatabase(inObj);
                identity = AFHelper.GetIdentity(inObj);
            }

            // A parent is only recorded when inObj is an IAFList.
            AFObject inObjParentObject = inObj is IAFList ? ((IAFList)inObj).Parent : null;

            if (numItems > 0)
            {
                // Element type is taken from inObj itself, so a list of elements always reports
                // Any.
                AFElementType elementType = AFElementType.Any;

                if (inObj is AFBaseElement)
                    elementType = ((AFBaseElement)inObj).Type;
                else if (inObj is AFElementTemplate)
                    elementType = ((AFElementTemplate)inObj).Type;

                // The last argument is the slot GetClipboardString fills with bUsePersist; it is
                // false here.
                header = new ClipboardExportHeader(pisys, database, inObjParentObject, identity, elementType, numItems, false);
            }

            return header;
        }

        /// <summary>
        /// Get the Clipboard string object
        /// </summary>
        /// <param name="inObj">AFObject to be serialized to clipboard</param>
        /// <param name="header">An instance of the clipboard header for AF copy/paste operations.</param>
        /// <returns></returns>
        public static string GetClipboardString(object inObj, out ClipboardExportHeader header, bool bUsePersist)
        {
            string objectString;
            return GetClipboardString(inObj, out header, bUsePersist, out objectString);
        }

        /// <summary>
        /// Get the Clipboard string object
        /// </summary>
        /// <param name="inObj">AFObject to be serialized to clipboard</param>
        /// <param name="header">An instance of the clipboard header for AF copy/paste operations.</param>
        /// <returns></returns>
        public static string GetClipboardString(object inObj, out ClipboardExportHeader header, bool bUsePersist, out string objectString)
        {
            // Both outputs are reset first. Null input returns null with a null header, while an
            // input with no usable items returns string.Empty.
            header = null;
            objectString = string.Empty;

            if (inObj == null)
                return null;

            string persistedString = string.Empty;
            
            IList inObjIList = null;
            // An AFEnumerationSet is kept out of the generic IList handling, so it is not split
            // into its values there.
            if(inObj is AFEnumerationSet == false)
                inObjIList = inObj as IList;
            // Arrays are copied into an ArrayList so the same indexed loop can handle them.
            if (inObjIList == null && inObj is Array)
                inObjIList = new ArrayList((Array)inObj);

            int numItems = 0;
            OSIsoft.AF.PISystem pisys = null;
            OSIsoft.AF.AFDatabase database = null;
            AFIdentity identity = AFIdentity.Unknown;

            IAFList inObjIAFList = inObj as IAFList;
            // An IAFList that AFHelper.AFValid accepts is checked first, so the generic IList
            // branch only handles other lists.
            if (AFHelper.AFValid(inObjIAFList))
            {
                // The list's own system and database are used as they are. Items are asked for
                // them only when at least one of the two is missing.
                pisys = inObjIAFList.PISystem;
                database = inObjIAFList.Database;
                bool boolGetSys = pisys == null || database == null;

                // Identity in this branch always comes from the list's ItemIdentity, never from
                // each item.
                identity = inObjIAFList.ItemIdentity;
                for (int i = 0; i < inObjIAFList.Count; i++)
                {
                    object current = inObjIAFList[i];
                    // Null entries are skipped without counting.
                    if (current == null)
                        continue;

                    if (boolGetSys)
                    {
                        OSIsoft.AF.PISystem sys = AFHelper.GetPISystem(current);
                        // While the system and database are being worked out per item, an item
                        // with no PI system is dropped from both the count and the string.
                        if (sys == null)
                            continue;

                        // Same keep-first, clear-on-difference rule as in GetHeader. When
                        // boolGetSys is set, index 0 overwrites a system the list itself reported.
                        if (i > 0 && pisys != null && Object.Equals(pisys, sys) == false)
                            pisys = null;
                        else if (i == 0)
                            pisys = sys;

                        OSIsoft.AF.AFDatabase db = AFHelper.GetDatabase(current);
                        if (i > 0 && database != null && Object.Equals(database, db) == false)
                            database = null;
                        else if (i == 0)
                            database = db;
                    }

                    string persistedCurrent = null;
                    // In path form, items that are not AFObjects yield null and are skipped; in
                    // persist form, BuildClipboardPersistString handles PI points too.
                    if (bUsePersist)
                        persistedCurrent = BuildClipboardPersistString(current);
                    else if (current is AFObject)
                        persistedCurrent = BuildClipboardPathString(current as AFObject);

                    // Only non-empty strings count as items, so numItems can be smaller than the
                    // list's Count.
                    if (!string.IsNullOrEmpty(persistedCurrent))
                    {
                        numItems++;
                        if (!string.IsNullOrEmpty(objectString))
                            objectString += ObjectSeparator + persistedCurrent;
                        else
                            objectString = persistedCurrent;
                    }
                }
            }
            else if (inObjIList != null && inObjIList.Count > 0)
            {
                for (int i = 0; i < inObjIList.Count; i++)
                {
                    object current = inObjIList[i];
                    bool bIsPI = IsPIPoint(current);
                    OSIsoft.AF.PISystem sys = AFHelper.GetPISystem(current);
                    // A PI point that reports no PI system is assigned the default system from
                    // AFHelper.PISystems, so it is not skipped.
                    if (bIsPI && sys == null && AFHelper.PISystems != null)
                        sys = AFHelper.PISystems.DefaultPISystem;
                    if (sys == null)
                        continue;

                    if (i > 0 && pisys != null && Object.Equals(pisys, sys) == false)
                        pisys = null;
                    else if (i == 0)
                        pisys = sys;

                    OSIsoft.AF.AFDatabase db = AFHelper.GetDatabase(current);
                    if (i > 0 && database != null && Object.Equals(database, db) == false)
                        database = null;
                    else if (i == 0)
                        database = db;

                    // Unlike the IAFList branch, identity here is worked out per item with the
                    // keep-first, clear-on-difference rule.
                    AFIdentity ident = AFHelper.GetIdentity(current);
                    if (i > 0 && identity != AFIdentity.Unknown && identity != ident)
                        identity = AFIdentity.Unknown;
                    else if (i == 0)
                        identity = ident;

                    string persistedCurrent = null;
                    if (bUsePersist)
                        persistedCurrent = BuildClipboardPersistString(current);
                    else if (current is AFObject)
                    {
                        persistedCurrent = BuildClipboardPathString(current as AFObject);
                        // With more than one item, each path gets Environment.NewLine before the
                        // separator join. Paths P1 and P2 give P1, NewLine, "\n", P2, NewLine.
                        if (persistedCurrent != null)
                            if (inObjIList.Count > 1)
                                persistedCurrent += Environment.NewLine;
                    }
                    else if (bIsPI)
                        persistedCurrent = GetPIPointPath(current);
                        

                    if (!string.IsNullOrEmpty(persistedCurrent))
                    {
                        numItems++;
                        if (!string.IsNullOrEmpty(objectString))
                            objectString += ObjectSeparator + persistedCurrent;
                        else
                            objectString = persistedCurrent;
                    }
                }
            }
            else
            {
                // A single object counts as one item even if no string results, so a header is
                // still built and the return value is the header text followed by the separator.
                numItems = 1;
                pisys = AFHelper.GetPISystem(inObj);
                database = AFHelper.GetDatabase(inObj);
                identity = AFHelper.GetIdentity(inObj);
                if (bUsePersist)
                {
                    objectString = BuildClipboardPersistString(inObj);
                }
                else if (inObj is AFObject)
                {
                    objectString = BuildClipboardPathString(inObj as AFObject);
                }
                else if (inObj is OSIsoft.AF.PI.PIPoint)
                {
                    // In path form a PI point goes through the persist builder, which falls back
                    // to the point's path when AFPersist yields nothing.
                    objectString = BuildClipboardPersistString(inObj);
                }
            }

            // With no counted items, header stays null and persistedString stays string.Empty.
            if (numItems > 0)
            {
                AFObject inObjParentObject = inObj is IAFList ? ((IAFList)inObj).Parent : null;
                AFElementType elementType = AFElementType.Any;

                if (inObj is AFBaseElement)
                    elementType = ((AFBaseElement)inObj).Type;
                else if (inObj is AFElementTemplate)
                    elementType = ((AFElementTemplate)inObj).Type;

                header = new ClipboardExportHeader(pisys, database, inObjParentObject, identity, elementType, numItems, bUsePersist);
                // Layout of the result: header text, separator, then the items. The import side
                // reads the header back from this same string.
                persistedString = header.ToString() + ObjectSeparator + objectString;

                // For pathstring, If the selected element belongs to a non-default database...
                if (database != null && bUsePersist == false)
                {
                    string dbPath = BuildClipboardPathString(database);
                    if(string.IsNullOrEmpty(dbPath) == false)
                        persistedString = persistedString.Replace(dbPath, ksDatabaseSubstitute);
                }
            }

            return persistedString;
        }

        private static bool IsPIPoint(object obj)
        {
            return ((obj is OSIsoft.AF.PI.PIPoint));
        }

        /// <summary>
        /// Returns string.Empty for anything that is not a PI point.
        /// </summary>
        private static string GetPIPointPath(object obj)
        {
            var piPoint = (obj as OSIsoft.AF.PI.PIPoint);
            if (piPoint != null)
                return piPoint.GetPath();
            return string.Empty;
        }

        /// <summary>
        /// Check if this is a good drop target.
        /// </summary>
        public static bool ValidDropTarget(System.Windows.Forms.IDataObject dataObject, object dropTarget, out AFIdentity clipboardIdentity, out AFElementType elementType)
        {
            // elementType is set before the branches, so every return leaves both out values
            // assigned.
            elementType = AFElementType.Any;
            // A boxed AFIdentity is treated as the target's identity and sent to the identity
            // overload.
            if (dropTarget is AFIdentity)
                return ValidDropTarget(dataObject, (AFIdentity)dropTarget, out clipboardIdentity, out elementType);

            // When AFHelper.AFValid rejects the target, the drop is refused, but the clipboard
            // identity is still reported to the caller.
            if (!AFHelper.AFValid(dropTarget))
            {
                clipboardIdentity = GetClipboardAFIdentity(dataObject, out elementType);
                return false;
            }

            AFIdentity dropTargetIdentity = AFHelper.GetIdentity(dropTarget);
            bool valid = ValidDropTarget(dataObject, dropTargetIdentity, out clipboardIdentity, out elementType);
            // A named collection list that fails the general rules gets a second check against the
            // type of item it holds.
            if (!valid && dropTargetIdentity == AFIdentity.NamedCollectionList)
                valid = ValidListTarget(dropTarget as IAFList, clipboardIdentity, elementType);

            return valid;
        }

        static bool ValidListTarget(IAFList list, AFIdentity clipboardIdentity, AFElementType elementType)
        {
            // AFValid rejecting the list, including a dropTarget that is not an IAFList and so
            // arrives as null, gives false.
            if (!AFHelper.AFValid(list))
            {
                return false;
            }

            // Items of exactly the list's item type are always accepted.
            bool valid = (clipboardIdentity == list.ItemIdentity);
            if (valid)
                return true;

            // Otherwise a few template kinds are accepted by item type. Example: a list of
            // elements takes an element template unless it is a Transfer template. A list of
            // transfers takes only Transfer templates. Any other pairing gives false.
            switch (list.ItemIdentity)
            {
                case AFIdentity.Attribute:
                case AFIdentity.AttributeTemplate:
                    return (clipboardIdentity == AFIdentity.PIPointCollection);

                case AFIdentity.Transfer:
                    return (clipboardIdentity == AFIdentity.ElementTemplate && elementType == AFElementType.Transfer);

                case AFIdentity.Element:
                case AFIdentity.Model:
                    return (clipboardIdentity == AFIdentity.ElementTemplate && elementType != AFElementType.Transfer);
                case AFIdentity.Notification:
                    return (clipboardIdentity == AFIdentity.ElementTemplate && elementType != AFElementType.Transfer);
                case AFIdentity.NotificationRule:
                case AFIdentity.NotificationRuleTemplate:
                    return (clipboardIdentity == AFIdentity.NotificationTemplate);
                case AFIdentity.Case:
                    return (clipboardIdentity == AFIdentity.ElementTemplate);
                case AFIdentity.ElementTemplate:
                    return (clipboardIdentity == AFIdentity.NotificationTemplate);
            }

            return false;
        }

        /// <summary>
        /// Check if this is a good drop target.
        /// </summary>
        public static bool ValidDropTarget(System.Windows.Forms.IDataObject dataObject, AFIdentity dropTargetIdentity, out AFIdentity clipboardIdentity, out AFElementType elementType)
        {
            // With a null data object, both out values stay Unknown and Any and the result is
            // false.
            clipboardIdentity = AFIdentity.Unknown;
            elementType = AFElementType.Any;
            bool valid = false;

            if (dataObject != null)
            {
                // Identity and element type come from the header format of the given data object,
                // not from the system clipboard.
                clipboardIdentity = GetClipboardAFIdentity(dataObject, out elementType);

                valid = ValidDropTarget(dropTargetIdentity, clipboardIdentity, elementType);
            }

            return valid;
        }

        /// <summary>
        /// Determines if the clipboard contents can be pasted onto the target.
        /// </summary>
        /// <param name="target">the selected target object</param>
        /// <returns>true if the clipboard contents can be pasted onto the target.</returns>
        public static bool ValidDropTarget(object target)
        {
            // Unlike the data-object overloads, this reads the system clipboard's header format.
            if (target == null)
                return false;

            bool valid = false;
            AFIdentity targetIdentity = AFHelper.GetIdentity(target);
            // Named collection lists are judged by their item type through ValidListTarget; every
            // other target goes through the identity rules.
            if (targetIdentity != AFIdentity.NamedCollectionList)
                valid = ValidDropTarget(targetIdentity);
            else
            {
                AFElementType elementType = AFElementType.Any;
                AFIdentity clipboardIdentity = ClipboardHelper.GetClipboardAFIdentity(out elementType);
                valid = ValidListTarget(target as IAFList, clipboardIdentity, elementType);
            }

            return valid;
        }

        /// <summary>
        /// Determines if the clipboard contents can be pasted onto a target of the given identity.
        /// </summary>
        /// <param name="dropTargetIdentity">the identity of the selected target</param>
        /// <returns>true if the clipboard contents can be pasted onto the target.</returns>
        private static bool ValidDropTarget(AFIdentity dropTargetIdentity)
        {
            AFElementType elementType = AFElementType.Any;
            // Unknown comes back when the clipboard holds no AF header, and the three-argument
            // check below then refuses it.
            AFIdentity clipboardIdentity = GetClipboardAFIdentity(out elementType);

            return ClipboardHelper.ValidDropTarget(dropTargetIdentity, clipboardIdentity, elementType);
        }

        public static bool ValidDropTarget(AFIdentity dropTargetIdentity, AFIdentity clipboardIdentity, AFElementType elementType)
        {
            // Unknown clipboard content is always refused.
            bool valid = false;
            //We can paste because we ar the valid parent for what we have on the clipboard
            if (clipboardIdentity != AFIdentity.Unknown)
            {
                // Three checks run in order until one passes: AFHelper.BelongsInCollection, then
                // the containment table in CanDrop, then the collection-level switch below.
                valid = AFHelper.BelongsInCollection(dropTargetIdentity, clipboardIdentity);

                if (!valid)
                    valid = ClipboardHelper.CanDrop(dropTargetIdentity, clipboardIdentity, elementType);

                if (!valid)
                {
                    switch (dropTargetIdentity)
                    {
                        // Attribute collections and attribute lists accept a single PI point or a
                        // PI point collection.
                        case AFIdentity.Attributes:
                        case AFIdentity.ChildAttributes:
                        case AFIdentity.AttributeTemplates:
                        case AFIdentity.AttributeList:
                            valid = clipboardIdentity == AFIdentity.PIPointCollection
                                || clipboardIdentity == AFIdentity.PIPoint;
                            break;

                        // Case and transfer lists accept only element templates of type Transfer;
                        // element collections and lists accept any other element template.
                        case AFIdentity.CaseList:
                        case AFIdentity.CaseTransferList:
                            valid = clipboardIdentity == AFIdentity.ElementTemplate && elementType == AFElementType.Transfer;
                            break;

                        case AFIdentity.Elements:
                        case AFIdentity.ElementList:
                            valid = clipboardIdentity == AFIdentity.ElementTemplate && elementType != AFElementType.Transfer;
                            break;

                        case AFIdentity.Notifications:
                        case AFIdentity.NotificationList:
                            valid = clipboardIdentity == AFIdentity.ElementTemplate && elementType != AFElementType.Transfer;
                            break;

                        case AFIdentity.Cases:
                            valid = clipboardIdentity == AFIdentity.ElementTemplate;
                            break;

                        // Event frames accept dropped elements or models.
                        case AFIdentity.EventFrame:
                        case AFIdentity.EventFrames:
                            valid = clipboardIdentity == AFIdentity.Element || clipboardIdentity == AFIdentity.Model;
                            break;

                        case AFIdentity.NotificationRules:
                        case AFIdentity.NotificationRuleTemplates:
                            valid = clipboardIdentity == AFIdentity.NotificationTemplate;
                            break;
                    }
                }
            }

            return valid;
        }


        /// <summary>
        /// Redirects a paste to the collection that should receive the clipboard kind. Example: an
        /// analysis pasted on an element goes to that element's Analyses. An element template
        /// pasted on an element template goes to its database's ElementTemplates as a sibling.
        /// Pairings not listed here return currentTarget unchanged.
        /// </summary>
        public static object GetPasteTarget(object currentTarget, AFIdentity clipboardIdentity)
        {
            object pasteTarget = currentTarget;

            AFIdentity identity = AFHelper.GetIdentity(currentTarget);
            switch (clipboardIdentity)
            {
                case AFIdentity.Analysis:
                    if (identity == AFIdentity.Element)
                        pasteTarget = ((AFElement)pasteTarget).Analyses;
                    break;
                case AFIdentity.AnalysisTemplate:
                    if (identity == AFIdentity.ElementTemplate)
                        pasteTarget = ((AFElementTemplate)pasteTarget).AnalysisTemplates;
                    break;
                case AFIdentity.ElementTemplate:
                    if (identity == AFIdentity.ElementTemplate)
                        pasteTarget = ((AFElementTemplate)currentTarget).Database.ElementTemplates;
                    break;

                case AFIdentity.EnumerationSet:
                    if (identity == AFIdentity.EnumerationSet)
                        pasteTarget = ((AFEnumerationSet)currentTarget).Database.EnumerationSets;
                    break;
                case AFIdentity.NotificationTemplate:
                case AFIdentity.NotificationContactTemplate:
                    // Notification and notification contact templates pasted on a notification
                    // template are redirected to the database's ElementTemplates collection.
                    if (identity == AFIdentity.NotificationTemplate)
                        pasteTarget = ((AFNotificationTemplate)currentTarget).Database.ElementTemplates;
                    break;
                case AFIdentity.ReferenceType:
                    if (identity == AFIdentity.ReferenceType)
                        pasteTarget = ((AFReferenceType)currentTarget).Database.ReferenceTypes;
                    break;
                case AFIdentity.Table:
                    if (identity == AFIdentity.Table)
                        pasteTarget = ((AFTable)currentTarget).Database.Tables;
                    break;
                case AFIdentity.TableConnection:
                    if (identity == AFIdentity.TableConnection)
                        pasteTarget = ((AFTableConnection)currentTarget).Database.TableConnections;
                    break;
                case AFIdentity.Transfer:
                    // A transfer pasted on a transfer goes to its database itself rather than to a
                    // collection.
                    if (identity == AFIdentity.Transfer)
                        pasteTarget = ((AFTransfer)currentTarget).Database;
                    break;
            }
            return pasteTarget;
        }

        /// <summary>
        /// Containment table giving, for each target identity, which dropped identities it can
        /// hold. Element type only matters for element template drops: elements and models refuse
        /// Transfer templates and transfers accept only Transfer templates. Any pairing not listed
        /// gives false.
        /// </summary>
        private static bool CanDrop(AFIdentity dropTargetIdentity, AFIdentity dropIdentity, AFElementType elementType)
        {
            bool bContainer = false;
            switch (dropTargetIdentity)
            {
                case AFIdentity.System:
                    bContainer = (dropIdentity == AFIdentity.Database);
                    break;

                case AFIdentity.UOMDatabase:
                    bContainer = (dropIdentity == AFIdentity.UOMClass || dropIdentity == AFIdentity.UOMGrouping || dropIdentity == AFIdentity.UOM);
                    break;

                case AFIdentity.Database:
                    // A database accepts top-level kinds such as elements, templates, tables,
                    // categories, enumeration sets and reference types, but not attributes or
                    // ports.
                    switch (dropIdentity)
                    {
                        case AFIdentity.Case:
                        case AFIdentity.CategoryAnalysis:
                        case AFIdentity.CategoryAttribute:
                        case AFIdentity.CategoryElement:
                        case AFIdentity.CategoryTable:
                        case AFIdentity.NotificationCategory:
                        case AFIdentity.CategoryReferenceType:
                        case AFIdentity.Element:
                        case AFIdentity.ElementTemplate:
                        case AFIdentity.NotificationTemplate:
                        case AFIdentity.Model:
                        case AFIdentity.Table:
                        case AFIdentity.EnumerationSet:
                        case AFIdentity.ReferenceType:
                            bContainer = true;
                            break;
                    }
                    break;

                case AFIdentity.Analysis:
                    bContainer = (dropIdentity == AFIdentity.Category || dropIdentity == AFIdentity.AnalysisRule || dropIdentity == AFIdentity.TimeRule);
                    break;

                case AFIdentity.Attribute:
                case AFIdentity.AttributeTemplate:
                    bContainer = (dropIdentity == AFIdentity.DataReference || dropIdentity == AFIdentity.PIPointCollection);
                    break;

                case AFIdentity.Case:
                    bContainer = (dropIdentity == AFIdentity.Case || dropIdentity == AFIdentity.Element || dropIdentity == AFIdentity.Model);
                    break;

                case AFIdentity.Element:
                    switch (dropIdentity)
                    {
                        case AFIdentity.Case:
                        case AFIdentity.Element:
                        case AFIdentity.Model:
                        case AFIdentity.Attribute:
                        case AFIdentity.Port:
                            bContainer = true;
                            break;
                        case AFIdentity.ElementTemplate:
                            bContainer = (elementType != AFElementType.Transfer);
                            break;
                    }
                    break;

                case AFIdentity.ElementTemplate:
                    bContainer = (dropIdentity == AFIdentity.AttributeTemplate || dropIdentity == AFIdentity.Port);
                    break;

                case AFIdentity.EnumerationSet:
                    bContainer = (dropIdentity == AFIdentity.EnumerationValue);
                    break;

                case AFIdentity.Notification:
                    switch (dropIdentity)
                    {
                        case AFIdentity.Case:
                        case AFIdentity.Element:
                        case AFIdentity.Model:
                        case AFIdentity.Notification:
                        case AFIdentity.Attribute:
                        case AFIdentity.ElementTemplate:
                            bContainer = true;
                            break;
                    }
                    break;

                case AFIdentity.EventFrame:
                    bContainer = (dropIdentity == AFIdentity.EventFrame);
                    break;

                case AFIdentity.Model:
                    switch (dropIdentity)
                    {
                        case AFIdentity.Case:
                        case AFIdentity.Element:
                        case AFIdentity.Model:
                        case AFIdentity.EventFrame:
                        case AFIdentity.Connection:
                        case AFIdentity.Attribute:
                        case AFIdentity.Port:
                            bContainer = true;
                            break;
                        case AFIdentity.ElementTemplate:
                            bContainer = (elementType != AFElementType.Transfer);
                            break;
                    }
                    break;

                case AFIdentity.Transfer:
                    switch (dropIdentity)
                    {
                        case AFIdentity.Attribute:
                        case AFIdentity.Port:
                            bContainer = true;
                            break;
                        case AFIdentity.ElementTemplate:
                            bContainer = (elementType == AFElementType.Transfer);
                            break;
                    }
                    break;

                case AFIdentity.CategoryList:
                    bContainer = (dropIdentity == AFIdentity.Category);
                    break;

                // A notification list accepts single notifications and the Notifications
                // collection identity.
                case AFIdentity.NotificationList:
                    bContainer = (dropIdentity == AFIdentity.Notification || dropIdentity == AFIdentity.Notifications);
                    break;

                case AFIdentity.AttributeList:
                    bContainer = (dropIdentity == AFIdentity.Attribute);
                    break;

                case AFIdentity.CaseTransferList:
                    bContainer = (dropIdentity == AFIdentity.Transfer);
                    break;
            }

            return bContainer;
        }
        #endregion

        /// <summary>
        /// Null or empty text gives null; otherwise a new header is filled from the text by
        /// InitializeExport. It is used both for the header format alone and for the full AF
        /// string.
        /// </summary>
        public static ClipboardExportHeader GetClipboardHeader(string objectString)
        {
            if (string.IsNullOrEmpty(objectString))
                return null;

            ClipboardExportHeader header = new ClipboardExportHeader();
            header.InitializeExport(objectString);

            return header;
        }

        /// <summary>
        /// Tests the header format only, so data written with a header but no serialized objects
        /// still counts as present.
        /// </summary>
        public static bool IsDataPresent(IDataObject dataObject)
        {
            if (dataObject == null)
                return false;

            return dataObject.GetDataPresent(AFClipboardHeaderID);
        }

        public static ClipboardExportHeader GetAFClipboardHeader(IDataObject dataObject)
        {
            if (dataObject == null)
                return null;

            ClipboardExportHeader header = null;
            // The header must be present under the header format and stored as a string; anything
            // else gives null.
            if (dataObject.GetDataPresent(AFClipboardHeaderID))
            {
                Object data = dataObject.GetData(AFClipboardHeaderID);
                if (data != null && data is string)
                {
                    header = ClipboardHelper.GetClipboardHeader((string)data);
                }
            }

            return header;
        }

        public static string GetAFClipboardString(IDataObject dataObject)
        {
            if (dataObject == null)
                return null;

            string persistedString = null;
            // Returns null when the AF format is absent or not a string. GetClipboardContents
            // passes that value on to InitializeExport as it is.
            if (dataObject.GetDataPresent(AFClipboardID))
            {
                Object data = dataObject.GetData(AFClipboardID);
                if (data != null && data is string)
                {
                    persistedString = data as string;
                }
            }
            return persistedString;
        }


        /// <summary>
        /// Reads the system clipboard, not a data object. With no header, or a non-string header,
        /// the result stays Unknown and Any.
        /// </summary>
        public static AFIdentity GetClipboardAFIdentity(out AFElementType elementType)
        {
            elementType = AFElementType.Any;
            AFIdentity identity = AFIdentity.Unknown;
            if (IsAFObjectHeaderOnClipboard == false)
                return identity;

            string clipboardHeader = Clipboard.GetData(AFClipboardHeaderID) as string;

            if (clipboardHeader != null)
            {
                //get the clipboard header
                ClipboardExportHeader header = ClipboardHelper.GetClipboardHeader(clipboardHeader);

                if (header != null)
                {
                    identity = header.AFIdentity;
                    elementType = header.AFElementType;
                }
            }

            return identity;
        }

        /// <summary>
        /// Null data object or target gives false; otherwise the header's database is compared to
        /// the target by AFHelper.DatabasesEqual.
        /// </summary>
        public static bool DatabasesEqual(IDataObject dataObject, object target)
        {
            if (dataObject == null || target == null)
                return false;

            return AFHelper.DatabasesEqual(ClipboardHelper.GetClipboardDatabase(dataObject), target);
        }

        public static AFDatabase GetClipboardDatabase(IDataObject dataObject)
        {
            AFDatabase database = null;
            // Null when the data object is null, has no header, or the header has no database.
            if (dataObject != null)
            {
                ClipboardExportHeader header = GetAFClipboardHeader(dataObject);
                if (header != null)
                    database = header.AFDatabase;
            }

            return database;
        }

        public static AFIdentity GetClipboardAFIdentity(IDataObject dataObject, out AFElementType elementType)
        {
            AFIdentity identity = AFIdentity.Unknown;
            elementType = AFElementType.Any;

            // Identity and element type come from the data object's header format; a missing
            // header leaves Unknown and Any.
            if (dataObject != null)
            {
                //Get the clipboard header
                ClipboardExportHeader header = GetAFClipboardHeader(dataObject);
                if (header != null)
                {
                    identity = header.AFIdentity;
                    elementType = header.AFElementType;
                }
            }

            return identity;
        }

        private static bool ValidPaths(ClipboardExportHeader header)
        {
            if (header == null)
                return false;

            // The kinds listed below can be resolved without a database. Every other kind needs
            // header.AFDatabase before its paths are accepted.
            bool pathCondition = true;
            switch (header.AFIdentity)
            {
                case AFIdentity.UOMDatabase:
                case AFIdentity.UOMClass:
                case AFIdentity.UOMClasses:
                case AFIdentity.UOM:
                case AFIdentity.UOMs:
                case AFIdentity.UOMGrouping:
                case AFIdentity.UOMGroupings:
                case AFIdentity.Database:
                case AFIdentity.Databases:
                case AFIdentity.PlugInDeliveryChannel:
                case AFIdentity.DataReference:
                case AFIdentity.DeliveryChannel:
                case AFIdentity.PIIdentity:
                case AFIdentity.IdentityMapping:
                case AFIdentity.PlugIn:
                case AFIdentity.PlugIns:
                case AFIdentity.SecurityIdentity:
                case AFIdentity.SecurityMapping:
                case AFIdentity.PIPointCollection:
                case AFIdentity.PIServer:
                case AFIdentity.PIServers:
                case AFIdentity.Systems:
                case AFIdentity.Collective:
                case AFIdentity.CollectiveMember:
                case AFIdentity.NotificationContact:
                case AFIdentity.NotificationContacts:
                    pathCondition = false;
                    break;
                case AFIdentity.PIPoint:
                    // PI points pass at once, before the system and path checks.
                    return true;
            }

            // A PI system and a non-empty path list are always required. Example: an Element
            // header with a system but no database gives false, while a UOM header with the same
            // values and one path gives true.
            if (header.PISystem != null && (pathCondition == false || header.AFDatabase != null))
            {
                if (header.Paths != null)
                {
                    return (header.Paths.Count > 0);
                }
            }
            return false;
        }

        private static object GetPathObject(string path, ClipboardExportHeader header)
        {
            // Empty paths, or a header that fails ValidPaths, give null, which
            // GetClipboardContentsObject reports as a missing pasted object.
            if (string.IsNullOrEmpty(path) || !ValidPaths(header))
                return null;

            object obj = null;

            // Lookup order: persist strings are restored directly; paths resolve inside the
            // header's database when it has one, then as PI points, and otherwise against the PI
            // system.
            if (header.UsesPersistString)
            {
                obj = AFHelper.AFRestore(path);
            }
            else if (header.AFDatabase != null)
            {
                if (header.UsesPersistString == false)
                {
                    string currentPath = header.AFDatabase.GetPath();
                    // Puts back the database path that GetClipboardString replaced with the
                    // substitute keyword, so the path resolves inside this database.
                    path = path.Replace(ClipboardHelper.ksDatabaseSubstitute, currentPath);
                }

                obj = AFObject.FindObject(path, header.AFDatabase);
                // When the object is not found, the database is refreshed once and searched again,
                // but only if the database reports no unsaved changes.
                if (obj == null && !header.AFDatabase.IsDirty)
                {   //try refreshing the database to see if the newly pasted item shows up
                    header.AFDatabase.Refresh();
                    //try again
                    obj = AFObject.FindObject(path, header.AFDatabase);
                }
            }
            else if (obj == null && header.AFIdentity == AFIdentity.PIPoint)
            {
                obj = OSIsoft.AF.PI.PIPoint.FindPIPoint(path);
            }
            else
            {
                obj = AFObject.FindObject(path, header.PISystem);
            }

            return obj;
        }

        public static object GetClipboardContentsObject(ClipboardExportHeader header)
        {
            if (header == null)
                return null;

            // A system or database on the clipboard is returned straight from the header, without
            // checking or resolving paths.
            if (header.AFIdentity == AFIdentity.System)
                return header.PISystem;
            else if (header.AFIdentity == AFIdentity.Database)
                return header.AFDatabase;

            if (ValidPaths(header) == false)
                return null;

            // Found objects are added to the named collection that AFHelper.GetNamedCollection
            // returns for the identity under the header's parent, or under its database when there
            // is no parent.
            AFObject parent = header.Parent != null ? header.Parent : header.AFDatabase;
            IList foundList = AFHelper.GetNamedCollection(header.AFIdentity, parent);
            if (foundList != null)
            {
                // Null paths are skipped. Any other path that cannot be resolved or added stops
                // the loop with an exception, and items added before that stay in the collection.
                foreach (string currentPath in header.Paths)
                {
                    if (currentPath == null)
                        continue;

                    object currentObj = ClipboardHelper.GetPathObject(currentPath, header);

                    try
                    {
                        if (currentObj != null)
                            foundList.Add(currentObj);
                    }
                    catch (Exception e)
                    {
                        // The message names only the last path segment. Example: \\Server\Db\Pump1
                        // is reported as Pump1, and a path with no backslash is used whole.
                        int startIndex = currentPath.LastIndexOf('\\');
                        string pathDesc = (startIndex >= 0) ? currentPath.Substring(startIndex + 1) : currentPath;
                        throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.ERR_CannotFindPastedObject, pathDesc), e);
                    }

                    if (currentObj == null)
                    {
                        int startIndex = currentPath.LastIndexOf('\\');
                        string pathDesc = (startIndex >= 0) ? currentPath.Substring(startIndex + 1) : currentPath;
                        throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.ERR_CannotFindPastedObject, pathDesc));
                    }
                }
            }

            object contents = foundList;
            // A collection holding exactly one object is unwrapped to that object; otherwise the
            // collection (possibly empty) or null is returned.
            if (foundList != null && foundList.Count == 1)
                return foundList[0];

            return contents;
        }

        /// <summary>
        /// Get the clipboard contents as either a single object (InvalidCastException is possible) or an ArrayList.
        /// </summary>
        /// <returns></returns>
        public static object GetClipboardContents(IDataObject dataObject, out ClipboardExportHeader header)
        {
            header = null;

            if (dataObject == null)
                return null;

            // Contents come from the full AF string, which carries its own header text, not from
            // the separate header format.
            string persistedString = GetAFClipboardString(dataObject);

            // A new header is always handed back once the data object is non-null, even if the
            // string held nothing usable.
            header = new ClipboardExportHeader();
            header.InitializeExport(persistedString);

            return GetClipboardContentsObject(header);
        }

        /// <summary>
        /// Get the clipboard contents as either a single object (InvalidCastException is possible) or an ArrayList.
        /// </summary>
        /// <returns></returns>
        public static object GetClipboardContents(IDataObject dataObject, out AFIdentity identity)
        {
            // identity stays Unknown for a null data object; otherwise it is taken from the header
            // that GetClipboardContents built.
            identity = AFIdentity.Unknown;

            if (dataObject == null)
                return null;

            ClipboardExportHeader header = null;
            object contents = GetClipboardContents(dataObject, out header);

            if(header != null)
                identity = header.AFIdentity;

            return contents;
        }
        #endregion
    }
}
