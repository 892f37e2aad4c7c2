/*
 * Property page that shows an object's annotations in the inherited grid; ShowItems only passes
 * the object on to the grid page's SetAnnotations, which fills the rows.
 */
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
    /// <summary>The annotations of an object (element, event frame, transfer, case), one a row.</summary>
    public class AFAnnotationsPage : AFObjectGridPage
    {
        public AFAnnotationsPage()
        {
            Name = "AFAnnotationsPage";
        }

        protected override void ShowItems(AFGridPage gridPage, AFObject afobject)
        {
            gridPage.SetAnnotations(afobject);
        }
    }
}
