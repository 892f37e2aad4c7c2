/*
 * Finds which element under a mouse position counts as hit inside a panel. MouseHitTest stores the
 * panel as root and runs a point hit test that collects every FrameworkElement hit other than
 * root. VerifyHitTestResults then drops hits whose direct parent was also hit, maps each remaining
 * hit to its outermost ancestor below root that the filter accepts, removes duplicates and picks
 * the one drawn last. The root field and HitTestList are shared by these steps and reset by each
 * MouseHitTest call, so the other methods rely on it having run first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using OSIsoft.PISymbols.Utilities;

namespace OSIsoft.PISymbols.Symbols
{
    public class MouseHitHandler
    {
        // list of framework elements that have been hit by a result
        public List<FrameworkElement> HitTestList { get; private set; }

        public MouseHitHandler()
        {
            if (HitTestList == null)
                HitTestList = new List<FrameworkElement>();
        }

        /// <summary>
        /// Serves both as the hit-test filter and as the test for which ancestors are selectable;
        /// when null, no element is skipped and every ancestor qualifies.
        /// </summary>
        public HitTestFilterCallback HitTestFilterCallback { get; set; }

        UIElement root;

        /// <summary>
        /// Result of a hit test
        /// </summary>
        private HitTestResultBehavior HitTestResult(HitTestResult result)
        {
            var elemenet = result.VisualHit as FrameworkElement;
            if (elemenet != null && elemenet != root)
            {
                HitTestList.Add(elemenet);
            }

            // Returning Continue makes the hit test report every element under the point, not just
            // the topmost one.
            return HitTestResultBehavior.Continue;
        }

        /// <summary>
        /// Generic mouse hit test handler
        /// </summary>
        public FrameworkElement MouseHitTest(IMouseEventArgs args, Panel rootPanel)
        {
            root = rootPanel;

            if (root == null || args == null)
                return null;

            // The list is reused across calls, so it is cleared before each test; afterwards it
            // holds the hits as pruned by EliminateChildren.
            HitTestList.Clear();
            // hit point
            Point pt = args.GetPosition(root);
            // execute hit test
            VisualTreeHelper.HitTest(root,
                                     HitTestFilterCallback,
                                     HitTestResult,
                                     new PointHitTestParameters(pt));

            // return one of the elements that hit, this may need to be modified for
            // specific rules and symbols
            return VerifyHitTestResults();
        }

        /// <summary>
        /// Walks the root's direct children in drawing order. The last one found among the
        /// candidates wins, since later children draw on top. Otherwise, the first candidate in the
        /// list is used.
        /// </summary>
        private FrameworkElement DetermineLastDrawnElement(List<FrameworkElement> children)
        {
            FrameworkElement lastDrawnElement = null;
            int count = VisualTreeHelper.GetChildrenCount(root);

            // Drawing order is looked up only when both root and the candidate list have more than
            // one entry; a single candidate comes from the fallback below.
            if (count > 1 && children.Count > 1)
            {
                for (int i = 0; i < count; i++)
                {
                    FrameworkElement child = VisualTreeHelper.GetChild(root, i) as FrameworkElement;
                    if (child != null)
                    {
                        // Later matches overwrite earlier ones, so the match at the highest child
                        // index, drawn last, is kept; candidates that are not direct children of
                        // root never match here.
                        foreach (FrameworkElement fe in children)
                        {
                            if (fe == child)
                            {
                                lastDrawnElement = fe;
                                break;
                            }
                        }
                    }
                }
            }
            if (lastDrawnElement == null && children.Count > 0)
                lastDrawnElement = children[0];
            return lastDrawnElement;
        }

        /// <summary>
        /// Only the direct parent is compared: if a Grid and the Ellipse inside it are both hit,
        /// the Ellipse is removed and the Grid kept. Removals are gathered first because removing
        /// from a list while enumerating it with foreach throws.
        /// </summary>
        private static void EliminateChildren(List<FrameworkElement> children)
        {
            //The objective is to only keep the parent if child and parent are both hit.
            List<FrameworkElement> children_remove = new List<FrameworkElement>();
            foreach (FrameworkElement fe in children)
            {
                DependencyObject parent = VisualTreeHelper.GetParent(fe);
                foreach (FrameworkElement fe_parent in children)
                {
                    if (fe != fe_parent && fe_parent == parent)
                    {
                        children_remove.Add(fe);
                        break;
                    }
                }
            }
            foreach (FrameworkElement fe in children_remove)
            {
                children.Remove(fe);
            }
        }

        /// <summary>
        /// Finds the first Parent that is either Selectable or is root.
        /// </summary>
        private DependencyObject FindTopSelectableParent(DependencyObject element)
        {
            DependencyObject result = null;
            // Walks up to but not including root, overwriting result at each accepted element, so
            // the outermost one wins; e.g. for root > Grid > Ellipse with no filter, a hit on the
            // Ellipse yields the Grid. Null means nothing between the hit and root was accepted.
            while (element != root && element != null)
            {
                HitTestFilterBehavior htfb = HitTestFilter(element);
                if (htfb == HitTestFilterBehavior.Continue)
                {
                    result = element;
                }
                element = VisualTreeHelper.GetParent(element);
            }
            return result;
        }

        private static bool IsFrameworkElement(DependencyObject parent)
        {
            // Returns true for a FrameworkElement or any subclass of it.
            if (parent.GetType() == typeof(FrameworkElement)) return true;

            try
            {
                var element = parent as FrameworkElement;
                if (element != null)
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        private FrameworkElement VerifyHitTestResults()
        {
            FrameworkElement result = null;
            if (HitTestList.Count > 0)
            {
                EliminateChildren(HitTestList);
                List<FrameworkElement> children = new List<FrameworkElement>();
                foreach (FrameworkElement elem in HitTestList)
                {
                    DependencyObject parent = FindTopSelectableParent(elem);
                    if (parent != null && IsFrameworkElement(parent))
                    {
                        var fw_parent = parent as FrameworkElement;
                        // Several hits can share one selectable ancestor, so each ancestor is
                        // added only once.
                        if (!children.Contains(fw_parent))
                            children.Add(fw_parent);
                    }
                }
                result = DetermineLastDrawnElement(children);
            }
            return result;
        }

        private HitTestFilterBehavior HitTestFilter(DependencyObject parent)
        {
            // With no callback set, every element is treated as Continue.
            HitTestFilterBehavior result = HitTestFilterBehavior.Continue;
            if (HitTestFilterCallback != null)
            {
                result = HitTestFilterCallback(parent);
            }
            return result;
        }
    }
}
