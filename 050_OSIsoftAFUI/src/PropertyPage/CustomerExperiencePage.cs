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
    /// The Customer Experience Improvement Program option: whether the explorer may send anonymous
    /// usage information. The choice is kept in the explorer's user settings
    /// (<see cref="UserSettings.AFExplorerRegistryKey"/>, value <see cref="ParticipateValueName"/>);
    /// it is written when the hosting dialog's OK saves the page.
    /// </summary>
    public class CustomerExperiencePage : AFPropertyPage
    {
        /// <summary>The registry value that holds the choice ("True" to take part).</summary>
        public const string ParticipateValueName = "CustomerExperienceImprovementProgram";

        private readonly Label labelDescription;
        private readonly RadioButton radioParticipate;
        private readonly RadioButton radioDecline;

        public CustomerExperiencePage()
        {
            SuspendLayout();
            labelDescription = new Label();
            labelDescription.Name = "labelDescription";
            labelDescription.Location = new Point(6, 6);
            labelDescription.Size = new Size(388, 60);
            labelDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelDescription.Text = "The Customer Experience Improvement Program collects anonymous information about how the product is used, to help improve it. No names, addresses or asset data are collected.";

            radioParticipate = new RadioButton();
            radioParticipate.Name = "radioParticipate";
            radioParticipate.AutoSize = true;
            radioParticipate.Location = new Point(12, 72);
            radioParticipate.TabIndex = 0;
            radioParticipate.Text = "Yes, I want to participate in the program";

            radioDecline = new RadioButton();
            radioDecline.Name = "radioDecline";
            radioDecline.AutoSize = true;
            radioDecline.Location = new Point(12, 96);
            radioDecline.TabIndex = 1;
            radioDecline.Text = "No, I do not want to participate";

            Controls.Add(labelDescription);
            Controls.Add(radioParticipate);
            Controls.Add(radioDecline);
            Size = new Size(400, 126);
            MinimumSize = Size;
            Name = "CustomerExperiencePage";
            msTitle = Properties.Resources.TITLE_CustomerExperienceOption;
            ResumeLayout(false);

            bool participate = Participating;
            radioParticipate.Checked = participate;
            radioDecline.Checked = !participate;
            radioParticipate.CheckedChanged += delegate { PageDirtyFlag = true; };
        }

        /// <summary>Whether the user chose to take part (false until a choice is saved).</summary>
        public static bool Participating
        {
            get { return UserSettings.GetBool(UserSettings.AFExplorerRegistryKey, ParticipateValueName, false); }
            set { UserSettings.SaveBool(UserSettings.AFExplorerRegistryKey, ParticipateValueName, value); }
        }

        public override bool Save()
        {
            Participating = radioParticipate.Checked;
            return base.Save();
        }
    }
}
