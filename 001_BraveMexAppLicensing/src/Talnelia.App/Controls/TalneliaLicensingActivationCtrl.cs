/*
 * Lets a user activate a license key against a REST licensing service and reports the outcome in a
 * read-only result box. Init, run on Load, builds a LicenseCore and, when ApiAddress is set, an
 * HTTP client, then probes the service; with exactly one required product id it also fetches that
 * product's name and pre-fills the key from a stored activation. Activation trims the key, checks
 * it with a GET, builds a MachineActivationDto from a hardware hash and host, domain and OS text,
 * checks the product id, then POSTs it and saves the returned activation to disk. Every prompt
 * rewrites the result box, and its TextChanged handler re-derives the buttons, progress bar and
 * input from Core.CurrentControlState. HTTP calls block the UI thread, and Application.DoEvents
 * lets the control repaint between steps.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Windows.Forms;
using Talnelia.Util;
using Talnelia.App.Licensing;
using Talnelia.App.Licensing.DTO;
using System.IO;
using System.DirectoryServices.ActiveDirectory;
using System.Runtime.CompilerServices;

namespace Talnelia.App.Controls
{
    public partial class TalneliaLicensingActivationCtrl : UserControl
    {

        #region Private Members

        // has at least one license key been activated?
        private bool _successfullyRegisteredAtLeastOne = false;

        /// <summary>
        /// Replaced on every Init call, and every other method reads the client, control state and
        /// prompt texts through it, so Init (normally via Load) must run before
        /// AutoRegisterLicenseKey or any click handler.
        /// </summary>
        private LicenseCore Core { get; set; }

        /// <summary>
        /// Passed to the LicenseCore constructor in Init and overwritten with the product name of
        /// the last checked key, so a later Init starts the new core with that name.
        /// </summary>
        private string Description { get; set; }

        /// <summary>
        /// The trimmed key from the input box, set on each Activate click and used both in the
        /// check URL and in the activation DTO.
        /// </summary>
        private string LicenseKey { get; set; }

        #endregion

        #region Constructor

        public TalneliaLicensingActivationCtrl()
        {
            InitializeComponent();
            // Starts as an empty array so the Length and Any checks never meet null; empty means
            // the plain validation call and no product restriction.
            RequiredProductId = new int[] { };
        }

        #endregion

        #region Public Methods

        // the custom REST API version
        [Description("API Version")]
        [Browsable(true), Category("Licensing")]
        public string ApiVersion { get; set; }

        // the custom REST API version and addres
        [Category("Licensing"), Browsable(true),
        Description("The Base-Web Address of the Licensing-Service API")]
        public string ApiAddress { get; set; }

        // the Product Id of the calling application
        [Browsable(true)]
        [Description("Licensing service Product Id(s) the provided license key must be registered to.")]
        [Category("Licensing")]
        public int[] RequiredProductId { get; set; }

        public bool SuccessfullyRegisteredAtLeastOne
        {
            get
            { return _successfullyRegisteredAtLeastOne; }
            // Private because only Init (reset to false) and SetStatusUiElementsFromControlState
            // (set to true) change it; the comparison keeps PropertyChanged from firing when the
            // value stays the same.
            private set
            {
                if (value != _successfullyRegisteredAtLeastOne)
                {
                    _successfullyRegisteredAtLeastOne = value;
                    OnPropertyChanged("SuccessfullyRegisteredAtLeastOne");
                }
            }
        }

        #endregion

        #region Private Methods

        void OnLoad(object sender, EventArgs e)
        {
            Init();
        }

        /// <summary>
        /// Public so a host can restart the whole sequence; it resets the success flag and discards
        /// the previous core and its client reference.
        /// </summary>
        public void Init()
        {
            // init variables:
            SuccessfullyRegisteredAtLeastOne = false;
            Core = new LicenseCore(Description);
            ShowUserPrompt(LicenseCore.UserPrompt.Connecting);

            try
            {
                #region API Branch
                // The null-coalesce treats a null and an empty ApiAddress alike, so neither one
                // creates a client or probes the service.
                if ((ApiAddress ?? "").Length > 0)
                {
                    Core.Client = Core.GetClient(ApiAddress);
                    // MarqueeAnimationSpeed is in milliseconds per step, so 1 gives the fastest
                    // marquee.
                    progWheel.MarqueeAnimationSpeed = 1;
                    CheckWebApiConnection();
                }
                // without an address there is no verification or activation via the Licensing.Service REST-API
                #endregion
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Skipped while the state is TryConnectionAgain, since the service could not be reached;
        /// otherwise the key is placed in the box and the click handler runs directly, whatever the
        /// button's Enabled state.
        /// </summary>
        public void AutoRegisterLicenseKey(string licenseKey)
        {
            if (Core.CurrentControlState != LicenseCore.ControlState.TryConnectionAgain)
            {
                _licenseKeyInput.Text = licenseKey;
                btnActivate_Click(btnActivate, null);
            }
        }

        /// <summary>
        /// Lets a host hide the banner label and the Close button when it supplies its own frame.
        /// </summary>
        public void ShowApplicationControls(bool show)
        {
            _lblControlBox.Visible = show;
            btnClose.Visible = show;
        }

        // Writes the value of the ResultBox to the specified file. 
        public void OutputCurrentStatusToFile(string file)
        {
            try
            {
                // WriteAllText replaces any existing file; every failure is swallowed, so the
                // caller gets no sign that nothing was written.
                System.IO.File.WriteAllText(file, _resultBox.Text);
            }
            catch
            {
                // errors are ignored
            }
        }

        /// <summary>
        /// Leaves the colour as it was, so prompts built from DisplayExceptionMessage keep the
        /// colour of the prompt before them.
        /// </summary>
        private void ShowUserPrompt(string displayMessage)
        {
            _resultBox.Text = displayMessage;
        }

        /// <summary>
        /// Give users feedback which changes color based on messages type
        /// </summary>
        /// <param name="messageType">User Message</param>
        private void ShowUserPrompt(LicenseCore.UserPrompt messageType)
        {
            Color selectedColor;
            // Only the four progress and success prompts are black; every other prompt, including
            // all errors, is dark red.
            if (!new[] {
                LicenseCore.UserPrompt.Activating,
                LicenseCore.UserPrompt.ActivationSucceedeed,
                LicenseCore.UserPrompt.Connecting,
                LicenseCore.UserPrompt.ConnectionSucceededActivation
            }.Contains(messageType))
            {
                selectedColor = Color.DarkRed;
            }
            else
            {
                selectedColor = Color.Black;
            }

            // Colour goes first and SetPromptColor already syncs the UI, so the controls are
            // updated even when the new text matches the old one and TextChanged does not fire.
            SetPromptColor(selectedColor);
            ShowUserPrompt(Core.UserPromptMessage(messageType));
        }

        private void _resultBox_TextChanged(object sender, EventArgs e)
        {
            SetStatusUiElementsFromControlState();
            // Lets the new text repaint before the blocking HTTP call that usually follows.
            Application.DoEvents();
        }

        private void LicenseKeyInput_TextChanged(object sender, EventArgs e)
        {
            // Whitespace-only text also enables the button, and the click then trims it to an
            // empty key.
            btnActivate.Enabled = _licenseKeyInput.Text != "";
        }

        private void btnActivate_Click(object sender, EventArgs e)
        {
            LicenseKey = _licenseKeyInput.Text.Trim();
            // Stays disabled after the call unless the resulting state is Error, or until the key
            // text changes.
            btnActivate.Enabled = false;
            ActivateLicenseKeyViaApi();
        }

        private void btnCheckWebApi_Click(object sender, EventArgs e)
        {
            _btnCheckWebApi.Enabled = false;
            progWheel.Visible = true;
            _licenseKeyInput.Enabled = false;
            ShowUserPrompt(LicenseCore.UserPrompt.Connecting);
            CheckWebApiConnection();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter anywhere in the control presses Activate, which does nothing while that button
            // is disabled; returning true keeps the key from reaching the focused control.
            if (keyData == Keys.Return)
            {
                btnActivate.PerformClick();
                _licenseKeyLabel.Focus();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Environment.Exit ends the whole process as soon as this control's handle is destroyed,
        /// for example when the hosting form closes.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // exit code: 0 if a license key was activated, otherwise 1
            Environment.Exit((SuccessfullyRegisteredAtLeastOne == true) ? 0 : 1);
        }

        /// <summary>
        /// Closes the hosting form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                // If the top-level control is not a Form, the cast throws and the exception is
                // swallowed, so nothing closes.
                if (this.TopLevelControl != null)
                {
                    ((Form)(this.TopLevelControl)).Close();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Plain examination of whether the WebApi Service is registered
        /// if yes, the user is prepared for the licensing activation
        /// </summary>
        private void CheckWebApiConnection()
        {
            try
            {
                // Used when zero or several product ids are required; it only confirms that the
                // service answers.
                string apiCall = LicenseCore.ApiCalls.ValidateProduct;
                Action<string> applicationSpecificAction = _ => { };

                // show the name of the product the license key has to be associated with
                if (RequiredProductId.Length == 1)
                {
                    // With exactly one id the id is appended to the product route, e.g.
                    // RequiredProductId {7} gives GetProduct followed by "7".
                    apiCall = $"{LicenseCore.ApiCalls.GetProduct}{RequiredProductId[0]}";
                    // Gets the product name returned by the API; it stores the name on Core and
                    // fills the key box from an activation already on disk.
                    applicationSpecificAction = InitControlValuesFromSettings;
                }

                // get response from the web api service
                HttpResponseMessage response = Core.Client.GetAsync(apiCall).GetAwaiter().GetResult();

                // examine the response of the web api server
                if (response.IsSuccessStatusCode)
                {
                    string result = response.Content.ReadAsStringAsync().Result;
                    // The body is expected to be a JSON string; null or empty counts as a failed
                    // connection, and the action is not run.
                    string apiResult = Core.DeserializeFromJson<string>(result);

                    if (!string.IsNullOrEmpty(apiResult))
                    {
                        ShowUserPrompt(LicenseCore.UserPrompt.ConnectionSucceededActivation);
                        applicationSpecificAction(apiResult);
                    }
                    else
                    {
                        ShowUserPrompt(LicenseCore.UserPrompt.ConnectionFailed);
                    }
                }
                else
                {
                    // the given product id is not valid at the licensing service
                    if (RequiredProductId.Length == 1)
                    {
                        // A rejected single-product call is reported as an invalid product id
                        // rather than a general error.
                        ShowUserPrompt(LicenseCore.UserPrompt.ActivationInvalidProductId);
                    }
                    else
                    {
                        // Builds the prompt from the HTTP reason phrase, for example "Not Found".
                        ShowUserPrompt(Core.DisplayExceptionMessage(response.ReasonPhrase));
                    }
                }
            }
            catch (System.Net.Http.HttpRequestException)
            {
                // Only network-level failures produce a prompt; InvalidOperationException and
                // every other exception are swallowed, leaving the Connecting prompt in place.
                ShowUserPrompt(LicenseCore.UserPrompt.ConnectionFailed);
            }
            catch (System.InvalidOperationException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads from API if a license key is still valid and which product it is for
        /// </summary>
        private void ActivateLicenseKeyViaApi()
        {
            try
            {
                // Shown first so the state and UI change before the blocking GET.
                ShowUserPrompt(LicenseCore.UserPrompt.Activating);

                // Call Web Api
                string apiCall = string.Format(LicenseCore.ApiCalls.CheckLicense, LicenseKey);
                // The key is formatted into the CheckLicense route template.
                HttpResponseMessage response = Core.Client.GetAsync(apiCall).GetAwaiter().GetResult();

                if (response.IsSuccessStatusCode == true)
                {
                    string result = response.Content.ReadAsStringAsync().Result;

                    // the web api will return NULL if the license key could not be found
                    LicenseDto checkedLicense = Core.DeserializeFromJson<LicenseDto>(result);
                    // Only a key the service knows yields an object; for a null result no POST is
                    // sent.
                    if (checkedLicense != null)
                    {
                        // product name of the currently validated license key
                        Core.ProductDescription = checkedLicense.ProductName;
                        // Kept so the next Init passes this product name into its new LicenseCore.
                        Description = Core.ProductDescription;

                        // get Hash Code
                        Core.MachineDataHashString = Core.GetSystemData(LicenseCore.SystemInfoObjEnums.Hardware);

                        // get domain or fall back to the workgroup name
                        string domainName = "WorkGroup";
                        try
                        {
                            // GetComputerDomain throws when the machine is not joined to a domain,
                            // so "WorkGroup" remains the fallback.
                            var domain = Domain.GetComputerDomain();
                            if (domain != null)
                                domainName = domain.Name;
                        }
                        catch (Exception) { }

                        // create Dto for Activation
                        MachineActivationDto machine = new MachineActivationDto()
                        {
                            ProductId = checkedLicense.License.ProductId,
                            LicenseId = checkedLicense.License.LicenseId,
                            MachineData = Core.MachineDataHashString,
                            MachineOsVersion = $"{Environment.MachineName.TrimEnd()}@{domainName}: {Environment.OSVersion.ToString().TrimEnd()}",
                            ActivatedOn = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                            LicenseKey = LicenseKey
                        };

                        // if required product ids are given, the product id of the 
                        // license key must be one of them
                        if (RequiredProductId.Any())
                        {
                            // For example, RequiredProductId {3, 5} and a key for product 4 gives
                            // the invalid-key prompt and no POST; an empty array accepts any
                            // product.
                            if (!RequiredProductId.Contains(machine.ProductId))
                            {
                                ShowUserPrompt(LicenseCore.UserPrompt.LicenseKeyIsInvalid);
                                return;
                            }
                        }

                        ActivateLicenseKey(machine);
                    }
                }
                else
                {
                    // Any non-success status code is reported as an invalid key, whatever the
                    // cause.
                    ShowUserPrompt(LicenseCore.UserPrompt.LicenseKeyIsInvalid);
                }
            }
            catch (System.Net.Http.HttpRequestException)
            {
                ShowUserPrompt(LicenseCore.UserPrompt.ConnectionFailed);
            }
        }

        /// <summary>
        /// Saves the activation-code of an requested, not yet registered license key
        /// The count of registered machines might be exceeded to the licensed count
        /// </summary>
        /// <param name="machineActivationData"></param>
        private void ActivateLicenseKey(MachineActivationDto machineActivationData)
        {
            try
            {
                // The DTO, including the trimmed key and the local activation time, is sent as the
                // POST body.
                string content = Core.SerializeToJson(machineActivationData);

                // Encoding.Unicode sends the JSON as UTF-16, with that charset named in the
                // content type.
                HttpResponseMessage response = Core.Client.PostAsync(LicenseCore.ApiCalls.RegisterMachine,
                                               new StringContent(content, Encoding.Unicode, "application/json")).GetAwaiter().GetResult();

                if (response.IsSuccessStatusCode)
                {
                    string result = response.Content.ReadAsStringAsync().Result;

                    ActivationDto apiActivationResult = Core.DeserializeFromJson<ActivationDto>(result);

                    if (apiActivationResult != null)
                    {
                        // Success is shown only once the activation is stored on disk; a failed
                        // write gets its own prompt even though the server already registered the
                        // machine.
                        if (this.Core.SaveActivationDataToDisk(apiActivationResult))
                        {
                            ShowUserPrompt(LicenseCore.UserPrompt.ActivationSucceedeed);
                        }
                        else
                        {
                            ShowUserPrompt(LicenseCore.UserPrompt.IOActivationToDiskError);
                        }
                    }
                    else
                    {
                        ShowUserPrompt(LicenseCore.UserPrompt.ActivationDataNotReceived);
                    }
                }
                else
                {
                    // in case of errors check the response content
                    string result = response.Content.ReadAsStringAsync().Result;

                    // possible errors
                    if (result.Contains("License has no machineslots left"))
                    {
                        // The error body is matched against known server texts in this order, and
                        // the first three matches return at once.
                        ShowUserPrompt(LicenseCore.UserPrompt.ActivationLimitReached);
                        return;
                    }
                    if (result.Contains("There's already an ActivationContent at the client machine"))
                    {
                        ShowUserPrompt(LicenseCore.UserPrompt.ActivationDataNotReceived);
                        return;
                    }
                    // This check reads the status line's reason phrase instead of the body.
                    if (response.ReasonPhrase.Contains("Internal Server Error"))
                    {
                        ShowUserPrompt(LicenseCore.UserPrompt.InternalServerError);
                        return;
                    }
                    // The last two checks both run, so when both match, the Cannot activate prompt
                    // replaces the invalid-key prompt.
                    if (result.Contains("invalid"))
                    {
                        ShowUserPrompt(LicenseCore.UserPrompt.LicenseKeyIsInvalid);
                    }
                    if (result.Contains("Cannot activate License Key, it's either"))
                    {
                        ShowUserPrompt(Core.DisplayExceptionMessage(response.ReasonPhrase));
                    }
                }
            }
            catch (System.Net.Http.HttpRequestException)
            {
                ShowUserPrompt(LicenseCore.UserPrompt.ConnectionFailed);
            }
            catch (Exception)
            {
                // Errors other than HttpRequestException pass back through the Activate click
                // handler to its caller.
                throw;
            }
        }

        private void SetPromptColor(Color color)
        {
            _resultBox.ForeColor = color;
            SetStatusUiElementsFromControlState();
        }

        /// <summary>
        /// Every control below depends only on Core.CurrentControlState, so this can be called any
        /// number of times.
        /// </summary>
        private void SetStatusUiElementsFromControlState()
        {
            // progress bar
            progWheel.Visible = Core.CurrentControlState == LicenseCore.ControlState.InProcess;
            // The wait cursor follows the progress bar and shows only while the state is
            // InProcess.
            Cursor = (progWheel.Visible) ? Cursors.WaitCursor : Cursors.Default;
            // Shows the progress bar and cursor before the rest of the update and any blocking
            // call after it.
            Application.DoEvents();

            // check button
            _btnCheckWebApi.Visible = Core.CurrentControlState == LicenseCore.ControlState.TryConnectionAgain;

            // authentication and activation button
            btnActivate.Enabled = Core.CurrentControlState == LicenseCore.ControlState.Error;

            // license key box
            _licenseKeyInput.Enabled = new[]
            {
                LicenseCore.ControlState.Error,
                LicenseCore.ControlState.ReadyForInput,
                LicenseCore.ControlState.Success
            }.Contains(Core.CurrentControlState);

            // Once Success is reached the flag stays true for this run, even if later attempts
            // fail, until Init resets it.
            if (Core.CurrentControlState == LicenseCore.ControlState.Success)
            {
                SuccessfullyRegisteredAtLeastOne = true;
            }
        }

        #endregion

        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the caller's name when no argument is given; the property
        /// setter passes the name explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged(
            [CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Dispose Pattern

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The client is disposed and cleared here, since the core that owns it is not
                // disposed.
                if (Core != null && Core.Client != null)
                {
                    Core.Client.Dispose();
                    Core.Client = null;
                }
            }
            base.Dispose(disposing);
        }

        #endregion

    }
}
