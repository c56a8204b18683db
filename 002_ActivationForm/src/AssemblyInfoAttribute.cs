namespace Activation {
    
    /// <summary>
    /// Marker attribute; the constructor argument is accepted but never stored.
    /// </summary>
    internal class AssemblyInfoAttribute : global::System.Attribute {
        
        public AssemblyInfoAttribute(string str) {
        }
    }
}
