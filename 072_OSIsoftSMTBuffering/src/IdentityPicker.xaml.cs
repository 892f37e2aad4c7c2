/*
 * Provides a modal picker for choosing one PI identity, user or group from a server. Assigning
 * ServerConnection loads every identity that a search for "*" returns into the
 * ObservableIdentities held in the window's resources. Identities_Filter then hides disabled
 * entries, entries that cannot take the current trust or mapping, and entries of the wrong type
 * for the combo box choice. Changing the combo box re-runs that filter, selects the first row and
 * updates the advice text. Callers must set SelectIdentityFor and ServerConnection before showing
 * the window, and read SelectedIdentity after ShowDialog returns true.
 */
using OSIsoft.PI.Net;
using OSIsoft.SMT.Buffering.Properties;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// An observable collection of identities, so that views bound to it see each identity as it is
    /// added.
    /// </summary>
    public class ObservableIdentities : System.Collections.ObjectModel.ObservableCollection<OSIsoft.PI.Net.Identity>
    {
        public ObservableIdentities() { }
        /// <summary>
        /// Copies the list's identities in list order, one Add at a time.
        /// </summary>
        public ObservableIdentities(System.Collections.Generic.List<OSIsoft.PI.Net.Identity> ids)
        {
            foreach (OSIsoft.PI.Net.Identity id in ids)
            {
                this.Add(id);
            }
        }
    }

    /// <summary>
    /// Interaction logic for IdentityPicker.xaml
    /// </summary>
    public partial class IdentityPicker : Window
    {
        /// <summary>
        /// Chooses which permission Identities_Filter checks and which advice text
        /// comboBoxType_SelectionChanged shows.
        /// </summary>
        internal enum SelectFor
        {
            PITrust = 0,
            PIMapping = 1
        }

        public IdentityPicker()
        {
            InitializeComponent();

            // The item order fixes the meaning of SelectedIndex in the filter and the description
            // switch: 0 is identity, 1 user, 2 group, 3 all.
            this.comboBoxType.Items.Add(Globals.CreateTextBlockWithImage(
                OSIsoft.SMT.Buffering.Properties.Resources.PI_identity, Globals.ImageTypes.Identity));
            this.comboBoxType.Items.Add(Globals.CreateTextBlockWithImage(
                OSIsoft.SMT.Buffering.Properties.Resources.PI_user, Globals.ImageTypes.User));
            this.comboBoxType.Items.Add(Globals.CreateTextBlockWithImage(
                OSIsoft.SMT.Buffering.Properties.Resources.PI_group, Globals.ImageTypes.Group));
            // The "all" entry combines the three image flags, and the filter applies no type test
            // for it.
            this.comboBoxType.Items.Add(Globals.CreateTextBlockWithImage(
                OSIsoft.SMT.Buffering.Properties.Resources.All,
                Globals.ImageTypes.Identity |
                Globals.ImageTypes.User |
                Globals.ImageTypes.Group
                ));

            // Base the sense of the constructor flag based on the property so that I don't need two wired constructors.
            SelectIdentityFor = SelectFor.PIMapping;
        }

        #region [Properties]
        private System.Tuple<string, OSIsoft.PI.Net.ClientChannel> _serverConnection;
        public System.Tuple<string, OSIsoft.PI.Net.ClientChannel> ServerConnection
        {
            get
            {
                return _serverConnection;
            }
            set
            {
                _serverConnection = value;
                // With no channel, no identities are loaded, but the server name is still shown
                // below.
                if (_serverConnection.Item2 != null)
                {
                    ObservableIdentities ids =
                        (ObservableIdentities)this.Resources[OSIsoft.SMT.Buffering.Properties.NonLocalizable.ids];
                    System.Collections.Generic.IList<string> names =
                        OSIsoft.PI.Net.Identity.Search(_serverConnection.Item2, "*");
                    foreach (string name in names)
                    {
                        ids.Add(OSIsoft.PI.Net.Identity.Get(_serverConnection.Item2, name));
                    }
                }
                textBlockServer.Text = string.Format(
                    OSIsoft.SMT.Buffering.Properties.Resources.Select_from_server, _serverConnection.Item1);
            }
        }

        public OSIsoft.PI.Net.Identity SelectedIdentity
        {
            get
            {
                // Returns the grid row itself, cast to Identity, or null when no row is selected.
                if (dataGridIdentities.SelectedItem != null)
                {
                    return (OSIsoft.PI.Net.Identity)dataGridIdentities.SelectedItem;
                }
                return null;
            }
        }

        /// <summary>
        /// Read on every filter pass, so a change only shows after the view is refreshed.
        /// </summary>
        internal SelectFor SelectIdentityFor { get; set; }
        #endregion

        #region [Overrides]
        /// <summary>
        /// Modify the window to remove the WPF default icon from the upper left corner of window.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon((Window)this);
        }
        #endregion



        #region [UI Events]
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Setting index 0 raises comboBoxType_SelectionChanged, which filters the grid to
            // identities and sets the advice text for the first time.
            comboBoxType.SelectedIndex = 0;
        }

        /// <summary>
        /// Items that are not identities are left with the event's default Accepted value. Each
        /// test that fails rejects the item at once, and only an item that passes all of them is
        /// accepted.
        /// </summary>
        private void Identities_Filter(object item, FilterEventArgs e)
        {
            OSIsoft.PI.Net.Identity i = e.Item as OSIsoft.PI.Net.Identity;
            if (i != null)
            {
                if (!i.IsEnabled)
                {
                    e.Accepted = false;
                    return;
                }
                // PITrust checks AllowTrusts; PIMapping and any other value check AllowMappings.
                switch (SelectIdentityFor)
                {
                    case SelectFor.PITrust:
                        if (!i.AllowTrusts)
                        {
                            e.Accepted = false;
                            return;
                        }
                        break;
                    case SelectFor.PIMapping:
                    default:
                        if (!i.AllowMappings)
                        {
                            e.Accepted = false;
                            return;
                        }
                        break;

                }
                // Indexes 3 ("all") and -1 leave itFilter null, so every type passes. For example,
                // with index 1 a Group identity is rejected because its type is not User.
                IdentityType? itFilter = null;
                if (comboBoxType.SelectedIndex == 0)
                {
                    itFilter = IdentityType.Identity;
                }
                else if (comboBoxType.SelectedIndex == 1)
                {
                    itFilter = IdentityType.User;
                }
                else if (comboBoxType.SelectedIndex == 2)
                {
                    itFilter = IdentityType.Group;
                }
                if (itFilter.HasValue && i.IdentityType != itFilter.Value)
                {
                    e.Accepted = false;
                    return;
                }
                e.Accepted = true;
            }
        }

        private void comboBoxType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The view does not re-filter by itself when the combo box changes, so Refresh re-runs
            // Identities_Filter against the new index.
            ICollectionView cv = CollectionViewSource.GetDefaultView(dataGridIdentities.ItemsSource);
            if (cv != null)
            {
                cv.Refresh();
            }

            // Items counts only the rows left after filtering, so the first visible row is
            // selected, or nothing when the filter hid every row.
            if (dataGridIdentities.Items.Count > 0)
            {
                dataGridIdentities.SelectedIndex = 0;
            }
            else
            {
                dataGridIdentities.SelectedIndex = -1;
            }

            // Indexes 0 and 3 show the "preferred method" text, while 1 and 2 show the text
            // advising an identity instead, each in a trust or a mapping wording.
            switch (comboBoxType.SelectedIndex)
            {
                case 0:
                case 3:
                    switch (SelectIdentityFor)
                    {
                        default:
                        case SelectFor.PIMapping:
                            textBlockTypeDescription.Text = OSIsoft.SMT.Buffering.Properties.Resources.Defining_a_PI_mapping_against_a_PI_identity_is_the_preferred_method_of_configuring_a_PI_mapping_;
                            break;
                        case SelectFor.PITrust:
                            textBlockTypeDescription.Text = OSIsoft.SMT.Buffering.Properties.Resources.Defining_a_PI_trust_against_a_PI_identity_is_the_preferred_method_of_configuring_a_PI_trust_;
                            break;
                    }
                    break;
                case 1:
                    switch (SelectIdentityFor)
                    {
                        default:
                        case SelectFor.PIMapping:
                            textBlockTypeDescription.Text = OSIsoft.SMT.Buffering.Properties.Resources.Defining_a_PI_mapping_against_a_PI_user_is_not_the_preferred_method_of_configuring_a_PI_mapping___Instead__define_it_against_a_PI_identity_where_possible_;
                            break;
                        case SelectFor.PITrust:
                            textBlockTypeDescription.Text = OSIsoft.SMT.Buffering.Properties.Resources.Defining_a_PI_trust_against_a_PI_user_is_not_the_preferred_method_of_configuring_a_PI_trust___Instead__define_it_against_a_PI_identity_where_possible_;
                            break;
                    }
                    break;
                case 2:
                    switch (SelectIdentityFor)
                    {
                        default:
                        case SelectFor.PIMapping:
                            textBlockTypeDescription.Text = OSIsoft.SMT.Buffering.Properties.Resources.Defining_a_PI_mapping_against_a_PI_group_is_not_the_preferred_method_of_configuring_a_PI_mapping___Instead__define_it_against_a_PI_identity_where_possible_;
                            break;
                        case SelectFor.PITrust:
                            textBlockTypeDescription.Text = OSIsoft.SMT.Buffering.Properties.Resources.Defining_a_PI_trust_against_a_PI_group_is_not_the_preferred_method_of_configuring_a_PI_trust___Instead__define_it_against_a_PI_identity_where_possible_;
                            break;
                    }
                    break;
            }
        }

        private void dataGridIdentities_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Enables OK whenever the filtered grid has any rows, which
            // comboBoxType_SelectionChanged pairs with selecting row 0.
            if (dataGridIdentities.Items.Count > 0)
            {
                buttonOK.IsEnabled = true;
            }
            else
            {
                buttonOK.IsEnabled = false;
            }
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            Close();
        }

        /// <summary>
        /// A double-click accepts the dialog just as OK does, with SelectedIdentity returning
        /// whichever row is selected.
        /// </summary>
        private void dataGridIdentities_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
        #endregion
    }
}
