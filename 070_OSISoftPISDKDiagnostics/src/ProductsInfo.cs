/*
 * Collects inventories of installed software and files as XML-serializable objects. Products reads
 * both the native and the Wow6432Node Uninstall registry keys and keeps entries whose publisher
 * contains a listed company. Product and package filters apply to every company except the first.
 * PISystemProgramsAndFiles walks a home directory through Folder, which recurses into subfolders,
 * skips excluded folder names and file extensions, and copies chosen configuration files into a
 * target directory. It also records one DLL from a system folder and the start menu shortcuts.
 * Folder's copy settings are static, so they are set before the walk and carry over to later
 * walks.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections;

namespace OSISoft.PISDKDiagnostics
{
    #region Product Info
    [Serializable]
    public class Products
    {
        /// <summary>
        /// The filter lists are lowercase to match the lowercased publisher and display names. The
        /// first company entry is treated specially below.
        /// </summary>
        private static ArrayList includedCompanies;
        private static ArrayList includedProducts;
        private static ArrayList exludedPackages;

        [XmlAttribute]
        public int NumProducts;

        public List<Product> InstalledProducts = new List<Product>();

        [XmlAttribute]
        public string xmlns = "www.vendor.example/PISDK-Diags.xsd";

        /// <summary>
        /// Stays "0" unless opening an Uninstall key throws. The exception message then replaces
        /// it, and a failure in the second pass overwrites one from the first.
        /// </summary>
        [XmlAttribute]
        public string ExtraInfo = "0";


        /// <summary>
        /// Makes two passes. With i = 0 it reads the native Uninstall key; the end of that pass
        /// switches uninstStr to the Wow6432Node key for i = 1.
        /// </summary>
        public Products()
        {
            int i = 0;
            Microsoft.Win32.RegistryKey tmpKey;
            string uninstStr = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

            do
            {
                tmpKey = null;
                try
                {
                    tmpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(uninstStr);
                }
                catch (Exception exc)
                {
                    this.ExtraInfo = exc.Message;
                }
                if (tmpKey != null)
                {
                    string[] subkys = tmpKey.GetSubKeyNames();
                    Microsoft.Win32.RegistryKey currentKey;
                    // The subkey names come from GetSubKeyNames and the count from SubKeyCount,
                    // both read from the same open key.
                    for (int j = 0; j < tmpKey.SubKeyCount; j++)
                    {
                        currentKey = tmpKey.OpenSubKey(subkys[j]);
                        string publisher;
                        try
                        {
                            // A missing Publisher value gives null, so ToLowerInvariant throws.
                            // The catch sets a placeholder publisher and clears currentKey, and
                            // the entry then matches no company.
                            publisher = (string)currentKey.GetValue("Publisher");
                            publisher = publisher.ToLowerInvariant();
                        }
                        catch (Exception)
                        {
                            publisher = "NotExist";
                            currentKey = null;
                        }

                        // Each company is tested separately, so an entry whose publisher contains
                        // several listed companies is evaluated once per match.
                        foreach (string comp in includedCompanies)
                        {
                            if (publisher.Contains(comp))
                            {
                                string dispname = (string)currentKey.GetValue("DisplayName");
                                // This continue moves to the next company, not to the next subkey.
                                if (dispname == null)
                                    continue;
                                dispname = dispname.ToLowerInvariant();

                                bool IsValidProduct = true;
                                // Publishers containing the first listed company keep every entry.
                                // Others need a display name that contains an included product and
                                // no excluded package. For example, "microsoft office
                                // professional" matches "office" and is kept; "microsoft sql
                                // server management studio" matches "sql server" but contains
                                // "management" and is dropped; "microsoft edge" matches no product
                                // and is dropped.
                                if (!publisher.Contains(includedCompanies[0].ToString()))
                                {
                                    foreach (string product in includedProducts)
                                    {
                                        // The flag is reset for each product, and the loop stops
                                        // at the first product found in the name, so only that
                                        // product's match decides. If no product matches, the flag
                                        // ends false.
                                        IsValidProduct = false;
                                        if (dispname.Contains(product))
                                        {
                                            IsValidProduct = true;
                                            foreach (string pkg in exludedPackages)
                                            {
                                                if (dispname.Contains(pkg))
                                                {
                                                    IsValidProduct = false;
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                    }
                                }

                                if (IsValidProduct)
                                {
                                    // NumProducts counts the entries added, so after the
                                    // constructor it equals InstalledProducts.Count.
                                    NumProducts++;
                                    Product MSProduct = new Product();
                                    MSProduct.Name = dispname;
                                    try
                                    {
                                        // A missing value casts null to string and leaves null. A
                                        // value of another type throws, and the exception message
                                        // is stored in its place.
                                        MSProduct.InstallDate = (string)currentKey.GetValue("InstallDate");
                                    }
                                    catch (Exception exc)
                                    {
                                        MSProduct.InstallDate = exc.Message;
                                    }
                                    try
                                    {
                                        MSProduct.InstallPath = (string)currentKey.GetValue("InstallLocation");
                                    }
                                    catch (Exception exc)
                                    {
                                        MSProduct.InstallPath = exc.Message;
                                    }
                                    try
                                    {
                                        MSProduct.Version = (string)currentKey.GetValue("DisplayVersion");
                                    }
                                    catch (Exception exc)
                                    {
                                        MSProduct.Version = exc.Message;
                                    }
                                    try
                                    {
                                        // Language is unboxed to int, so a missing or non-integer
                                        // value throws and leaves it at 0.
                                        MSProduct.Language = (int)currentKey.GetValue("Language");
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    InstalledProducts.Add(MSProduct);
                                }
                            }
                        }
                        if (currentKey != null)
                        {
                            currentKey.Close();
                            currentKey = null;
                        }
                    }
                    tmpKey.Close();
                }
                uninstStr = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
            } while (++i < 2);
        }

        /// <summary>
        /// Runs before the first instance is built. The order of includedCompanies matters because
        /// its first entry bypasses the product filters.
        /// </summary>
        static Products()
        {
            string[] tmpStr = new string[] { "osisoft", "microsoft" };
            includedCompanies = new ArrayList(tmpStr);

            tmpStr = new string[] { "office", "sql server" };
            includedProducts = new ArrayList(tmpStr);

            tmpStr = new string[] { "management", "sql developer", "tools", "vss writer", "support", "wizard", "web developer", "onenote", "metadata", "infopath", "groove", "proof", "publisher" };
            exludedPackages = new ArrayList(tmpStr);
        }

    }
    [Serializable]
    public class Product
    {
        [XmlAttribute]
        public string Name;
        [XmlAttribute]
        public string Description;
        [XmlAttribute]
        public string Version;
        [XmlAttribute]
        public string InstallPath;
        [XmlAttribute]
        public string InstallDate;
        [XmlAttribute]
        public int Language;
    }
    #endregion

    #region Programs and Files
    [Serializable]
    public class PISystemProgramsAndFiles
    {
        public List<Folder> Folders = new List<Folder>();

        public List<Program> StartMenuPrograms = new List<Program>();

        /// <summary>
        /// Left empty for XmlSerializer, which needs a parameterless constructor.
        /// </summary>
        public PISystemProgramsAndFiles()
        {
        }

        public PISystemProgramsAndFiles(string homeDir, string saveDir, bool isX32, bool includeInterfInfo)
        {
            // Folder reads these statics while it walks, so they must be set before the first
            // Folder is built. They stay set for later walks in the same process.
            Folder.CopyInterfaceFiles = includeInterfInfo;
            Folder.FileCopyTargetDir = saveDir;
            Folders.Add(new Folder(new System.IO.DirectoryInfo(homeDir), isX32));


            // isX32 selects SysWOW64, otherwise system32. A found DLL is added as an extra Folder
            // named by its directory's short name, such as "SysWOW64", unlike walked folders,
            // which carry full paths.
            System.IO.FileInfo fInfo = this.getPIAPIInfo(isX32);
            if (fInfo != null)
            {
                Folder tmpFolder = new Folder();
                tmpFolder.Name = fInfo.Directory.Name;
                tmpFolder.Files.Add(new FInfo(fInfo));
                this.Folders.Add(tmpFolder);
            }
            //  Start Menu PI Programs
            string alluserDir = Environment.GetEnvironmentVariable("ALLUSERSPROFILE");
            System.IO.DirectoryInfo dInfoAll = null;
            try
            {
                // DirectoryInfo does not check that the folder exists, so a missing folder is
                // tested here and the older start menu location is used instead.
                dInfoAll = new System.IO.DirectoryInfo(alluserDir + @"\Microsoft\Windows\Start Menu\Programs\PI System");
                if (!dInfoAll.Exists)
                    throw new System.IO.DirectoryNotFoundException();
            }
            catch (Exception)
            {
                dInfoAll = new System.IO.DirectoryInfo(alluserDir + @"\Start Menu\Programs\PI System");
            }

            // A failure while listing or converting shortcuts is swallowed, leaving whatever was
            // added before it.
            try
            {
                System.IO.FileInfo[] piProgs = dInfoAll.GetFiles();
                foreach (System.IO.FileInfo piProg in piProgs)
                {
                    StartMenuPrograms.Add(new Program(piProg));
                }
            }
            catch (Exception)
            {
            }            
        }

        /// <summary>
        /// Returns the first file that matches the exact name, or null when the folder lacks it or
        /// cannot be read.
        /// </summary>
        private System.IO.FileInfo getPIAPIInfo(bool get32Bit)
        {
            System.IO.FileInfo[] fInfoArr = null;
            try
            {
                if (!get32Bit)
                {
                    System.IO.DirectoryInfo dInfo = new System.IO.DirectoryInfo(Environment.GetEnvironmentVariable("windir") + @"\system32");
                    fInfoArr = dInfo.GetFiles("piapi32.dll");
                }
                else
                {
                    System.IO.DirectoryInfo dInfo = new System.IO.DirectoryInfo(Environment.GetEnvironmentVariable("windir") + @"\SysWOW64");
                    fInfoArr = dInfo.GetFiles("piapi32.dll");
                }
            }
            catch (Exception)
            {
            }
            if (fInfoArr == null || fInfoArr.Length <= 0)
                return null;
            return fInfoArr[0];
        }
    }
    [Serializable]
    public class Folder
    {
        private static string[] exclDirNameArr;
        private static string[] exclFTypeArr;
        private static string[] exclDirPatternArr;
        private static string[] cpyFileNameArr;

        private static ArrayList intfFileExtList;
        private static ArrayList exdirs;
        private static ArrayList exPtnrDirs;
        private static ArrayList copyFileArr;
        private static ArrayList excFExtensionsArr;

        /// <summary>
        /// Set for a folder whose path ends in \interfaces when copying is on. Its direct
        /// subfolders are built as interface nodes and their own subfolders are not, so only that
        /// one level copies .bat and .ini files.
        /// </summary>
        private bool isInterfaceRoot = false;
        internal static bool CopyInterfaceFiles = false;
        internal static string FileCopyTargetDir = "";

        [XmlAttribute]
        public string Name;

        private bool is32Bit = true;
        public List<FInfo> Files = new List<FInfo>();
        public List<Folder> Folders = new List<Folder>();

        public Folder()
        {
        }

        public Folder(System.IO.DirectoryInfo homeDir, bool isX32, bool isInterfaceNode)
        {
            this.createFolder(homeDir, isX32, isInterfaceNode);
        }

        public Folder(System.IO.DirectoryInfo homeDir, bool isX32)
        {
            this.createFolder(homeDir, isX32, false);
        }

        private void createFolder(System.IO.DirectoryInfo homeDir, bool isX32, bool isInterfaceNode)
        {
            this.Name = homeDir.FullName;
            this.is32Bit = isX32;

            // The path is lowercased before the test, so "D:\Apps\Interfaces" counts. A folder
            // built as an interface node never becomes a root.
            if (CopyInterfaceFiles && !isInterfaceNode && this.Name.ToLowerInvariant().EndsWith(@"\interfaces"))
                this.isInterfaceRoot = true;

            foreach (System.IO.DirectoryInfo subDir in homeDir.GetDirectories())
            {
                bool isRejected = false;
                // Pattern entries reject by substring: "RollbackFiles_old" contains
                // "rollbackfiles" and is skipped.
                foreach (string ptn in exPtnrDirs)
                {
                    if (subDir.Name.ToLowerInvariant().Contains(ptn))
                    {
                        isRejected = true;
                        break;
                    }
                }
                if (isRejected)
                    continue;

                // Name entries reject only exact names: "Help" is skipped, but "HelpFiles" is
                // walked.
                if (exdirs.Contains(subDir.Name.ToLower())) // exdirs name/pattern match test only for decendants
                    continue;
                if (this.isInterfaceRoot)
                    this.Folders.Add(new Folder(subDir, isX32, true));
                else
                    this.Folders.Add(new Folder(subDir, isX32));
            }

            foreach (System.IO.FileInfo fInfo in homeDir.GetFiles())
            {
                // Extensions are compared exactly as returned, so ".log" is left out but ".LOG" is
                // listed.
                if (!excFExtensionsArr.Contains(fInfo.Extension))
                    Files.Add(new FInfo(fInfo));

                // Copying is decided apart from listing: "piclient.ini" is left out of Files by
                // its .ini extension yet is still copied. Interface .bat and .ini files are copied
                // only inside interface nodes.
                if (copyFileArr.Contains(fInfo.Name.ToLowerInvariant()) || (isInterfaceNode && intfFileExtList.Contains(fInfo.Extension.ToLowerInvariant())))
                {
                    string copypath = Folder.FileCopyTargetDir;
                    // 64-bit walks copy into a Win64 subfolder of the target, created on demand.
                    // 32-bit walks copy straight into FileCopyTargetDir, which is not created
                    // here.
                    if (!this.is32Bit)
                    {
                        copypath += @"\Win64";
                        if (!System.IO.Directory.Exists(copypath))
                            System.IO.Directory.CreateDirectory(copypath);
                    }
                    // File.Copy overwrites, so a later source file with the same name in one
                    // target folder replaces the earlier copy.
                    System.IO.File.Copy(fInfo.FullName, copypath + @"\" + fInfo.Name, true);
                }
            }
        }

        /// <summary>
        /// Sets the filter lists and resets the copy switches. It runs before any Folder member is
        /// first used, so the assignments made by PISystemProgramsAndFiles come after it.
        /// </summary>
        static Folder()
        {
            exclDirNameArr = new string[] { "help", "examples", "include", "log", "test", "src", "tmp", "temp" };
            exclFTypeArr = new string[] { ".doc", ".htm", ".dat", ".log", ".mdb", ".pdf", ".tmp", ".bat", ".ini" };
            exclDirPatternArr = new string[] { "rollbackfiles" };
            cpyFileNameArr = new string[] {"localhost.tz", "piclient.ini", "pilogin.ini", "pisubsys.cfg", "pipc.ini", "pitimeout.tbl" };
            intfFileExtList = new ArrayList(new string[] {".bat", ".ini" }); 
            exdirs = new ArrayList(exclDirNameArr);
            exPtnrDirs = new ArrayList(exclDirPatternArr);
            copyFileArr = new ArrayList(cpyFileNameArr);
            excFExtensionsArr = new ArrayList(exclFTypeArr);
            CopyInterfaceFiles = false;
            FileCopyTargetDir = "";
        }
    }

    [Serializable]
    public class FInfo
    {
        [XmlAttribute]
        public string Name;
        [XmlAttribute]
        public DateTime CreationTime;
        [XmlAttribute]
        public string Version;

        public FInfo()
        {
        }

        public FInfo(System.IO.FileInfo fInfo)
        {
            this.Name = fInfo.Name;
            // CreationTime is the local time taken from the FileInfo.
            this.CreationTime = fInfo.CreationTime;
            
            // Reads the version resource from the file's full path; Version holds its FileVersion
            // string.
            System.Diagnostics.FileVersionInfo versinfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(fInfo.FullName);
            this.Version = versinfo.FileVersion;
        }
    }

    [Serializable]
    public class Program
    {
        [XmlAttribute]
        public string Name;
        [XmlAttribute]
        public DateTime Created;

        public Program()
        {
        }

        public Program(System.IO.FileInfo fInfo)
        {
            // Drops the text after the last dot, so "My.Tool.lnk" gives "My.Tool". Created holds
            // the file's last write time.
            this.Name = fInfo.Name.Substring(0, fInfo.Name.LastIndexOf('.'));
            this.Created = fInfo.LastWriteTime;
        }
        
    }
    #endregion
}
