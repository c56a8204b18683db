namespace Activation {
    
    internal class RuntimeInitializer {
        
        /// <summary>
        /// Its only step is loading the embedded assemblies through AssemblyUnpacker.
        /// </summary>
        internal static void Initialize() {
            AssemblyUnpacker.LoadEmbeddedAssemblies();
        }
    }
}
