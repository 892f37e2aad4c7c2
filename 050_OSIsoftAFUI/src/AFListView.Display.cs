/*
 * Fills the list view with one kind of AF or PI object at a time. Display... builds the column
 * headers, records the object that owns the collection, then walks the collection and passes each
 * valid object to Add.... Add... creates the row, asks Update... to fill its cells and registers
 * the object with AddObjectEvent. Update... is also how an existing row is refreshed, so it clears
 * the row's cells before writing them again. Every row keeps its object in Tag, which later
 * lookups such as UpdatePortImages read back, and errors thrown while reading an object's
 * properties end up as text in the row's name cell.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Columns and rows of the collections that are not shown by the other parts (collective
    /// members, connections, libraries, plug-ins, ports, reference types, security identities and
    /// mappings, tables, table connections, units of measure, saved searches, contacts and PI
    /// identities). Every kind has the same four parts: Add...Columns, Update... (fills one row),
    /// Add... (makes the row) and Display... (the whole collection).
    /// </summary>
    public partial class AFListView : ListView, IWin32Window, IAFControlSecurity
    {
        #region Helpers

        /// <summary>
        /// Shows the error an object raised while its row was filled, in the name cell.
        /// </summary>
        private static void ShowRowError(ListViewItem item, Exception ex)
        {
            // A property read through reflection wraps its real error in
            // TargetInvocationException. Only one level is unwrapped, so the cell shows the inner
            // message. When there is no inner exception the wrapper's own message is kept.
            if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            // The angle brackets mark the name cell as an error, so a message X is shown as "<X>".
            // Cells added before the throw stay in place, so a failed row may be only partly
            // filled.
            item.Text = "<" + ex.Message + ">";
        }

        /// <summary>
        /// Follows the object that owns the collection, so changes to it (items added or removed)
        /// reach the list.
        /// </summary>
        private void SetCollectionParent(object owner)
        {
            // CollectionParent is stored before the call, so AddObjectEvent always receives the
            // owner that was just stored. A null owner is stored and passed on as it is.
            CollectionParent = owner;
            AddObjectEvent(CollectionParent);
        }

        #endregion

        #region AFCollectiveMember

        private void AddCollectiveMemberColumns()
        {
            // The argument equals the number of columns the full view has: name, host, type, sync
            // status and description. The width is taken before the ShowNameOnly check, so it is
            // the same even when only the name column is added.
            int width = GetColumnWidth(5);
            // Old headers are dropped first, so switching from another kind of collection does not
            // leave its columns in front of these.
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            // ShowNameOnly must have the same value here and in UpdateAFCollectiveMember.
            // Otherwise the rows carry more or fewer cells than there are headers.
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_Host, width);
                AddColumn(Properties.Resources.TITLE_Type, width);
                AddColumn(Properties.Resources.TITLE_SyncStatus, width);
                AddColumn(Properties.Resources.MENU_Description, width);
            }
        }

        private void UpdateAFCollectiveMember(ListViewItem item, AFCollectiveMember member)
        {
            // Add... checks only for null, so an object that fails AFValid can still arrive here.
            // It is skipped, and the row keeps whatever it showed before.
            if (item == null || !AFValid(member))
            {
                return;
            }

            try
            {
                // Clearing first lets the same row be filled again on a refresh without its cells
                // piling up. The name is written after the clear, so it is the first cell and the
                // added cells follow in column order.
                item.SubItems.Clear();
                item.Text = member.Name;
                // Tag holds the object itself, so code that walks the rows can get back to it, as
                // UpdatePortImages does for ports.
                item.Tag = member;
                item.ImageKey = GetStateImageKey(member);

                // Cells are added in the same order as the headers in AddCollectiveMemberColumns.
                // Reordering one side without the other puts every value under the wrong header.
                if (!ShowNameOnly)
                {
                    item.SubItems.Add(member.Host);
                    // Enum values such as ServerRole and SyncStatus are shown through ToString,
                    // which gives the member name rather than a translated text.
                    item.SubItems.Add(member.ServerRole.ToString());
                    item.SubItems.Add(member.SyncStatus.ToString());
                    item.SubItems.Add(member.Description);
                }

                // The tooltip tells which member the client talks to and whether it is reachable.
                item.ToolTipText = string.Format(CultureInfo.CurrentCulture, "{0} ({1}, {2})",
                    member.Name, member.ServerRole, member.CommunicationStatus);
            }
            catch (Exception ex)
            {
                // Any failure while reading the member's properties stays inside the row. The rest
                // of the list is still filled, and the name cell shows the message.
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddAFCollectiveMember(AFCollectiveMember member)
        {
            // A null member gets no row, and the caller receives null instead of an item.
            if (member == null)
            {
                return null;
            }

            // The row is created with the member's name before it is filled, so its text already
            // matches what a successful update writes.
            ListViewItem item = AddToItemsCollection(member.Name);
            UpdateAFCollectiveMember(item, member);
            // The event is added only after the row is filled, so the row holds its values and its
            // Tag before any change notice for the member can arrive.
            AddObjectEvent(member);
            return item;
        }

        private void DisplayAFCollectiveMembers(AFCollectiveMembers members)
        {
            // Headers are built before the null check, so a null collection still leaves the list
            // with the right, empty columns.
            AddCollectiveMemberColumns();

            if (members == null)
            {
                return;
            }

            // The owner of the collection is followed, not the collection itself.
            // AFHelper.GetOwningObject works out that owner from the collection.
            SetCollectionParent(AFHelper.GetOwningObject(members));

            foreach (AFCollectiveMember member in members)
            {
                // Members that fail AFValid are skipped without a trace: they get no row and no
                // event.
                if (AFValid(member))
                {
                    AddAFCollectiveMember(member);
                }
            }
        }

        #endregion

        #region PICollectiveMember

        private void AddPICollectiveMemberColumns()
        {
            // Four columns: name, host, type and description. Unlike the AF collective member
            // there is no sync status column, and UpdatePICollectiveMember adds no sync status
            // cell to match.
            int width = GetColumnWidth(4);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_Host, width);
                AddColumn(Properties.Resources.TITLE_Type, width);
                AddColumn(Properties.Resources.MENU_Description, width);
            }
        }

        private void UpdatePICollectiveMember(ListViewItem item, PICollectiveMember member)
        {
            if (item == null || !AFValid(member))
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = member.Name;
                item.Tag = member;
                item.ImageKey = GetStateImageKey(member);

                if (!ShowNameOnly)
                {
                    // The three cells follow the header order of AddPICollectiveMemberColumns:
                    // host, server role, description.
                    item.SubItems.Add(member.Host);
                    item.SubItems.Add(member.ServerRole.ToString());
                    item.SubItems.Add(member.Description);
                }

                // The tooltip carries only the name and the role. A member named N with role R
                // gives "N (R)", and the name is formatted with the current culture.
                item.ToolTipText = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", member.Name, member.ServerRole);
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddPICollectiveMember(PICollectiveMember member)
        {
            if (member == null)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(member.Name);
            UpdatePICollectiveMember(item, member);
            AddObjectEvent(member);
            return item;
        }

        private void DisplayPICollectiveMembers(PICollectiveMembers members)
        {
            // Same flow as the AF collective members: headers first, then the owner, then one row
            // per valid member.
            AddPICollectiveMemberColumns();

            if (members == null)
            {
                return;
            }

            SetCollectionParent(AFHelper.GetOwningObject(members));

            foreach (PICollectiveMember member in members)
            {
                if (AFValid(member))
                {
                    AddPICollectiveMember(member);
                }
            }
        }

        #endregion

        #region AFConnection

        private void AddConnectionColumns()
        {
            int width = GetColumnWidth(4);
            Columns.Clear();
            // The first column is the source element, not a name of the connection, because a
            // connection is shown by its two ends.
            AddColumn(Properties.Resources.MENU_Source, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_SourcePort, width);
                AddColumn(Properties.Resources.MENU_Destination, width);
                AddColumn(Properties.Resources.MENU_DestinationPort, width);
            }
        }

        private void UpdateAFConnection(ListViewItem item, AFConnection connection)
        {
            if (item == null || !AFValid(connection))
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                // A connection with no source gets an empty name cell instead of throwing. The
                // same guard is used for both ports and the destination.
                item.Text = connection.Source != null ? connection.Source.Name : string.Empty;
                item.Tag = connection;
                item.ImageKey = GetStateImageKey(connection);

                if (!ShowNameOnly)
                {
                    // Each end and each port is checked for null on its own. A connection missing
                    // only its destination port still shows the other three names.
                    item.SubItems.Add(connection.SourcePort != null ? connection.SourcePort.Name : string.Empty);
                    item.SubItems.Add(connection.Destination != null ? connection.Destination.Name : string.Empty);
                    item.SubItems.Add(connection.DestinationPort != null ? connection.DestinationPort.Name : string.Empty);
                }
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddAFConnection(AFConnection connection)
        {
            if (connection == null)
            {
                return null;
            }

            // The row is created with the same text UpdateAFConnection writes. A connection
            // without a source therefore starts as an empty row rather than failing on a null
            // reference.
            ListViewItem item = AddToItemsCollection(connection.Source != null ? connection.Source.Name : string.Empty);
            UpdateAFConnection(item, connection);
            AddObjectEvent(connection);
            return item;
        }

        private void DisplayAFConnections(AFConnections connections)
        {
            AddConnectionColumns();

            if (connections == null)
            {
                return;
            }

            // The owner of the connections collection is followed, so connections added to or
            // removed from it can reach the list.
            SetCollectionParent(AFHelper.GetOwningObject(connections));

            foreach (AFConnection connection in connections)
            {
                if (AFValid(connection))
                {
                    AddAFConnection(connection);
                }
            }
        }

        #endregion

        #region AFLibrary

        private void AddLibraryColumns()
        {
            // Two columns: name and description.
            int width = GetColumnWidth(2);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_Description, width);
            }
        }

        private void UpdateAFLibrary(ListViewItem item, AFLibrary library)
        {
            if (item == null || !AFValid(library))
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = library.Name;
                item.Tag = library;
                item.ImageKey = GetStateImageKey(library);

                if (!ShowNameOnly)
                {
                    // Only the description follows the name. The library's other properties are
                    // not shown.
                    item.SubItems.Add(library.Description);
                }
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddAFLibrary(AFLibrary library)
        {
            if (library == null)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(library.Name);
            UpdateAFLibrary(item, library);
            AddObjectEvent(library);
            return item;
        }

        /// <summary>
        /// Libraries follow the same pattern as the other kinds. An invalid library gets neither a
        /// row nor an event.
        /// </summary>
        private void DisplayAFLibraries(AFLibraries libraries)
        {
            AddLibraryColumns();

            if (libraries == null)
            {
                return;
            }

            SetCollectionParent(AFHelper.GetOwningObject(libraries));

            foreach (AFLibrary library in libraries)
            {
                if (AFValid(library))
                {
                    AddAFLibrary(library);
                }
            }
        }

        #endregion

        #region AFPlugIn

        private void AddPlugInColumns()
        {
            // Four columns: name, description, version and loaded version.
            int width = GetColumnWidth(4);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_Description, width);
                AddColumn(Properties.Resources.MENU_Version, width);
                AddColumn(Properties.Resources.MENU_LoadedVersion, width);
            }
        }

        private void UpdateAFPlugIn(ListViewItem item, AFPlugIn plugIn)
        {
            if (item == null || !AFValid(plugIn))
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = plugIn.Name;
                item.Tag = plugIn;
                item.ImageKey = GetStateImageKey(plugIn);

                if (!ShowNameOnly)
                {
                    item.SubItems.Add(plugIn.Description);
                    // Version and LoadedVersion are both shown as given, side by side. No
                    // comparison between them is made here.
                    item.SubItems.Add(plugIn.Version);
                    item.SubItems.Add(plugIn.LoadedVersion);
                }

                // The tooltip holds the assembly file name, which has no column of its own.
                item.ToolTipText = plugIn.AssemblyFileName;
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        /// <summary>
        /// Adds the row of a plug-in, in the group of its kind when the plug-ins of several kinds
        /// are shown together.
        /// </summary>
        private ListViewItem AddAFPlugIn(AFPlugIn plugIn, ListViewGroup group)
        {
            if (plugIn == null)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(plugIn.Name);
            UpdateAFPlugIn(item, plugIn);
            // With a null group the row keeps the group it was given on creation. DisplayAFPlugIns
            // always passes null, so the rows it makes are not grouped.
            if (group != null)
            {
                // The group is set after UpdateAFPlugIn, which never touches Group, so later
                // refreshes of the row keep it.
                item.Group = group;
            }
            AddObjectEvent(plugIn);
            return item;
        }

        private void DisplayAFPlugIns(AFPlugIns plugIns)
        {
            AddPlugInColumns();

            if (plugIns == null)
            {
                return;
            }

            SetCollectionParent(AFHelper.GetOwningObject(plugIns));

            foreach (AFPlugIn plugIn in plugIns)
            {
                if (AFValid(plugIn))
                {
                    // No group is passed here, so all plug-ins of this collection are listed
                    // without grouping.
                    AddAFPlugIn(plugIn, null);
                }
            }
        }

        #endregion

        #region AFPort

        private void AddPortColumns()
        {
            // Four columns: name, port type, maximum connections and description.
            int width = GetColumnWidth(4);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_PortType, width);
                AddColumn(Properties.Resources.MENU_MaximumConnections, width);
                AddColumn(Properties.Resources.MENU_Description, width);
                // Index 2 is the third column, MaximumConnections (index 0 is the name), so it
                // sorts by value rather than by text, for example 9 before 10. It is registered
                // only when that column exists.
                NumericSortColumns.Add(2);
            }
        }

        private void UpdateAFPort(ListViewItem item, AFPort port)
        {
            if (item == null || !AFValid(port))
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = port.Name;
                item.Tag = port;
                item.ImageKey = GetStateImageKey(port);

                if (!ShowNameOnly)
                {
                    // The port type is an enum and is shown by its member name.
                    item.SubItems.Add(port.Type.ToString());
                    // The count is formatted with the current culture, the same culture the
                    // numeric sort on this column has to read back.
                    item.SubItems.Add(port.MaxConnections.ToString(CultureInfo.CurrentCulture));
                    item.SubItems.Add(port.Description);
                }

                // The default port of an element is shown in bold.
                if (port.IsDefault)
                {
                    // A new bold font is derived from the control's own Font on every refresh that
                    // finds the port to be the default.
                    item.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);
                }
                else if (item.Font != null && item.Font.Bold)
                {
                    // Rows are refreshed in place by UpdatePortImages, so a port that stopped
                    // being the default must lose its bold. For example, if port A was the default
                    // and B becomes it, A's row goes back to the control's Font. A row that was
                    // never bold is left alone.
                    item.Font = Font;
                }
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddAFPort(AFPort port)
        {
            if (port == null)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(port.Name);
            UpdateAFPort(item, port);
            AddObjectEvent(port);
            return item;
        }

        /// <summary>
        /// Ports are shown like the other kinds. The default one is picked out by UpdateAFPort, not
        /// here.
        /// </summary>
        private void DisplayAFPorts(AFPorts ports)
        {
            AddPortColumns();

            if (ports == null)
            {
                return;
            }

            SetCollectionParent(AFHelper.GetOwningObject(ports));

            foreach (AFPort port in ports)
            {
                if (AFValid(port))
                {
                    AddAFPort(port);
                }
            }
        }

        /// <summary>
        /// A change of the ports collection can change which port is the default one: all port rows
        /// are drawn again.
        /// </summary>
        private void UpdatePortImages()
        {
            // Every row is checked. Rows whose Tag is not an AFPort are skipped, so the loop does
            // nothing harmful when the list shows another kind of object.
            foreach (ListViewItem item in Items)
            {
                AFPort port = item.Tag as AFPort;
                if (port != null && AFValid(port))
                {
                    // UpdateAFPort rebuilds all cells, not only the font. After the loop every
                    // port row shows current values, including which port is now the default.
                    UpdateAFPort(item, port);
                }
            }
        }

        #endregion

        #region AFReferenceType

        private void AddReferenceTypeColumns()
        {
            // Five columns: name, parent name, child name, strength and description.
            int width = GetColumnWidth(5);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_ParentName, width);
                AddColumn(Properties.Resources.MENU_ChildName, width);
                AddColumn(Properties.Resources.MENU_Strength, width);
                AddColumn(Properties.Resources.MENU_Description, width);
            }
        }

        private void UpdateAFReferenceType(ListViewItem item, AFReferenceType referenceType)
        {
            if (item == null || !AFValid(referenceType))
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = referenceType.Name;
                item.Tag = referenceType;
                item.ImageKey = GetStateImageKey(referenceType);

                if (!ShowNameOnly)
                {
                    // ParentName and ChildName are strings of the reference type itself and are
                    // written without a null check.
                    item.SubItems.Add(referenceType.ParentName);
                    item.SubItems.Add(referenceType.ChildName);
                    // Strength is an enum and is shown by its member name.
                    item.SubItems.Add(referenceType.Strength.ToString());
                    // The description comes from AFHelper.GetDescription rather than a property of
                    // the reference type.
                    item.SubItems.Add(AFHelper.GetDescription(referenceType));
                }
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddAFReferenceType(AFReferenceType referenceType)
        {
            if (referenceType == null)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(referenceType.Name);
            UpdateAFReferenceType(item, referenceType);
            AddObjectEvent(referenceType);
            return item;
        }

        private void DisplayAFReferenceTypes(AFReferenceTypes referenceTypes)
        {
            AddReferenceTypeColumns();

            if (referenceTypes == null)
            {
                return;
            }

            SetCollectionParent(AFHelper.GetOwningObject(referenceTypes));

            foreach (AFReferenceType referenceType in referenceTypes)
            {
                if (AFValid(referenceType))
                {
                    AddAFReferenceType(referenceType);
                }
            }
        }

        #endregion

        #region AFSecurityIdentity

        private void AddSecurityIdentityColumns()
        {
            // Three columns: name, enabled and description.
            int width = GetColumnWidth(3);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_Enabled, width);
                AddColumn(Properties.Resources.MENU_Description, width);
            }
        }

        private void UpdateAFSecurityIdentity(ListViewItem item, AFSecurityIdentity identity)
        {
            if (item == null || !AFValid(identity))
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = identity.Name;
                item.Tag = identity;
                item.ImageKey = GetStateImageKey(identity);

                if (!ShowNameOnly)
                {
                    // bool.ToString gives "True" or "False" whatever the current culture.
                    item.SubItems.Add(identity.IsEnabled.ToString());
                    // The grey shown for disabled identities is set after these cells. It applies
                    // whether or not ShowNameOnly hides them.
                    item.SubItems.Add(identity.Description);
                }

                // Disabled identities are shown grey.
                item.ForeColor = identity.IsEnabled ? ForeColor : System.Drawing.SystemColors.GrayText;
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddAFSecurityIdentity(AFSecurityIdentity identity)
        {
            if (identity == null)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(identity.Name);
            UpdateAFSecurityIdentity(item, identity);
            AddObjectEvent(identity);
            return item;
        }

        private void DisplayAFSecurityIdentities(AFSecurityIdentities identities)
        {
            AddSecurityIdentityColumns();

            if (identities == null)
            {
                return;
            }

            SetCollectionParent(AFHelper.GetOwningObject(identities));

            foreach (AFSecurityIdentity identity in identities)
            {
                if (AFValid(identity))
                {
                    AddAFSecurityIdentity(identity);
                }
            }
        }

        #endregion

        #region AFSecurityMapping

        private void AddSecurityMappingColumns()
        {
            // Four columns: name, account, identity and description.
            int width = GetColumnWidth(4);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_Account, width);
                AddColumn(Properties.Resources.MENU_Identity, width);
                AddColumn(Properties.Resources.MENU_Description, width);
            }
        }

        private void UpdateAFSecurityMapping(ListViewItem item, AFSecurityMapping mapping)
        {
            if (item == null || !AFValid(mapping))
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = mapping.Name;
                item.Tag = mapping;
                item.ImageKey = GetStateImageKey(mapping);

                if (!ShowNameOnly)
                {
                    // The display name of the account is preferred. When it is null or empty the
                    // raw Account value is shown, so an account without a display name still has a
                    // visible cell.
                    string account = mapping.AccountDisplayName;
                    if (string.IsNullOrEmpty(account))
                    {
                        account = mapping.Account;
                    }
                    item.SubItems.Add(account);
                    // A mapping with no security identity gets an empty cell instead of throwing.
                    item.SubItems.Add(mapping.SecurityIdentity != null ? mapping.SecurityIdentity.Name : string.Empty);
                    item.SubItems.Add(mapping.Description);
                }
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddAFSecurityMapping(AFSecurityMapping mapping)
        {
            if (mapping == null)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(mapping.Name);
            UpdateAFSecurityMapping(item, mapping);
            AddObjectEvent(mapping);
            return item;
        }

        private void DisplayAFSecurityMappings(AFSecurityMappings mappings)
        {
            AddSecurityMappingColumns();

            if (mappings == null)
            {
                return;
            }

            // The owner of the mappings collection is followed like the owner of any other
            // collection here.
            SetCollectionParent(AFHelper.GetOwningObject(mappings));

            foreach (AFSecurityMapping mapping in mappings)
            {
                if (AFValid(mapping))
                {
                    AddAFSecurityMapping(mapping);
                }
            }
        }

        #endregion

        #region AFTable

        private void AddTableColumns()
        {
            // Three columns: name, description and connection type.
            int width = GetColumnWidth(3);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_Description, width);
                AddColumn(Properties.Resources.MENU_ConnectionType, width);
            }
        }

        private void UpdateAFTable(ListViewItem item, AFTable table)
        {
            if (item == null || !AFValid(table))
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = table.Name;
                item.Tag = table;
                item.ImageKey = GetStateImageKey(table);

                if (!ShowNameOnly)
                {
                    // The description comes before the connection cell, matching the header order
                    // in AddTableColumns.
                    item.SubItems.Add(table.Description);
                    // Linked tables name their table connection; imported tables have none.
                    item.SubItems.Add(table.TableConnection != null ? table.TableConnection.Name : string.Empty);
                }
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddAFTable(AFTable table)
        {
            if (table == null)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(table.Name);
            UpdateAFTable(item, table);
            AddObjectEvent(table);
            return item;
        }

        private void DisplayAFTables(AFTables tables)
        {
            AddTableColumns();

            if (tables == null)
            {
                return;
            }

            SetCollectionParent(AFHelper.GetOwningObject(tables));

            foreach (AFTable table in tables)
            {
                if (AFValid(table))
                {
                    AddAFTable(table);
                }
            }
        }

        #endregion

        #region AFTableConnection

        private void AddTableConnectionColumns()
        {
            // Two columns: name and description.
            int width = GetColumnWidth(2);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_Description, width);
            }
        }

        private void UpdateAFTableConnection(ListViewItem item, AFTableConnection connection)
        {
            if (item == null || !AFValid(connection))
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = connection.Name;
                item.Tag = connection;
                item.ImageKey = GetStateImageKey(connection);

                if (!ShowNameOnly)
                {
                    // A table connection shows only its description besides the name.
                    item.SubItems.Add(connection.Description);
                }
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddAFTableConnection(AFTableConnection connection)
        {
            if (connection == null)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(connection.Name);
            UpdateAFTableConnection(item, connection);
            AddObjectEvent(connection);
            return item;
        }

        private void DisplayAFTableConnections(AFTableConnections connections)
        {
            AddTableConnectionColumns();

            if (connections == null)
            {
                return;
            }

            SetCollectionParent(AFHelper.GetOwningObject(connections));

            foreach (AFTableConnection connection in connections)
            {
                if (AFValid(connection))
                {
                    AddAFTableConnection(connection);
                }
            }
        }

        #endregion

        #region UOMClass

        private void AddUOMClassColumns()
        {
            // Three columns: name, canonical UOM and description.
            int width = GetColumnWidth(3);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_CanonicalUOM, width);
                AddColumn(Properties.Resources.MENU_Description, width);
            }
        }

        private void UpdateUOMClass(ListViewItem item, UOMClass uomClass)
        {
            if (item == null || !AFValid(uomClass))
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = uomClass.Name;
                item.Tag = uomClass;
                item.ImageKey = GetStateImageKey(uomClass);

                if (!ShowNameOnly)
                {
                    // The canonical unit is read once into a local, so the null check and the name
                    // read use the same value. A class with no canonical unit gets an empty cell.
                    UOM canonical = uomClass.CanonicalUOM;
                    item.SubItems.Add(canonical != null ? canonical.Name : string.Empty);
                    item.SubItems.Add(uomClass.Description);
                }
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddUOMClass(UOMClass uomClass)
        {
            if (uomClass == null)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(uomClass.Name);
            UpdateUOMClass(item, uomClass);
            AddObjectEvent(uomClass);
            return item;
        }

        private void DisplayUOMClasses(UOMClasses uomClasses)
        {
            AddUOMClassColumns();

            if (uomClasses == null)
            {
                return;
            }

            SetCollectionParent(AFHelper.GetOwningObject(uomClasses));

            foreach (UOMClass uomClass in uomClasses)
            {
                if (AFValid(uomClass))
                {
                    AddUOMClass(uomClass);
                }
            }
        }

        #endregion

        #region UOM

        private void AddUOMColumns()
        {
            // Five columns: name, abbreviation, UOM class, reference UOM and description.
            int width = GetColumnWidth(5);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_Abbreviation, width);
                AddColumn(Properties.Resources.MENU_UOMClass, width);
                AddColumn(Properties.Resources.MENU_ReferenceUOM, width);
                AddColumn(Properties.Resources.MENU_Description, width);
            }
        }

        private void UpdateUOM(ListViewItem item, UOM uom)
        {
            if (item == null || !AFValid(uom))
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = uom.Name;
                item.Tag = uom;
                item.ImageKey = GetStateImageKey(uom);

                if (!ShowNameOnly)
                {
                    item.SubItems.Add(uom.Abbreviation);
                    // A unit without a class gets an empty class cell. The bold check below also
                    // treats it as not canonical.
                    item.SubItems.Add(uom.Class != null ? uom.Class.Name : string.Empty);
                    // The reference unit is read once. A unit with none, which can be the case for
                    // a canonical unit, shows an empty cell.
                    UOM reference = uom.RefUOM;
                    item.SubItems.Add(reference != null ? reference.Name : string.Empty);
                    item.SubItems.Add(uom.Description);
                }

                // The canonical unit of its class is shown in bold.
                bool canonical = uom.Class != null && object.Equals(uom.Class.CanonicalUOM, uom);
                // object.Equals copes with a null CanonicalUOM and otherwise uses the unit's own
                // Equals. If the class's canonical unit is this unit the row turns bold, and a
                // class without a canonical unit gives false.
                if (canonical)
                {
                    item.Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold);
                }
                else if (item.Font != null && item.Font.Bold)
                {
                    // A unit that is no longer canonical after a refresh goes back to the
                    // control's Font. Rows that were never bold are left as they are.
                    item.Font = Font;
                }
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddUOM(UOM uom)
        {
            if (uom == null)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(uom.Name);
            UpdateUOM(item, uom);
            AddObjectEvent(uom);
            return item;
        }

        private void DisplayUOMs(UOMs uoms)
        {
            AddUOMColumns();

            if (uoms == null)
            {
                return;
            }

            SetCollectionParent(AFHelper.GetOwningObject(uoms));

            foreach (UOM uom in uoms)
            {
                if (AFValid(uom))
                {
                    AddUOM(uom);
                }
            }
        }

        #endregion

        #region UOMGroup

        private void AddUOMGroupColumns()
        {
            // Two columns: name and description.
            int width = GetColumnWidth(2);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_Description, width);
            }
        }

        private void UpdateUOMGroup(ListViewItem item, UOMGroup group)
        {
            if (item == null || !AFValid(group))
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = group.Name;
                item.Tag = group;
                item.ImageKey = GetStateImageKey(group);

                if (!ShowNameOnly)
                {
                    // A UOM group shows only its description besides the name.
                    item.SubItems.Add(group.Description);
                }
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddUOMGroup(UOMGroup group)
        {
            if (group == null)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(group.Name);
            UpdateUOMGroup(item, group);
            AddObjectEvent(group);
            return item;
        }

        private void DisplayUOMGroups(UOMGroups groups)
        {
            AddUOMGroupColumns();

            if (groups == null)
            {
                return;
            }

            SetCollectionParent(AFHelper.GetOwningObject(groups));

            foreach (UOMGroup group in groups)
            {
                if (AFValid(group))
                {
                    AddUOMGroup(group);
                }
            }
        }

        #endregion

        #region AFSearchBase (saved searches)

        private void AddAFSearchBaseColumns()
        {
            // Three columns: name, database and results.
            int width = GetColumnWidth(3);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.TITLE_Database, width);
                AddColumn(Properties.Resources.TITLE_Results, width);
                // Index 2 is the Results column, holding counts that sort as numbers. Its cell is
                // empty for searches that have not run.
                NumericSortColumns.Add(2);
            }
        }

        private void UpdatAFSearchBase(ListViewItem item, AFSearchBase search)
        {
            // Only null is checked here, not AFValid, so every non-null search is filled.
            if (item == null || search == null)
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = search.Name;
                item.Tag = search;
                // The image is chosen by the search's SearchIdentity rather than by the search
                // object.
                item.ImageKey = GetStateImageKey(search.SearchIdentity);

                if (!ShowNameOnly)
                {
                    // A search without a database shows an empty database cell.
                    item.SubItems.Add(search.Database != null ? search.Database.Name : string.Empty);
                    // The number of results is known only once the search ran.
                    string results = string.Empty;
                    if (search.SearchExecuted && search.SearchResults != null)
                    {
                        results = search.SearchResults.Count.ToString(CultureInfo.CurrentCulture);
                    }
                    item.SubItems.Add(results);
                }

                // The tooltip holds the search's own ToString text, which has no column of its
                // own.
                item.ToolTipText = search.ToString();
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddAFSearchBase(AFSearchBase search)
        {
            if (search == null)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(search.Name);
            UpdatAFSearchBase(item, search);
            // Searches register through AddSearchBaseEvent instead of AddObjectEvent.
            AddSearchBaseEvent(search);
            return item;
        }

        private void DisplayAFBaseSearches(AFBaseSearches searches)
        {
            AddAFSearchBaseColumns();

            if (searches == null)
            {
                return;
            }

            // The Identity of the searches is kept in mCollectionIdentity. The parent followed is
            // the database the searches belong to, set directly rather than through
            // SetCollectionParent. The collection itself is also registered with
            // AddBaseSearchesEvent.
            mCollectionIdentity = searches.Identity;
            CollectionParent = searches.Database;
            AddObjectEvent(CollectionParent);
            AddBaseSearchesEvent(searches);

            // Each search is checked only for null and for internal use. AFValid is not consulted.
            foreach (AFSearchBase search in searches)
            {
                // Searches the list machinery makes for itself are not shown.
                if (search != null && !AFSearchBase.IsSpecialInternalUse(search))
                {
                    AddAFSearchBase(search);
                }
            }
        }

        #endregion

        #region AFContact

        /// <summary>
        /// Fills a contact row. The cells are description then department, so whatever headers are
        /// set up for contacts must follow that order. The e-mail address goes into the tooltip.
        /// </summary>
        private void UpdateAFContact(ListViewItem item, AFContact contact)
        {
            if (item == null || !AFValid(contact))
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = contact.Name;
                item.Tag = contact;
                item.ImageKey = GetStateImageKey(contact);

                if (!ShowNameOnly)
                {
                    item.SubItems.Add(contact.Description);
                    item.SubItems.Add(contact.Department);
                }

                // The e-mail address is set even when ShowNameOnly hides the other cells.
                item.ToolTipText = contact.EMail;
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        /// <summary>
        /// Contacts follow the same make-fill-register order as the other AF objects.
        /// </summary>
        private ListViewItem AddAFContact(AFContact contact)
        {
            if (contact == null)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(contact.Name);
            UpdateAFContact(item, contact);
            AddObjectEvent(contact);
            return item;
        }

        #endregion

        #region PIIdentity

        private void AddPIIdentityColumns()
        {
            // Four columns: name, identity type, enabled and description.
            int width = GetColumnWidth(4);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_IdentityType, width);
                AddColumn(Properties.Resources.MENU_Enabled, width);
                AddColumn(Properties.Resources.MENU_Description, width);
            }
        }

        private void UpdatePIIdentity(ListViewItem item, PIIdentity identity)
        {
            // PI identities are checked only for null here. Deleted ones are turned away earlier,
            // in AddPIIdentity.
            if (item == null || identity == null)
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = identity.Name;
                item.Tag = identity;
                item.ImageKey = GetStateImageKey(identity);

                if (!ShowNameOnly)
                {
                    // The identity type is an enum and is shown by its member name. Enabled is
                    // shown as "True" or "False".
                    item.SubItems.Add(identity.IdentityType.ToString());
                    item.SubItems.Add(identity.IsEnabled.ToString());
                    item.SubItems.Add(identity.Description);
                }

                // A disabled identity is drawn in the system grey text colour. An enabled one uses
                // the control's ForeColor, which also resets a row that was grey before a refresh.
                item.ForeColor = identity.IsEnabled ? ForeColor : System.Drawing.SystemColors.GrayText;
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddPIIdentity(PIIdentity identity)
        {
            // Deleted identities get no row. After the row is made, no object event is added for
            // PI identities.
            if (identity == null || identity.IsDeleted)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(identity.Name);
            UpdatePIIdentity(item, identity);
            return item;
        }

        #endregion

        #region PIIdentityMapping

        private void AddPIIdentityMappingColumns()
        {
            // Four columns: name, account, identity and description. They match the cells
            // UpdatePIIdentityMapping adds.
            int width = GetColumnWidth(4);
            Columns.Clear();
            AddColumn(Properties.Resources.MENU_Name, width);
            if (!ShowNameOnly)
            {
                AddColumn(Properties.Resources.MENU_Account, width);
                AddColumn(Properties.Resources.MENU_Identity, width);
                AddColumn(Properties.Resources.MENU_Description, width);
            }
        }

        private void UpdatePIIdentityMapping(ListViewItem item, PIIdentityMapping mapping)
        {
            if (item == null || mapping == null)
            {
                return;
            }

            try
            {
                item.SubItems.Clear();
                item.Text = mapping.Name;
                item.Tag = mapping;
                item.ImageKey = GetStateImageKey(mapping);

                if (!ShowNameOnly)
                {
                    // PrincipalName is preferred. When it is null or empty the raw Principal is
                    // shown, so the account cell is filled whenever either value exists.
                    string principal = mapping.PrincipalName;
                    if (string.IsNullOrEmpty(principal))
                    {
                        principal = mapping.Principal;
                    }
                    item.SubItems.Add(principal);
                    // Identity is written as it is, with no lookup or null guard.
                    item.SubItems.Add(mapping.Identity);
                    item.SubItems.Add(mapping.Description);
                }

                // Disabled mappings are shown grey, the same way as disabled identities.
                item.ForeColor = mapping.IsEnabled ? ForeColor : System.Drawing.SystemColors.GrayText;
            }
            catch (Exception ex)
            {
                ShowRowError(item, ex);
            }
        }

        private ListViewItem AddPIIdentityMapping(PIIdentityMapping mapping)
        {
            // Deleted mappings get no row. As with PI identities, no object event is added after
            // the row is made.
            if (mapping == null || mapping.IsDeleted)
            {
                return null;
            }

            ListViewItem item = AddToItemsCollection(mapping.Name);
            UpdatePIIdentityMapping(item, mapping);
            return item;
        }

        #endregion

        #region Elements of the list

        /// <summary>
        /// The element collection new elements of this list go into: the shown element collection,
        /// the root elements of the database of a search or of the shown objects.
        /// </summary>
        private AFElements GetElements()
        {
            // The first choice is the shown collection itself, when it is an element collection.
            AFElements elements = mCollection as AFElements;
            if (elements != null)
            {
                return elements;
            }

            // The second choice is the root elements of the database from GetDatabase, for example
            // when searches or other objects of a database are shown.
            AFDatabase database = GetDatabase();
            if (database != null)
            {
                return database.Elements;
            }

            // The last choice is the child elements of the element that owns the shown collection.
            // Anything else yields null, and the caller has to handle that.
            AFElement owner = AFHelper.GetOwningObject(mCollection) as AFElement;
            return owner != null ? owner.Elements : null;
        }

        #endregion
    }
}
