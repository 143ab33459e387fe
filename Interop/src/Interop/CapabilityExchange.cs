/*
 * Moves licensing messages between managed code and the native library reached through
 * client.Modules. Each sending or completing path converts the client's edition, version and
 * feature handles, plus the relevant source or message caches, to native integers. It then runs
 * the native call inside client.Features.TryRun and wraps the bytes written to an out buffer in a
 * result object. Capability requests and responses use either a source registered in client.Tags
 * or a LicenseFile created just for the call, which is disposed once the call returns. Response
 * parsing builds a ResponseReader over the bytes and disposes it after the response object is
 * built, except where the reader itself is returned.
 */
using System;
using VelriVia;

namespace Interop {
    /// <summary>
    /// Exchanges license information messages and capability requests and responses
    /// with the native licensing library
    /// </summary>
    internal static class CapabilityExchange
    {
        /// <summary>
        /// Sends an information message for the given license store
        /// </summary>
        internal static IInformationMessageData SendInformationMessage(ILicenseDetails client,
                                                                       ILicenseStore license)
        {
            // The buffer the native call fills through its out parameter; it is read after TryRun
            // returns and wrapped as the result.
            byte[] responseData;

            // A null store is rejected before any native work; the exception text comes from error
            // code 622 through the value formatter.
            if (license == null)
            {
                throw SingletonHolder73.CreateException(ErrorCodes.ValueFormatter.Format(IntegerBox.Get(622)));
            }

            // The buffer starts as the shared PayloadHolder object, so if the delegate never
            // writes it, that object is what gets wrapped.
            responseData = PayloadHolder.SharedObject;
            // The delegate captures client, license and responseData, so the out assignment inside
            // it writes back to the local that the return below reads.
            client.Features.TryRun(new HandleTracker.TrackerCallback(delegate
            {
                return client.Modules.SendInformation(NativeIntConverter.ToNativeInt(client.Edition.Cache)
                                                      , NativeIntConverter.ToNativeInt(client.Version.Cache)
                                                      , NativeIntConverter.ToNativeInt(license.Cache)
                                                      , out responseData
                                                      , NativeIntConverter.ToNativeInt(client.Features.Handle));
            }), SharedObjectHolder.SharedObject);

            return new InformationMessageData(responseData);
        }

        /// <summary>
        /// Sends a capability request, through a license server source when a server instance is given
        /// </summary>
        internal static ICapabilityRequestData RequestCapability(ILicenseDetails client,
                                                                 CapabilityRequest capabilityRequest,
                                                                 LicenseServerInstance licenseServerInstance)
        {
            // Assigned only in the temporary-file branch; the delegate there reads this variable
            // to get the file's cache.
            LicenseSourceBase temporarySource;
            byte[] responseData;

            // A null request is rejected before any lookup or native call; the exception text
            // comes from error code 731.
            if (capabilityRequest == null)
            {
                throw SingletonHolder73.CreateException(ErrorCodes.ValueFormatter.Format(IntegerBox.Get(731)));
            }

            responseData = PayloadHolder.SharedObject;

            // A zero instance means no server, so the request goes through RequestWithoutServer
            // and no source is looked up or created.
            if (licenseServerInstance != 0)
            {
                LicenseSourceBase registeredSource;

                // Looks for an already registered source of the option kind given by message code
                // 312 for this instance; a temporary file source is made only when none exists.
                registeredSource = client.Tags.FindSource((LicenseSourceOption)MessageCodes.Get(312), licenseServerInstance);
                if (registeredSource != null)
                {
                    client.Features.TryRun(new HandleTracker.TrackerCallback(delegate
                    {
                        return client.Modules.RequestWithServer(NativeIntConverter.ToNativeInt(client.Edition.Cache)
                                                                , NativeIntConverter.ToNativeInt(client.Version.Cache)
                                                                , NativeIntConverter.ToNativeInt(registeredSource.Cache)
                                                                , NativeIntConverter.ToNativeInt(capabilityRequest.Cache), out responseData, NativeIntConverter.ToNativeInt(client.Features.Handle));
                    }), SharedObjectHolder.SharedObject);
                }
                else
                {
                    // The temporary LicenseFile is also kept in temporarySource so the delegate
                    // can pass its cache, and the using block disposes it right after TryRun, so
                    // it lives for this one request only.
                    using (LicenseSourceBase temporaryFile = temporarySource = new LicenseFile(client, licenseServerInstance))
                    {
                        client.Features.TryRun(new HandleTracker.TrackerCallback(delegate
                        {
                            return client.Modules.RequestWithServer(NativeIntConverter.ToNativeInt(client.Edition.Cache)
                                                                    , NativeIntConverter.ToNativeInt(client.Version.Cache)
                                                                    , NativeIntConverter.ToNativeInt(temporarySource.Cache)
                                                                    , NativeIntConverter.ToNativeInt(capabilityRequest.Cache), out responseData, NativeIntConverter.ToNativeInt(client.Features.Handle));
                        }), SharedObjectHolder.SharedObject);
                    }
                }
            }
            else
            {
                client.Features.TryRun(new HandleTracker.TrackerCallback(delegate
                {
                    return client.Modules.RequestWithoutServer(NativeIntConverter.ToNativeInt(client.Edition.Cache)
                                                               , NativeIntConverter.ToNativeInt(client.Version.Cache)
                                                               , NativeIntConverter.ToNativeInt(capabilityRequest.Cache), out responseData
                                                               , NativeIntConverter.ToNativeInt(client.Features.Handle));
                }), SharedObjectHolder.SharedObject);
            }

            // Every branch ends here; responseData holds whatever the native call produced, or the
            // shared placeholder if no call wrote it.
            return new CapabilityRequestData(responseData);
        }

        /// <summary>
        /// Processes a capability response received from a license server
        /// </summary>
        internal static ICapabilityResponse ProcessCapabilityResponse(ILicenseDetails client,
                                                                     byte[] responseData,
                                                                     LicenseServerInstance licenseServerInstance,
                                                                     bool hasAdditionalData,
                                                                     bool enableLogging)
        {
            ResponseReader message;
            MessageTypeEnum messageType;
            LicenseSourceBase temporarySource;
            ICapabilityResponse response;

            // Validate response data
            if (responseData == null || ByteArrayLength.GetLength(responseData) == 0)
            {
                // Null and empty data are both rejected; the message text from code 838 is
                // formatted with the value from code 963.
                throw SingletonHolder73.CreateException(string.Format(ErrorCodes.ValueFormatter.Format(IntegerBox.Get(838))
                                                           , IntegerBox.Get(963)));
            }

            // Process response message
            messageType = MessageTypeReader.Read(client.Product, responseData);

            // The message type decides how the reader is handled: the matching type without
            // additional data is parsed directly, and anything else goes through instance and
            // source resolution below.
            if (messageType == (MessageTypeEnum)MessageCodes.Get(316) && !hasAdditionalData)
            {
                if (enableLogging)
                {
                    // With logging on, the data is also read through LicenseVariant14 for the
                    // product before the reader is built.
                    LicenseVariant14.Read(client.Product, responseData);
                }

                // The using block disposes the reader as soon as CapabilityResponse has been built
                // from it.
                using (message = new ResponseReader(client, LicenseInfoCaster.CastToLicenseInfo(client.Version.Cache), responseData))
                {
                    response = new CapabilityResponse(message);
                }
            }
            else
            {
                // Created outside the try block, so the finally block below is what disposes it on
                // every exit from this branch, including exceptions.
                message = new ResponseReader(client, LicenseInfoCaster.CastToLicenseInfo(client.Version.Cache), responseData);

                try
                {
                    // Starts as the shared placeholder so a value is assigned even if no path
                    // below replaces it.
                    response = ResponseHolder.SharedObject;
                    LicenseServerInstance determinedLicenseServerInstance = licenseServerInstance;

                    // Instance resolution falls back in order: the caller's value, then the one
                    // read from the message, then the fixed code 320. For example, passing 0 with
                    // a message that also yields 0 ends with the code 320 instance.
                    if (determinedLicenseServerInstance == 0)
                    {
                        determinedLicenseServerInstance = SingletonHolder70.Read(message);
                        if (determinedLicenseServerInstance == 0)
                        {
                            determinedLicenseServerInstance = (LicenseServerInstance)MessageCodes.Get(320);
                        }
                    }

                    // This lookup uses option code 324, not the 312 used when sending requests.
                    LicenseSourceBase registeredSource = client.Tags.FindSource((LicenseSourceOption)MessageCodes.Get(324), determinedLicenseServerInstance);

                    // A registered source, or logging enabled, lets the product process the
                    // message itself; otherwise native completion runs against a temporary
                    // LicenseFile for the resolved instance.
                    if (registeredSource != null || enableLogging)
                    {
                        response = client.Product.ProcessResponse(message, determinedLicenseServerInstance);
                    }
                    else
                    {
                        // The temporary source is disposed after CompleteCapabilityResponse
                        // returns, and that method holds the source's lock only around its native
                        // call.
                        using (LicenseSourceBase temporaryFile = temporarySource = new LicenseFile(client, determinedLicenseServerInstance))
                        {
                            response = CompleteCapabilityResponse(client, temporarySource, message);
                        }
                    }
                }
                finally
                {
                    // The explicit dispose through IDisposable releases the reader whichever path
                    // assigned the response.
                    if (message != null)
                    {
                        ((IDisposable)message).Dispose();
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Completes a pending capability response through the given license source,
        /// holding the source's lock while the native call runs
        /// </summary>
        /// <param name="client">License client instance</param>
        /// <param name="source">License source the response came through</param>
        /// <param name="responseMessage">Response message from license server</param>
        /// <returns>Capability response object, or the default value when nothing was completed</returns>
        internal static ICapabilityResponse CompleteCapabilityResponse(ILicenseDetails client,
                                                                       LicenseSourceBase source,
                                                                       ResponseReader responseMessage)
        {
            ICapabilityResponse capabilityResponse;

            // Stays the shared placeholder when the message is already processed or TryRun reports
            // failure.
            capabilityResponse = ResponseHolder.SharedObject;

            // An already processed message skips both the lock and the native call and returns the
            // placeholder.
            if (!responseMessage.IsProcessed)
            {
                // Locking on the source's SyncRoot keeps completions that go through the same
                // source from running the native call at the same time.
                lock (source.SyncRoot)
                {
                    // Only a true result from TryRun turns the message into a CapabilityResponse.
                    if (client.Features.TryRun(new HandleTracker.TrackerCallback(delegate
                    {
                        return client.Modules.CompleteRequest(NativeIntConverter.ToNativeInt(client.Edition.Cache)
                                                              , NativeIntConverter.ToNativeInt(client.Version.Cache)
                                                              , NativeIntConverter.ToNativeInt(responseMessage.Cache)
                                                              , NativeIntConverter.ToNativeInt(source.Cache)
                                                              , NativeIntConverter.ToNativeInt(client.Features.Handle));
                    }), SharedObjectHolder.SharedObject))
                    {
                        capabilityResponse = new CapabilityResponse(responseMessage);
                    }
                }
            }

            return capabilityResponse;
        }

        /// <summary>
        /// Create a capability response message reader over the given data
        /// </summary>
        internal static ICapabilityResponse CreateCapabilityResponse(ILicenseDetails client, byte[] responseData)
        {
            // The reader is returned undisposed as the response itself, so the caller owns it and
            // is responsible for disposing it, unlike ReadCapabilityResponse below.
            return new ResponseReader(client, LicenseInfoCaster.CastToLicenseInfo(client.Version.Cache), responseData);
        }

        /// <summary>
        /// Parse capability response from data
        /// </summary>
        internal static ICapabilityResponse ReadCapabilityResponse(ILicenseDetails client, byte[] responseData)
        {
            // The reader lives only while CapabilityResponse is constructed from it and is
            // disposed when the method returns.
            using (ResponseReader response = new ResponseReader(client, LicenseInfoCaster.CastToLicenseInfo(client.Version.Cache), responseData))
            {
                return new CapabilityResponse(response);
            }
        }
    }
}
