/*
 * Talks to a licensing server over HTTP and turns the results into user-facing messages and
 * license state on a shared LicenseCore. ApplyLicenseStatusAsync picks a prompt for the core's
 * current license status. Only the NotRegistered case goes on to register, using activation data
 * read from disk. CheckConnectionAsync and RegisterAsync(UserRegistrationDto) return a message
 * paired with a display color. RegisterAsync also saves the server's registration to disk, writes
 * the expiry date back into Core and moves Core.CurrentLicenseStatus to current, expired or
 * NotSet.
 */
using System;
using System.Drawing;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Talnelia.App.Licensing.DTO;

namespace Talnelia.App.Licensing.Classes
{
    public class AutoRegistration
    {
        /// <summary>
        /// Backing field for RegistrationDto; in the shown code it is assigned only from a
        /// deserialized server response in RegisterAsync(UserRegistrationDto).
        /// </summary>
        private RegistrationDto registrationDto;

        /// <summary>
        /// Stores the collaborators as given with no null checks; every request reuses Client, and
        /// every URL is built from APIAddress.
        /// </summary>
        public AutoRegistration(LicenseCore core, string apiVersion, string apiAddress, string publicKey, HttpClient client)
        {
            Core = core;
            ApiVersion = apiVersion;
            APIAddress = apiAddress;
            Key = publicKey;
            Client = client;
        }

        // Private Properties

        private RegistrationDto RegistrationDto { get => registrationDto; set => registrationDto = value; }

        // Visual Client Properties

        private Color InfoColor => Color.Black;

        /// <summary>
        /// Every returned message tuple carries either InfoColor or ErrorColor, letting callers
        /// style success and failure differently.
        /// </summary>
        private Color ErrorColor => Color.DarkRed;

        // Public Properties

        public string Description { get; set; }

        public string ApiVersion { get; set; }

        public string Key { get; set; }

        public string APIAddress { get; set; }

        public LicenseCore Core { get; set; }

        public DateTime ExpiryDate { get; set; }

        public bool RegistrationDataOnDiskIsValid { get; set; }

        public bool ActivationDataOnDiskIsValid { get; set; }

        public DateTime IntervalBase { get; set; }

        public bool IntervalIsCurrent { get; set; }

        public bool ConnectedToServer { get; set; }

        /// <summary>
        /// Set only by ApplyLicenseStatusAsync in the shown code.
        /// </summary>
        public string StatusMessage { get; set; }

        public HttpClient Client { get; set; }

        // ***************************************************
        // Public Methods
        // ***************************************************

        /// <summary>Initializes core properties</summary>
        public async Task InitializeCorePropertiesAsync()
        {
            // Only delegates, so calling it again re-reads Core.CurrentLicenseStatus and can
            // trigger another registration attempt.
            await ApplyLicenseStatusAsync().ConfigureAwait(false);
        }

        /// <summary>Sets the status message for the current license status</summary>
        private async Task ApplyLicenseStatusAsync()
        {
            try
            {
                // Statuses with no case here, such as NotSet, leave StatusMessage at whatever it
                // held before.
                switch (Core.CurrentLicenseStatus)
                {
                    case LicenseCore.LicenseStatus.GettingLicenseDataFailed:
                        StatusMessage = Core.UserPromptMessage(LicenseCore.UserPrompt.IORegistrationToDiskError);
                        break;
                    case LicenseCore.LicenseStatus.IntervalCheckRequired:
                        StatusMessage = Core.UserPromptMessage(LicenseCore.UserPrompt.NeedsInternetConnection);
                        break;
                    case LicenseCore.LicenseStatus.InvalidActivationOnDisk:
                        StatusMessage = Core.UserPromptMessage(LicenseCore.UserPrompt.ActivationDataIsInvalidOnDisk);
                        break;
                    case LicenseCore.LicenseStatus.InvalidActivationOnSystem:
                        StatusMessage = Core.UserPromptMessage(LicenseCore.UserPrompt.ActivationDataIsInvalidForSystem);
                        break;
                    case LicenseCore.LicenseStatus.InvalidRegistrationOnDisk:
                        StatusMessage = Core.UserPromptMessage(LicenseCore.UserPrompt.RegistrationDataIsInvalidOnDisk);
                        break;
                    case LicenseCore.LicenseStatus.InvalidRegistrationOnSystem:
                        StatusMessage = Core.UserPromptMessage(LicenseCore.UserPrompt.RegistrationDataIsInvalidForSystem);
                        break;
                    case LicenseCore.LicenseStatus.IsRegisteredAndCurrent:
                        StatusMessage = Core.UserPromptMessage(LicenseCore.UserPrompt.ExistingRegistrationInfo);
                        break;
                    case LicenseCore.LicenseStatus.NotActivated:
                        StatusMessage = Core.UserPromptMessage(LicenseCore.UserPrompt.ActivationIsMissing);
                        break;
                    case LicenseCore.LicenseStatus.IsRegisteredButExpired:
                        StatusMessage = Core.UserPromptMessage(LicenseCore.UserPrompt.LicenseHasExpired);
                        break;
                    // The parameterless RegisterAsync discards the result tuple, so StatusMessage
                    // stays at the Connecting prompt. Core.CurrentLicenseStatus is still updated
                    // by the registration.
                    case LicenseCore.LicenseStatus.NotRegistered:
                        StatusMessage = Core.UserPromptMessage(LicenseCore.UserPrompt.Connecting);
                        await RegisterAsync().ConfigureAwait(false);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Checks the connection to the Server</summary>
        public async Task<Tuple<string, Color>> CheckConnectionAsync()
        {
            // Defaults used when no branch below overrides them.
            string message = string.Empty;
            Color messageColor = InfoColor;

            try
            {
                string url = Core.BuildUrl(APIAddress, LicenseServer.Server.Services.CheckConnection);
                HttpResponseMessage response = await Client.GetAsync(url).ConfigureAwait(false);

                if (response.IsSuccessStatusCode)
                {
                    var responseJsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    string result = Core.DeserializeFromJson<string>(responseJsonString);

                    if (Encryption.Protect.Obfuscate("True") == result)
                    {
                        message = Core.UserPromptMessage(LicenseCore.UserPrompt.ConnectionSucceededRegistration);
                        messageColor = InfoColor;
                    }
                    else
                    {
                        message = Core.UserPromptMessage(LicenseCore.UserPrompt.ConnectionFailed);
                        messageColor = ErrorColor;
                    }
                }
                else
                {
                    // A non-success HTTP status reports the response's reason phrase instead of a
                    // fixed prompt.
                    message = Core.DisplayExceptionMessage(response.ReasonPhrase);
                    messageColor = ErrorColor;
                }
            }
            catch (TaskCanceledException)
            {
                // A TaskCanceledException, which HttpClient raises on timeout, gets the same
                // message as a network failure.
                message = Core.UserPromptMessage(LicenseCore.UserPrompt.ConnectionFailed);
                messageColor = ErrorColor;
            }
            catch (HttpRequestException)
            {
                message = Core.UserPromptMessage(LicenseCore.UserPrompt.ConnectionFailed);
                messageColor = ErrorColor;
            }
            catch (Exception) 
            { 
                // Any other exception is also reported as ConnectionFailed, so this method returns
                // a tuple rather than throwing.
                message = Core.UserPromptMessage(LicenseCore.UserPrompt.ConnectionFailed);
                messageColor = ErrorColor; 
            }

            return new Tuple<string, Color>(message, messageColor);
        }

        /// <summary>Registers the client</summary>
        public async Task RegisterAsync()
        {
            // If no activation is on disk, or the core returns no registration DTO, nothing is
            // sent and the method completes quietly. The four extra fields are passed as empty
            // strings.
            ActivationDto activationDto = Core.GetActivationFromDisk();
            if (activationDto != null)
            {
                UserRegistrationDto userRegistrationDto = Core.CreateUserRegistrationDto(activationDto, string.Empty, string.Empty, string.Empty, string.Empty);
                if (userRegistrationDto != null)
                {
                    await RegisterAsync(userRegistrationDto).ConfigureAwait(false);
                }
            }
        }

        /// <summary>Registers the client</summary>
        public async Task<Tuple<string, Color>> RegisterAsync(UserRegistrationDto userRegistrationDto)
        {
            // Stays empty with InfoColor only if no branch below assigns a message.
            string message = string.Empty;
            Color messageColor = InfoColor;

            try
            {
                string json = Core.SerializeToJson(userRegistrationDto);
                string url = Core.BuildUrl(APIAddress, LicenseServer.Server.Services.Register);
                // The JSON body is encoded as UTF-16 (Encoding.Unicode) and labeled with
                // Constants.JsonMediaType.
                HttpResponseMessage response = await Client.PostAsync(url, new StringContent(json, Encoding.Unicode, Constants.JsonMediaType)).ConfigureAwait(false);
                if (response.IsSuccessStatusCode)
                {
                    var responseJsonString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    RegistrationDto = Core.DeserializeFromJson<RegistrationDto>(responseJsonString);

                    if (RegistrationDto != null)
                    {
                        // Both calls run before the check: the save first, then a validity check
                        // of the saved data using Key. Either one failing resets the status to
                        // NotSet and reports a disk error.
                        bool saved = Core.SaveRegistrationDataToDisk(RegistrationDto);
                        bool created = Core.ValidRegistrationExistsOnDisk(Key);
                        if (!saved || !created)
                        {
                            Core.CurrentLicenseStatus = LicenseCore.LicenseStatus.NotSet;
                            message = Core.UserPromptMessage(LicenseCore.UserPrompt.IORegistrationToDiskError);
                            messageColor = ErrorColor;
                        }
                        else
                        {
                            // The parsed expiry is kept both here and on Core. An exception thrown
                            // while parsing is not caught by this method.
                            ExpiryDate = Core.GetDateTimeFromString(RegistrationDto.Registration.ExpiryDate);
                            Core.ExpiryDate = ExpiryDate;

                            // Only calendar days are compared, so a license whose expiry day is
                            // today is still current at any hour. It becomes expired from the next
                            // day on.
                            if (ExpiryDate.Date >= DateTime.Now.Date)
                            {
                                Core.CurrentLicenseStatus = LicenseCore.LicenseStatus.IsRegisteredAndCurrent; 
                                message = Core.UserPromptMessage(LicenseCore.UserPrompt.RegistrationSucceedeed);
                                messageColor = InfoColor;
                            }
                            else
                            {
                                Core.CurrentLicenseStatus = LicenseCore.LicenseStatus.IsRegisteredButExpired;
                                message = Core.UserPromptMessage(LicenseCore.UserPrompt.LicenseHasExpired);
                                messageColor = ErrorColor;
                            }
                        }
                    }
                    else
                    {
                        // The request succeeded but the body deserialized to null, so no
                        // registration is stored.
                        Core.CurrentLicenseStatus = LicenseCore.LicenseStatus.NotSet;
                        message = Core.UserPromptMessage(LicenseCore.UserPrompt.RegistrationDataNotReceived);
                        messageColor = ErrorColor;
                    }
                }
                else
                {
                    // A non-success HTTP status resets the status and shows the server's reason
                    // phrase.
                    Core.CurrentLicenseStatus = LicenseCore.LicenseStatus.NotSet;
                    message = Core.DisplayExceptionMessage(response.ReasonPhrase);
                    messageColor = ErrorColor;
                }
            }
            catch (HttpRequestException requestException)
            {
                Core.CurrentLicenseStatus = LicenseCore.LicenseStatus.NotSet;
                // A network-level failure shows the exception's own message.
                message = Core.DisplayExceptionMessage(requestException.Message);
                messageColor = ErrorColor;
            }
            catch (TaskCanceledException)
            {
                // Only a timeout or cancellation also sets the control state to
                // TryConnectionAgain. Its message starts on a new line and is wrapped by
                // InfoMessage, yet it still uses ErrorColor.
                Core.CurrentLicenseStatus = LicenseCore.LicenseStatus.NotSet;
                Core.CurrentControlState = LicenseCore.ControlState.TryConnectionAgain;
                message = $"{Environment.NewLine}{Core.InfoMessage(Core.UserPromptMessage(LicenseCore.UserPrompt.TryConnectionAgain))}";
                messageColor = ErrorColor;
            }
            // Exceptions other than the two caught types propagate to the caller. When called via
            // ApplyLicenseStatusAsync, they are swallowed by its empty catch.
            return new Tuple<string, Color>(message, messageColor);
        }
    }
}
