/*
 * Handles drag and drop, the context menu and node tooltips for a tree of AF objects. On the
 * source side, SetDragInformation runs on mouse-down and records a drag box and a start node.
 * StartDrag then runs from mouse-move, packs the node's object through ClipboardHelper and calls
 * DoDragDrop. On the target side, OnDragEnter, OnDragOver, OnDragDrop and OnDragLeave track the
 * hovered node, expand and scroll the tree, choose the allowed effect through DropEffect, and
 * paste either a copy or a reference, using the selected node as the target. After a Move drop
 * inside this application, StartDrag deletes the dragged object's link from its old parent. The
 * selection is saved when a drag enters and restored on drop or leave.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI
{
    public partial class AFTreeView : TreeView
    {
        /// <summary>
        /// Intercepts window messages before the tree's default handling. On WM_PAINT it runs
        /// HandlePostProcessEvent first and then paints normally. Message 123 is filtered: it is
        /// dropped while the context menu is already open, shows the menu beside the selected node
        /// when lParam is -1, and is passed on only when its lParam point lies over a node. Any
        /// exception raised here is caught and discarded.
        /// </summary>
        [SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            try
            {
                if (m.Msg != 123)
                {
                    if (m.Msg == (int)Win32.WinMessages.WM_PAINT)
                    {
                        HandlePostProcessEvent();
                    }
                    base.WndProc(ref m);
                    return;
                }
                if (ContextMenuStrip != null && ContextMenuStrip.Visible)
                {
                    return;
                }
                // An lParam of -1 is handled separately from one that carries a point.
                int lParam = m.LParam.ToInt32();
                if (lParam == -1 && SelectedNode != null && ContextMenuStrip != null)
                {
                    Rectangle bounds = SelectedNode.Bounds;
                    // Places the menu at the node's right edge, halfway down: bounds with Right
                    // 120, Top 40 and Height 16 give (120, 48).
                    Point point = new Point()
                    {
                        X = bounds.Right,
                        Y = bounds.Top + bounds.Height / 2
                    };
                    ContextMenuStrip.Show(this, point);
                    return;
                }
                if (lParam != -1)
                {
                    // Point(int) takes X from the low 16 bits and Y from the high 16 bits. That
                    // point is in screen coordinates, so it is converted to client coordinates
                    // before the node lookup.
                    Point nPoint = new Point(lParam);
                    nPoint = base.PointToClient(nPoint);
                    // Over empty space the message is swallowed, so no menu opens there.
                    if (base.GetNodeAt(nPoint) == null)
                    {
                        return;
                    }
                    base.WndProc(ref m);
                    return;
                }
                base.WndProc(ref m);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Node the pointer last entered during OnMouseMove; StartDrag only begins a drag when the
        /// hit node matches it.
        /// </summary>
        protected TreeNode LastTreeNode
        {
            get
            {
                return mLastTreeNode;
            }
            set
            {
                mLastTreeNode = value;
            }
        }

        /// <summary>
        /// Selection at the moment a drag entered. OnDragDrop and OnDragLeave restore it, because
        /// OnDragOver moves the selection to each hovered node.
        /// </summary>
        protected TreeNode StartingDragEnterNode
        {
            get
            {
                return mStartingDragEnterNode;
            }
            set
            {
                mStartingDragEnterNode = value;
            }
        }

        /// <summary>
        /// Milliseconds a drag must rest on one node before ExpandNode expands it; set to the
        /// system double-click time in OnDragEnter.
        /// </summary>
        protected long ExpandDelayTime
        {
            get
            {
                return mExpandDelayTime;
            }
            set
            {
                mExpandDelayTime = value;
            }
        }

        /// <summary>
        /// Tick count at which hovering over LastDropNode began, or zero when no expand timer is
        /// running.
        /// </summary>
        protected long CurrentExpandTickCount
        {
            get
            {
                return mCurrentExpandTickCount;
            }
            set
            {
                mCurrentExpandTickCount = value;
            }
        }

        /// <summary>
        /// Node under the pointer at the previous OnDragOver. ExpandNode and ScrollTree compare
        /// against it, and StartDrag uses it as the new parent after a move.
        /// </summary>
        protected TreeNode LastDropNode
        {
            get
            {
                return mLastDropNode;
            }
            set
            {
                mLastDropNode = value;
            }
        }

        /// <summary>
        /// Sets drgevent.Effect to the effect allowed for dropping on node, starting from None.
        /// With a null node it uses the selected node, which OnDragOver has set to the hovered
        /// node. Link or Move is chosen only when a modifier is held, the data's identity is a link
        /// identity and both sides share a database. Move wins when both modifiers are on. Any
        /// other valid target gets Copy.
        /// </summary>
        protected void DropEffect(DragEventArgs drgevent, AFTreeNode node)
        {
            drgevent.Effect = DragDropEffects.None;
            bool linkModifier = ClipboardHelper.LinkModifierIsOn(drgevent);
            bool moveModifier = ClipboardHelper.MoveModifierIsOn(drgevent);
            if (node == null)
            {
                node = SelectedNode as AFTreeNode;
            }
            // Refused on a read-only tree or a security-read-only or non-checkout-able object.
            // StartingDragObject is set only during this control's own DoDragDrop, so the last
            // test stops an object being dropped onto itself.
            if (node == null || ReadOnly || AFHelper.IsSecurityReadOnly(node.AFObject) || !AFHelper.CanCheckOut(node.AFObject) || node.AFObject == StartingDragObject)
            {
                return;
            }
            AFIdentity aFIdentity;
            AFElementType aFElementType;
            if (drgevent != null && node != null && ClipboardHelper.ValidDropTarget(drgevent.Data, AFHelper.GetIdentity(node.AFObject), out aFIdentity, out aFElementType))
            {
                if ((linkModifier || moveModifier) && AFHelper.IsLinkIdentity(aFIdentity) && ClipboardHelper.DatabasesEqual(drgevent.Data, node.AFObject))
                {
                    drgevent.Effect = (moveModifier ? DragDropEffects.Move : DragDropEffects.Link);
                    return;
                }
                drgevent.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Expands a node once a drag has rested on it longer than ExpandDelayTime, over three
        /// OnDragOver steps. OnDragOver updates LastDropNode only after this call, so the first
        /// event over a new node sees a different node and zeroes the timer. The second sees the
        /// same node with a zero timer and records the tick count. Later events expand once the
        /// elapsed time exceeds the delay: with the timer started at 10,000 and a 500 ms delay, an
        /// event at 10,400 does nothing and one at 10,501 expands.
        /// </summary>
        protected void ExpandNode(TreeNode node)
        {
            if (node != null)
            {
                bool isLastDropNode = node == LastDropNode;
                if (CurrentExpandTickCount != (long)0 || !isLastDropNode)
                {
                    if (isLastDropNode)
                    {
                        long tickCount = (long)Environment.TickCount;
                        long currentExpandTickCount = CurrentExpandTickCount;
                        if (tickCount - currentExpandTickCount > ExpandDelayTime)
                        {
                            node.Expand();
                            return;
                        }
                    }
                    else
                    {
                        CurrentExpandTickCount = (long)0;
                    }
                    return;
                }
                CurrentExpandTickCount = (long)Environment.TickCount;
            }
        }

        /// <summary>
        /// Acts only when the pointer stays on the same node between two OnDragOver events. It
        /// makes the node's neighbours visible, so hovering at the top or bottom edge scrolls the
        /// tree by a row.
        /// </summary>
        protected void ScrollTree(TreeNode node)
        {
            if (node != null && node == LastDropNode)
            {
                TreeNode prevVisibleNode = node.PrevVisibleNode;
                if (prevVisibleNode != null)
                {
                    prevVisibleNode.EnsureVisible();
                }
                TreeNode nextVisibleNode = node.NextVisibleNode;
                if (nextVisibleNode != null)
                {
                    nextVisibleNode.EnsureVisible();
                }
            }
        }

        /// <summary>
        /// True when the data entering the tree had a drop effect other than None; cleared on drop
        /// and on leave.
        /// </summary>
        protected bool DragInEffect
        {
            get
            {
                return mDragInEffect;
            }
            set
            {
                mDragInEffect = value;
            }
        }

        /// <summary>
        /// DropEffect with null judges the selection that existed before the drag arrived, and its
        /// result sets DragInEffect. The selection is then saved for restoring, and expand tracking
        /// is reset, with the delay taken from the system double-click time.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            DropEffect(drgevent, null);
            DragInEffect = drgevent.Effect != DragDropEffects.None;
            StartingDragEnterNode = SelectedNode;
            ExpandDelayTime = (long)SystemInformation.DoubleClickTime;
            CurrentExpandTickCount = (long)0;
            LastDropNode = null;
        }

        /// <summary>
        /// Pastes a full copy under the selected node's object; does nothing without data or
        /// without a selected AF node that has an object.
        /// </summary>
        protected virtual void PasteClipboardCopy(object clipboardObject, AFIdentity identity)
        {
            if (clipboardObject == null)
            {
                return;
            }
            AFTreeNode selectedNode = SelectedNode as AFTreeNode;
            if (selectedNode == null || selectedNode.AFObject == null)
            {
                return;
            }
            AFOperations.PasteClipboardContents(this, selectedNode.AFObject, clipboardObject, identity, false);
        }

        /// <summary>
        /// Adds a reference to a dragged event frame. If the selected object yields an event-frame
        /// collection, the reference goes there. Otherwise, when the selected object is an event
        /// frame search with a database, it goes to that database. Returns false when neither
        /// applies.
        /// </summary>
        protected virtual bool PasteEventFrameAddReference(object clipboardObject)
        {
            if (clipboardObject == null)
            {
                return false;
            }
            AFTreeNode selectedNode = SelectedNode as AFTreeNode;
            OSIsoft.AF.EventFrame.AFEventFrames collection = AFHelper.GetCollection(selectedNode.AFObject, AFIdentity.EventFrame) as OSIsoft.AF.EventFrame.AFEventFrames;
            if (collection != null)
            {
                return AFOperations.PasteClipboardAddReference(this, collection, clipboardObject);
            }
            AFEventFrameSearch aFObject = selectedNode.AFObject as AFEventFrameSearch;
            if (aFObject == null || aFObject.Database == null)
            {
                return false;
            }
            return AFOperations.PasteClipboardAddReference(this, aFObject.Database, clipboardObject);
        }

        /// <summary>
        /// Overridable two-argument form; it always passes movingObject as false, so no same-parent
        /// check is made.
        /// </summary>
        protected virtual bool PasteClipboardAddReference(object clipboardObject, AFIdentity identity)
        {
            return this.PasteClipboardAddReference(clipboardObject, identity, false);
        }

        /// <summary>
        /// Adds the clipboard object as a reference under the selected node and reports success.
        /// Event frames go to PasteEventFrameAddReference when AFHelper.IncludeEventFrameAsLink is
        /// set; apart from that, only Template and Element identities are accepted. When the target
        /// is a layer of a model, an element not yet in the model's Elements is first added there,
        /// and if that step fails the whole paste fails.
        /// </summary>
        internal bool PasteClipboardAddReference(object clipboardObject, AFIdentity identity, bool movingObject)
        {
            if (clipboardObject == null)
            {
                return false;
            }
            AFTreeNode selectedNode = SelectedNode as AFTreeNode;
            if (selectedNode == null || selectedNode.AFObject == null)
            {
                return false;
            }
            if (AFHelper.IncludeEventFrameAsLink && identity == AFIdentity.EventFrame)
            {
                return this.PasteEventFrameAddReference(clipboardObject);
            }
            if (identity != AFIdentity.Template && identity != AFIdentity.Element)
            {
                return false;
            }
            OSIsoft.AF.Modeling.AFLayer aFObject = selectedNode.AFObject as OSIsoft.AF.Modeling.AFLayer;
            if (aFObject != null)
            {
                OSIsoft.AF.Modeling.AFModel model = aFObject.Model;
                if (model != null)
                {
                    OSIsoft.AF.Asset.AFElement aFElement = clipboardObject as OSIsoft.AF.Asset.AFElement;
                    if (aFElement != null && !model.Elements.Contains(aFElement) && !AFOperations.PasteClipboardAddReference(this, model.Elements, clipboardObject))
                    {
                        return false;
                    }
                }
            }
            OSIsoft.AF.Asset.AFElements collection = AFHelper.GetCollection(selectedNode.AFObject, identity) as OSIsoft.AF.Asset.AFElements;
            bool sameParent = false;
            // For a move, sameParent is true when the dragged element's parent equals the object
            // of the node above the drag's start node, so the element is leaving its actual
            // parent; the flag is passed on to AFOperations.
            if (movingObject)
            {
                OSIsoft.AF.Asset.AFElement element = clipboardObject as OSIsoft.AF.Asset.AFElement;
                AFTreeNode startingParentNode = StartingDragNode != null ? StartingDragNode.Parent as AFTreeNode : null;
                if (element != null && startingParentNode != null)
                {
                    var asset = startingParentNode.AFObject as OSIsoft.AF.Asset.AFElement;
                    if (element.Parent == asset)
                    {
                        sameParent = true;
                    }
                }
            }
            return (collection != null && AFOperations.PasteClipboardAddReference(this, collection, clipboardObject, sameParent));
        }

        /// <summary>
        /// Completes a drop. The effect is recomputed against the selected node, which OnDragOver
        /// has set to the target. Link or Move with a link identity adds a reference, moving it
        /// when the effect is Move. A failed add reports None, so the source does not treat the
        /// drop as a move. Everything else pastes a copy. Errors are shown and also report None.
        /// The selection saved on drag enter is restored afterwards, whether or not anything was
        /// pasted.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            ClipboardExportHeader clipboardExportHeader;
            this.DropEffect(drgevent, null);
            if (drgevent.Effect == DragDropEffects.Copy || drgevent.Effect == DragDropEffects.Link || drgevent.Effect == DragDropEffects.Move)
            {
                try
                {
                    object obj = ClipboardHelper.GetClipboardContents(drgevent.Data, out clipboardExportHeader);
                    // Without both the object and its export header nothing is pasted, and the
                    // computed effect is left unchanged.
                    if (obj != null && clipboardExportHeader != null)
                    {
                        AFIdentity aFIdentity = clipboardExportHeader.AFIdentity;
                        if ((drgevent.Effect == DragDropEffects.Link || drgevent.Effect == DragDropEffects.Move) && AFHelper.IsLinkIdentity(aFIdentity))
                        {
                            bool effect = drgevent.Effect == DragDropEffects.Move;
                            if (this.PasteClipboardAddReference(obj, aFIdentity, effect))
                            {
                                AFOperations.DropOccurred();
                            }
                            else
                            {
                                drgevent.Effect = DragDropEffects.None;
                            }
                        }
                        else
                        {
                            this.PasteClipboardCopy(obj, aFIdentity);
                            AFOperations.DropOccurred();
                        }
                    }
                }
                catch (Exception exception)
                {
                    DrawingHelper.DisplayErrorMessage(this, null, null, exception);
                    drgevent.Effect = DragDropEffects.None;
                }
            }
            if (this.StartingDragEnterNode != null)
            {
                SelectedNode = this.StartingDragEnterNode;
            }
            this.StartingDragEnterNode = null;
            this.DragInEffect = false;
            base.OnDragDrop(drgevent);
        }

        /// <summary>
        /// Tracks the hovered node. DragEventArgs gives screen coordinates, which are converted to
        /// client coordinates before hit testing. ExpandNode and ScrollTree run before LastDropNode
        /// is updated, so they see the previous event's node. The hovered node is selected because
        /// DropEffect with null and the paste methods use SelectedNode as the target. The Copy set
        /// here is overwritten by DropEffect, which starts from None. Over empty space, DropEffect
        /// falls back to the last selected node.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            AFTreeNode nodeAt;
            base.OnDragOver(drgevent);
            Point point = new Point(drgevent.X, drgevent.Y);
            Point clientPoint = base.PointToClient(point);
            TreeNode treeNode = base.GetNodeAt(clientPoint);
            if (treeNode is AFTreeNode)
            {
                nodeAt = (AFTreeNode)treeNode;
            }
            else
            {
                nodeAt = null;
            }
            AFTreeNode aFTreeNode = nodeAt;
            if (aFTreeNode != null)
            {
                ExpandNode(aFTreeNode);
                ScrollTree(aFTreeNode);
                drgevent.Effect = DragDropEffects.Copy;
                SelectedNode = aFTreeNode;
            }
            DropEffect(drgevent, aFTreeNode);
            LastDropNode = aFTreeNode;
        }

        /// <summary>
        /// Clears drag state and restores the saved selection when data leaves without a drop.
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
            this.DragInEffect = false;
            base.OnDragLeave(e);
            if (this.StartingDragEnterNode != null)
            {
                SelectedNode = this.StartingDragEnterNode;
                this.StartingDragEnterNode = null;
            }
            LastDropNode = null;
        }

        /// <summary>
        /// A flag test, so it is also true when other buttons are pressed together with the left
        /// one.
        /// </summary>
        protected bool LeftButtonDown(MouseEventArgs e)
        {
            return (e.Button & MouseButtons.Left) == MouseButtons.Left;
        }

        /// <summary>
        /// Object being dragged out of this tree; set just before DoDragDrop and cleared after it
        /// returns.
        /// </summary>
        protected object StartingDragObject
        {
            get
            {
                return mStartingDragObject;
            }
            set
            {
                mStartingDragObject = value;
            }
        }

        protected DateTime DragStart
        {
            get
            {
                return mDragStart;
            }
            set
            {
                mDragStart = value;
            }
        }

        /// <summary>
        /// Area around the mouse-down point that the pointer must leave before a drag starts;
        /// Rectangle.Empty when no drag is armed.
        /// </summary>
        protected Rectangle DragBoxFromMouseDown
        {
            get
            {
                return mDragBoxFromMouseDown;
            }
            set
            {
                mDragBoxFromMouseDown = value;
            }
        }

        /// <summary>
        /// AF node under the mouse-down point, preferred as the drag source in StartDrag.
        /// </summary>
        protected AFTreeNode StartingDragNode
        {
            get
            {
                return mStartingDragNode;
            }
            set
            {
                mStartingDragNode = value;
            }
        }

        /// <summary>
        /// Arms a drag on a single left click. The drag box is SystemInformation.DragSize centred
        /// on the click: a 4 by 4 size at (100, 50) covers (98, 48) to (102, 52). A click on the
        /// expand glyph or the indent disarms it, so expanding a node never starts a drag.
        /// </summary>
        protected virtual void SetDragInformation(MouseEventArgs e)
        {
            if (this.LeftButtonDown(e) && e.Clicks == 1)
            {
                DragStart = DateTime.UtcNow;
                Size dragSize = SystemInformation.DragSize;
                Point point = new Point(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2);
                TreeViewHitTestInfo treeViewHitTestInfo = HitTest(new Point(e.X, e.Y));
                if (treeViewHitTestInfo != null && treeViewHitTestInfo.Location != TreeViewHitTestLocations.PlusMinus && treeViewHitTestInfo.Location != TreeViewHitTestLocations.Indent)
                {
                    DragBoxFromMouseDown = new Rectangle(point.X, point.Y, dragSize.Width, dragSize.Height);
                    StartingDragNode = treeViewHitTestInfo.Node as AFTreeNode;
                    return;
                }
                DragBoxFromMouseDown = Rectangle.Empty;
                StartingDragNode = null;
            }
        }

        /// <summary>
        /// Starts a drag and returns true once DoDragDrop has run. The pointer must be on a label
        /// with the left button held, over the node the previous mouse move recorded, and outside
        /// the armed drag box.
        /// </summary>
        protected bool StartDrag(MouseEventArgs e)
        {
            TreeViewHitTestInfo treeViewHitTestInfo = HitTest(new Point(e.X, e.Y));
            if (treeViewHitTestInfo.Node == null || treeViewHitTestInfo.Location != TreeViewHitTestLocations.Label || !this.LeftButtonDown(e) || LastTreeNode != treeViewHitTestInfo.Node)
            {
                return false;
            }
            if (DragBoxFromMouseDown.IsEmpty || DragBoxFromMouseDown.Contains(e.X, e.Y))
            {
                return false;
            }
            // When the tree accepts drops and is editable, a quarter of the double-click time must
            // also have passed since mouse-down: with 500 ms, that is 125 ms. The box is then
            // emptied, so one press starts at most one drag.
            if (AllowDrop && !ReadOnly && !(DragStart.AddMilliseconds((double)(SystemInformation.DoubleClickTime / 4)) < DateTime.UtcNow))
            {
                return false;
            }
            DragBoxFromMouseDown = Rectangle.Empty;
            // The node from mouse-down is preferred over the one now under the pointer.
            AFTreeNode aFTreeNode = StartingDragNode ?? (treeViewHitTestInfo.Node as AFTreeNode);
            if (aFTreeNode == null || aFTreeNode.AFObject == null)
            {
                return false;
            }
            // ClipboardHelper packs the object and is told whether the move modifier is held at
            // this moment; null means the object cannot be dragged.
            IDataObject clipboardData = ClipboardHelper.GetClipboardData(aFTreeNode.AFObject, ClipboardHelper.MoveModifierIsOn());
            if (clipboardData == null)
            {
                return false;
            }
            StartingDragObject = aFTreeNode.AFObject;
            DragDropEffects dragDropEffects = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll;
            if (aFTreeNode.AFObject is OSIsoft.AF.Asset.AFElement && aFTreeNode.AFParent is OSIsoft.AF.Asset.AFElement)
            {
                dragDropEffects |= DragDropEffects.Move;
            }

            AFOperations.DragStarted();
            // DoDragDrop blocks until the drop or cancel and returns the effect the target
            // reported.
            DragDropEffects dragDropEffect = DoDragDrop(clipboardData, dragDropEffects);
            StartingDragObject = null;

            // For a Move dropped inside this application, the target has already received the
            // object as a reference, so the link from the old parent is deleted here, unless that
            // link is a composition reference. The old parent may be a database, an element or
            // event frame, or a collection whose owner or database is used.
            if (dragDropEffect == DragDropEffects.Move && AFOperations.DropOccuredInThisApplication)
            {
                AFIdentity aFIdentity = AFHelper.GetIdentity(aFTreeNode.AFObject);
                if (aFIdentity == AFIdentity.Element && !AFHelper.IsCompositionReference(aFTreeNode.AFParent, aFTreeNode.AFObject as OSIsoft.AF.Asset.AFElement))
                {
                    OSIsoft.AF.Asset.AFElement aFObject = aFTreeNode.AFObject as OSIsoft.AF.Asset.AFElement;
                    if (!AFHelper.IsCompositionReference(aFTreeNode.AFParent, aFObject))
                    {
                        if (aFTreeNode.AFParent is AFDatabase)
                        {
                            AFOperations.DeleteLink(this, aFObject, aFTreeNode.AFParent as AFDatabase, false);
                        }
                        else if (aFTreeNode.AFParent is OSIsoft.AF.Asset.AFElement)
                        {
                            // sameParent is read before DeleteLink, because deleting the link may
                            // change aFObject.Parent; when it was the real parent, the element is
                            // reparented to the node it was dropped on.
                            bool sameParent = aFObject.Parent == (aFTreeNode.AFParent as OSIsoft.AF.Asset.AFElement);
                            AFOperations.DeleteLink(this, aFObject, aFTreeNode.AFParent as OSIsoft.AF.Asset.AFElement, false);
                            if (sameParent)
                            {
                                // After a drop in this tree, LastDropNode is the target.
                                // OnDragDrop has already restored SelectedNode, which is used only
                                // when LastDropNode was cleared by OnDragLeave.
                                aFObject.Parent = ((LastDropNode ?? SelectedNode) as AFTreeNode).AFObject as OSIsoft.AF.Asset.AFElement;
                            }
                        }
                        else if (aFTreeNode.AFParent is OSIsoft.AF.Asset.AFElements)
                        {
                            OSIsoft.AF.Asset.AFElements aFParent = aFTreeNode.AFParent as OSIsoft.AF.Asset.AFElements;
                            if (aFParent.Parent is OSIsoft.AF.Asset.AFElement)
                            {
                                AFOperations.DeleteLink(this, aFObject, aFParent.Parent as OSIsoft.AF.Asset.AFElement, false);
                            }
                            else if (aFParent.Database != null)
                            {
                                AFOperations.DeleteLink(this, aFObject, aFParent.Database, false);
                            }
                        }
                    }
                }
                else if (aFIdentity == AFIdentity.EventFrame && !AFHelper.IsCompositionReference(aFTreeNode.AFParent, aFTreeNode.AFObject as OSIsoft.AF.EventFrame.AFEventFrame))
                {
                    OSIsoft.AF.EventFrame.AFEventFrame aFObject = aFTreeNode.AFObject as OSIsoft.AF.EventFrame.AFEventFrame;
                    if (!AFHelper.IsCompositionReference(aFTreeNode.AFParent, aFObject))
                    {
                        if (aFTreeNode.AFParent is AFDatabase)
                        {
                            AFOperations.DeleteLink(this, aFObject, aFTreeNode.AFParent as AFDatabase, false);
                        }
                        else if (aFTreeNode.AFParent is OSIsoft.AF.EventFrame.AFEventFrame)
                        {
                            AFOperations.DeleteLink(this, aFObject, aFTreeNode.AFParent as OSIsoft.AF.EventFrame.AFEventFrame, false);
                        }
                        else if (aFTreeNode.AFParent is OSIsoft.AF.EventFrame.AFEventFrames)
                        {
                            OSIsoft.AF.EventFrame.AFEventFrames aFEventFrame = aFTreeNode.AFParent as OSIsoft.AF.EventFrame.AFEventFrames;
                            // The collection's owning event frame is preferred over its database.
                            if (aFEventFrame.Parent != null)
                            {
                                AFOperations.DeleteLink(this, aFObject, aFEventFrame.Parent, false);
                            }
                            else if (aFEventFrame.Database != null)
                            {
                                AFOperations.DeleteLink(this, aFObject, aFEventFrame.Database, false);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A press that is not a left press takes focus first on an unfocused tree, because
        /// OnMenuBeforeOpening cancels the menu while the tree lacks focus. The drag is armed after
        /// base handling.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!LeftButtonDown(e) && !base.ContainsFocus)
            {
                Focus();
            }
            base.OnMouseDown(e);
            SetDragInformation(e);
        }

        /// <summary>
        /// Drag start and tooltips both run only when ShowNodeToolTips is on. If no drag starts,
        /// entering a new node records it in LastTreeNode, which StartDrag checks on the next move,
        /// and fills the node's tooltip. A search node shows its criteria as a query string, and
        /// any other node with an empty tooltip shows its AF path. Exceptions are discarded.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (base.ShowNodeToolTips)
            {
                try
                {
                    if (!this.StartDrag(e))
                    {
                        AFTreeNode node = this.HitTest(new Point(e.X, e.Y)).Node as AFTreeNode;
                        if (node != null && !object.Equals(this.LastTreeNode, node))
                        {
                            this.LastTreeNode = node;
                            AFSearchBase aFObject = node.AFObject as AFSearchBase;
                            if ((aFObject != null ? aFObject.BaseSearchCriteria : null) != null)
                            {
                                node.ToolTipText = AFAdvancedSearchCtrl.BuildQueryString(aFObject.BaseSearchCriteria);
                            }
                            else if (string.IsNullOrEmpty(node.ToolTipText))
                            {
                                node.ToolTipText = node.AFPath;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Fills afmenu before the context menu opens with the selection, context, filter and path,
        /// and with the parent node's object as owner. Opening is cancelled while the tree lacks
        /// focus. With no filter and an AFAnalysisTemplates selection, typeof(AFTreeView) serves as
        /// the filter. Listeners then get a BeforeOpening event carrying e, through which they can
        /// cancel; their exceptions are discarded.
        /// </summary>
        private void OnMenuBeforeOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!base.ContainsFocus)
            {
                e.Cancel = true;
                return;
            }
            object aFContext = this.AFContext;
            object obj = null;
            object aFSelection = this.AFSelection;
            AFTreeNode selectedNode = this.SelectedNode as AFTreeNode;
            if (selectedNode != null)
            {
                TreeNode parent = selectedNode.Parent;
                if (parent is AFTreeNode)
                {
                    obj = ((AFTreeNode)parent).AFObject;
                }
                aFContext = this.AFContext;
                aFSelection = this.AFSelection;
            }
            this.afmenu.AFObject = aFSelection;
            this.afmenu.AFContext = aFContext;
            this.afmenu.AFFilter = this.AFFilter;
            if (this.afmenu.AFFilter == null && aFSelection is OSIsoft.AF.Analysis.AFAnalysisTemplates)
            {
                this.afmenu.AFFilter = typeof(AFTreeView);
            }
            this.afmenu.AFPath = this.AFSelectedPath;
            this.afmenu.AFOwner = obj;
            try
            {
                MenuEventEventArgs menuEventEventArg = new MenuEventEventArgs(this.afmenu, MenuEventEventArgs.MenuActionEventType.BeforeOpening, e);
                this.OnBrowserMenuActive(menuEventEventArg);
            }
            catch (Exception)
            {
            }
        }

    }
}
