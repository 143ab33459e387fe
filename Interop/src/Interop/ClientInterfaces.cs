/*
 * Wraps single runtime operations as internal static one-line methods: `as` type tests that yield
 * null, hard casts that throw, `RuntimeTypeHandle` lookups for exception and library types, array
 * allocation, `DateTime` and `IntPtr` comparisons, nullable resets, and string concatenation.
 * Three holder classes expose static fields that any caller can read or overwrite, with no
 * locking. The public enums and interfaces that follow describe a licensing client surface:
 * acquiring and returning feature licenses, building feature collections from many sources,
 * capability requests and responses, device details and administrative deletion. `ILicenseManager`
 * joins these interfaces into one contract.
 */
using VelriVia;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;

namespace Interop
{
    internal sealed class ProductKeySourceCaster
    {
        /// <summary>
        /// Uses `as`, so it never throws. A null argument and an object of another type both come
        /// back as null, so callers must null-check the result rather than catch an exception.
        /// `CastToProductKeySource` further down is the throwing variant.
        /// </summary>
        internal static ProductKeySource TryCastProductKeySource(object value)
        {
            return value as ProductKeySource;
        }
    }

    internal sealed class SystemTypeCaster
    {
        /// <summary>
        /// Returns null when the object is not a `System.Type`, for example when a `MethodInfo` or
        /// a string is passed.
        /// </summary>
        internal static System.Type TryCastSystemType(object value)
        {
            return value as System.Type;
        }
    }

    internal sealed class FeatureExpiredExceptionTypeHandle
    {
        /// <summary>
        /// `typeof(...).TypeHandle` needs no instance and does not construct the exception. The
        /// handle can be turned back into a `Type` with `Type.GetTypeFromHandle`.
        /// </summary>
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.FeatureExpiredException).TypeHandle;
        }
    }

    internal sealed class FeatureMeteredAttributeConflictExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.FeatureMeteredAttributeConflictException).TypeHandle;
        }
    }

    internal sealed class MethodBaseCaster
    {
        /// <summary>
        /// Null-returning test. Because `MethodInfo` and `ConstructorInfo` both derive from
        /// `MethodBase`, either one passes this check.
        /// </summary>
        internal static System.Reflection.MethodBase TryCastMethodBase(object value)
        {
            return value as System.Reflection.MethodBase;
        }
    }

    internal sealed class SecondaryTypeCaster
    {
        internal static SecondaryCastTarget CastToSecondary(object value)
        {
            // Unlike the `as` helpers, this hard cast throws `InvalidCastException` when the
            // object is not a `SecondaryCastTarget`.
            return (SecondaryCastTarget)value;
        }
    }

    internal sealed class TertiaryTypeCaster
    {
        internal static TertiaryCastTarget CastToTertiary(object value)
        {
            // A hard cast that fails with `InvalidCastException` on a mismatched object instead of
            // yielding null.
            return (TertiaryCastTarget)value;
        }
    }

    internal sealed class FieldInfoCaster
    {
        internal static System.Reflection.FieldInfo TryCastFieldInfo(object value)
        {
            // Yields null for any member that is not a field, such as a `PropertyInfo`.
            return value as System.Reflection.FieldInfo;
        }
    }

    internal sealed class UnknownKeywordExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.UnknownKeywordException).TypeHandle;
        }
    }

    internal sealed class MethodInfoCaster
    {
        internal static System.Reflection.MethodInfo CastToMethodInfo(object value)
        {
            // A hard cast. A `ConstructorInfo` is a `MethodBase` but not a `MethodInfo`, so
            // passing one throws `InvalidCastException`, where the `as`-based `MethodBase` helper
            // would accept it.
            return (System.Reflection.MethodInfo)value;
        }
    }

    internal sealed class OpCodeArrayFactory
    {
        internal static System.Reflection.Emit.OpCode[] CreateOpCodeArray(int length)
        {
            // A length of zero gives an empty array, and a negative length throws
            // `OverflowException`. Each element starts as the default `OpCode` value, not as any
            // real opcode.
            return new System.Reflection.Emit.OpCode[length];
        }
    }

    internal sealed class IndexOutOfBoundsTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.IndexOutOfBounds).TypeHandle;
        }
    }

    internal sealed class StreamCaster
    {
        internal static System.IO.Stream TryCastStream(object value)
        {
            // Null for any non-`Stream` object. The caller receives the same instance, not a copy,
            // so disposing it affects the original owner.
            return value as System.IO.Stream;
        }
    }

    internal sealed class UnsupportedKeywordExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.UnsupportedKeywordException).TypeHandle;
        }
    }

    internal sealed class ChecksumValidationFailedExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.ChecksumValidationFailedException).TypeHandle;
        }
    }

    internal sealed class HostIdNullableResetter
    {
        internal static void ResetHostIdToDefault(ref System.Nullable<VelriVia.HostIdEnum> value)
        {
            // Assigns through the `ref`, so the caller's variable ends with `HasValue` false. A
            // later `.Value` read on it throws `InvalidOperationException`.
            value = default(System.Nullable<VelriVia.HostIdEnum>);
        }
    }

    internal sealed class IntPtrInequalityComparer
    {
        internal static bool IsIntPtrNotEqual(System.IntPtr left, nint right)
        {
            // Compares raw pointer-sized values only, with no dereference. Two handles to the same
            // object can still differ if they were obtained separately.
            return left != right;
        }
    }

    internal sealed class DateTimeEqualityComparer
    {
        internal static bool IsDateTimeEqual(System.DateTime left, System.DateTime right)
        {
            // `DateTime` equality compares `Ticks` only and ignores `Kind`. A UTC value and a
            // Local value with identical ticks are equal here even though they name different
            // instants.
            return left == right;
        }
    }

    internal sealed class AlreadyExistsExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.AlreadyExistsException).TypeHandle;
        }
    }

    internal sealed class ProductKeySourceDirectCaster
    {
        internal static ProductKeySource CastToProductKeySource(object value)
        {
            // Throwing counterpart of `TryCastProductKeySource`: a non-null object of another type
            // raises `InvalidCastException` instead of yielding null.
            return (ProductKeySource)value;
        }
    }

    internal sealed class FeatureOverdraftNotSupportedServerExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.FeatureOverdraftNotSupportedServerException).TypeHandle;
        }
    }

    internal sealed class ByteArrayFactory
    {
        internal static byte[] CreateByteArray(int length)
        {
            // The runtime zero-fills the new array, so every byte reads 0 until written. A
            // negative length throws `OverflowException`.
            return new byte[length];
        }
    }

    internal sealed class InvalidSignatureExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.InvalidSignatureException).TypeHandle;
        }
    }

    internal sealed class CachedStringHolder
    {
        /// <summary>
        /// Static, so one value is shared by every caller in the process. It stays null until
        /// something assigns it, and readers should expect null.
        /// </summary>
        internal static string CachedText;
    }

    internal sealed class DateTimeInequalityComparer
    {
        internal static bool IsDateTimeNotEqual(System.DateTime left, System.DateTime right)
        {
            // Like the equality helper, this ignores `Kind` and compares ticks. Values with equal
            // ticks but different `Kind` yield false.
            return left != right;
        }
    }

    internal sealed class ChecksumSegmentLengthMismatchExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.ChecksumSegmentLengthMismatchException).TypeHandle;
        }
    }

    internal sealed class InvalidKeysExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.InvalidKeysException).TypeHandle;
        }
    }

    internal sealed class TSInconsistentDataExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.TSInconsistentDataException).TypeHandle;
        }
    }

    internal sealed class DateTimeLessOrEqualComparer
    {
        internal static bool IsDateTimeLessOrEqual(System.DateTime left, System.DateTime right)
        {
            // Compares `Ticks` only. For example, 10:00 Local against 09:00 UTC returns false
            // whatever the offset, because the tick counts are compared as they stand.
            return left <= right;
        }
    }

    internal sealed class NullableUIntResetter
    {
        internal static void ResetUIntToDefault(ref System.Nullable<uint> value)
        {
            // Leaves the caller's nullable `uint` without a value, which is distinct from holding
            // 0.
            value = default(System.Nullable<uint>);
        }
    }

    internal sealed class InputTypeMismatchExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.InputTypeMismatchException).TypeHandle;
        }
    }

    internal sealed class AnchorBreakExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.AnchorBreakException).TypeHandle;
        }
    }

    internal sealed class ErrorCodeTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.ErrorCode).TypeHandle;
        }
    }

    internal sealed class SchemeNotSupportedExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.SchemeNotSupportedException).TypeHandle;
        }
    }

    internal sealed class StringArrayConcatenator
    {
        internal static string ConcatenateStrings(string[] values)
        {
            // `string.Concat` treats null elements as empty strings, so {"a", null, "b"} yields
            // "ab". A null array argument throws `ArgumentNullException`.
            return string.Concat(values);
        }
    }

    internal sealed class CachedServiceHolder
    {
        /// <summary>
        /// A process-wide slot shared by all readers and writers. Nothing here initializes or
        /// synchronizes it, so its value depends on whoever last assigned it.
        /// </summary>
        internal static ServiceHandle CachedInstance;
    }

    internal sealed class ResponseExpiredExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.ResponseExpiredException).TypeHandle;
        }
    }

    internal sealed class OpCodesTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(System.Reflection.Emit.OpCodes).TypeHandle;
        }
    }

    internal sealed class StringValueArrayLengthReader
    {
        internal static nuint GetArrayLength(ErrorCodes.StringValueAttribute[] values)
        {
            // `Length` is never negative, so the cast to `nuint` cannot change the value. A null
            // array throws `NullReferenceException`.
            return (nuint)values.Length;
        }
    }

    internal sealed class ThreeStringConcatenator
    {
        internal static string ConcatenateThreeStrings(string first, string second, string third)
        {
            // String `+` treats null operands as empty, so ("a", null, "c") gives "ac" and three
            // nulls give an empty string, never null.
            return first + second + third;
        }
    }

    internal sealed class ObjectTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(object).TypeHandle;
        }
    }

    internal sealed class TypeArrayLengthReader
    {
        internal static nuint GetTypeArrayLength(System.Type[] types)
        {
            // Same conversion as the attribute-array reader: never negative, and it throws
            // `NullReferenceException` on a null array.
            return (nuint)types.Length;
        }
    }

    internal sealed class InternalTypeHandleProvider
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(InternalTypeOne).TypeHandle;
        }
    }

    internal sealed class TrialLicenseSourceTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(TrialLicenseSource).TypeHandle;
        }
    }

    internal sealed class IntToIntPtrConverter
    {
        internal static nint ConvertToIntPtr(int value)
        {
            // The conversion keeps the sign on both 32-bit and 64-bit processes, so -1 becomes a
            // pointer-sized -1, not a large positive value.
            return (System.IntPtr)value;
        }
    }

    internal sealed class StringArrayFactory
    {
        internal static string[] CreateStringArray(int length)
        {
            // Every slot starts as null, not as an empty string.
            return new string[length];
        }
    }

    internal sealed class ConstructorInfoCaster
    {
        internal static System.Reflection.ConstructorInfo TryCastConstructorInfo(object value)
        {
            return value as System.Reflection.ConstructorInfo;
        }
    }

    internal sealed class DesiredFeatureOptionsCaster
    {
        internal static VelriVia.IDesiredFeatureOptions TryCastDesiredFeatureOptions(object value)
        {
            // Null when the object does not implement the interface. This suits the `object`
            // returned by `ICloneable.Clone` on `IDesiredFeatureOptions`.
            return value as VelriVia.IDesiredFeatureOptions;
        }
    }

    internal sealed class IntPtrEqualityComparer
    {
        internal static bool IsIntPtrEqual(System.IntPtr left, nint right)
        {
            return left == right;
        }
    }

    internal sealed class FeatureHostIdMismatchExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.FeatureHostIdMismatchException).TypeHandle;
        }
    }

    internal sealed class TrialExpiredExceptionTypeHandle
    {
        internal static System.RuntimeTypeHandle GetTypeHandle()
        {
            return typeof(VelriVia.TrialExpiredException).TypeHandle;
        }
    }

    internal sealed class CachedTypeArrayHolder
    {
        /// <summary>
        /// A shared static `Type[]` cache. Callers that store into it share the array instance, so
        /// any element a caller changes is seen everywhere.
        /// </summary>
        internal static System.Type[] CachedTypes;
    }
}

namespace VelriVia
{
    /// <summary>
    /// Each member carries a `StringValueAttribute` with its display text. `Unknown` is 0, so an
    /// uninitialized field of this enum reads as `Unknown`.
    /// </summary>
    public enum CapabilityRequestOperation
    {
        [ErrorCodes.StringValueAttribute("Unknown")]
        Unknown = 0,
        [ErrorCodes.StringValueAttribute("Request")]
        Request = 1,
        [ErrorCodes.StringValueAttribute("Report")]
        Report = 2,
        [ErrorCodes.StringValueAttribute("Undo")]
        Undo = 3,
        [ErrorCodes.StringValueAttribute("Preview")]
        Preview = 4,
    }
}

namespace VelriVia
{
    /// <summary>
    /// No explicit values, so these are 0 to 3 in declaration order. Inserting or reordering
    /// members changes the numbers behind any stored or passed values, and `TrustedStorage` is the
    /// default.
    /// </summary>
    public enum DeleteOption
    {
        TrustedStorage,
        Trials,
        PrivateData,
        ShortCode
    }
}

namespace VelriVia
{
    /// <summary>
    /// The attribute text differs from the member names. For example, `ELVAVEL_EVI_DAY` carries
    /// "Days", so display code should read the attribute rather than call `ToString()`.
    /// </summary>
    public enum ExpirationValidationIntervalEnum
    {
        [ErrorCodes.StringValueAttribute("Unknown")]
        ELVAVEL_EVI_UNKNOWN = 0,
        [ErrorCodes.StringValueAttribute("Days")]
        ELVAVEL_EVI_DAY = 1,
        [ErrorCodes.StringValueAttribute("Hours")]
        ELVAVEL_EVI_HOUR = 2,
        [ErrorCodes.StringValueAttribute("Minutes")]
        ELVAVEL_EVI_MINUTE = 3,
        [ErrorCodes.StringValueAttribute("Seconds")]
        ELVAVEL_EVI_SECOND = 4
    }
}

namespace VelriVia
{
    public interface IAdministration
    {
        /// <summary>
        /// The `DeleteOption` value selects which category is removed, and the result reports the
        /// outcome as a `bool`.
        /// </summary>
        bool Delete(DeleteOption option);

        /// <summary>
        /// Deletes just this ServerInstance off the device.
        /// </summary>
        void DeleteTrustedStorageServerInstance(LicenseServerInstance serverInstance);

        /// <summary>
        /// Deletes just the short-code credential with the specified templateId.
        /// </summary>
        void DeleteShortCode(int templateId);
    }
}

namespace VelriVia
{
    public interface ICapabilityRequestData
    {
        /// <summary>
        /// Returns a byte[] containing binary CapabilityRequest data
        /// </summary>
        byte[] ToArray();
    }
}

namespace VelriVia
{
    /// <summary>
    /// Inherits the virtual-machine and host-id members, so a response exposes those alongside the
    /// fields declared here.
    /// </summary>
    public interface ICapabilityResponse : IVirtualMachineInformation, IHostIdCollection
    {
        MessageTypeEnum Type { get; }

        /// <summary>
        /// Interval after which client should call back to license server for license renewal (Capability Report).
        /// </summary>
        uint RenewInterval { get; }

        string ServerName { get; }
        string ServerURI { get; }
        string BackupServerURI { get; }
        List<IResponseStatus> Status { get; }
        byte[] UUID { get; }
        string CorrelationId { get; }
        bool IsPreview { get; }
        bool ConfirmationRequestNeeded { get; }
        bool CloneSuspect { get; }
        LicenseServerInstance ServerInstance { get; }
        KeyValuePair<HostIdEnum, string> ServerId { get; }
        /// <summary>
        /// Nullable, so a response may carry no served time. Check `HasValue` before use.
        /// </summary>
        DateTime? ServedTime { get; }
        /// <summary>
        /// Exposed read-only, so consumers can inspect vendor entries but not add or remove them
        /// through this interface.
        /// </summary>
        ReadOnlyDictionary<string, object> VendorDictionary { get; }
        IFeatureCollection FeatureCollection { get; }
    }
}

namespace VelriVia
{
    /// <summary>
    /// `ICloneable.Clone` returns `object`, so a clone has to be cast back to this interface before
    /// `PartialFulfillment` can be read.
    /// </summary>
    public interface IDesiredFeatureOptions : ICloneable
    {
        bool PartialFulfillment
        {
            get;
            set;
        }
    }
}

namespace VelriVia
{
    public interface IDeviceInformation
    {
        string DeviceName
        {
            get;
            set;
        }

        string DeviceType
        {
            get;
            set;
        }

        string HostName
        {
            get;
            set;
        }

        string HostType
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike the name and type properties above, the UUID has no setter through this
        /// interface.
        /// </summary>
        byte[] UUID { get; }
        bool IsContainerized { get; }

        /// <summary>
        /// Takes a server instance, so the returned UUID can vary per instance and is separate from
        /// the device-wide `UUID`.
        /// </summary>
        byte[] GetServerInstanceUuid(LicenseServerInstance serverInstance);
    }
}

namespace VelriVia
{
    public interface IExtendedLicensingAttributes
    {
        string VendorString { get; }
        /// <summary>
        /// The issued, expiration and start dates are nullable, and any of them may be absent on a
        /// given license.
        /// </summary>
        DateTime? Issued { get; }
        DateTime? Expiration { get; }
        DateTime? StartDate { get; }
        bool IsPerpetual { get; }
        string Issuer { get; }
        string Notice { get; }
        string SerialNumber { get; }
        bool IsMetered { get; }
        bool IsMeteredReusable { get; }
        /// <summary>
        /// Both undo durations are nullable `TimeSpan` values, so absence is distinct from a zero
        /// interval.
        /// </summary>
        TimeSpan? MeteredUndoInterval { get; }
        TimeSpan? UndoIntervalRemaining { get; }
    }
}

namespace VelriVia
{
    public interface IFeatureInformation
    {
        string Name { get; }
        string Version { get; }
        /// <summary>
        /// `Count` is a `long`. `IsUncounted` is a separate flag, so callers should check it rather
        /// than infer it from the count.
        /// </summary>
        long Count { get; }
        bool IsUncounted { get; }
    }
}

namespace VelriVia
{
    public interface IFeatures
    {
        /// <summary>
        /// The result is a list of pairs rather than a dictionary, so the same `LicenseSourceType`
        /// can appear more than once.
        /// </summary>
        List<KeyValuePair<LicenseSourceType, IFeatureCollection>> GetFeatureCollection();
        IFeatureCollection GetFeatureCollection(LicenseSourceOption option);
        IFeatureCollection GetTrustedStorageFeatureCollection(LicenseServerInstance serverInstance);
        IFeatureCollection GetFeatureCollection(LicenseSourceOption option, bool diagnostic);
        IFeatureCollection GetTrustedStorageFeatureCollection(LicenseServerInstance serverInstance, bool diagnostic);
        IFeatureCollection GetFeatureCollection(string name);
        IFeatureCollection GetFeatureCollection(KeyValuePair<HostIdEnum, string> serverId);
        IFeatureCollection GetFeatureCollection(byte[] buffer);
        IFeatureCollection GetFeatureCollection(byte[] buffer, bool diagnostic);
        IFeatureCollection GetFeatureCollection(string certificateData, bool diagnostic);
        IFeatureCollection GetFeatureCollection(LicenseSourceType type, Stream dataStream);
        IFeatureCollection GetFeatureCollection(LicenseSourceType type, Stream dataStream, bool diagnostic);
        IFeatureCollection GetFeatureCollectionFromFile(LicenseSourceType type, string path);
        IFeatureCollection GetFeatureCollectionFromFile(LicenseSourceType type, string path, bool diagnostic);
        /// <summary>
        /// Besides returning the feature, this reports an index through the `out` parameter and
        /// takes a starting index into the collection.
        /// </summary>
        IFeature FindFeature(IFeatureCollection collection, string featureName, int startingIndex, out int featureIndex);
    }
}

namespace VelriVia
{
    public interface IInformationMessageData
    {
        /// <summary>
        /// Returns a byte[] containing binary CapabilityInformation data
        /// </summary>
        byte[] ToArray();
    }
}

namespace VelriVia
{
    public interface IInformationMessageOptions
    {
        bool AddExistingFeatures
        {
            get;
            set;
        }

        FeatureDataCollection FeatureUsage { get; }

        /// <summary>
        /// The usage time is nullable, so a usage entry can be added without a timestamp.
        /// </summary>
        void AddFeatureUsage(string featureName, string featureVersion, int featureCount, DateTime? time);

        Dictionary<string, object> VendorDictionary { get; }

        void AddVendorDictionaryItem(string key, string data);

        void AddVendorDictionaryItem(string key, int data);

        /// <summary>
        /// Settable here, unlike the read-only UUID on `IDeviceInformation`.
        /// </summary>
        byte[] UUID
        {
            get;
            set;
        }

        string HostId { get; }
        HostIdEnum? HostIdType { get; }
        LicenseServerInstance ServerInstance { get; }

        /// <summary>
        /// A three-state flag in which null is distinct from both `true` and `false`.
        /// </summary>
        bool? AddVmInfo
        {
            get;
            set;
        }
    }
}

namespace VelriVia
{
    /// <summary>
    /// Extends `IExtendedLicensingAttributes`, so every license also exposes the issue, expiry and
    /// metering details.
    /// </summary>
    public interface ILicense : IExtendedLicensingAttributes
    {
        string Name { get; }
        string Version { get; }
        long Count { get; }
        bool IsReturnable { get; }
        bool IsStale { get; }
        bool IsValid { get; }

        /// <summary>
        /// Both `ReturnLicense` and `ReleaseLicense` report their outcome as a `bool` rather than
        /// by throwing.
        /// </summary>
        bool ReturnLicense();

        bool ReleaseLicense();

        string RequestorID { get; }
        string AcquisitionID { get; }
    }
}

namespace VelriVia
{
    public interface ILicenseAcquisition
    {
        /// <summary>
        /// The shorter overloads below drop the version, the count or both from this full form.
        /// </summary>
        ILicense Acquire(string featurename, string version, long count);

        ILicense Acquire(string featurename, string version);

        ILicense Acquire(string featurename, long count);

        ILicense Acquire(string featurename);

        bool Return(ILicense license);

        bool Release(ILicense license);

        IFeatureInformation AvailableAcquisitionCount(string name, string version);

        ReadOnlyCollection<ILicense> Licenses();

        ReadOnlyCollection<ILicense> Licenses(string featureName);
    }
}

namespace VelriVia
{
    /// <summary>
    /// One object implements all of these interfaces, so a single manager instance serves
    /// acquisition, feature queries, trials, capabilities, device information and short codes.
    /// </summary>
    public interface ILicenseManager : ILicenseAcquisition, ILicenseSourceCollection, IWindbackDetection,
        ITrialLicenses, ICapabilities, IFeatures, ILicenseSourceProperties, IServerUpdateInformation, IDeviceInformation,
        IHostInformation, IHostIdCollection, IVirtualMachineInformation, IShortCode
    {
        void Reset();

        void ReturnAllLicenses();

        bool VMDetectionEnabled
        {
            // Set-only: callers can change the setting but cannot read it back through this
            // interface.
            set;
        }

        /// <summary>
        /// Takes the raw message bytes and reports their `MessageTypeEnum`, the same type used by
        /// `ICapabilityResponse.Type`.
        /// </summary>
        MessageTypeEnum MessageType(byte[] messageData);
    }
}
