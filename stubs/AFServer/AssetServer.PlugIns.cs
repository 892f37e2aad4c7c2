// Stand-in for the asset server: the plug-in assemblies the server keeps and hands to its clients
// (upload, list in the system object, download, remove).
using System;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        /// <summary>Keeps an assembly with its file and plug-ins; it replaces the one with the same ID, or with the
        /// same file in the same folder.</summary>
        public dcObjectIdentity UploadAssembly(out dcServerError err, int clientVersion, dcAssembly assembly)
        {
            return Run(out err, true, (data, reply) =>
            {
                dcAssemblyHeader header = assembly.Header;
                data.Assemblies.RemoveAll(a => a.Header.ID == header.ID
                    || (string.Equals(a.Header.FileName, header.FileName, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(a.Header.DirectoryName ?? string.Empty, header.DirectoryName ?? string.Empty, StringComparison.OrdinalIgnoreCase)));
                data.Assemblies.Add(assembly);
                data.System.Header.LastModifyDate = reply.ModifyDate;
                SystemChanged(data);
                return new dcObjectIdentity(dcTopObjects.Assemblys, header.ID, header.Name);
            });
        }

        /// <summary>Removes an assembly with the assemblies that belong to it.</summary>
        public dcServerError RemoveAssembly(int clientVersion, dcObjectIdentity assembly)
        {
            return Run(true, (data, reply) =>
            {
                if (data.Assemblies.RemoveAll(a => a.Header.ID == assembly.ID || a.Header.ParentID == assembly.ID) == 0)
                    throw Fail(dcErrorNumber.ObjectDoesNotExistOnDelete, dcTopObjects.Assemblys, assembly.ID, assembly.Name);
                data.System.Header.LastModifyDate = reply.ModifyDate;
                SystemChanged(data);
            });
        }

        /// <summary>Logs a change of the system object itself (its plug-ins), so that a client's refresh reloads it.</summary>
        private static void SystemChanged(StoreData data)
        {
            data.System.Header.LastModifyID = ++data.LastChangeID;
            data.Changes.Add(new ChangeRecord
            {
                ID = data.LastChangeID,
                Time = DateTime.UtcNow,
                Kind = dcTopObjects.System,
                ObjectID = data.System.Header.ID,
                Action = AFChangeInfoAction.Updated,
                User = UserName,
                Name = data.System.Header.Name,
            });
        }

        public dcAssembly DownloadAssembly(out dcServerError err, int clientVersion, dcObjectIdentity assembly)
        {
            return Run(out err, false, (data, reply) =>
                DataCopy.Clone(data.Assemblies.FirstOrDefault(a => a.Header.ID == assembly.ID)));
        }

        /// <summary>An assembly with its file, and the assemblies that belong to it.</summary>
        public dcAssembly[] DownloadAssemblies(out dcServerError err, int clientVersion, dcObjectIdentity assembly)
        {
            return Run(out err, false, (data, reply) =>
                data.Assemblies.Where(a => a.Header.ID == assembly.ID || a.Header.ParentID == assembly.ID)
                    .OrderBy(a => a.Header.ParentID == Guid.Empty ? 0 : 1)
                    .Select(DataCopy.Clone).ToArray());
        }

        /// <summary>An assembly's header as the system object lists it, without its file unless asked.</summary>
        private static dcAssemblyHeader AssemblyHeader(dcAssembly assembly, bool withData)
        {
            dcAssemblyHeader header = DataCopy.Clone(assembly.Header);
            if (!withData)
                header.Data = null;
            return header;
        }

        /// <summary>The plug-ins of one type that the kept assemblies provide.</summary>
        private static dcPlugIn[] PlugIns(StoreData data, AFPlugIn.PlugInType type)
        {
            return data.Assemblies
                .SelectMany(a => (a.PlugIns ?? new dcAssemblyPlugIn[0]).Where(p => p != null && p.Type == (byte)type).Select(p => new dcPlugIn
                {
                    ID = p.ID,
                    Name = p.Name,
                    Description = p.Description,
                    TypeName = p.TypeName,
                    Flags = p.Flags,
                    AssemblyID = a.Header.ID,
                    AssemblyName = a.Header.Name,
                    AssemblyVersion = a.Header.Version,
                    AssemblyTime = a.Header.FileDate,
                    FileName = a.Header.FileName,
                    SDKVersion = a.Header.SDKVersion,
                    ModifiedDate = a.Header.FileDate,
                }))
                .ToArray();
        }
    }
}
