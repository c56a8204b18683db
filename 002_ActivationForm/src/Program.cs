namespace Activation {
    using System;
    using System.Windows.Forms;
    
    
    internal static class Program {
        
        public static string ApiAddress {
            get {
                return Talnelia.MachineActivation.Properties.Settings.Default.Uri;
            }
        }
        
        public static string LocalHostAddress {
            get {
                return Talnelia.MachineActivation.Properties.Settings.Default.LocalHost;
            }
        }
        
        public static string ApiVersion {
            get {
                return Talnelia.MachineActivation.Properties.Settings.Default.ApiVersion;
            }
        }
        
        /// <summary>
        /// Windows Forms needs an STA thread for clipboard, drag-and-drop and common dialogs.
        /// </summary>
        [STAThread]
        private static void Main() {
            RuntimeInitializer.Initialize();
            Application.EnableVisualStyles();
            // This must be called before any window is created, or it throws
            // InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            // Returns once the context calls ExitThread after its last form closes.
            Application.Run(new ActivationContext());
        }
    }
}
