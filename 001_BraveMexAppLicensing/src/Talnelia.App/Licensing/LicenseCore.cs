/*
 * Holds a licensing client's state: it maps each user prompt to its text and to a control state,
 * builds the HTTP client, and keeps activation and registration data as JSON files under the
 * user's application data folder. LicenseValidationAsync is the entry point.
 * ReadRegistrationStatus checks the activation and then the registration, each against its RSA
 * signature with PublicKey, the machine hash and the activation id. Only a fully valid pair gets
 * the expiry and interval checks. PublicKey must be set before validating, and
 * LicenseValidationAsync turns any failure into a LicenseStatus value rather than an exception.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Talnelia.App.Licensing.Classes;
using Talnelia.App.Licensing.DTO;

namespace Talnelia.App.Licensing
{
    /// <summary>
    /// Licensing core: messages and control state of the activation control, the service calls,
    /// and the activation and registration data the licensing service signs and this machine keeps on disk.
    /// </summary>
    public class LicenseCore : LicenseCoreBase
    {
        /// <summary>
        /// Used both to write RegistrationTime and as the first format GetDateTimeFromString tries,
        /// so a time written here parses back exactly; the invariant culture keeps it independent
        /// of the machine's locale.
        /// </summary>
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public LicenseCore()
        {
        }

        /// <summary>
        /// The description only appears in the ActivationSucceedeed message; with the parameterless
        /// constructor it stays null and that message names no product.
        /// </summary>
        public LicenseCore(string description)
        {
            ProductDescription = description;
        }

        #region Enums

        /// <summary>
        /// Validation never sets this; UserPromptMessage and DisplayExceptionMessage set it as a
        /// side effect of building a message.
        /// </summary>
        public enum ControlState
        {
            InProcess,
            ReadyForInput,
            Success,
            Error,
            TryConnectionAgain
        }

        public enum UserPrompt
        {
            Connecting,
            ConnectionSucceededActivation,
            ConnectionSucceededRegistration,
            ConnectionFailed,
            TryConnectionAgain,
            Activating,
            ActivationSucceedeed,
            ActivationInvalidProductId,
            ActivationDataNotReceived,
            ActivationLimitReached,
            ActivationIsMissing,
            ActivationDataIsInvalidOnDisk,
            ActivationDataIsInvalidForSystem,
            LicenseKeyIsInvalid,
            LicenseHasExpired,
            InternalServerError,
            IOActivationToDiskError,
            IORegistrationToDiskError,
            NeedsInternetConnection,
            RegistrationSucceedeed,
            RegistrationDataNotReceived,
            RegistrationDataIsInvalidOnDisk,
            RegistrationDataIsInvalidForSystem,
            ExistingRegistrationInfo
        }

        /// <summary>
        /// Its member name is the first part of the string GetSystemData hashes, so renaming
        /// Hardware changes every machine hash and makes stored activations fail with
        /// InvalidActivationOnSystem.
        /// </summary>
        public enum SystemInfoObjEnums
        {
            Hardware
        }

        #endregion

        #region Properties

        /// <summary>Routes of the licensing service, relative to the client's base address</summary>
        public static class ApiCalls
        {
            public const string ValidateProduct = "api/product/validate";
            public const string GetProduct = "api/product/";
            public const string CheckLicense = "api/license/{0}";
            public const string RegisterMachine = "api/activation";
        }

        /// <summary>
        /// When set, LicenseValidationAsync may register online against its BaseAddress;
        /// DropUserSettings disposes it and sets it to null.
        /// </summary>
        public HttpClient Client { get; set; }

        public ControlState CurrentControlState { get; set; }

        public LicenseStatus CurrentLicenseStatus { get; set; }

        /// <summary>
        /// Set by LicenseValidationAsync from a valid registration and reset to DateTime.MinValue
        /// by DropUserSettings; the ExistingRegistrationInfo message shows it.
        /// </summary>
        public DateTime ExpiryDate { get; set; }

        public string ProductDescription { get; set; }

        public string MachineDataHashString { get; set; }

        public string ProductId { get; set; }

        public string ProductKey { get; set; }

        /// <summary>
        /// An RSA public key in the XML form that RSACryptoServiceProvider.FromXmlString reads; if
        /// it is null or malformed, IsSigned returns false and validation stops at
        /// InvalidActivationOnDisk.
        /// </summary>
        public string PublicKey { get; set; }

        /// <summary>
        /// Resolved on every access under the roaming application data folder; the activation and
        /// registration files both live here.
        /// </summary>
        private static string DataFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Talnelia", "Licensing");

        private static string ActivationFile => Path.Combine(DataFolder, "Activation.json");

        private static string RegistrationFile => Path.Combine(DataFolder, "Registration.json");

        #endregion

        #region Messages

        /// <summary>The text of a prompt; the control state follows from the prompt shown</summary>
        public string UserPromptMessage(UserPrompt prompt)
        {
            // This switch sets the control state: prompts not listed, which include every error
            // prompt, give Error.
            switch (prompt)
            {
                case UserPrompt.Connecting:
                case UserPrompt.Activating:
                    CurrentControlState = ControlState.InProcess;
                    break;
                case UserPrompt.ConnectionSucceededActivation:
                case UserPrompt.ConnectionSucceededRegistration:
                    CurrentControlState = ControlState.ReadyForInput;
                    break;
                case UserPrompt.ActivationSucceedeed:
                case UserPrompt.RegistrationSucceedeed:
                case UserPrompt.ExistingRegistrationInfo:
                    CurrentControlState = ControlState.Success;
                    break;
                case UserPrompt.ConnectionFailed:
                case UserPrompt.TryConnectionAgain:
                    CurrentControlState = ControlState.TryConnectionAgain;
                    break;
                default:
                    CurrentControlState = ControlState.Error;
                    break;
            }

            // Every prompt except ExistingRegistrationInfo has its own text; that prompt, and any
            // integer outside the enum, falls to the default text.
            switch (prompt)
            {
                case UserPrompt.Connecting: return "Connecting to the licensing service...";
                case UserPrompt.ConnectionSucceededActivation: return "Connected to the licensing service. Please enter your license key.";
                case UserPrompt.ConnectionSucceededRegistration: return "Connected to the licensing service.";
                case UserPrompt.ConnectionFailed: return "The connection to the licensing service failed. Please check your internet connection.";
                case UserPrompt.TryConnectionAgain: return "The licensing service did not answer in time. Please try again.";
                case UserPrompt.Activating: return "Activating the license key...";
                // With ProductDescription "RenumberingTool" this ends "on this machine for
                // RenumberingTool."; null or empty drops the " for" part.
                case UserPrompt.ActivationSucceedeed: return $"The license key was activated on this machine{(string.IsNullOrEmpty(ProductDescription) ? "" : " for " + ProductDescription)}.";
                case UserPrompt.ActivationInvalidProductId: return "The product is not known to the licensing service.";
                case UserPrompt.ActivationDataNotReceived: return "No activation data was received from the licensing service.";
                case UserPrompt.ActivationLimitReached: return "The license key has no machine activations left.";
                case UserPrompt.ActivationIsMissing: return "The product is not activated on this machine.";
                case UserPrompt.ActivationDataIsInvalidOnDisk: return "The activation data on this machine is invalid.";
                case UserPrompt.ActivationDataIsInvalidForSystem: return "The activation data belongs to another machine.";
                case UserPrompt.LicenseKeyIsInvalid: return "The license key is invalid.";
                case UserPrompt.LicenseHasExpired: return "The license has expired.";
                case UserPrompt.InternalServerError: return "The licensing service reported an internal error. Please try again later.";
                case UserPrompt.IOActivationToDiskError: return "The activation data could not be saved on this machine.";
                case UserPrompt.IORegistrationToDiskError: return "The registration data could not be saved on this machine.";
                case UserPrompt.NeedsInternetConnection: return "The license needs to be checked online. Please connect to the internet.";
                case UserPrompt.RegistrationSucceedeed: return "The registration succeeded.";
                case UserPrompt.RegistrationDataNotReceived: return "No registration data was received from the licensing service.";
                case UserPrompt.RegistrationDataIsInvalidOnDisk: return "The registration data on this machine is invalid.";
                case UserPrompt.RegistrationDataIsInvalidForSystem: return "The registration data belongs to another activation.";
                // ExpiryDate comes from the last LicenseValidationAsync; without one it is
                // DateTime.MinValue and the text shows that value.
                default: return $"The license is registered and valid until {ExpiryDate.ToLongDateString()}.";
            }
        }

        public string InfoMessage(string message)
        {
            return $"Info: {message}";
        }

        public string DisplayExceptionMessage(string message)
        {
            CurrentControlState = ControlState.Error;
            return $"The licensing service answered: {message}";
        }

        #endregion

        #region Service

        public HttpClient GetClient(string apiAddress)
        {
            // new Uri throws UriFormatException for a relative or malformed address; the Accept
            // header asks for JSON on every request this client sends.
            var client = new HttpClient { BaseAddress = new Uri(apiAddress) };
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(Constants.JsonMediaType));
            return client;
        }

        public string BuildUrl(string apiAddress, string route)
        {
            // Joins with exactly one slash: "svc/" and "/api/connection" give
            // "svc/api/connection".
            return $"{apiAddress.TrimEnd('/')}/{route.TrimStart('/')}";
        }

        public string SerializeToJson(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public T DeserializeFromJson<T>(string json)
        {
            // Throws JsonException for malformed JSON and returns null for the literal null;
            // ReadFromDisk passes both on to its callers.
            return JsonConvert.DeserializeObject<T>(json);
        }

        #endregion

        #region Disk

        public ActivationDto GetActivationFromDisk()
        {
            return ReadFromDisk<ActivationDto>(ActivationFile);
        }

        /// <summary>
        /// Returns false instead of throwing when the folder or file cannot be written; an existing
        /// file is overwritten.
        /// </summary>
        public bool SaveActivationDataToDisk(ActivationDto activation)
        {
            return WriteToDisk(ActivationFile, activation);
        }

        public bool SaveRegistrationDataToDisk(RegistrationDto registration)
        {
            return WriteToDisk(RegistrationFile, registration);
        }

        /// <summary>A registration signed with the given public key, for the activation of this machine</summary>
        public bool ValidRegistrationExistsOnDisk(string key)
        {
            // Runs the same checks as validation but skips expiry and interval; a malformed file
            // throws here instead of giving a status.
            return ReadRegistrationStatus(key, out _) == LicenseStatus.IsRegisteredAndCurrent;
        }

        private T ReadFromDisk<T>(string file) where T : class
        {
            // A missing file gives null, which ReadRegistrationStatus turns into NotActivated or
            // NotRegistered.
            return File.Exists(file) ? DeserializeFromJson<T>(File.ReadAllText(file)) : null;
        }

        private bool WriteToDisk(string file, object data)
        {
            try
            {
                // Needed on the first save, when the folder does not exist yet; it does nothing if
                // the folder is already there.
                Directory.CreateDirectory(DataFolder);
                File.WriteAllText(file, SerializeToJson(data));
                return true;
            }
            catch (Exception)
            {
                // Any exception, such as access denied or a full disk, becomes false.
                return false;
            }
        }

        #endregion

        #region Registration

        public UserRegistrationDto CreateUserRegistrationDto(ActivationDto activationDto, string firstName, string lastName, string title, string email)
        {
            // A null activationDto or a missing Activation gives null rather than a DTO with empty
            // ids.
            MachineActivationDto activation = activationDto?.Activation;
            if (activation == null)
            {
                return null;
            }

            // Ids and the license key are copied from the activation, so the registration refers
            // to this machine's activation; RegistrationTime is local time in DateFormat.
            return new UserRegistrationDto
            {
                ActivationId = activation.ActivationId,
                LicenseId = activation.LicenseId,
                ProductId = activation.ProductId,
                FirstName = firstName,
                LastName = lastName,
                Title = title,
                Email = email,
                MachineUserName = Environment.UserName,
                RegistrationTime = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture),
                LicenseKey = activation.LicenseKey
            };
        }

        public DateTime GetDateTimeFromString(string value)
        {
            DateTime result;
            // Tries DateFormat first, then any invariant-culture form; null or unparsable input
            // gives DateTime.MinValue, which makes an expiry date count as passed and an interval
            // base count as due.
            if (DateTime.TryParseExact(value, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
                || DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }
            return DateTime.MinValue;
        }

        /// <summary>A hash of this machine's hardware data</summary>
        public string GetSystemData(SystemInfoObjEnums info)
        {
            // For example "Hardware|PC01|8|True": a new machine name, processor count or OS
            // bitness gives a different hash, so the stored activation no longer matches.
            string data = $"{info}|{Environment.MachineName}|{Environment.ProcessorCount}|{Environment.Is64BitOperatingSystem}";
            using (var sha = SHA256.Create())
            {
                // The 32 hash bytes become 64 uppercase hex characters once the dashes
                // BitConverter inserts are removed.
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(data))).Replace("-", "");
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validates the license from what is on disk. With checkInterval, a registration whose
        /// sync interval has passed needs an online check; with registerOnline, a missing
        /// registration is requested from the service through the client.
        /// </summary>
        public async Task<LicenseStatus> LicenseValidationAsync(bool checkInterval, bool registerOnline)
        {
            try
            {
                UserRegistrationDto registration;
                // registration is non-null only when the status is IsRegisteredAndCurrent, which
                // is why only that branch reads it.
                CurrentLicenseStatus = ReadRegistrationStatus(PublicKey, out registration);

                if (CurrentLicenseStatus == LicenseStatus.IsRegisteredAndCurrent)
                {
                    ExpiryDate = GetDateTimeFromString(registration.ExpiryDate);
                    // Compares dates only, so the license is still valid on its expiry day and
                    // expires the day after.
                    if (ExpiryDate.Date < DateTime.Now.Date)
                    {
                        CurrentLicenseStatus = LicenseStatus.IsRegisteredButExpired;
                    }
                    else if (checkInterval && GetDateTimeFromString(registration.IntervalBase).AddDays(registration.Interval) < DateTime.Now)
                    {
                        // Reached only when not expired and checkInterval is set: with Interval 30
                        // the check is due once 30 days have passed since IntervalBase, and an
                        // unparsable IntervalBase makes it due at once.
                        CurrentLicenseStatus = LicenseStatus.IntervalCheckRequired;
                    }
                }
                else if (CurrentLicenseStatus == LicenseStatus.NotRegistered && registerOnline && Client != null)
                {
                    // Runs only for a valid activation without a registration, with registerOnline
                    // set and a client present; the second argument is null, and the method
                    // returns CurrentLicenseStatus as it stands after the call, which this method
                    // itself leaves at NotRegistered.
                    await new AutoRegistration(this, null, Client.BaseAddress.ToString(), PublicKey, Client).RegisterAsync().ConfigureAwait(false);
                }
            }
            catch (Exception)
            {
                // Any failure, such as malformed JSON on disk or an error from the online
                // registration, becomes this status instead of an exception.
                CurrentLicenseStatus = LicenseStatus.GettingLicenseDataFailed;
            }
            return CurrentLicenseStatus;
        }

        public DateTime GetExpirationDate()
        {
            return ExpiryDate;
        }

        /// <summary>Drops what the last check kept in memory</summary>
        public void DropUserSettings()
        {
            // After this, LicenseValidationAsync skips online registration until a new Client is
            // set, and the ExistingRegistrationInfo message shows DateTime.MinValue.
            MachineDataHashString = null;
            ExpiryDate = default(DateTime);
            Client?.Dispose();
            Client = null;
        }

        /// <summary>Status of the activation and registration on disk, their signatures checked with the public key</summary>
        private LicenseStatus ReadRegistrationStatus(string publicKey, out UserRegistrationDto registration)
        {
            // Checks run in this order and return at the first failure: activation present,
            // activation signed, activation made on this machine, registration present,
            // registration signed, registration made for this activation.
            registration = null;
            ActivationDto activation = GetActivationFromDisk();
            if (activation?.Activation == null)
            {
                return LicenseStatus.NotActivated;
            }
            if (!IsSigned(activation.Activation, activation.Signature, publicKey))
            {
                return LicenseStatus.InvalidActivationOnDisk;
            }
            // The stored hash must equal one computed now, so an activation file copied from
            // another machine fails here even though its signature holds.
            if (activation.Activation.MachineData != GetSystemData(SystemInfoObjEnums.Hardware))
            {
                return LicenseStatus.InvalidActivationOnSystem;
            }

            RegistrationDto registrationDto = ReadFromDisk<RegistrationDto>(RegistrationFile);
            if (registrationDto?.Registration == null)
            {
                return LicenseStatus.NotRegistered;
            }
            if (!IsSigned(registrationDto.Registration, registrationDto.Signature, publicKey))
            {
                return LicenseStatus.InvalidRegistrationOnDisk;
            }
            // A registration for another activation fails here even when its signature is valid.
            if (registrationDto.Registration.ActivationId != activation.Activation.ActivationId)
            {
                return LicenseStatus.InvalidRegistrationOnSystem;
            }
            registration = registrationDto.Registration;
            return LicenseStatus.IsRegisteredAndCurrent;
        }

        /// <summary>Checks the service's RSA/SHA256 signature (Base64) of the data's JSON with the public key (RSA XML)</summary>
        private bool IsSigned(object data, string signature, string publicKey)
        {
            try
            {
                // A null or malformed key, a null signature or invalid Base64 all throw inside and
                // end as false.
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(publicKey);
                    // The signature is checked over JSON re-serialized from the deserialized
                    // object, so it verifies only if that gives the same bytes the service signed;
                    // changing the DTO's properties or the serializer settings makes signatures
                    // already on disk fail.
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(SerializeToJson(data)), CryptoConfig.MapNameToOID("SHA256"), Convert.FromBase64String(signature));
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
