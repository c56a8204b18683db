namespace Activation {
    using System;
    using System.Windows.Forms;
    
    /// <summary>
    /// Keeps the message loop alive until every form it counted has closed, then ends it.
    /// </summary>
    internal class ActivationContext : System.Windows.Forms.ApplicationContext {
        
        private int formCount;
        
        private ActivationForm activationForm;
        
        public ActivationContext() {
            this.formCount = 0;
            System.Windows.Forms.Application.ApplicationExit += new System.EventHandler(this.OnApplicationExit);
            this.activationForm = new ActivationForm();
            this.activationForm.Closed += new System.EventHandler(this.OnFormClosed);
            this.activationForm.Closing += new System.ComponentModel.CancelEventHandler(this.OnFormClosing);
            // Each form counted here needs a Closed handler that decrements the count, or the loop
            // ends early or never.
            this.formCount = (this.formCount + 1);
            this.activationForm.Show();
        }
        
        private void OnApplicationExit(object sender, System.EventArgs e) {
        }
        
        private void OnFormClosing(object sender, System.ComponentModel.CancelEventArgs e) {
        }
        
        private void OnFormClosed(object sender, System.EventArgs e) {
            this.formCount = (this.formCount - 1);
            // Reaching zero makes ExitThread end the loop, so Application.Run in Main returns.
            if ((this.formCount == 0)) {
                this.ExitThread();
            }
        }
    }
}
