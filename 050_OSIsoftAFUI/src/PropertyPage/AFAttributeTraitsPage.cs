using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// The traits (limits, forecast, location, reason, health) of an attribute, attribute template,
    /// element or element template, one a row in a grid page filling the page. The trait class to
    /// show is the page's AFContext (an <see cref="AFAttributeTraitClass"/>), handed on to the grid
    /// page, which reads it to title the rows.
    /// </summary>
    public class AFAttributeTraitsPage : AFObjectGridPage
    {
        private object mTraitClass;

        public AFAttributeTraitsPage()
        {
            Name = "AFAttributeTraitsPage";
        }

        protected override void ShowItems(AFGridPage gridPage, AFObject afobject)
        {
            // The grid page keeps its context while showing traits; it must be the trait class.
            gridPage.AFContext = mTraitClass;
            gridPage.SetTraits(afobject);
        }

        /// <summary>The trait class shown (an <see cref="AFAttributeTraitClass"/>).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object AFContext
        {
            get { return mTraitClass; }
            set
            {
                mTraitClass = value;
                AFGridpage.AFContext = value;
            }
        }

        /// <summary>
        /// The path prefix of new location trait attributes ("context|name"), passed on to the grid.
        /// </summary>
        internal string TraitContext
        {
            get { return AFGridpage.TraitContext; }
            set { AFGridpage.TraitContext = value ?? string.Empty; }
        }

        /// <summary>
        /// Removes the temporary trait attributes the grid created for empty trait rows; with
        /// <paramref name="deleteAll"/> (cancel) also those given a value in this session.
        /// </summary>
        internal void DeleteUnusedTempTraitAttributes(bool deleteAll)
        {
            AFGridpage.DeleteUnusedTempTraitAttributes(deleteAll);
        }

        /// <summary>Adds a row for a new trait of the given kind (the New button, forecast only).</summary>
        internal void AddTrait(AFAttributeTrait trait)
        {
            AFGridpage.AddTrait(trait);
        }
    }
}
