// Stand-in for the COM client library (PISDK): the module database of a server in the stand-in's
// archive (Archive.cs): modules with their child modules, properties and aliases. Each module
// keeps one version; headings are not kept.
namespace PISDK
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Xml.Linq;
    using PISDKCommon;

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ModuleDBObject : PIModuleDB
    {
        private readonly ServerObject _server;

        internal ModuleDBObject(ServerObject server)
        {
            _server = server;
        }

        public PIModules PIModules
        {
            get { return new ModulesObject(_server, null); }
        }

        public PIHeadingSets PIHeadingSets
        {
            get { return new HeadingSetsObject(); }
        }

        public Server Server
        {
            get { return _server; }
        }

        /// <summary>
        /// The stub ignores the query date and every read gives the one version it keeps; in PISDK,
        /// the query date chooses which version of the modules later reads return.
        /// </summary>
        public void SetQueryDate(PITimeServer.PITime pQueryDate)
        {
        }

        /// <summary>A pipe of the changes of this module database from now on (EventPipes.cs).</summary>
        public EventPipe EventPipe
        {
            get { return new ModuleEventPipe(_server); }
        }

        /// <summary>
        /// The stub always answers true; in PISDK, IsWriteable reports whether the caller's access
        /// rights allow writing the object.
        /// </summary>
        public bool IsWriteable()
        {
            return true;
        }

        /// <summary>The module at a path of names below the root ("A\B").</summary>
        internal PIModule FindPath(string path)
        {
            PIModules modules = PIModules;
            PIModule module = null;
            foreach (string name in path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                module = modules[name];
                modules = module.PIModules;
            }
            if (module == null)
                throw Archive.NotFound("Module " + path);
            return module;
        }

        internal static XElement Module(XElement archive, string id)
        {
            XElement module = archive.Element("modules").Descendants("module").FirstOrDefault(m => (string)m.Attribute("id") == id);
            if (module == null)
                throw Archive.NotFound("Module " + id);
            return module;
        }
    }

    /// <summary>The child modules of a module (or the root modules), its own and those linked in.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ModulesObject : PIModules
    {
        private readonly ServerObject _server;
        private readonly string _parent;

        internal ModulesObject(ServerObject server, string parent)
        {
            _server = server;
            _parent = parent;
        }

        public PIModule this[object Index]
        {
            get
            {
                List<PIModule> children = Children();
                string name = Index as string;
                PIModule other = Index as PIModule;
                PIModule module = name != null
                    ? children.FirstOrDefault(m => m.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    : other != null ? children.FirstOrDefault(m => m.UniqueID == other.UniqueID)
                    : children.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (module == null)
                    throw Archive.NotFound("Module " + Index);
                return module;
            }
        }

        public int Count
        {
            get { return Children().Count; }
        }

        public PIModule Add(string Name, object EffectiveDate)
        {
            if (string.IsNullOrWhiteSpace(Name))
                throw Archive.Invalid("A module needs a name");
            if (Children().Any(m => m.Name.Equals(Name, StringComparison.OrdinalIgnoreCase)))
                throw Archive.Invalid("Module " + Name + " already exists there");
            string id = Guid.NewGuid().ToString();
            double created = EffectiveDate == null || EffectiveDate is System.Reflection.Missing ? Times.Now : Times.Seconds(EffectiveDate);
            _server.Update(archive => { Container(archive).Add(new XElement("module", new XAttribute("id", id), new XAttribute("name", Name),
                new XAttribute("created", created.ToString("R", CultureInfo.InvariantCulture)))); return 0; });
            return new ModuleObject(_server, id);
        }

        public void Insert(PIModule Module)
        {
            if (Children().Any(m => m.Name.Equals(Module.Name, StringComparison.OrdinalIgnoreCase)))
                throw Archive.Invalid("Module " + Module.Name + " already exists there");
            _server.Update(archive => { Container(archive).Add(new XElement("link", new XAttribute("id", Module.UniqueID))); return 0; });
        }

        public void Remove(object NameOrModule)
        {
            PIModule module = NameOrModule as PIModule ?? this[NameOrModule];
            _server.Update(archive =>
            {
                XElement container = Container(archive);
                XElement own = container.Elements("module").FirstOrDefault(m => (string)m.Attribute("id") == module.UniqueID);
                if (own != null)
                    own.Remove();
                else
                    container.Elements("link").Where(l => (string)l.Attribute("id") == module.UniqueID).Remove();
                return 0;
            });
        }

        public IPISecurity Security
        {
            get { return new ModuleDBObject(_server); }
        }

        public IEnumerator GetEnumerator()
        {
            return Children().GetEnumerator();
        }

        private XElement Container(XElement archive)
        {
            return _parent == null ? archive.Element("modules") : ModuleDBObject.Module(archive, _parent);
        }

        private List<PIModule> Children()
        {
            return Container(_server.Read()).Elements().Where(e => e.Name == "module" || e.Name == "link")
                .Select(e => (PIModule)new ModuleObject(_server, (string)e.Attribute("id"))).ToList();
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ModuleObject : PIModule, PIModule2, IPIVersion, IPIPersist
    {
        private readonly ServerObject _server;

        internal ModuleObject(ServerObject server, string id)
        {
            _server = server;
            UniqueID = id;
        }

        public string UniqueID { get; private set; }

        public string Name
        {
            get { return (string)Element.Attribute("name"); }
            set { Set("name", value); }
        }

        public string Description
        {
            get { return (string)Element.Attribute("description") ?? ""; }
            set { Set("description", value); }
        }

        public bool IsPIUnit
        {
            get { return (bool?)Element.Attribute("unit") ?? false; }
            set { Set("unit", value ? "true" : "false"); }
        }

        public PIHeading PIHeading
        {
            get { return null; }
        }

        public void SetPIHeading(PIHeading pHeading)
        {
            throw new NotSupportedException("The PISDK stand-in keeps no headings");
        }

        /// <summary>
        /// As with the database, the stub ignores the query date here; PISDK uses it to choose the
        /// module version that reads return.
        /// </summary>
        public void SetQueryDate(PITimeServer.PITime pQueryDate)
        {
        }

        public PIAliases PIAliases
        {
            get { return new ModuleAliasesObject(this); }
        }

        public PIProperties PIProperties
        {
            get { return new PropertiesObject(this, new string[0]); }
        }

        public Server Server
        {
            get { return _server; }
        }

        /// <summary>The modules this one is a child of, by its place or by a link.</summary>
        public PIModuleList ParentList
        {
            get
            {
                PIModuleListClass parents = new PIModuleListClass();
                XElement archive = _server.Read();
                XElement own = ModuleDBObject.Module(archive, UniqueID).Parent;
                if (own.Name == "module")
                    parents.Insert(new ModuleObject(_server, (string)own.Attribute("id")));
                foreach (XElement link in archive.Descendants("link").Where(l => (string)l.Attribute("id") == UniqueID && l.Parent.Name == "module"))
                    parents.Insert(new ModuleObject(_server, (string)link.Parent.Attribute("id")));
                return parents;
            }
        }

        public PIModules PIModules
        {
            get { return new ModulesObject(_server, UniqueID); }
        }

        public IPISecurity Security
        {
            get { return this; }
        }

        public IPIVersion Version
        {
            get { return this; }
        }

        /// <summary>
        /// The stub always answers true rather than checking the caller's access to this module, as
        /// PISDK's IsWriteable does.
        /// </summary>
        public bool IsWriteable()
        {
            return true;
        }

        public string Persist()
        {
            List<string> names = new List<string>();
            for (XElement module = Element; module.Name == "module"; module = module.Parent)
                names.Insert(0, (string)module.Attribute("name"));
            return "PISDK:Module:\\\\" + _server.Name + "\\" + string.Join("\\", names);
        }

        // IPIVersion: the one version of the module, in force since it was created.
        public PITimeServer.PITime EffectiveDate
        {
            get { return Times.Time((double)Element.Attribute("created")); }
        }

        public string VersionString
        {
            get { return "1"; }
        }

        public string Comment
        {
            get { return (string)Element.Attribute("comment") ?? ""; }
            set { Set("comment", value); }
        }

        public PIModule Value(object EffectiveDate, RetrievalTypeConstants RetrievalType = RetrievalTypeConstants.rtAtOrBefore)
        {
            if (Times.Seconds(EffectiveDate) < this.EffectiveDate.UTCSeconds)
                throw Archive.NotFound("A version of " + Name + " at that time");
            return this;
        }

        public PIModuleVersionList Values(object StartTime, object EndTime, BoundaryTypeConstants BoundaryType = BoundaryTypeConstants.btInside)
        {
            double created = EffectiveDate.UTCSeconds;
            bool inside = Times.Seconds(StartTime) <= created && created <= Times.Seconds(EndTime);
            return new VersionListObject(inside ? new PIModule[] { this } : new PIModule[0]);
        }

        public PIModule CurrentValue()
        {
            return this;
        }

        public PIModule NextValue()
        {
            throw Archive.NotFound("A later version of " + Name);
        }

        public PIModule PrevValue()
        {
            throw Archive.NotFound("An earlier version of " + Name);
        }

        public PIModule AddValue(object EffectiveDate)
        {
            throw new NotSupportedException("The PISDK stand-in keeps one version of a module");
        }

        public PIModule Copy(object EffectiveDate)
        {
            throw new NotSupportedException("The PISDK stand-in keeps one version of a module");
        }

        public void RemoveValue()
        {
            throw new NotSupportedException("The PISDK stand-in keeps one version of a module");
        }

        public object ChildCollection()
        {
            return PIModules;
        }

        // PIModule2: the module's own members, whether it is a root module, and its database.
        string PIModule2.Name { get { return Name; } set { Name = value; } }
        string PIModule2.Description { get { return Description; } set { Description = value; } }
        PIHeading PIModule2.PIHeading { get { return PIHeading; } }
        void PIModule2.SetPIHeading(PIHeading pHeading) { SetPIHeading(pHeading); }
        object PIModule2.UniqueID { get { return UniqueID; } }
        /// <summary>
        /// The stub always gives null, and SetQueryDate keeps nothing; PISDK returns the query date
        /// set on the module.
        /// </summary>
        PITimeServer.PITime PIModule2.QueryDate { get { return null; } }
        void PIModule2.SetQueryDate(PITimeServer.PITime pQueryDate) { SetQueryDate(pQueryDate); }
        PIAliases PIModule2.PIAliases { get { return PIAliases; } }
        PIModuleTemplate PIModule2.Template { get { throw new NotSupportedException("The PISDK stand-in keeps no module templates"); } }
        bool PIModule2.IsPIUnit { get { return IsPIUnit; } set { IsPIUnit = value; } }
        PIModuleDB PIModule2.Database { get { return _server.PIModuleDB; } }
        PIProperties PIModule2.PIProperties { get { return PIProperties; } }
        Server PIModule2.Server { get { return Server; } }
        PIModuleList PIModule2.ParentList { get { return ParentList; } }
        PIModules PIModule2.PIModules { get { return PIModules; } }
        IPISecurity PIModule2.Security { get { return Security; } }
        IPIVersion PIModule2.Version { get { return Version; } }
        EventPipe PIModule2.EventPipe { get { return new ModuleEventPipe(_server); } }

        PIUnitBatchList PIModule2.Search(string bstrQuery, PIAsynchStatus pAsynchStatus)
        {
            throw new NotSupportedException("The PISDK stand-in keeps no batches");
        }

        PIUnitBatchList PIModule2.PIUnitBatchSearch(object varSearchStartTime, object varSearchEndTime, string bstrBatchIDMask, string bstrProductMask, string bstrProcedureMask,
            string bstrSubBatchMask, PIAsynchStatus pAsynchStatus, object varUnitBatchUniqueID)
        {
            throw new NotSupportedException("The PISDK stand-in keeps no batches");
        }

        PIUnitBatch PIModule2.AddPIUnitBatch(string bstrBatchID, object varProduct, object varStartTime, object varEndTime)
        {
            throw new NotSupportedException("The PISDK stand-in keeps no batches");
        }

        void PIModule2.Remove(PIUnitBatch pUnitBatch)
        {
            throw new NotSupportedException("The PISDK stand-in keeps no batches");
        }

        void PIModule2.ModifyAttributes(NamedValues pnvsAttributeList, out NamedValues hnvsErrors)
        {
            throw new NotSupportedException("The PISDK stand-in keeps no module attributes");
        }

        /// <summary>A module kept at the root of the module database.</summary>
        bool PIModule2.IsRootModule()
        {
            return ModuleDBObject.Module(_server.Read(), UniqueID).Parent.Name == "modules";
        }

        internal XElement Element
        {
            get { return ModuleDBObject.Module(_server.Read(), UniqueID); }
        }

        internal ServerObject ServerObject
        {
            get { return _server; }
        }

        private void Set(string attribute, string value)
        {
            _server.Update(archive => { ModuleDBObject.Module(archive, UniqueID).SetAttributeValue(attribute, value); return 0; });
        }
    }

    /// <summary>The properties of a module, or the child properties of one of its properties.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class PropertiesObject : PIProperties
    {
        private readonly ModuleObject _module;
        private readonly string[] _path;

        internal PropertiesObject(ModuleObject module, string[] path)
        {
            _module = module;
            _path = path;
        }

        public PIProperty this[object Index]
        {
            get
            {
                List<PIProperty> properties = Items();
                string name = Index as string;
                PIProperty property = name != null
                    ? properties.FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    : properties.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (property == null)
                    throw Archive.NotFound("Property " + Index);
                return property;
            }
        }

        public int Count
        {
            get { return Items().Count; }
        }

        public PIProperty Add(string Name, object Value)
        {
            if (Items().Any(p => p.Name.Equals(Name, StringComparison.OrdinalIgnoreCase)))
                throw Archive.Invalid("Property " + Name + " already exists");
            _module.ServerObject.Update(archive => { Container(archive).Add(new XElement("property", new XAttribute("name", Name), new XAttribute("value", Archive.WriteValue(Value)))); return 0; });
            return new PropertyObject(_module, _path.Concat(new[] { Name }).ToArray());
        }

        public void Remove(object NameOrProperty)
        {
            PIProperty property = NameOrProperty as PIProperty ?? this[NameOrProperty];
            _module.ServerObject.Update(archive => { Container(archive).Elements("property").Where(p => (string)p.Attribute("name") == property.Name).Remove(); return 0; });
        }

        public IEnumerator GetEnumerator()
        {
            return Items().GetEnumerator();
        }

        internal XElement Container(XElement archive)
        {
            XElement container = ModuleDBObject.Module(archive, _module.UniqueID);
            foreach (string name in _path)
            {
                container = container.Elements("property").FirstOrDefault(p => (string)p.Attribute("name") == name);
                if (container == null)
                    throw Archive.NotFound("Property " + name);
            }
            return container;
        }

        private List<PIProperty> Items()
        {
            return Container(_module.ServerObject.Read()).Elements("property")
                .Select(p => (PIProperty)new PropertyObject(_module, _path.Concat(new[] { (string)p.Attribute("name") }).ToArray())).ToList();
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class PropertyObject : PIProperty
    {
        private readonly ModuleObject _module;
        private string[] _path;

        internal PropertyObject(ModuleObject module, string[] path)
        {
            _module = module;
            _path = path;
        }

        public string Name
        {
            get { return _path[_path.Length - 1]; }
            set
            {
                Update(p => p.SetAttributeValue("name", value));
                _path = _path.Take(_path.Length - 1).Concat(new[] { value }).ToArray();
            }
        }

        public object Value
        {
            get { return Archive.ReadValue((string)new PropertiesObject(_module, _path).Container(_module.ServerObject.Read()).Attribute("value")); }
            set { Update(p => p.SetAttributeValue("value", Archive.WriteValue(value))); }
        }

        public PIProperties PIProperties
        {
            get { return new PropertiesObject(_module, _path); }
        }

        /// <summary>
        /// The parent property, or for a property directly under a module the module itself, as the
        /// library hands it back under the declared type: it is a PIModule, not a PIProperty.
        /// </summary>
        public PIProperty Parent
        {
            get { return _path.Length > 1 ? new PropertyObject(_module, _path.Take(_path.Length - 1).ToArray()) : new Owner { Module = _module }.AsProperty; }
        }

        [StructLayout(LayoutKind.Explicit)]
        private struct Owner
        {
            [FieldOffset(0)] public ModuleObject Module;
            [FieldOffset(0)] public PIProperty AsProperty;
        }

        public Server Server
        {
            get { return _module.Server; }
        }

        private void Update(Action<XElement> change)
        {
            _module.ServerObject.Update(archive => { change(new PropertiesObject(_module, _path).Container(archive)); return 0; });
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class ModuleAliasesObject : PIAliases
    {
        private readonly ModuleObject _module;

        internal ModuleAliasesObject(ModuleObject module)
        {
            _module = module;
        }

        public PIAlias this[object Index]
        {
            get
            {
                List<PIAlias> aliases = Items();
                string name = Index as string;
                PIAlias alias = name != null
                    ? aliases.FirstOrDefault(a => a.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    : aliases.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (alias == null)
                    throw Archive.NotFound("Alias " + Index);
                return alias;
            }
        }

        public int Count
        {
            get { return Items().Count; }
        }

        public PIAlias Add(string Name, PIPoint DataSource, bool IsBatchAnchored = false)
        {
            if (Items().Any(a => a.Name.Equals(Name, StringComparison.OrdinalIgnoreCase)))
                throw Archive.Invalid("Alias " + Name + " already exists");
            _module.ServerObject.Update(archive =>
            {
                ModuleDBObject.Module(archive, _module.UniqueID).Add(new XElement("alias", new XAttribute("name", Name), new XAttribute("server", DataSource.Server.Name),
                    new XAttribute("point", DataSource.Name), new XAttribute("batch", IsBatchAnchored)));
                return 0;
            });
            return new AliasObject(_module, Name);
        }

        public void Remove(object NameOrAlias)
        {
            PIAlias alias = NameOrAlias as PIAlias ?? this[NameOrAlias];
            _module.ServerObject.Update(archive => { ModuleDBObject.Module(archive, _module.UniqueID).Elements("alias").Where(a => (string)a.Attribute("name") == alias.Name).Remove(); return 0; });
        }

        public IEnumerator GetEnumerator()
        {
            return Items().GetEnumerator();
        }

        private List<PIAlias> Items()
        {
            return _module.Element.Elements("alias").Select(a => (PIAlias)new AliasObject(_module, (string)a.Attribute("name"))).ToList();
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class AliasObject : PIAlias
    {
        private readonly ModuleObject _module;

        internal AliasObject(ModuleObject module, string name)
        {
            _module = module;
            Name = name;
        }

        public string Name { get; set; }

        public PIPoint DataSource
        {
            get
            {
                XElement alias = Element(_module.ServerObject.Read());
                return ((Servers)_module.ServerObject.Parent)[(string)alias.Attribute("server")].PIPoints[(string)alias.Attribute("point")];
            }
            set
            {
                _module.ServerObject.Update(archive =>
                {
                    XElement alias = Element(archive);
                    alias.SetAttributeValue("server", value.Server.Name);
                    alias.SetAttributeValue("point", value.Name);
                    return 0;
                });
            }
        }

        public bool IsBatchAnchored
        {
            get { return (bool)Element(_module.ServerObject.Read()).Attribute("batch"); }
        }

        public PIModule Parent
        {
            get { return _module; }
        }

        public Server Server
        {
            get { return _module.Server; }
        }

        private XElement Element(XElement archive)
        {
            return ModuleDBObject.Module(archive, _module.UniqueID).Elements("alias").First(a => (string)a.Attribute("name") == Name);
        }
    }

    /// <summary>A list of modules callers make, numbered from 1.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class PIModuleListClass : PIModuleList
    {
        private readonly List<PIModule> _modules = new List<PIModule>();

        public int Count
        {
            get { return _modules.Count; }
        }

        public PIModule this[object Index]
        {
            get
            {
                string name = Index as string;
                PIModule module = name != null
                    ? _modules.FirstOrDefault(m => m.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    : _modules.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (module == null)
                    throw Archive.NotFound("Module " + Index + " in the list");
                return module;
            }
        }

        public void Insert(PIModule Module)
        {
            _modules.Add(Module);
        }

        public IEnumerator GetEnumerator()
        {
            return _modules.GetEnumerator();
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class VersionListObject : PIModuleVersionList
    {
        private readonly PIModule[] _versions;

        internal VersionListObject(PIModule[] versions)
        {
            _versions = versions;
        }

        public int Count
        {
            get { return _versions.Length; }
        }

        public PIModule this[int Index]
        {
            get { return _versions[Index - 1]; }
        }

        public IEnumerator GetEnumerator()
        {
            return _versions.GetEnumerator();
        }
    }

    /// <summary>The stand-in keeps no headings: there are no heading sets.</summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class HeadingSetsObject : PIHeadingSets
    {
        public int Count
        {
            get { return 0; }
        }

        public IPISecurity Security
        {
            get { throw new NotSupportedException("The PISDK stand-in keeps no headings"); }
        }

        public PIHeadingSet this[object Index]
        {
            get { throw Archive.NotFound("Heading set " + Index); }
        }

        public PIHeadingSet Add(string Name, string Description = "")
        {
            throw new NotSupportedException("The PISDK stand-in keeps no headings");
        }

        public void Remove(object NameOrHeadingSet)
        {
            throw Archive.NotFound("Heading set " + NameOrHeadingSet);
        }

        public IEnumerator GetEnumerator()
        {
            return new object[0].GetEnumerator();
        }
    }
}
