/*
 * Keeps three server-connection options in static fields that all instances and the rest of the
 * process share, and shows them on a page as two connection-preference combo boxes and a check
 * box. The constructor copies the static values into the controls. Save copies the control values
 * back, writes all three to user settings under the ServerOptions key and then returns the base
 * Save result. RestoreServerOptions reads them back with Any, Any and true as defaults, so a page
 * built before it runs shows those defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// Options page for connecting to servers: which member of a collective the PI AF Servers and
    /// the PI Data Archives are connected to, and whether a PI AF Server that refuses the user's
    /// Windows account asks for other credentials. The options are kept in the user settings and read
    /// at start (<see cref="RestoreServerOptions"/>).
    /// </summary>
    public class ServerOptionsPage : AFPropertyPage
    {
        /// <summary>
        /// These are the section name and value names in the user settings; RestoreServerOptions
        /// and SaveServerOptions must use the same names to find stored values.
        /// </summary>
        private const string kOptionsKey = "ServerOptions";
        private const string kAFServerConnectionPreference = "AFServerConnectionPreference";
        private const string kPIServerConnectionPreference = "PIServerConnectionPreference";
        private const string kAllowAFServerLoginPrompt = "AllowAFServerLoginPrompt";

        /// <summary>
        /// Static, so there is one value per process for every page, and the starting values match
        /// the defaults passed in RestoreServerOptions.
        /// </summary>
        private static AFConnectionPreference mAFServerConnectionPreference = AFConnectionPreference.Any;
        private static AFConnectionPreference mPIServerConnectionPreference = AFConnectionPreference.Any;
        private static bool mAllowAFServerLoginPrompt = true;

        private readonly AFComboBox cmbAFServerPreference;
        private readonly AFComboBox cmbPIServerPreference;
        private readonly CheckBox chkAllowLoginPrompt;

        public ServerOptionsPage()
        {
            SuspendLayout();
            // The first column sizes to the labels and the second takes the remaining width for
            // the combo boxes.
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(6) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            cmbAFServerPreference = NewPreferenceCombo("cmbAFServerPreference");
            cmbPIServerPreference = NewPreferenceCombo("cmbPIServerPreference");
            chkAllowLoginPrompt = new CheckBox { Name = "chkAllowLoginPrompt", AutoSize = true, Text = Properties.Resources.TITLE_AFServerConnections };
            // The cells fill row by row in two columns, so each label lands beside its combo box.
            layout.Controls.Add(new Label { Text = Properties.Resources.IDENTITY_PISystems, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(cmbAFServerPreference);
            layout.Controls.Add(new Label { Text = Properties.Resources.IDENTITY_PIServers, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(cmbPIServerPreference);
            layout.Controls.Add(chkAllowLoginPrompt);
            // Spanning both columns puts the check box alone on the last row.
            layout.SetColumnSpan(chkAllowLoginPrompt, 2);
            Controls.Add(layout);
            Name = "ServerOptionsPage";
            Title = Properties.Resources.TITLE_ServerOptions;
            // ResumeLayout(false) resumes layout without forcing an immediate layout pass.
            ResumeLayout(false);

            // The controls show the static values as they are at construction; later changes to
            // the statics do not reach a page that is already open.
            cmbAFServerPreference.AFSelection = AFServerConnectionPreference;
            cmbPIServerPreference.AFSelection = PIServerConnectionPreference;
            chkAllowLoginPrompt.Checked = AllowAFServerLoginPrompt;
        }

        private static AFComboBox NewPreferenceCombo(string name)
        {
            AFComboBox combo = new AFComboBox { Name = name, Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            // Each item pairs an AFConnectionPreference with its label, which is why Save can cast
            // AFSelection back to the enum.
            combo.InitializeObject(new object[]
            {
                new ComboResourceItem(AFConnectionPreference.Any, Properties.Resources.LABEL_AFConnectionPreferenceAny),
                new ComboResourceItem(AFConnectionPreference.PreferPrimary, Properties.Resources.LABEL_AFConnectionPreferencePreferPrimary),
                new ComboResourceItem(AFConnectionPreference.RequirePrimary, Properties.Resources.LABEL_AFConnectionPreferenceRequirePrimary),
            });
            return combo;
        }

        /// <summary>Which member of a PI AF Server collective is connected to.</summary>
        public static AFConnectionPreference AFServerConnectionPreference
        {
            get { return mAFServerConnectionPreference; }
            set { mAFServerConnectionPreference = value; }
        }

        /// <summary>Which member of a PI Data Archive collective is connected to.</summary>
        public static AFConnectionPreference PIServerConnectionPreference
        {
            get { return mPIServerConnectionPreference; }
            set { mPIServerConnectionPreference = value; }
        }

        /// <summary>A PI AF Server that refuses the user's account asks for other credentials.</summary>
        public static bool AllowAFServerLoginPrompt
        {
            get { return mAllowAFServerLoginPrompt; }
            set { mAllowAFServerLoginPrompt = value; }
        }

        /// <summary>Reads the options from the user settings.</summary>
        public static void RestoreServerOptions()
        {
            // The values are stored as ints and cast back to the enum; the int of Any is passed as
            // the default.
            mAFServerConnectionPreference = (AFConnectionPreference)UserSettings.GetEnum(kOptionsKey, kAFServerConnectionPreference, (int)AFConnectionPreference.Any);
            mPIServerConnectionPreference = (AFConnectionPreference)UserSettings.GetEnum(kOptionsKey, kPIServerConnectionPreference, (int)AFConnectionPreference.Any);
            // true is passed as the default for the login prompt, the same as the field's starting
            // value.
            mAllowAFServerLoginPrompt = UserSettings.GetBool(kOptionsKey, kAllowAFServerLoginPrompt, true);
        }

        /// <summary>Writes the options to the user settings.</summary>
        public static void SaveServerOptions()
        {
            // The enums are written as their int values, matching the casts in
            // RestoreServerOptions.
            UserSettings.SaveEnum(kOptionsKey, kAFServerConnectionPreference, (int)mAFServerConnectionPreference);
            UserSettings.SaveEnum(kOptionsKey, kPIServerConnectionPreference, (int)mPIServerConnectionPreference);
            UserSettings.SaveBool(kOptionsKey, kAllowAFServerLoginPrompt, mAllowAFServerLoginPrompt);
        }

        /// <summary>
        /// The argument is not used.
        /// </summary>
        protected override void DoTheSecurityCheck(object inObj)
        {
            // Every user may set these options.
        }

        public override bool Save()
        {
            // The type test guards against no selection or an item that is not an enum, and in
            // that case the stored preference is kept.
            if (cmbAFServerPreference.AFSelection is AFConnectionPreference)
                AFServerConnectionPreference = (AFConnectionPreference)cmbAFServerPreference.AFSelection;
            if (cmbPIServerPreference.AFSelection is AFConnectionPreference)
                PIServerConnectionPreference = (AFConnectionPreference)cmbPIServerPreference.AFSelection;
            AllowAFServerLoginPrompt = chkAllowLoginPrompt.Checked;
            // All three options are written even when unchanged, and this happens before the base
            // Save runs.
            SaveServerOptions();
            return base.Save();
        }
    }
}
