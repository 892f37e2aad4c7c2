/*
 * Locates existing nodes in this tree for AF objects that sit under placeholder collection nodes:
 * case searches, categories, plug-in collections, plug-ins and template types, plus any object by
 * GUID and top-level search collections by identity. Most finders pick the collection to scan from
 * the parent argument, using the control's top-level Nodes when it is null and the parent's
 * children otherwise. Several first resolve a parent through FindNodeDatabase or FindNodeAnalysis
 * and call Load on it so its children exist before the scan. When a finder meets a placeholder
 * node it loads it and recurses into it, and every finder returns the first match it reaches or
 * null. The file also declares event arguments, delegate types and a root-node value type for the
 * partial control.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
   /// <summary>
   /// The AF control to display Asset Framework object in a tree view
   /// </summary>
   public partial class AFTreeView : TreeView
   {
      #region Private Classes

      /// <summary>
      /// Event data holding one flag, set in the constructor and read-only afterwards, that records
      /// whether the user made the new root node.
      /// </summary>
      internal class RootChangedEventArgs : EventArgs
      {
         bool mUserMadeNewRootNode;

         public bool UserMadeNewRootNode { get { return mUserMadeNewRootNode; } }

         public RootChangedEventArgs(bool userMadeNewRootNode)
         {
            mUserMadeNewRootNode = userMadeNewRootNode;
         }
      }

      /// <summary>
      /// Delegate types whose parameter lists match handlers taking change event arguments,
      /// nothing, an event frame or a transfer.
      /// </summary>
      delegate void ChangedDelegate(object sender, AFChangedEventArgs e);
      delegate void RefreshSelectedNodeDelegate();
      delegate void RefreshAllTopLevelNodesDelegate();
      delegate void InvalidateAllDelegate();
      delegate void AddNewlyAddedEventFrameDelegate(AFEventFrame eventFrame);
      delegate void RemoveNewlyAddedEventFrameDelegate(AFEventFrame eventFrame);
      delegate void AddNewlyAddedTransferDelegate(AFTransfer transfer);
      delegate void RemoveNewlyAddedTransferDelegate(AFTransfer transfer);

      /// <summary>
      /// Handler signature for root-node changes; it receives the RootChangedEventArgs defined
      /// above.
      /// </summary>
      internal delegate void RootNodeChangedEventHandler(object sender, RootChangedEventArgs e);

      #endregion Private Classes



      /// <summary>
      /// Returns null for a null case search. The match is by node identity only, so the first
      /// CaseSearch node under the chosen parent is returned whichever case search it holds.
      /// </summary>
      internal AFTreeNode FindNodeCaseSearch(AFCaseSearch caseSearch, AFTreeNode parentNode)
      {
         if (caseSearch == null)
            return null;

         if (parentNode == null)
         {
            // With no parent given, the analysis node is looked up from the top level and loaded
            // so its children exist; if it is not found, the scan below falls back to the
            // top-level nodes.
            parentNode = FindNodeAnalysis(caseSearch.Analysis, parentNode);
            if (parentNode != null)
            { parentNode.Load(); }
         }

         TreeNodeCollection nodes = null;
         if (parentNode == null)
            nodes = Nodes;
         else
            nodes = parentNode.Nodes;
         for (int i = 0; i < nodes.Count; ++i)
         {
            AFTreeNode node = nodes[i] as AFTreeNode;

            if (node != null &&
                node.Identity == AFIdentity.CaseSearch)
            {
               // we are placeholder node
               return node;
            }
         }// for (int i = 0; i < nodes.Count; ++i)
         return null;
      }

      /// <summary>
      /// Resolves the database node first, then scans its children for a categories node holding
      /// afObj, descending into a categories collection placeholder when it finds one.
      /// </summary>
      internal AFTreeNode FindNodeCategories(AFCategories afObj, AFTreeNode parentNode)
      {
         if (parentNode == null)
         {
            parentNode = FindNodeDatabase(afObj.Database, parentNode);
            if (parentNode != null)
                    parentNode.Load();
         }
         else if (parentNode != null)
         {
            // A parent that is a Database, System or Element node is replaced by the database node
            // found under it, and the search stops with null if there is none. Any other parent,
            // such as the categories collection passed on recursion, is scanned as given.
            switch (parentNode.Identity)
            {
               // Found in PISystem/Database. Continue searching in the DB.
               case AFIdentity.Database:
               case AFIdentity.System:
               case AFIdentity.Element:
                  {
                     parentNode = FindNodeDatabase(afObj.Database, parentNode);
                     if (parentNode != null)
                        parentNode.Load();
                     else
                        return null;
                  }
                  break;
            }
         }

         TreeNodeCollection nodes = null;
         if (parentNode == null)
            nodes = Nodes;
         else
            nodes = parentNode.Nodes;
         for (int i = 0; i < nodes.Count; ++i)
         {
            AFTreeNode node = nodes[i] as AFTreeNode;

            if (node != null)
            {
               if (node.Identity == AFIdentity.CategoriesCollection)
               {
                  // we are placeholder node
                  // let's find child node
                  node.Load();
                  // The recursive result is returned even when it is null, so siblings after the
                  // first categories collection are never examined.
                  var find = FindNodeCategories(afObj, node);
                  return find;
               }
               else if (node.Identity == AFIdentity.EventFrameCategories ||
                        node.Identity == AFIdentity.CategoriesAnalysis ||
                        node.Identity == AFIdentity.CategoriesAttribute ||
                        node.Identity == AFIdentity.CategoriesElement ||
                        node.Identity == AFIdentity.CategoriesReferenceType ||
                        node.Identity == AFIdentity.CategoriesTable ||
                        (node.Identity == AFIdentity.CategoriesNotificationRule && afObj.PISystem.Supports(PISystemFeatures.Notifications)) ||
                        node.Identity == AFIdentity.ElementTemplateCategories ||
                        node.Identity == AFIdentity.EnumerationSetCategories)
               {
                  // The notification rule categories node counts only when the PISystem supports
                  // notifications. For each listed kind, the node matches only when its AFObject,
                  // cast to AFCategories, compares equal to afObj with ==.
                  AFCategories afCategories = node.AFObject as AFCategories;
                  if (afObj == afCategories)
                     return node;
               }
            }
         }// for (int i = 0; i < nodes.Count; ++i)
         return null;
      }

      /// <summary>
      /// Does no parent resolution, so the caller's starting level matters. The first Database node
      /// met is loaded and its recursive result returned directly. A PlugInsCollection node is
      /// returned as soon as it is seen, with no check of which system it belongs to.
      /// </summary>
      internal AFTreeNode FindNodePlugInsCollection(AFPlugInsCollection afObj, AFTreeNode parentNode)
      {
         TreeNodeCollection nodes = null;
         if (parentNode == null)
            nodes = Nodes;
         else
            nodes = parentNode.Nodes;
         for (int i = 0; i < nodes.Count; ++i)
         {
            AFTreeNode node = nodes[i] as AFTreeNode;

            if (node != null)
            {
               if (node.Identity == AFIdentity.Database)
               {
                  // we are placeholder node
                  // let's find child node
                  node.Load();
                  return FindNodePlugInsCollection(afObj, node);
               }
               else if (node.Identity == AFIdentity.PlugInsCollection)
               {
                  return node;
               }
               else if (node.Identity == AFIdentity.System)
               {
                  PISystem pisys = node.AFObject as PISystem;
                  PISystem pisys2 = afObj.PISystem;
                  // System nodes are entered only when both PISystem references exist and their
                  // IDs agree; nodes for other systems are skipped and the scan goes on.
                  if (pisys != null && pisys2 != null && pisys.ID == pisys2.ID)
                  {
                     // we are PISystemPlugInsCollection node
                     // let's find child node
                     node.Load();
                     return FindNodePlugInsCollection(afObj, node);
                  }
               }
            }
         }// for (int i = 0; i < nodes.Count; ++i)
         return null;
      }
      /// <summary>
      /// Same walk as FindNodePlugInsCollection, but it also loads and descends into plug-in
      /// collection nodes until it reaches a typed plug-ins node whose AFObject equals afObj.
      /// </summary>
      internal AFTreeNode FindNodePlugIns(AFPlugIns afObj, AFTreeNode parentNode)
      {
         TreeNodeCollection nodes = null;
         if (parentNode == null)
            nodes = Nodes;
         else
            nodes = parentNode.Nodes;
         for (int i = 0; i < nodes.Count; ++i)
         {
            AFTreeNode node = nodes[i] as AFTreeNode;

            if (node != null)
            {
               switch (node.Identity)
               {
                  case AFIdentity.Database:
                     {
                        // we are placeholder node
                        // let's find child node
                        node.Load();
                        return FindNodePlugIns(afObj, node);
                     }

                  case AFIdentity.PlugInsCollection:
                     {
                        node.Load();
                        // As with Database nodes, this result is returned even if null, so later
                        // siblings are not scanned.
                        return FindNodePlugIns(afObj, node);
                     }

                  case AFIdentity.PlugInsAnalysisRule:
                  case AFIdentity.PlugInsDataReference:
                  case AFIdentity.PlugInsDeliveryChannel:
                  case AFIdentity.PlugInsTimeRule:
                     {
                        AFPlugIns afP = node.AFObject as AFPlugIns;
                        if (afObj == afP)
                           return node;
                     }
                     break;

                  case AFIdentity.System:
                     {
                        PISystem psys = node.AFObject as PISystem;
                        PISystem psys2 = afObj.PISystem;
                        if (psys != null && psys2 != null && psys.ID == psys2.ID)
                        {
                           // we are PISystemPlugInsCollection node
                           // let's find child node
                           node.Load();
                           return FindNodePlugIns(afObj, node);
                        }
                     }
                     break;
               }
            }
         }// for (int i = 0; i < nodes.Count; ++i)
         return null;
      }

      /// <summary>
      /// Uses the same parent resolution as FindNodeCategories, then returns the first
      /// TemplatesCollection child without comparing it against afObj.
      /// </summary>
      internal AFTreeNode FindNodeTemplateTypesCollection(AFTemplateTypesCollection afObj, AFTreeNode parentNode)
      {
         if (parentNode == null)
         {
            parentNode = FindNodeDatabase(afObj.Database, parentNode);
            if (parentNode != null)
            parentNode.Load();
         }
         else if (parentNode != null)
         {
            switch (parentNode.Identity)
            {
               // Found in PISystem/Database. Continue searching in the DB.
               case AFIdentity.Database:
               case AFIdentity.System:
               case AFIdentity.Element:
                  {
                     parentNode = FindNodeDatabase(afObj.Database, parentNode);
                     if (parentNode != null)
                        parentNode.Load();
                     else
                        return null;
                  }
                  break;
            }
         }

         TreeNodeCollection nodes = null;
         if (parentNode == null)
            nodes = Nodes;
         else
            nodes = parentNode.Nodes;
         for (int i = 0; i < nodes.Count; ++i)
         {
            AFTreeNode node = nodes[i] as AFTreeNode;

            if (node != null &&
                node.Identity == AFIdentity.TemplatesCollection)
            {
               // we are placeholder node
               return node;
            }
         }// for (int i = 0; i < nodes.Count; ++i)
         return null;
      }

      /// <summary>
      /// Unlike the other finders, a null result from recursing into a TemplatesCollection
      /// placeholder does not end the scan, so later siblings are still tried.
      /// </summary>
      internal AFTreeNode FindNodeTemplateType(AFTemplateType afObj, AFTreeNode parentNode)
      {
         if (parentNode == null)
         {
            parentNode = FindNodeDatabase(afObj.Database, parentNode);
            if (parentNode != null)
               parentNode.Load();
         }
         else if (parentNode != null)
         {
            switch (parentNode.Identity)
            {
               // Found in PISystem/Database. Continue searching in the DB.
               case AFIdentity.Database:
               case AFIdentity.System:
               case AFIdentity.Element:
                  {
                     parentNode = FindNodeDatabase(afObj.Database, parentNode);
                     if (parentNode != null)
                        parentNode.Load();
                     else
                        return null;
                  }
                  break;
            }
         }

         TreeNodeCollection nodes = null;
         if (parentNode == null)
            nodes = Nodes;
         else
            nodes = parentNode.Nodes;
         for (int i = 0; i < nodes.Count; ++i)
         {
            AFTreeNode node = nodes[i] as AFTreeNode;

            if (node != null)
            {
               if (node.Identity == AFIdentity.TemplatesCollection)
               {
                  // we are placeholder node
                  // let's find child node
                  AFTreeNode childNode = null;
                  node.Load();
                  if ((childNode = FindNodeTemplateType(afObj, node)) != null)
                     return childNode;
               }
               else if (node.AFObject is AFTemplateType)
               {
                  AFTemplateType afT = node.AFObject as AFTemplateType;
                  if (afObj == afT)
                     return node;
               }
               else if (node.AFObject is AFElementTemplates)
               {
                  // An element templates node matches when it holds afObj's collection and its
                  // filter, read as a Type, equals the instance type. The static object.Equals
                  // treats two nulls as equal and a null against a non-null as unequal.
                  if
                  (
                     node.AFObject == afObj.Collection &&
                     object.Equals((node.AFFilter as Type), afObj.InstanceType)
                  )
                  {
                     return node;
                  }
               }
               else if (node.AFObject is AFAnalysisTemplates &&
                 node.AFObject == afObj.Collection)
               {
                  return node;
               }
            }
         }// for (int i = 0; i < nodes.Count; ++i)
         return null;
      }

      /// <summary>
      /// Searches the full loaded depth and accepts any identity.
      /// </summary>
      internal AFTreeNode FindNodeGuid(Guid guid, AFTreeNode parentNode)
      {
         return FindNodeGuid(guid, parentNode, false);
      }

      internal AFTreeNode FindNodeGuid(Guid guid, AFTreeNode parentNode, bool bFirstLevelOnly)
      {
         // AFIdentity.AFObject acts as a wildcard in MatchesIdentity, so any non-null object with
         // the GUID matches.
         return FindNodeGuid(guid, parentNode, bFirstLevelOnly, AFIdentity.AFObject);
      }

      /// <summary>
      /// Walks only nodes that are already loaded and never calls Load, so unexpanded branches are
      /// not searched. For example, a node with the GUID at depth 3 is found only if its ancestors
      /// at depths 1 and 2 are loaded.
      /// </summary>
      internal AFTreeNode FindNodeGuid(Guid guid, AFTreeNode parentNode, bool bFirstLevelOnly, AFIdentity identity)
      {
         TreeNodeCollection nodes = null;
         if ( parentNode == null )
            nodes = Nodes;
         else
            nodes = parentNode.Nodes;
         for ( int i = 0; i < nodes.Count; ++i )
         {
            AFTreeNode node = nodes[i] as AFTreeNode;
            if ( node != null )
            {
               // Arranged collection nodes are never matched themselves. Their children are
               // searched with the same depth flag and identity, so with bFirstLevelOnly set,
               // items grouped under them are still checked.
               if ( node is AFTreeNodeArrangedCollection )
               {
                  // AFTreeNodeArrangedCollection,
                  // Recursively look into them, but not more than one level.
                  AFTreeNode foundNode = FindNodeGuid(guid, node, bFirstLevelOnly, identity);
                  if ( foundNode != null && MatchesIdentity(foundNode.AFObject, identity))
                  {
                     return foundNode;
                  }
               }
               else
               {
                  // Try to find the guid match under first level.
                  if ( node.AFObject != null && AFHelper.GetID(node.AFObject) == guid && MatchesIdentity(node.AFObject, identity))
                     return node;

                  // Recursively look into them.
                  if ( !bFirstLevelOnly && node.IsLoaded && node.Nodes.Count > 0 )
                  {
                     // The two-argument overload searches with the wildcard identity, so the
                     // subtree yields its first GUID match of any kind. If that match fails the
                     // identity test here, the rest of that subtree is skipped and the scan moves
                     // on to the next sibling.
                     AFTreeNode foundNode = FindNodeGuid(guid, node);
                     if (foundNode != null && MatchesIdentity(foundNode.AFObject, identity))
                     {
                        return foundNode;
                     }
                  }
               }
            }
         }// for ( int i = 0; i < nodes.Count; ++i )
         return null;
      }

      /// <summary>
      /// Rejects null objects, accepts any object for the AFObject wildcard, and otherwise compares
      /// the identity AFHelper reports for the object.
      /// </summary>
      private bool MatchesIdentity(object afobject, AFIdentity identity)
      {
         if (afobject == null)
            return false;

         if (identity == AFIdentity.AFObject)
            return true;

         return AFHelper.GetIdentity(afobject) == identity;
      }

      /// <summary>
      /// Find the base search collection node with the collection identity.
      /// </summary>
      internal AFTreeNodeBaseSearchCollection FindBaseSearchCollection(AFIdentity collectionIdentity)
      {
         // Only top-level nodes are checked, and the first one whose CollectionIdentity matches is
         // returned.
         if (Nodes != null && Nodes.Count > 0)
         {
            foreach (TreeNode treenode in Nodes)
            {
               AFTreeNodeBaseSearchCollection node = treenode as AFTreeNodeBaseSearchCollection;
               if (node != null && node.CollectionIdentity == collectionIdentity)
               {
                  return node;
               }
            }
         }
         return null;
      }
   }

   /// <summary>
   /// Value type bundling a root object, its context and a path string, all set together by the
   /// constructor; copying it copies the three references.
   /// </summary>
   internal struct AFTreeRootNode
   {
      public object root;
      public object rootcontext;
      public string rootpath;
      public AFTreeRootNode(object root, object context, string path)
      {
         this.root = root;
         this.rootcontext = context;
         this.rootpath = path;
      }
   }
}
