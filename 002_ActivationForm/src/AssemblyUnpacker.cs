namespace Activation {
    using System;
    using System.Collections;
    using System.IO;
    using System.Reflection;
    using System.Resources;
    
    /// <summary>
    /// Resolves assemblies from manifest resources on demand and writes file-type resources next to
    /// the executing assembly.
    /// </summary>
    internal class AssemblyUnpacker {
        public AssemblyUnpacker() {
        }
        
        /// <summary>
        /// Both tables are static and shared. loadedAssemblies also serves as the lock for
        /// resolution.
        /// </summary>
        private static readonly System.Collections.Hashtable loadedAssemblies = new System.Collections.Hashtable();
        private static readonly System.Collections.Hashtable assemblyResources = new System.Collections.Hashtable();
        
        internal static void LoadEmbeddedAssemblies() {
            string table = "ﾾﾌﾋﾖ\uFFD1ﾳﾖﾜﾚﾑﾌﾖﾑﾘￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￎ\uFFD1ￏ\uFFD1ￏ\uFFD1ￊￎ\uFFC8\uFFC8ￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂﾑﾊﾓﾓﾟﾊﾈﾅ\uFFC9ﾋﾧﾇﾬￇﾬﾓﾏﾫﾮ\uFFC8ﾪﾉﾆﾑﾚﾖﾮￂￂﾟﾲﾖﾜﾍﾐﾌﾐﾙﾋ\uFFD1ﾯﾍﾞﾜﾋﾖﾜﾚﾌ\uFFD1ﾪﾑﾖﾋﾆￓ\uFFDFﾩﾚﾍﾌﾖﾐﾑￂￋ\uFFD1ￏ\uFFD1ￏ\uFFD1ￏￓ\uFFDFﾼﾊﾓﾋﾊﾍﾚￂﾑﾚﾊﾋﾍﾞﾓￓ\uFFDFﾯﾊﾝﾓﾖﾜﾴﾚﾆﾫﾐﾔﾚﾑￂ\uFFC9ﾛￌￍﾙﾙￋￊﾚￏﾜﾜﾜ\uFFC9ￆﾙﾟﾫﾸ\uFFD0ﾭﾇﾗﾞￋﾬﾽￊﾐﾞﾇﾝﾙﾐￏﾙﾶﾞﾮￂￂ";
            char[] chars = table.ToCharArray();
            for (int index = 0; (index < chars.Length); index = (index + 1)) {
                // Each character is bitwise inverted, and inverting twice restores the original.
                chars[index] = ((char)(~chars[index]));
            }
            table = new string(chars);
            // Entries alternate: a name at the even index, its resource name at the following odd
            // index. The count must be even, or entries[index + 1] throws outside the try.
            string[] entries = table.Split(new char[] {
                        '`'});
            if (((entries != null) 
                        && (entries.Length >= 0))) {
                for (int index = 0; (index < entries.Length); index = (index + 2)) {
                    // Resources whose names start with this prefix are extracted as files. All
                    // others are registered for on-demand loading.
                    bool isFileResource = entries[(index + 1)].StartsWith(StringPool.ReadString(635));
                    if (isFileResource) {
                        try {
                            // The length is read from position 1 up to the first '~' after it. For
                            // example, "X1234~Lib.dll" gives 1234.
                            int separatorIndex = entries[(index + 1)].IndexOf('~', 1);
                            int expectedLength = int.Parse(entries[(index + 1)].Substring(1, (separatorIndex - 1)), System.Globalization.CultureInfo.InvariantCulture);
                            Assembly executingAssembly = Assembly.GetExecutingAssembly();
                            string targetPath = System.IO.Path.Combine(Path.GetDirectoryName(executingAssembly.Location), entries[index]);
                            // A file is rewritten only when it is missing or its size differs. A
                            // same-size file with different content is kept.
                            if (((File.Exists(targetPath) == false) 
                                        || (new FileInfo(targetPath).Length != expectedLength))) {
                                string[] resourceNames = executingAssembly.GetManifestResourceNames();
                                foreach (string resourceName in resourceNames) {
                                    if ((resourceName == entries[(index + 1)])) {
                                        Stream stream = executingAssembly.GetManifestResourceStream(resourceName);
                                        byte[] data = ResourceDecoder.Decode(97, stream);
                                        using (FileStream fileStream = new FileStream(targetPath, FileMode.Create, FileAccess.Write)) {
                                            fileStream.Write(data, 0, data.Length);
                                        }
                                        stream.Close();
                                    }
                                }
                            }
                        }
                        catch {
                        }
                    }
                    else {
                        assemblyResources[entries[index]] = entries[(index + 1)];
                    }
                }
            }
            // Registered after the table is filled, so every lookup sees all entries.
            global::System.AppDomain.CurrentDomain.AssemblyResolve += new System.ResolveEventHandler(OnAssemblyResolve);
        }
        
        private static string WriteTempFile(byte[] data, string folderName, string fileName, string extension) {
            folderName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), folderName);
            string filePath = System.IO.Path.Combine(folderName, (fileName + extension));
            // An existing temp file is reused when its length matches the data.
            if (((File.Exists(filePath) == false) 
                        || (data.Length != new System.IO.FileInfo(filePath).Length))) {
                System.IO.Directory.CreateDirectory(folderName);
                System.IO.FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                fileStream.Write(data, 0, data.Length);
                fileStream.Close();
            }
            return filePath;
        }
        
        private static bool AssemblyNamesMatch(string requestedName, string knownName) {
            try {
                string[] requestedParts = requestedName.Split(',');
                string[] knownParts = knownName.Split(',');
                for (int index = 0; (index < requestedParts.Length); index = (index + 1)) {
                    requestedParts[index] = requestedParts[index].Trim();
                }
                for (int index = 0; (index < knownParts.Length); index = (index + 1)) {
                    knownParts[index] = knownParts[index].Trim();
                }
                foreach (string requestedPart in requestedParts) {
                    bool found = false;
                    for (int index = 0; (index < knownParts.Length); index = (index + 1)) {
                        if (string.Equals(requestedPart, knownParts[index], System.StringComparison.CurrentCultureIgnoreCase)) {
                            found = true;
                            break;
                        }
                    }
                    if ((found == false)) {
                        return false;
                    }
                }
                return true;
            }
            catch {
                return false;
            }
        }
        
        private static System.Reflection.Assembly OnAssemblyResolve(object sender, System.ResolveEventArgs args) {
            // Serializes concurrent resolves so each known name is loaded at most once.
            System.Threading.Monitor.Enter(loadedAssemblies);
            try {
                System.Reflection.Assembly assembly = null;
                string requestedName = args.Name;
                string resourceName = string.Empty;
                string knownAssemblyName = string.Empty;
                // The first matching key wins, and Hashtable enumeration order is unspecified.
                foreach (string knownName in assemblyResources.Keys) {
                    if (AssemblyNamesMatch(requestedName, knownName)) {
                        assembly = (loadedAssemblies[knownName] as System.Reflection.Assembly);
                        if ((assembly != null)) {
                            return assembly;
                        }
                        resourceName = (assemblyResources[knownName] as string);
                        knownAssemblyName = knownName;
                        break;
                    }
                }
                // With no match, null is returned so the runtime continues its other resolution.
                if ((resourceName.Length == 0)) {
                    return null;
                }
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                string[] resourceNames = executingAssembly.GetManifestResourceNames();
                foreach (string candidateName in resourceNames) {
                    if ((candidateName == resourceName)) {
                        Stream stream = executingAssembly.GetManifestResourceStream(candidateName);
                        byte[] assemblyBytes = ResourceDecoder.Decode(97, stream);
                        stream.Close();
                        byte[] symbolBytes = null;
                        try {
                            // resourceName keeps this symbol suffix and also becomes the temp
                            // folder name below.
                            resourceName = (resourceName + StringPool.ReadString(638));
                            foreach (string symbolResourceName in executingAssembly.GetManifestResourceNames()) {
                                if ((symbolResourceName == resourceName)) {
                                    Stream symbolStream = executingAssembly.GetManifestResourceStream(symbolResourceName);
                                    symbolBytes = ResourceDecoder.Decode(97, symbolStream);
                                    symbolStream.Close();
                                }
                            }
                        }
                        catch (Exception) {
                        }
                        bool loadFromFile = false;
                        try {
                            if ((symbolBytes == null)) {
                                assembly = System.Reflection.Assembly.Load(assemblyBytes);
                            }
                            else {
                                try {
                                    assembly = System.Reflection.Assembly.Load(assemblyBytes, symbolBytes);
                                }
                                catch (Exception) {
                                    // If loading with symbols fails, the assembly is loaded
                                    // without them.
                                    assembly = global::System.Reflection.Assembly.Load(assemblyBytes);
                                }
                            }
                        }
                        catch (System.IO.FileLoadException) {
                            loadFromFile = true;
                        }
                        catch (BadImageFormatException) {
                            loadFromFile = true;
                        }
                        // When loading from bytes throws a load or image-format error, the bytes
                        // are written to a temp file and loaded from that path.
                        if (loadFromFile) {
                            string simpleName = GetSimpleName(requestedName);
                            string assemblyPath = WriteTempFile(assemblyBytes, resourceName, simpleName, StringPool.ReadString(641));
                            if ((symbolBytes != null)) {
                                WriteTempFile(symbolBytes, resourceName, simpleName, StringPool.ReadString(650));
                            }
                            assembly = global::System.Reflection.Assembly.LoadFile(assemblyPath);
                        }
                        // Cached under the known name so later matching requests return the same
                        // instance.
                        loadedAssemblies[knownAssemblyName] = assembly;
                        return assembly;
                    }
                }
                return null;
            }
            finally {
                System.Threading.Monitor.Exit(loadedAssemblies);
            }
        }
        
        private static string GetSimpleName(string assemblyName) {
            int commaIndex = assemblyName.IndexOf(',');
            if ((commaIndex >= 0)) {
                assemblyName = assemblyName.Substring(0, commaIndex);
            }
            return assemblyName;
        }
    }
}
