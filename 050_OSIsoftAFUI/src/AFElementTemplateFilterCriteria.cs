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

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The filter of a group node under the element templates of a database when the tree groups
    /// them (by category): which kind of templates the group shows (InstanceType, e.g.
    /// AFElement or AFEventFrame), how it is grouped and by what (the category; null for the
    /// templates without one). New templates made in the group get the kind and the category.
    /// </summary>
    public class AFElementTemplateFilterCriteria
    {
        private AFTreeOrganization mOrganization;
        private object mOrganizeObject;
        private Type mInstanceType;
        private AFDatabase mDatabase;

        public AFElementTemplateFilterCriteria()
        {
        }

        /// <param name="organization">How the templates are grouped.</param>
        /// <param name="organizeObject">The group's object (an AFCategory); null for the templates without one.</param>
        /// <param name="instanceType">The kind of templates (AFElement, AFEventFrame, ...); null for all.</param>
        public AFElementTemplateFilterCriteria(AFTreeOrganization organization, object organizeObject, Type instanceType)
        {
            mOrganization = organization;
            mOrganizeObject = organizeObject;
            mInstanceType = instanceType;
            AFCategory category = organizeObject as AFCategory;
            if (category != null)
            {
                mDatabase = category.Database;
            }
        }

        /// <summary>How the templates are grouped.</summary>
        public AFTreeOrganization Organization
        {
            get { return mOrganization; }
            set { mOrganization = value; }
        }

        /// <summary>The object of the group (an AFCategory), null for the rest.</summary>
        public object OrganizeObject
        {
            get { return mOrganizeObject; }
            set { mOrganizeObject = value; }
        }

        /// <summary>The kind of templates shown (their InstanceType).</summary>
        public Type InstanceType
        {
            get { return mInstanceType; }
            set { mInstanceType = value; }
        }

        /// <summary>The database of the templates.</summary>
        public AFDatabase Database
        {
            get { return mDatabase; }
            set { mDatabase = value; }
        }

        public override string ToString()
        {
            return mOrganizeObject != null ? AFHelper.GetName(mOrganizeObject) : string.Empty;
        }
    }
}
