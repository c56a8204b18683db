/*
 * Registers a Revit external application that, at startup, hooks a failures-processing handler,
 * starts an asynchronous license validation and builds a ribbon panel whose two buttons launch
 * command classes from this assembly by full type name. The license client is built lazily once,
 * and the latest validation result is kept in a static property that commands read. ShowForm
 * creates and shows one renumbering window, backed by an external event, and does nothing while a
 * live one exists. On shutdown the failures handler is detached and any open window is closed.
 */
using Talnelia.App.Licensing;
using Talnelia.App.Licensing.Classes;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using AssemblyLoading;

namespace RenumberingTool
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class Application : IExternalApplication
    {
        /// <summary>
        /// Assigned in OnStartup; gives static code access to this object's members such as
        /// ShowForm.
        /// </summary>
        internal static Application Instance;
        private RenumberTool _mainForm;
        /// <summary>
        /// Must be assigned before CreateRibbonPanel runs, and OnShutdown unsubscribes through it
        /// rather than through its own argument.
        /// </summary>
        public static UIControlledApplication _cachedUiCtrApp;
        private static LicenseCore _licenseCore;
        public Result OnStartup(UIControlledApplication uiApp)
        {
            uiApp.ControlledApplication.FailuresProcessing += OnFailuresPreprocessing;
            // May be null here; ShowForm builds a new form whenever this is null or disposed.
            this._mainForm = RenumberToolHolder.Tool;
            Application.Instance = this;
            _cachedUiCtrApp = uiApp;
            try
            {
                // The check is async void, so it returns at its first incomplete await and
                // CurrentLicenseStatus keeps its default value until validation finishes.
                StartLicenseCheck();
                CreateRibbonPanel();
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                // Any exception from ribbon or image creation is shown to the user, and Revit is
                // told the add-in failed to start.
                MessageBox.Show(ex.ToString());
                return Result.Failed;
            }
        }
        public Result OnShutdown(UIControlledApplication uiApp)
        {
            // Mirrors the subscription made at startup.
            _cachedUiCtrApp.ControlledApplication.FailuresProcessing -= OnFailuresPreprocessing;
            try
            {
                // Skipped when no form was ever created or it has already been disposed.
                if (this._mainForm != null && !this._mainForm.IsDisposed)
                {
                    this._mainForm.Close();
                }
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return Result.Failed;
            }
        }
        private RibbonPanel CreateRibbonPanel()
        {
            RibbonPanel ribbonPanel = _cachedUiCtrApp.CreateRibbonPanel("Isolation Tool");
            ribbonPanel.Name = "Renumbering Tool";
            ribbonPanel.Title = "Renumbering Tool";
            // The last argument must equal the full name of an IExternalCommand type in this
            // assembly; Revit instantiates it from the assembly location when the button is
            // pressed.
            PushButtonData renumberingToolData = new PushButtonData("Renumbering Tool", "Renumbering Tool", Assembly.GetExecutingAssembly().Location, "RenumberingTool.RenumberCMD");
            PushButton renumberingTool = ribbonPanel.AddItem(renumberingToolData) as PushButton;
            renumberingTool.ToolTip = "By Using the Tool the User May Renumber The Selected Family Element in The Active View";
            // The pack URI points at a resource compiled into the RenumberingTool assembly; the
            // same 32x32 image serves as both large and small icon.
            renumberingTool.LargeImage = this.GetImgResource("pack://application:,,,/RenumberingTool;component/Resources/RenumberingTool_32x32.png");
            renumberingTool.Image = this.GetImgResource("pack://application:,,,/RenumberingTool;component/Resources/RenumberingTool_32x32.png");
            ribbonPanel.AddSeparator();
            PushButtonData aboutToolData = new PushButtonData("About", "About", Assembly.GetExecutingAssembly().Location, "RenumberingTool.AboutTool");
            PushButton aboutTool = ribbonPanel.AddItem(aboutToolData) as PushButton;
            aboutTool.ToolTip = "About version and create information of the tool";
            aboutTool.LargeImage = this.GetImgResource("pack://application:,,,/RenumberingTool;component/Resources/About_32.png");
            aboutTool.Image = this.GetImgResource("pack://application:,,,/RenumberingTool;component/Resources/About_32.png");
            return ribbonPanel;
        }
        private ImageSource GetImgResource(string imgNa)
        {
            // An unresolvable URI throws here, which reaches the catch in OnStartup.
            return new BitmapImage(new Uri(imgNa));
        }
        public void ShowForm(UIApplication uiapp, Document doc, List<FabricationPart> selectedElements = null)
        {
            if (this._mainForm == null || this._mainForm.IsDisposed)
            {
                // A modeless form cannot call the Revit API directly, so it receives an
                // ExternalEvent whose Raise queues this handler for Revit to run in a valid API
                // context.
                RExternalEvent exHandler = new RExternalEvent();
                ExternalEvent exEvent = ExternalEvent.Create(exHandler);
                this._mainForm = new RenumberTool(doc, exEvent, exHandler, selectedElements);
                // Both saved coordinates at zero are treated as "no saved position", so the window
                // opens at the mouse position relative to InputElementHolder.Element.
                if (RenumberingTool.Properties.Settings.Default.Top == 0 && RenumberingTool.Properties.Settings.Default.Left == 0)
                {
                    System.Windows.Point mousePosition = Mouse.GetPosition(InputElementHolder.Element);
                    this._mainForm.Left = mousePosition.X;
                    mousePosition = Mouse.GetPosition(InputElementHolder.Element);
                    this._mainForm.Top = mousePosition.Y;
                }
                this._mainForm.Topmost = true;
                this._mainForm.Show();
            }
        }
        /// <summary>
        /// Latest result from StartLicenseCheck; AboutTool reads it before showing its dialog.
        /// </summary>
        internal static LicenseCoreBase.LicenseStatus CurrentLicenseStatus { get; set; }
        /// <summary>
        /// Created and configured on first access only, then the same instance is returned on every
        /// later call.
        /// </summary>
        private static LicenseCore LicenseCore
        {
            get
            {
                if (_licenseCore == null)
                {
                    LicenseCore license = new LicenseCore();
                    license.ProductId = "<PRODUCT_ID>";
                    license.ProductKey = "<PRODUCT_KEY>";
                    license.PublicKey = "<LICENSE_PUBLIC_KEY>";
                    _licenseCore = license;
                }
                return _licenseCore;
            }
        }
        /// <summary>
        /// Only raw status values 4 and 7 count as active; for example 4 gives true and 5 gives
        /// false.
        /// </summary>
        internal static bool IsLicenseActive(LicenseCoreBase.LicenseStatus currentLicenseStatus)
        {
            if ((int)currentLicenseStatus != 4 && (int)currentLicenseStatus != 7)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Callers cannot await this method, so they continue before the status below is updated.
        /// </summary>
        internal static async void StartLicenseCheck()
        {
            if (Application.LicenseCore == null)
            {
                return;
            }
            LicenseCoreBase.LicenseStatus licenseStatus = await Application.LicenseCore.LicenseValidationAsync(false, false);
            Application.CurrentLicenseStatus = licenseStatus;
            DateTime expirationDate = Application.LicenseCore.GetExpirationDate();
            string dt = expirationDate.ToLongDateString();
            string cu = Enums.GetName<LicenseCoreBase.LicenseStatus>((int)Application.CurrentLicenseStatus);
            Application.LicenseCore.DropUserSettings();
        }
        /// <summary>
        /// Runs for every failure-processing pass; only messages whose description ends in
        /// "TryAgain" are resolved, and all others are left for Revit to handle.
        /// </summary>
        private void OnFailuresPreprocessing(object sender, FailuresProcessingEventArgs e)
        {
            FailuresAccessor failuresAccessor = e.GetFailuresAccessor();
            foreach (FailureMessageAccessor item in failuresAccessor.GetFailureMessages())
            {
                if (item.GetDescriptionText().EndsWith("TryAgain"))
                {
                    failuresAccessor.ResolveFailure(item);
                }
            }
        }
    }
}
