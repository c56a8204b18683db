namespace Activation {
    using System;
    using System.Runtime.CompilerServices;
    using System.Reflection;
    using System.Resources;
    using System.IO;
    
    /// <summary>
    /// Loads an assembly kept as a decoded manifest resource of this assembly, and sends resource
    /// lookups to it.
    /// </summary>
    internal class EmbeddedAssemblyLoader {
        
        private static readonly global::System.Reflection.Assembly resourceAssembly;
        
        static EmbeddedAssemblyLoader() {
            AppDomain currentDomain = System.AppDomain.CurrentDomain;
            // Both handlers are attached before the Assembly.Load below, so OnAssemblyResolve
            // serves that load.
            System.AppDomain.CurrentDomain.ResourceResolve += new System.ResolveEventHandler(EmbeddedAssemblyLoader.OnResourceResolve);
            currentDomain.AssemblyResolve += new System.ResolveEventHandler(EmbeddedAssemblyLoader.OnAssemblyResolve);
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string resourceAssemblyName = GetResourceAssemblyName(executingAssembly);
            // Runs once, on first use of the type; the empty Initialize exists only to trigger
            // this.
            resourceAssembly = global::System.Reflection.Assembly.Load(resourceAssemblyName);
        }
        
        public EmbeddedAssemblyLoader() {
        }
        
        internal static void Initialize() {
        }
        
        private static System.Reflection.Assembly OnAssemblyResolve(object sender, System.ResolveEventArgs args) {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string resourceAssemblyName = GetResourceAssemblyName(executingAssembly);
            // A prefix match is used because args.Name carries version, culture and key after the
            // simple name.
            if (args.Name.StartsWith(resourceAssemblyName)) {
                Stream stream = executingAssembly.GetManifestResourceStream(resourceAssemblyName);
                byte[] assemblyBytes = ResourceDecoder.Decode(97, stream);
                return global::System.Reflection.Assembly.Load(assemblyBytes);
            }
            return null;
        }
        
        private static string GetResourceAssemblyName(System.Reflection.Assembly assembly) {
            string name = assembly.FullName;
            int commaIndex = name.IndexOf(',');
            if ((commaIndex >= 0)) {
                name = name.Substring(0, commaIndex);
            }
            return (name + '&');
        }
        
        private static System.Reflection.Assembly OnResourceResolve(object sender, System.ResolveEventArgs args) {
            // Returns the loaded assembly only for a resource it contains; null lets the runtime
            // keep searching.
            if ((resourceAssembly != null)) {
                string[] resourceNames = resourceAssembly.GetManifestResourceNames();
                foreach (string resourceName in resourceNames) {
                    if ((resourceName == args.Name)) {
                        return resourceAssembly;
                    }
                }
                return null;
            }
            return resourceAssembly;
        }
    }
}
