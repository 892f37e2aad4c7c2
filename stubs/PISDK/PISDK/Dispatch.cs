// Stand-in for the COM client library (PISDK) and the data archive server behind it: the server's
// remote calls (IPIDispatch.RPCInvoke) that the security tools make (033), answered from the
// identity, identity-mapping and trust tables the stand-in keeps with the server's other data in
// its archive (Archive.cs, <name>.xml). A new server starts with the identities piadmin (a user),
// piadmins (a group) and PIWorld (an identity).
//  "piptss" "PIGTDispatch" [table, operation, NamedValues] -> [NamedValues]: table 13 identities,
//     14 identity mappings; operations 1 create, 2 edit, 3 delete, 4 rename, 5 list one (by
//     DispRName), 6 search (DispRName mask; the names found are the names of the answer).
//  "piusss" "getusername" -> [the name of the administrator user]
//  "piusss" "searchTrustRel" [mask] -> [names, or null]; "listTrustRel" [name] -> [NamedValues];
//     "addTrustRel"/"editTrustRel" [name, NamedValues]; "renameTrustRel" [name, new name];
//     "deleteTrustRel" [name].
namespace PISDK
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using PISDKCommon;

    internal static class Dispatch
    {
        private const int IdentityTable = 13;
        private const int MappingTable = 14;

        private const int OpCreate = 1, OpEdit = 2, OpDelete = 3, OpRename = 4, OpList = 5, OpSearch = 6;

        // Identity types and the flag that protects an identity from deletion, as the callers read them.
        private const int TypeUser = 1, TypeGroup = 2, TypeIdentity = 3;
        private const int FlagNoDelete = 0x8;

        private const string AdminUser = "piadmin";

        /// <summary>Answers a remote call; the answer is the first element of ResultErrors.</summary>
        internal static void Invoke(ServerObject server, string key, string command, ref Array ioArray, out Array resultErrors)
        {
            server.CheckConnected();
            Array request = ioArray;
            object answer;
            if (Is(key, "piptss") && Is(command, "PIGTDispatch"))
                answer = server.Update(archive => Table(archive, Convert.ToInt32(request.GetValue(0)), Convert.ToInt32(request.GetValue(1)), (NamedValues)request.GetValue(2)));
            else if (Is(key, "piusss") && Is(command, "getusername"))
                answer = AdminUser;
            else if (Is(key, "piusss") && command.EndsWith("TrustRel", StringComparison.OrdinalIgnoreCase))
                answer = server.Update(archive => Trusts(archive, command.Substring(0, command.Length - "TrustRel".Length).ToLowerInvariant(), request));
            else
                throw new NotSupportedException("The PISDK stand-in answers no remote call " + key + " " + command);
            resultErrors = new object[] { answer };
        }

        private static object Table(XElement archive, int table, int operation, NamedValues input)
        {
            string kind = table == IdentityTable ? "identity" : table == MappingTable ? "mapping" : null;
            if (kind == null)
                throw Archive.Invalid("No table " + table);
            XElement records = Records(archive, kind);
            string name = Text(input, "DispRName");
            NamedValues output = new NamedValuesClass();
            switch (operation)
            {
                case OpSearch:
                    Regex mask = Mask(name ?? "*");
                    foreach (XElement record in records.Elements(kind).Where(r => mask.IsMatch((string)r.Attribute("name"))))
                        Add(output, (string)record.Attribute("name"), (int)record.Attribute("id"));
                    break;
                case OpList:
                    XElement found = Find(records, kind, name);
                    Add(output, "DispRID", (int)found.Attribute("id"));
                    Add(output, "Desc", (string)found.Attribute("desc") ?? "");
                    Add(output, "Type", (int)found.Attribute("type"));
                    Add(output, "Flags", (int?)found.Attribute("flags") ?? 0);
                    if (kind == "identity")
                        Add(output, "InvalidFlags", 0);
                    else
                    {
                        Add(output, "PIIdent", (string)found.Attribute("piident"));
                        Add(output, "Principal", (string)found.Attribute("principal"));
                        Add(output, "PrincipalDisp", (string)found.Attribute("principal"));
                    }
                    break;
                case OpCreate:
                    if (string.IsNullOrWhiteSpace(name))
                        throw Archive.Invalid("A " + kind + " needs a name");
                    if (Lookup(records, kind, name) != null)
                        throw Archive.Invalid("The " + kind + " " + name + " already exists");
                    XElement created = new XElement(kind, new XAttribute("id", records.Elements(kind).Select(r => (int)r.Attribute("id")).DefaultIfEmpty(0).Max() + 1),
                        new XAttribute("name", name), new XAttribute("type", kind == "identity" ? TypeIdentity : -1));
                    Set(created, kind, records, input);
                    records.Add(created);
                    break;
                case OpEdit:
                    Set(Find(records, kind, name), kind, records, input);
                    break;
                case OpRename:
                    string newName = Text(input, "DispNewRName");
                    if (string.IsNullOrWhiteSpace(newName))
                        throw Archive.Invalid("A " + kind + " needs a name");
                    XElement renamed = Find(records, kind, name);
                    XElement other = Lookup(records, kind, newName);
                    if (other != null && other != renamed)
                        throw Archive.Invalid("The " + kind + " " + newName + " already exists");
                    renamed.SetAttributeValue("name", newName);
                    if (kind == "identity")
                    {
                        foreach (XElement mapping in Records(archive, "mapping").Elements("mapping").Where(m => Same((string)m.Attribute("piident"), name)))
                            mapping.SetAttributeValue("piident", newName);
                    }
                    break;
                case OpDelete:
                    XElement deleted = Find(records, kind, name);
                    if (kind == "identity" && (((int?)deleted.Attribute("flags") ?? 0) & FlagNoDelete) != 0)
                        throw new COMException("The identity " + name + " may not be deleted", unchecked((int)0x80070005));
                    deleted.Remove();
                    break;
                default:
                    throw Archive.Invalid("No table operation " + operation);
            }
            return output;
        }

        /// <summary>Takes the fields a create or edit sends; a mapping must name an existing identity.</summary>
        private static void Set(XElement record, string kind, XElement records, NamedValues input)
        {
            foreach (NamedValue field in input)
            {
                switch (field.Name.ToLowerInvariant())
                {
                    case "desc":
                        record.SetAttributeValue("desc", Convert.ToString(field.Value, CultureInfo.InvariantCulture));
                        break;
                    case "flags":
                        record.SetAttributeValue("flags", Convert.ToInt32(field.Value, CultureInfo.InvariantCulture));
                        break;
                    case "type":
                        if (kind == "mapping")
                            record.SetAttributeValue("type", Convert.ToInt32(field.Value, CultureInfo.InvariantCulture));
                        break;
                    case "principal":
                        record.SetAttributeValue("principal", Convert.ToString(field.Value, CultureInfo.InvariantCulture));
                        break;
                    case "piident":
                        string identity = Convert.ToString(field.Value, CultureInfo.InvariantCulture);
                        if (Lookup(Records(records.Parent, "identity"), "identity", identity) == null)
                            throw Archive.NotFound("Identity " + identity);
                        record.SetAttributeValue("piident", identity);
                        break;
                }
            }
        }

        private static object Trusts(XElement archive, string action, Array ioArray)
        {
            XElement trusts = Records(archive, "trust");
            string name = Convert.ToString(ioArray.GetValue(0), CultureInfo.InvariantCulture);
            switch (action)
            {
                case "search":
                    Regex mask = Mask(name);
                    string[] names = trusts.Elements("trust").Select(t => (string)t.Attribute("name")).Where(n => mask.IsMatch(n)).ToArray();
                    return names.Length == 0 ? null : names.Cast<object>().ToArray();
                case "list":
                    XElement found = Find(trusts, "trust", name);
                    NamedValues output = new NamedValuesClass();
                    foreach (XAttribute field in found.Attributes().Where(a => a.Name != "name"))
                        Add(output, field.Name.LocalName, field.Name == "Flags" ? (object)(int)field : field.Value);
                    return output;
                case "add":
                    if (string.IsNullOrWhiteSpace(name))
                        throw Archive.Invalid("A trust needs a name");
                    if (Lookup(trusts, "trust", name) != null)
                        throw Archive.Invalid("The trust " + name + " already exists");
                    XElement added = new XElement("trust", new XAttribute("name", name));
                    SetTrust(added, (NamedValues)ioArray.GetValue(1));
                    trusts.Add(added);
                    return null;
                case "edit":
                    SetTrust(Find(trusts, "trust", name), (NamedValues)ioArray.GetValue(1));
                    return null;
                case "rename":
                    string newName = Convert.ToString(ioArray.GetValue(1), CultureInfo.InvariantCulture);
                    XElement renamed = Find(trusts, "trust", name);
                    if (string.IsNullOrWhiteSpace(newName) || (Lookup(trusts, "trust", newName) ?? renamed) != renamed)
                        throw Archive.Invalid("The trust cannot be named " + newName);
                    renamed.SetAttributeValue("name", newName);
                    return null;
                case "delete":
                    Find(trusts, "trust", name).Remove();
                    return null;
                default:
                    throw new NotSupportedException("The PISDK stand-in answers no trust call " + action);
            }
        }

        /// <summary>Keeps the trust's fields as sent (AppName, Domain, IPAddr, ... PIUser, Description, Flags).</summary>
        private static void SetTrust(XElement trust, NamedValues fields)
        {
            foreach (NamedValue field in fields)
                trust.SetAttributeValue(field.Name, field.Name == "Flags" ? Convert.ToInt32(field.Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) : Convert.ToString(field.Value, CultureInfo.InvariantCulture));
        }

        /// <summary>The records of a kind in the server's archive; a new server gets its first identities.</summary>
        private static XElement Records(XElement archive, string kind)
        {
            string container = kind == "identity" ? "identities" : kind + "s";
            XElement records = archive.Element(container);
            if (records == null)
            {
                records = new XElement(container);
                if (kind == "identity")
                {
                    records.Add(new XElement("identity", new XAttribute("id", 1), new XAttribute("name", AdminUser), new XAttribute("type", TypeUser), new XAttribute("flags", FlagNoDelete), new XAttribute("desc", "The administrator")));
                    records.Add(new XElement("identity", new XAttribute("id", 2), new XAttribute("name", "piadmins"), new XAttribute("type", TypeGroup), new XAttribute("flags", FlagNoDelete), new XAttribute("desc", "Administrators")));
                    records.Add(new XElement("identity", new XAttribute("id", 3), new XAttribute("name", "PIWorld"), new XAttribute("type", TypeIdentity), new XAttribute("flags", 0), new XAttribute("desc", "Everyone")));
                }
                archive.Add(records);
            }
            return records;
        }

        private static XElement Lookup(XElement records, string kind, string name)
        {
            return records.Elements(kind).FirstOrDefault(r => Same((string)r.Attribute("name"), name));
        }

        private static XElement Find(XElement records, string kind, string name)
        {
            XElement found = Lookup(records, kind, name);
            if (found == null)
                throw Archive.NotFound("The " + kind + " " + name);
            return found;
        }

        private static string Text(NamedValues values, string name)
        {
            foreach (NamedValue value in values)
            {
                if (Same(value.Name, name))
                    return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
            }
            return null;
        }

        private static void Add(NamedValues values, string name, object value)
        {
            values.Add(name, ref value);
        }

        private static Regex Mask(string mask)
        {
            return new Regex("^" + Regex.Escape(mask).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static bool Is(string a, string b)
        {
            return Same(a, b);
        }
    }
}
