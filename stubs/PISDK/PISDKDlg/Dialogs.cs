// Stand-in for the COM client library's dialogs (PISDKDlg): logging in connects to a server of the
// PISDK stand-in (stubs/PISDK/PISDK) with the user given, without a dialog; the connection dialog
// lists the known servers; the tag and alias searches are plain dialogs that find points by a name
// mask and aliases of a module.
namespace PISDKDlg
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using PISDK;
    using PISDKCommon;

    [ClassInterface(ClassInterfaceType.None)]
    public class ConnectionsClass : Connections
    {
        private readonly global::PISDK.PISDK _sdk = new PISDKClass();

        /// <summary>
        /// No dialog is ever shown here, and ForceShow is ignored, while the library's Login shows
        /// its login dialog when ForceShow is set or when connecting needs it.
        /// </summary>
        public Server Login(ref Server PIServer, ref string PIUser, ref string Password, bool Override, bool ForceShow)
        {
            if (PIServer == null)
                PIServer = _sdk.Servers.DefaultServer;
            if (!PIServer.Connected || Override)
                PIServer.Open(string.IsNullOrEmpty(PIUser) ? "" : "UID=" + PIUser + ";PWD=" + Password);
            PIUser = PIServer.CurrentUser;
            return PIServer;
        }

        /// <summary>
        /// MemberType is ignored and comes back unchanged.
        /// </summary>
        public Server Login2(ref Server PIServer, ref string PIUser, ref string Password, ref string MemberType, bool Override, bool ForceShow)
        {
            return Login(ref PIServer, ref PIUser, ref Password, Override, ForceShow);
        }

        public Server MemberLogin(ref Server PIServer, ref object Member, ref string PIUser, ref string Password, bool Override, bool ForceShow)
        {
            if (PIServer != null && !((IPICollective)PIServer).IsCollectiveMember)
                throw new COMException(PIServer.Name + " is not a collective", unchecked((int)0x80070057));
            return Login(ref PIServer, ref PIUser, ref Password, Override, ForceShow);
        }

        /// <summary>Shows the known servers and whether each is connected.</summary>
        public void ShowConnectionDialog(bool ReadOnly, short Modal)
        {
            Form form = new Form { Text = "Connections", Width = 360, Height = 300 };
            ListBox list = new ListBox { Dock = DockStyle.Fill };
            foreach (Server server in _sdk.Servers)
                list.Items.Add(server.Name + (server.Connected ? " (connected as " + server.CurrentUser + ")" : ""));
            form.Controls.Add(list);
            if (Modal != 0)
                form.ShowDialog();
            else
                form.Show();
        }

        /// <summary>
        /// This stub always returns false and never tries another member of the collective, while
        /// the library switches the connection to another member.
        /// </summary>
        public bool SwitchMember(ref Server Collective, ref string ConnectionPreference, ref string MemberName)
        {
            return false;
        }

        /// <summary>
        /// This body is empty, so AllowOpen has no effect in this stub.
        /// </summary>
        public void AllowCollectiveMemberOpen(bool AllowOpen)
        {
        }

        /// <summary>
        /// This stub opens the given server, or the default server when none is given, through
        /// Login, and never looks up the collective's primary member as the library does.
        /// </summary>
        public Server OpenPrimary(ref Server Collective, ref string UserName, ref string Password)
        {
            return Login(ref Collective, ref UserName, ref Password, false, false);
        }
    }

    /// <summary>Finds points of the servers given by a name mask and hands back those the user picks.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class TagSearchClass : TagSearch
    {
        private readonly NamedValues _extraAttributes = new NamedValuesClass();
        private readonly NamedValues _searchParameters = new NamedValuesClass();

        public NamedValues ExtraAttributes
        {
            get { return _extraAttributes; }
        }

        public NamedValues SearchParameters
        {
            get { return _searchParameters; }
        }

        public PointList Show(NamedValues Servers, TagSearchOptions Options)
        {
            global::PISDK.PISDK sdk = new PISDKClass();
            List<string> names = Servers.Cast<NamedValue>().Select(nv => nv.Name).ToList();
            if (names.Count == 0)
                names.Add(sdk.Servers.DefaultServer.Name);

            Form form = new Form { Text = "Tag Search", Width = 420, Height = 360 };
            ComboBox server = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, Enabled = (Options & TagSearchOptions.TSO_NOCOMBO) == 0 };
            server.Items.AddRange(names.ToArray());
            server.SelectedIndex = 0;
            TextBox mask = new TextBox { Dock = DockStyle.Top, Text = "*" };
            ListBox found = new ListBox { Dock = DockStyle.Fill, SelectionMode = (Options & TagSearchOptions.TSO_SINGLE) != 0 ? SelectionMode.One : SelectionMode.MultiExtended };
            Button search = new Button { Dock = DockStyle.Top, Text = "Search" };
            Button ok = new Button { Dock = DockStyle.Bottom, Text = "OK", DialogResult = DialogResult.OK };
            List<PIPoint> points = new List<PIPoint>();
            search.Click += (s, e) =>
            {
                string pattern = "^" + Regex.Escape(mask.Text).Replace("\\*", ".*").Replace("\\?", ".") + "$";
                points = sdk.Servers[(string)server.SelectedItem].PIPoints.Cast<PIPoint>().Where(p => Regex.IsMatch(p.Name, pattern, RegexOptions.IgnoreCase)).ToList();
                object value = mask.Text;
                _searchParameters.Add("TagMask", ref value);
                found.Items.Clear();
                found.Items.AddRange(points.Select(p => (object)p.Name).ToArray());
            };
            form.Controls.AddRange(new Control[] { found, search, mask, server, ok });
            form.AcceptButton = ok;

            PointList picked = new PointListClass();
            if (form.ShowDialog() == DialogResult.OK)
            {
                foreach (int index in found.SelectedIndices)
                    picked.Add(points[index]);
            }
            return picked;
        }
    }

    /// <summary>Lists the aliases of a module (the search context) and hands back those the user picks.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AliasSearchClass : AliasSearch
    {
        public PIAliasList2 Show(object SearchContext, TagSearchOptions Options)
        {
            PIModule module = SearchContext as PIModule;
            if (module == null)
                throw new COMException("An alias search needs a module to search", unchecked((int)0x80070057));
            List<PIAlias> aliases = module.PIAliases.Cast<PIAlias>().ToList();

            Form form = new Form { Text = "Alias Search", Width = 360, Height = 300 };
            ListBox found = new ListBox { Dock = DockStyle.Fill, SelectionMode = (Options & TagSearchOptions.TSO_SINGLE) != 0 ? SelectionMode.One : SelectionMode.MultiExtended };
            found.Items.AddRange(aliases.Select(a => (object)a.Name).ToArray());
            Button ok = new Button { Dock = DockStyle.Bottom, Text = "OK", DialogResult = DialogResult.OK };
            form.Controls.AddRange(new Control[] { found, ok });
            form.AcceptButton = ok;

            AliasList picked = new AliasList();
            if (form.ShowDialog() == DialogResult.OK)
            {
                foreach (int index in found.SelectedIndices)
                    picked.Items.Add(aliases[index]);
            }
            return picked;
        }

        [ClassInterface(ClassInterfaceType.None)]
        private sealed class AliasList : PIAliasList2
        {
            internal readonly List<PIAlias> Items = new List<PIAlias>();

            public int Count
            {
                get { return Items.Count; }
            }

            public PIAlias this[int Index]
            {
                get { return Items[Index - 1]; }
            }

            public IEnumerator GetEnumerator()
            {
                return Items.GetEnumerator();
            }
        }
    }
}
