/*
 * Sends each kind of API request through an Adaptee, parses the JSON reply with Newtonsoft.Json
 * into static members of Target, and reports the outcome to the caller through a callback and, for
 * the Task-returning methods, a bool or string result. Most requests take the same path: build a
 * URL or API string from the model type, wrap the adaptee call in RetryOnFault with up to three
 * attempts (five for LabelConfig), keep the last task in a captured local, read its Result once
 * the retry has succeeded, and set JsonSuccess on a fresh callback message. For the Reviver,
 * VpnApi, LabelConfig and IsRegistered types a failed request falls back to locally stored data,
 * and if that is also absent a default model is built so later code finds a non-null value.
 * Because results land in static Target members, each call overwrites what an earlier call stored,
 * and one case can depend on another having run first, as UserDetails does on IsFirstRun.
 */
using ApiSup.Models;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace ApiSup.Responses
{
    /// <summary>
    /// Concrete Target that turns model-typed requests into adaptee calls and fills the shared
    /// static state of Target from their replies.
    /// </summary>
    public class Adapter : Target
    {
        /// <summary>
        /// One Adaptee per Adapter instance; every request method in this class goes through it.
        /// </summary>
        private Adaptee adaptee = new Adaptee();
        /// <summary>
        /// Handles the IpAddress, Reviver, LicenseStatus and VpnApi types and ignores any other
        /// type without calling the callback. Because the method is async void, callers cannot
        /// await it or observe its exceptions; the callback is their only completion signal.
        /// </summary>
        public override async void Request(Target.ModelType modelType , Action<CallbackMessage> callback)
        {
            switch (modelType)
            {
                // Stores the parsed reply in Target.IpCountryModel; JsonSuccess is true only when
                // parsing produced a non-null object.
                case Target.ModelType.IpAddress:
                    var callbackMessage2 = new CallbackMessage() { ModelType = modelType };
                    try
                    {
                        // The local function and the lambda below exist so that each retry attempt
                        // creates a new task and the latest one is written to the outer variable.
                        Task<string> SpecificRequest2()
                        {
                            return adaptee.SpecificRequest(CreateUrlStringRequest(modelType));
                        }
                        // Declared outside the lambda so the closure can assign it; after the
                        // await it holds the task from the final attempt, whose Result is then
                        // read.
                        Task<string> specificRequest2 = null;
                        // RetryOnFault rethrows after the third failure, which sends control to
                        // the catch below with the task variable still pointing at the failed
                        // attempt.
                        await RetryOnFault(() => 
                                             {
                                                 specificRequest2 = SpecificRequest2();
                                                 return specificRequest2;
                                             }
                                             , 3);
                        // RetryOnFault returns without ever calling the lambda only when maxTries
                        // is zero or less, so with three tries this check passes whenever the
                        // await completed.
                        if (specificRequest2!=null)
                        {
                            // The await has already finished the task successfully, so Result
                            // returns at once instead of blocking.
                            Target.IpCountryModel = JsonConvert.DeserializeObject<IpCountryModel>(specificRequest2.Result);

                            if (Target.IpCountryModel!=null)
                            {
                                callbackMessage2.JsonSuccess = true;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }
                    // Called on every path, including after a logged exception, so the caller
                    // always hears back, with JsonSuccess false on failure.
                    callback(callbackMessage2);
                    break;
                // Fills Target.ReviverConfiguration from the server, then from the local config
                // file, then with an all-empty object, so it is never null when the callback runs.
                case Target.ModelType.Reviver:
                    var callbackMessage3 = new CallbackMessage() { ModelType = modelType };
                    try
                    {
                        Task<string> SpecificRequest3()
                        {
                            return adaptee.SpecificRequest(CreateUrlStringRequest(modelType));
                        }
                        Task<string> specificRequest3 = null;
                        await RetryOnFault(() => 
                                             {
                                                 specificRequest3 = SpecificRequest3();
                                                 return specificRequest3;
                                             }
                                         , 3);
                        if (specificRequest3!=null)
                        {
                            // If parsing yields null, the stored file is used instead and
                            // JsonSuccess stays false.
                            Target.ReviverConfiguration = JsonConvert.DeserializeObject<ReviverConfiguration>(specificRequest3.Result);

                            if (Target.ReviverConfiguration==null)
                            {
                                Target.ReviverConfiguration = Target.ReadReviverConfigFile();
                            }else
                            {
                                callbackMessage3.JsonSuccess = true;
                                // Only a successfully parsed server configuration is written to
                                // the local file, so the file keeps the last good server reply.
                                WriteConfigFile();
                            }

                            
                        }else
                        {
                            Target.ReviverConfiguration = Target.ReadReviverConfigFile();
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }

                    // Reached after the catch too; if the request threw, ReviverConfiguration was
                    // not reassigned, so a value left by an earlier call is kept and the file is
                    // not read.
                    if (Target.ReviverConfiguration==null)
                    {
                        Target.ReviverConfiguration = Target.ReadReviverConfigFile();
                    }

                    if (Target.ReviverConfiguration == null)
                    {
                        // Last resort: a new configuration whose ten listed string fields are all
                        // empty, set by one chained assignment that runs from right to left.
                        Target.ReviverConfiguration = new ReviverConfiguration();
                        Target.ReviverConfiguration.ActivationDate = Target.ReviverConfiguration.Batch =
                            Target.ReviverConfiguration.Canceled =
                                Target.ReviverConfiguration.CountryCode =
                                    Target.ReviverConfiguration.ExpirationDate =
                                        Target.ReviverConfiguration.Duration =
                                            Target.ReviverConfiguration.IpAddress =
                                                Target.ReviverConfiguration.Key =
                                                    Target.ReviverConfiguration.SoftReset = 
                                                        Target.ReviverConfiguration.Mark = String.Empty;
                    }
                    callback(callbackMessage3);
                    break;
                // Sets JsonSuccess whenever the task exists, even if deserialization returned
                // null, so a true flag does not prove that KeyStatus is non-null.
                case Target.ModelType.LicenseStatus:
                    var callbackMessage4 = new CallbackMessage() { ModelType = modelType };
                    try
                    {
                        Task<string> SpecificRequest4()
                        {
                            return adaptee.SpecificRequest(CreateUrlStringRequest(modelType));
                        }
                        Task<string> specificRequest4 = null;
                        await RetryOnFault(() => 
                                            {
                                                specificRequest4 = SpecificRequest4();
                                                return specificRequest4;
                                            }
                                         , 3);
                        if (specificRequest4!=null)
                        {
                            Target.KeyStatus = JsonConvert.DeserializeObject<KeyStatusEx>(specificRequest4.Result);
                            callbackMessage4.JsonSuccess = true;
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }
                    callback(callbackMessage4);
                    break;
                // Same fallback chain as Reviver, for the VPN user name and password: server
                // reply, then the stored VPN config file, then empty credentials.
                case Target.ModelType.VpnApi:
                    var callbackMessage6 = new CallbackMessage() { ModelType = modelType };
                    try
                    {
                        Task<string> SpecificRequest6()
                        {
                            return adaptee.SpecificRequest(CreateUrlStringRequest(modelType));
                        }
                        Task<string> specificRequest6 = null;
                        await RetryOnFault(() => 
                                                {
                                                    specificRequest6 = SpecificRequest6();
                                                    return specificRequest6;
                                                }
                                         , 3);
                        if (specificRequest6!=null)
                        {
                            Target.VpnUserNameAndPassword = JsonConvert.DeserializeObject<VpnConfigurationModel>(specificRequest6.Result);

                            if (Target.VpnUserNameAndPassword==null)
                            {
                                Target.VpnUserNameAndPassword = Target.ReadConfigFileVpn();
                            }else
                            {
                                // The file is written before the flag is set, so if writing
                                // throws, the catch runs with JsonSuccess still false; the flag is
                                // overwritten below either way.
                                Target.WriteConfigFileVpn();
                                callbackMessage6.JsonSuccess = true;
                            }
                            
                            
                        }
                        else
                        {
                            Target.VpnUserNameAndPassword = Target.ReadConfigFileVpn();
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }
                    // Covers the exception path, where the catch skipped every read of the file.
                    if (Target.VpnUserNameAndPassword==null)
                    {
                        Target.VpnUserNameAndPassword = Target.ReadConfigFileVpn();
                    }
                    if (Target.VpnUserNameAndPassword==null)
                    {
                        // Empty credentials with both of the model's own flags false, so readers
                        // of VpnUserNameAndPassword can tell this default from a real reply.
                        Target.VpnUserNameAndPassword=new VpnConfigurationModel();
                        Target.VpnUserNameAndPassword.UserName=String.Empty;
                        Target.VpnUserNameAndPassword.Password=String.Empty;
                        Target.VpnUserNameAndPassword.JsonSuccess = false;
                        Target.VpnUserNameAndPassword.Success = false;
                    }
                    // Set without condition, so the callback message for VpnApi always reports
                    // success, even when only the empty default was built.
                    callbackMessage6.JsonSuccess = true;
                    callback(callbackMessage6);
                    break;
            }
        }

        /// <summary>
        /// Awaitable variant that covers more model types and returns a bool whose meaning depends
        /// on the case. Each case calls the callback (IsFirstRun and UserDetails only under a
        /// condition) and returns from inside the switch, except Reviver, which breaks out and
        /// returns false.
        /// </summary>
        public override async Task<bool> RequestTaskAsync(Target.ModelType modelType,
                                                          Action<CallbackMessage>      callback)
        {
            // The base method's returned task is not awaited, so this method goes on without
            // waiting for it to finish.
            base.RequestTaskAsync(modelType,callback);
            // One variable shared by all cases; each case resets it to null before its own
            // request.
            Task<string> specificRequest;
            switch (modelType)
            {
                // Asks whether the key is allowed and stores the reply in Target.IsAllowedWithKey,
                // which the callback message also carries on success.
                case Target.ModelType.KeyBlack:
                {
                    specificRequest = null;
                    var callbackMessage = new CallbackMessageAllowed() { ModelType = modelType };
                    try
                    {
                        Task<string> SpecificRequest()
                        {
                            return adaptee.SpecificRequest(CreateUrlStringRequest(modelType));
                        }
                        await RetryOnFault(() =>
                                           {
                                               specificRequest = SpecificRequest();
                                               return specificRequest;
                                           }, 3);

                        if (specificRequest != null)
                        {
                            Target.IsAllowedWithKey = JsonConvert.DeserializeObject<KeyBlackVersion>(specificRequest.Result);

                            if (Target.IsAllowedWithKey != null)
                            {
                                callbackMessage.JsonSuccess      = true;
                                callbackMessage.KeyBlackVersionValue = Target.IsAllowedWithKey;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }
                    callback(callbackMessage);
                    // && binds tighter than ||, so a failed request returns true and a successful
                    // one returns Allowed. Example: a timeout leaves JsonSuccess false, so the
                    // result is true; a reply with Allowed false gives JsonSuccess true and a
                    // result of false.
                    return !callbackMessage.JsonSuccess || Target.IsAllowedWithKey != null && Target.IsAllowedWithKey.Allowed;
                }
                // Same handling as KeyBlack with a different URL; both write
                // Target.IsAllowedWithKey, so each call replaces what the other stored.
                case Target.ModelType.UpdateAllowed:
                {
                    specificRequest = null;
                    var callbackMessage = new CallbackMessageAllowed() { ModelType = modelType };
                    try
                    {
                        Task<string> SpecificRequest()
                        {
                            return adaptee.SpecificRequest(CreateUrlStringRequest(modelType));
                        }
                        await RetryOnFault(() =>
                                           {
                                               specificRequest = SpecificRequest();
                                               return specificRequest;
                                           }, 3);

                        if (specificRequest != null)
                        {
                            Target.IsAllowedWithKey = JsonConvert.DeserializeObject<KeyBlackVersion>(specificRequest.Result);
                            
                            if (Target.IsAllowedWithKey != null)
                            {
                                callbackMessage.JsonSuccess      = true;
                                callbackMessage.KeyBlackVersionValue = Target.IsAllowedWithKey;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }
                    callback(callbackMessage);
                    return !callbackMessage.JsonSuccess || Target.IsAllowedWithKey != null && Target.IsAllowedWithKey.Allowed;
                }
                // Same as the IpAddress case of Request, but returns JsonSuccess so the caller can
                // await the outcome.
                case Target.ModelType.IpAddress:
                    specificRequest = null;
                    var callbackMessage2 = new CallbackMessage() { ModelType = modelType };
                    try
                    {
                        Task<string> SpecificRequest2()
                        {
                            return adaptee.SpecificRequest(CreateUrlStringRequest(modelType));
                        }
                        await RetryOnFault(() =>
                                         {
                                             specificRequest = SpecificRequest2();
                                             return specificRequest;
                                         }
                                         , 3);

                        if (specificRequest != null)
                        {
                            Target.IpCountryModel = JsonConvert.DeserializeObject<IpCountryModel>(specificRequest.Result);

                            if (Target.IpCountryModel != null)
                            {
                                callbackMessage2.JsonSuccess = true;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }
                    callback(callbackMessage2);
                    return callbackMessage2.JsonSuccess;
                // Stores the parsed update server link in Target.UpdateServer and returns whether
                // parsing produced a non-null value.
                case Target.ModelType.UpdateLink:
                    specificRequest = null;
                    var callbackMessage1 = new CallbackMessage() { ModelType = modelType };
                    try
                    {
                        Task<string> SpecificRequest1()
                        {
                            return adaptee.SpecificRequest(CreateUrlStringRequest(modelType));
                        }
                        await RetryOnFault(() =>
                                             {
                                                 specificRequest = SpecificRequest1();
                                                 return specificRequest;
                                             }, 3);

                        if (specificRequest != null)
                        {
                            Target.UpdateServer = JsonConvert.DeserializeObject<UpdateServerLink>(specificRequest.Result);

                            if (Target.UpdateServer != null)
                            {
                                callbackMessage1.JsonSuccess = true;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }
                    callback(callbackMessage1);
                    return callbackMessage1.JsonSuccess;
                case Target.ModelType.LabelConfig:
                    specificRequest = null;
                    var callbackMessage3 = new CallbackMessage() { ModelType = modelType };
                    try
                    {
                        Task<string> SpecificRequest3()
                        {
                            return adaptee.SpecificRequest(CreateUrlStringRequest(modelType));
                        }
                        // This type is retried up to five times, so a failing server costs four
                        // 200 ms pauses before the exception reaches the catch.
                        await RetryOnFault(() =>
                                           {
                                               specificRequest = SpecificRequest3();
                                               return specificRequest;
                                           }, 5);

                        if (specificRequest != null)
                        {
                            Target.LabelConfigurationModel = JsonConvert.DeserializeObject<LabelConfigurationModel>(specificRequest.Result);

                            if(Target.LabelConfigurationModel!=null)
                            {
                                callbackMessage3.JsonSuccess = true;
                                // Saves the new label configuration so a later failed request can
                                // restore it through ReadConfigParams.
                                Target.SaveConfigParams(Target.LabelConfigurationModel);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }

                    // If the static model is still null (no reply, a null parse or an exception),
                    // a fresh model is filled from the saved parameters through the ref argument;
                    // the method still returns false in that case.
                    if(Target.LabelConfigurationModel==null)
                    {
                        var configurationModel = new LabelConfigurationModel();
                        Target.ReadConfigParams(ref configurationModel);
                        Target.LabelConfigurationModel = configurationModel;
                    }
                    callback(callbackMessage3);
                    return callbackMessage3.JsonSuccess;
                // Uses a message subtype that carries the parsed model itself, which may be null
                // when JsonSuccess is false.
                case Target.ModelType.IpAddressVirtual:
                    specificRequest = null;
                    var callbackMessage7 = new CallbackMessageIpAddressVirtual() { ModelType = modelType };
                    try
                    {
                        Task<string> SpecificRequest7()
                        {
                            return adaptee.SpecificRequest(CreateUrlStringRequest(modelType));
                        }
                        await RetryOnFault(() =>
                                           {
                                               specificRequest = SpecificRequest7();
                                               return specificRequest;
                                           }, 3);

                        if (specificRequest != null)
                        {
                            Target.IpCountryModelVirtual = JsonConvert.DeserializeObject<IpCountryModelVirtual>(specificRequest.Result);
                            // Success here means only that the reply parsed to a non-null object.
                            callbackMessage7.JsonSuccess = Target.IpCountryModelVirtual!=null;
                            callbackMessage7.IpCountryModelVirtualMessage = Target.IpCountryModelVirtual;
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }
                    callback(callbackMessage7);
                    return callbackMessage7.JsonSuccess;
                // Determines whether the product is registered, from the server if possible and
                // otherwise from the stored registration key, then runs InnerTask before calling
                // back.
                case Target.ModelType.IsRegistered:
                    specificRequest = null;
                    var callbackMessage8 = new CallbackMessage() { ModelType = modelType };
                    try
                    {
                        Task<string> SpecificRequest8()
                        {
                            return adaptee.SpecificRequest(CreateUrlStringRequest(modelType));
                        }
                        await RetryOnFault(() =>
                                           {
                                               specificRequest = SpecificRequest8();
                                               return specificRequest;
                                           }, 3);

                        if (specificRequest != null)
                        {
                            Target.IsRegisteredModel = JsonConvert.DeserializeObject<IsRegisteredModel>(specificRequest.Result);
                            // The chained assignment gives the model's own JsonSuccess and the
                            // message's JsonSuccess the same value.
                            Target.IsRegisteredModel.JsonSuccess = callbackMessage8.JsonSuccess = Target.IsRegisteredModel != null;

                        }
                    }
                    catch(Exception exception)
                    {
                        Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }

                    // Fallback built from Target.RegisteredKey: a non-blank key counts as
                    // registered, and a blank key leaves IsRegistered false and RegistrationLevel
                    // at its default.
                    if(Target.IsRegisteredModel==null)
                    {
                        Target.IsRegisteredModel = new IsRegisteredModel();
                        var registrationKey = Target.RegisteredKey;
                        // Whitespace-only keys count as blank, since IsNullOrWhiteSpace is used.
                        Target.IsRegisteredModel.IsRegistered = !string.IsNullOrWhiteSpace(registrationKey);

                        // A non-blank key without the TRLVL prefix always gets level 1.
                        if(!string.IsNullOrWhiteSpace(registrationKey)&&!registrationKey.StartsWith("TRLVL"))
                        {
                            Target.IsRegisteredModel.RegistrationLevel = 1;
                        }else
                        {
                            // This if has no braces and governs the whole try statement, so a
                            // blank key skips the parse.
                            if(!string.IsNullOrWhiteSpace(registrationKey))
                            try
                            {
                                // Skips six characters and reads the next five as an integer.
                                // Example: for a key of TRLVL, one separator character and then
                                // 00002, the substring is 00002 and the level is 2; a key shorter
                                // than eleven characters or with non-digits there throws, and the
                                // level keeps its default.
                                Target.IsRegisteredModel.RegistrationLevel = Convert.ToInt32(registrationKey.Substring(6, 5));
                            }
                            catch(Exception exception)
                            {
                                Logger.Write(text: "Exception model IsRegisteredModel == null " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                            }
                        }
                    }

                    try
                    {
                        // Runs after IsRegisteredModel has been settled by either path; its
                        // exceptions are logged and do not stop the callback.
                        await this.InnerTask(modelType);
                    }
                    catch(Exception exception)
                    {
                        Logger.Write(text: "Exception model InnerTask " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }
                    callback(callbackMessage8);
                    // Reports registration rather than request success, so the fallback path can
                    // still return true when a key is stored.
                    return Target.IsRegisteredModel != null && Target.IsRegisteredModel.IsRegistered;


                // Calls the base Request for this type first, then fetches Target.IsFirstRun from
                // the server; the callback is invoked only when that reply reports Success.
                case Target.ModelType.IsFirstRun:
                    // Request returns void, so this call cannot be awaited and runs alongside the
                    // code below.
                    base.Request(Target.ModelType.IsFirstRun,callback);
                    specificRequest = null;
                    var callbackMessage10 = new CallbackMessage() { ModelType = modelType };
                    try
                    {
                        Task<string> SpecificRequest1()
                        {
                            return adaptee.SpecificRequest(CreateUrlStringRequest(modelType));
                        }
                        await RetryOnFault(() =>
                                                {
                                                    specificRequest = SpecificRequest1();
                                                    return specificRequest;
                                                }
                                         , 3);
                        if (specificRequest != null)
                        {
                            Target.IsFirstRun = JsonConvert.DeserializeObject<IsFirstRunModel>(specificRequest.Result);
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }
                    // On failure the caller gets no callback and sees only the false return value.
                    if(Target.IsFirstRun != null && Target.IsFirstRun.Success)
                    {
                        callback(callbackMessage10);
                    }
                    return Target.IsFirstRun != null && Target.IsFirstRun.Success;

                // Stores Target.UserDetails and puts it in the message only when parsing produced
                // a non-null object; this case never sets JsonSuccess.
                case Target.ModelType.UserDetails:
                    specificRequest = null;
                    var callbackMessage11 = new CallbackMessageUserDetails() { ModelType = modelType };
                    try
                    {
                        Task<string> SpecificRequest1()
                        {
                            return adaptee.SpecificRequest(CreateUrlStringRequest(modelType));
                        }
                        await RetryOnFault(() =>
                                           {
                                               specificRequest = SpecificRequest1();
                                               return specificRequest;
                                           }, 3);
                        if (specificRequest != null)
                        {
                            Target.UserDetails = JsonConvert.DeserializeObject<UserDetails>(specificRequest.Result);
                            
                            if(Target.UserDetails != null)
                            {
                                callbackMessage11.UserDetailsMessage = Target.UserDetails;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }
                    // Precondition: Target.IsFirstRun must be non-null, for example after an
                    // IsFirstRun request, because this read is outside any try and a null value
                    // would throw out of the method.
                    if (Target.IsFirstRun.Success)
                    {
                        callback(callbackMessage11);
                    }
                    return Target.UserDetails != null && Target.UserDetails.Success;

                // Same chain as the Reviver case of Request: server reply, then config file, then
                // an all-empty object, with the file written only on a successful parse.
                case Target.ModelType.Reviver:
                    specificRequest = null;
                    var callbackMessage13 = new CallbackMessage() { ModelType = modelType };
                    try
                    {
                        Task<string> SpecificRequest1()
                        {
                            return adaptee.SpecificRequest(CreateUrlStringRequest(modelType));
                        }
                        await RetryOnFault(() =>
                                           {
                                               specificRequest = SpecificRequest1();
                                               return specificRequest;
                                           }
                                           , 3);
                        if (specificRequest != null)
                        {
                            Target.ReviverConfiguration = JsonConvert.DeserializeObject<ReviverConfiguration>(specificRequest.Result);

                            if (Target.ReviverConfiguration == null)
                            {
                                Target.ReviverConfiguration = Target.ReadReviverConfigFile();
                            }else
                            {
                                callbackMessage13.JsonSuccess = true;
                                WriteConfigFile();

                            }
                            
                        }
                        else
                        {
                            Target.ReviverConfiguration = Target.ReadReviverConfigFile();
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                    }

                    if (Target.ReviverConfiguration==null)
                    {
                        Target.ReviverConfiguration = Target.ReadReviverConfigFile();
                    }

                    if (Target.ReviverConfiguration == null)
                    {
                        Target.ReviverConfiguration = new ReviverConfiguration();
                        Target.ReviverConfiguration.ActivationDate = Target.ReviverConfiguration.Batch =
                            Target.ReviverConfiguration.Canceled =
                                Target.ReviverConfiguration.CountryCode =
                                    Target.ReviverConfiguration.ExpirationDate =
                                        Target.ReviverConfiguration.Duration =
                                            Target.ReviverConfiguration.IpAddress =
                                                Target.ReviverConfiguration.Key =
                                                    Target.ReviverConfiguration.SoftReset = 
                                                        Target.ReviverConfiguration.Mark = String.Empty;
                    }
                    callback(callbackMessage13);
                    // The only case that breaks out of the switch, so it always returns false
                    // whatever the outcome.
                    break;
            }

            // Reached by Reviver and by any model type without a case; for the latter, no callback
            // is made.
            return false;
        }

        /// <summary>
        /// Activates a license when IsOnline is true; otherwise it reports failure at once without
        /// calling the adaptee.
        /// </summary>
        public override async Task<bool> RequestActivate(LicenseActivationUserParams licenseActivationUserParams,Action<CallbackMessageActivation> action)
        {
            // The base method's returned task is not awaited.
            base.RequestActivate(licenseActivationUserParams,action);
            if(IsOnline)
            {
                var modelType = Target.ModelType.ActivateLicense;
                var apiStringFormat = Target.ApiStringFormat(modelType);
                Task<string> specificRequest = null;
                var callbackMessage = new CallbackMessageActivation();
                try
                {
                    Task<string> ActivateRequest1()
                    {
                        // The request body comes from Target.CreateLicenseJson, not directly from
                        // the parameters passed to this method.
                        return adaptee.ActivateRequest(apiStringFormat, Target.CreateLicenseJson());
                    }
                    await RetryOnFault(() =>
                                       {
                                           specificRequest = ActivateRequest1();
                                           return specificRequest;
                                       }
                                         , 3);
                    if (specificRequest!=null)
                    {
                        Target.KeyActivateStatusModel = JsonConvert.DeserializeObject<ActivationStatusModel>(specificRequest.Result);

                        if (Target.KeyActivateStatusModel != null)
                        {
                            callbackMessage.KeyActivateModel = Target.KeyActivateStatusModel;
                            callbackMessage.JsonSuccess  = true;
                            // Precondition: Target.IsRegisteredModel must already be set, for
                            // example by an IsRegistered request, or this line throws into the
                            // catch after JsonSuccess has already been set.
                            Target.IsRegisteredModel.IsRegistered = Target.KeyActivateStatusModel.Success;
                        }
                    }
                }
                catch (Exception exception)
                {
                    Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                }
                // Unlike the IsRegistered case, InnerTask is outside any try here, so an exception
                // from it leaves the method before the action is called.
                await this.InnerTask(modelType);
                action(callbackMessage);
                // True only when the reply parsed and the activation model itself reports Success.
                return callbackMessage.JsonSuccess && Target.KeyActivateStatusModel != null && Target.KeyActivateStatusModel.Success;
            }else
            {
                // Offline path: the caller still gets a callback, with JsonSuccess false.
                action(new CallbackMessageActivation(){JsonSuccess=false});
                return false;
            }
        }

        /// <summary>
        /// Posts installation statistics and returns the raw response text, or an empty string on
        /// failure.
        /// </summary>
        public override async Task<string> RequestInstallStats(InstallStatsModel        model, Action<CallbackMessage> callback)
        {
            var modelType = Target.ModelType.InstallStats;
            var apiStringFormat = Target.ApiStringFormat(modelType);
            Task<string> specificRequest = null;
            var callbackMessage = new CallbackMessage();
            try
            {
                Task<string> InstallStatsPost1()
                {
                    return adaptee.InstallStatsPost(apiStringFormat,model);
                }
                await RetryOnFault(() =>
                                   {
                                       specificRequest = InstallStatsPost1();
                                       return specificRequest;
                                   }
                                         , 3);
            }
            catch (Exception exception)
            {
                Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
            }

            // The message is always sent with no fields set, so it signals only that the call
            // finished, not whether it succeeded.
            callback(callbackMessage);

            // After a final failure the variable still holds the faulted task, so checking for
            // RanToCompletion avoids reading a Result that would throw.
            if (specificRequest != null && specificRequest.Status == TaskStatus.RanToCompletion)
            {
                return specificRequest.Result;
            }

            return
                string.Empty;
        }

        /// <summary>
        /// Checks whether a license key is free. A badly formatted key is rejected locally, and an
        /// offline state is reported as failure.
        /// </summary>
        public override async Task<bool> RequestLicenseStatus(LicenseActivationUserParams licenseActivationUserParams,Action<CallbackLicenseStatus> callback)
        {
            base.RequestLicenseStatus(licenseActivationUserParams,callback);
            var callbackMessage = new CallbackLicenseStatus();
            // Invalid keys never reach the server.
            if(!CheckKeyFormat(licenseActivationUserParams.License))
            {
                callback(callbackMessage);
                // && short-circuits, so KeyStatusExMessage is read only when JsonSuccess is true.
                return callbackMessage.JsonSuccess && callbackMessage.KeyStatusExMessage.Status==KeyStatusEnumEx.KeyBadFormat;
            }

            if (IsOnline)
            {
                // Uses the LicenseStatusPre endpoint rather than the LicenseStatus type handled in
                // Request.
                var urlStringRequest = CreateUrlStringRequest(Target.ModelType.LicenseStatusPre);
                Task<string> specificRequest = null;
                try
                {
                    Task<string> SpecificRequest1()
                    {
                        return adaptee.SpecificRequest(urlStringRequest);
                    }
                    await RetryOnFault(() =>
                                       {
                                           specificRequest = SpecificRequest1();
                                           return specificRequest;
                                       }
                                         , 3);
                    if (specificRequest!=null)
                    {
                        Target.KeyStatus = JsonConvert.DeserializeObject<KeyStatusEx>(specificRequest.Result);

                        callbackMessage.KeyStatusExMessage = Target.KeyStatus;
                        // Set whenever the task exists, even if deserialization returned null.
                        callbackMessage.JsonSuccess  = true;
                    }
                }
                catch (Exception exception)
                {
                    Logger.Write(text: "Exception RequestLicenseStatus " + Target.ModelType.LicenseStatusPre.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
                }
                callback(callbackMessage);
                // Returns true only for a parsed reply whose status is KeyFree; any other status,
                // including a valid but taken key, returns false.
                return callbackMessage.JsonSuccess && callbackMessage.KeyStatusExMessage.Status==KeyStatusEnumEx.KeyFree;
            }
            else
            {
                callback(new CallbackLicenseStatus() {JsonSuccess = false});
                return false;
            }
        }



        /// <summary>
        /// Posts statistics to the chosen endpoint, parses the reply into a
        /// CallbackMessageStatistics and returns its Message, or an empty string.
        /// </summary>
        public override async Task<string> RequestStatistics(Statistics               model, StatisticsEndpoint statisticsEndpoint,Action<CallbackMessageStatistics> action)
        {
            var modelType = Target.ModelType.Statistics;
            // The endpoint argument takes part in building the API string, so the same model can
            // be sent to different endpoints.
            var apiStringFormat = Target.ApiStringFormatStatistics(modelType,statisticsEndpoint);
            Task<string> specificRequest = null;
            var callbackMessage = new CallbackMessageStatistics();
            try
            {
                Task<string> StatisticsPost1()
                {
                    return adaptee.StatisticsPost(apiStringFormat,model);
                }
                await RetryOnFault(() =>
                                   {
                                       specificRequest = StatisticsPost1();
                                       return specificRequest;
                                   }
                                         , 3);
            }
            catch (Exception exception)
            {
                Logger.Write(text: "Exception model " + modelType.ToString() + " Exception message: " + exception.Message, noTimeStamp: false);
            }

            CallbackMessageStatistics result = null;
            // Same RanToCompletion check as in RequestInstallStats, which avoids reading the
            // Result of a faulted final attempt.
            if (specificRequest != null && specificRequest.Status == TaskStatus.RanToCompletion)
            {
                result = JsonConvert.DeserializeObject<CallbackMessageStatistics>(specificRequest.Result);
            }
            
            // The action is invoked only when a reply was parsed; on failure the caller gets no
            // callback and sees only the empty string.
            if(result!=null)
            {
                callbackMessage.Message = result.Message;
                callbackMessage.Success = result.Success;
                action(callbackMessage);
                return result.Message;
            }
            return string.Empty;
        }
        /// <summary>
        /// Calls the function up to maxTries times, logging each failure and pausing 200 ms between
        /// attempts. It rethrows the last exception and returns default(T) only when maxTries is
        /// zero or less.
        /// </summary>
        public static async Task<T> RetryOnFault<T>(Func<Task<T>> function, int maxTries)
        {
            for (int i = 0; i < maxTries; i++)
            {
                try
                {
                    // ConfigureAwait(false) applies only inside this method; callers await
                    // RetryOnFault normally and resume on their own captured context.
                    return await function().ConfigureAwait(false);
                }
                catch (Exception e) 
                {
                    Logger.Write(text: "Exception RetryOnFault " + e.Message, noTimeStamp: false);
                    // With maxTries 3, attempts 0 and 1 are followed by a pause, and a failure on
                    // attempt 2 rethrows, so a constant failure costs three calls and about 400 ms
                    // of delay.
                    if (i == maxTries - 1)
                        throw;
                    // Fixed pause with no backoff; every failed attempt except the last waits the
                    // same 200 ms.
                    await Task.Delay(200);
                }

            }

            // For string this is null, which is why callers check the captured task for null.
            return default(T);
        }
    }
}
