namespace Activation {
    /// <summary>
    /// Gives lazy access to the string resource table embedded in this assembly.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class ResourceStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ResourceStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Built on first use; if two first calls race, the later assignment simply
                // replaces the earlier manager.
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager manager = new global::System.Resources.ResourceManager(StringPool.ReadString(201), typeof(ResourceStrings).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// A null culture means lookups use the current UI culture.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
