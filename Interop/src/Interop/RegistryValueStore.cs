using System;
using System.Collections.Generic;

namespace Interop
{
    /// <summary>
    /// Provides access to the values stored under a key handle.
    /// </summary>
    sealed class RegistryValueStore : ClientBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryValueStore"/> class with the given key handle.
        /// </summary>
        /// <param name="licenseElement">Reference to the ELVAVEL capability container</param>
        /// <param name="handle">Handle of the key to use. <c>null</c> uses the default key.</param>
        internal RegistryValueStore(ILicenseDetails licenseElement, KeyHandle handle)
            : base(licenseElement)
        {
            // A null handle falls back to a new handle on DefaultRootKey, and an invalid one
            // throws. Either way the check happens before any value is read or written.
            AttachHandle(handle);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryValueStore"/> class with the default key handle.
        /// </summary>
        /// <param name="licenseElement">Reference to the ELVAVEL capability container</param>
        internal RegistryValueStore(ILicenseDetails licenseElement)
            : base(licenseElement)
        {
            // KeyHandleDefaults.Default passes through the same null and invalid checks as a
            // caller-supplied handle.
            AttachHandle(KeyHandleDefaults.Default);
        }

        /// <summary>
        /// Returns a value for the parameter with the specified name.
        /// </summary>
        /// <param name="name">Name of the parameter.</param>
        /// <returns>A <see cref="Boolean"/> value for the specified parameter name.</returns>
        internal bool ReadBool(string name)
        {
            var context = new RegistryValueStore.BoolReadContext();
            context.valueName = name;
            context.owner = this;
            // This seed remains only if the callback never runs. Otherwise the out argument in
            // ReadBoolValue overwrites it.
            context.Result = MessageCodes.GetCode(668) != 0;
            // Every native call goes through HandleRegistry.Execute with this store. The context
            // object turns the arguments into a parameterless bool callback, which reads
            // registryHandle and Features.Handle from owner at call time. The return of Execute is
            // ignored here, and the caller gets whatever Result holds afterwards.
            HandleRegistry.Execute(new HandleTracker.TrackerCallback(context.ReadBoolValue), this);
            return context.Result;
        }

        /// <summary>
        /// Deletes the value with the specified name.
        /// </summary>
        /// <param name="name">Name of the value.</param>
        /// <returns><c>true</c> if the operation succeeded.</returns>
        internal bool DeleteValue(string name)
        {
            var context = new RegistryValueStore.BoolDeleteContext();
            context.valueName = name;
            context.owner = this;
            return HandleRegistry.Execute(new HandleTracker.TrackerCallback(context.DeleteValueEntry), this);
        }

        /// <summary>
        /// Deletes the key with the specified index.
        /// </summary>
        /// <param name="index">Index of the key.</param>
        /// <returns><c>true</c> if the operation succeeded.</returns>
        internal bool DeleteKey(uint index)
        {
            var context = new RegistryValueStore.DeleteKeyContext();
            context.index = index;
            context.owner = this;
            return HandleRegistry.Execute(new HandleTracker.TrackerCallback(context.DeleteKeyEntry), this);
        }

        /// <summary>
        /// Gets the number of parameters in this capability.
        /// </summary>
        internal uint ValueCount
        {
            get
            {
                var context = new RegistryValueStore.CountContext();
                context.owner = this;
                context.count = (uint)MessageCodes.GetCode(672);
                HandleRegistry.Execute(new HandleTracker.TrackerCallback(context.QueryCount), this);
                // The count is not cached. Each read of ValueCount is a separate native call, and
                // its success flag is discarded.
                return context.count;
            }
        }

        /// <summary>
        /// Sets the string value with the specified name.
        /// </summary>
        /// <param name="name">Name of the value.</param>
        /// <param name="value">Value to store.</param>
        internal void WriteValue(string name, string value)
        {
            var context = new RegistryValueStore.StringWriteContext();
            context.valueName = name;
            context.value = value;
            context.owner = this;
            HandleRegistry.Execute(new HandleTracker.TrackerCallback(context.WriteStringEntry), this);
        }

        internal void WriteValue(string name, int value)
        {
            var context = new RegistryValueStore.IntWriteContext();
            context.valueName = name;
            context.value = value;
            context.owner = this;
            HandleRegistry.Execute(new HandleTracker.TrackerCallback(context.WriteIntEntry), this);
        }
        
        /// <summary>
        /// Returns the name and value of the parameter with the specified ID.
        /// </summary>
        /// <param name="index">ID of the parameter.</param>
        /// <param name="name">The name of the parameter, or <c>null</c> if it is empty.</param>
        /// <param name="value">The value of the parameter.</param>
        /// <returns><c>true</c> if the operation succeeded.</returns>
        internal bool ReadEntry(uint index, out string name, out int value)
        {
            bool result;
            var context = new RegistryValueStore.ReadEntryWithIntContext();
            context.index = index;
            context.owner = this;
            // These seeds survive only if the callback never runs. When it runs, the out arguments
            // in ReadIntEntry replace both.
            context.stringValue = CachedStringHolder.CachedText;
            context.intValue = MessageCodes.GetCode(676);
            result = HandleRegistry.Execute(new HandleTracker.TrackerCallback(context.ReadIntEntry), this);
            // An empty name from the native side becomes null, so callers test for null rather
            // than for empty.
            name = string.IsNullOrEmpty(context.stringValue) ? null : context.stringValue;
            value = context.intValue;
            return result;
        }

        internal bool ReadEntry(uint index, out string name, out string value)
        {
            bool result;
            var context = new RegistryValueStore.ReadEntryWithStringContext();
            context.index = index;
            context.owner = this;
            context.stringValue = CachedStringHolder.CachedText;
            context.extraValue = CachedStringHolder.CachedText;
            result = HandleRegistry.Execute(new HandleTracker.TrackerCallback(context.ReadStringEntry), this);
            name = string.IsNullOrEmpty(context.stringValue) ? null : context.stringValue;
            // As with the name, an empty value is reported as null instead of as an empty string.
            value = string.IsNullOrEmpty(context.extraValue) ? null : context.extraValue;
            return result;
        }

        /// <summary>
        /// Returns the type of the value of the parameter with the specified ID.
        /// </summary>
        /// <param name="index">ID of the parameter.</param>
        /// <returns>A <see cref="DictionaryValueTypeEnum"/> indicating the type of the value.</returns>
        internal VelriVia.DictionaryValueTypeEnum GetValueType(uint index)
        {
            var context = new RegistryValueStore.ValueTypeContext();
            context.index = index;
            context.owner = this;
            context.valueType = (uint)MessageCodes.GetCode(680);
            HandleRegistry.Execute(new HandleTracker.TrackerCallback(context.ReadValueType), this);
            return (VelriVia.DictionaryValueTypeEnum)context.valueType;
        }

        /// <summary>
        /// Returns the parameters of this capability in a dictionary.
        /// </summary>
        /// <returns>An <see cref="IDictionary{String,Object}"/> containing the parameters of this capability.</returns>
        internal Dictionary<string, object> ReadAllValues()
        {
            var values = new Dictionary<string, object>();
            // ValueCount makes a native query on every access. The loop bound below is therefore
            // read again on each pass, and entries added or removed by another caller during the
            // loop change how far it runs.
            if (ValueCount > (uint)MessageCodes.GetCode(684))
            {
                string name;
                int intValue;
                string stringValue;
                uint index = (uint)MessageCodes.GetCode(688);
                while (index < ValueCount)
                {
                    VelriVia.DictionaryValueTypeEnum valueType = GetValueType(index);
                    name = string.Empty;
                    // The type is dispatched relative to GetCode(692). Types that map to neither
                    // case are skipped without error, and the index still advances.
                    switch ((int)valueType - MessageCodes.GetCode(692))
                    {
                        case 1:
                            intValue = MessageCodes.GetCode(696);
                            // The success flag of ReadEntry is not checked. Only a non-empty name
                            // decides whether the entry is kept.
                            ReadEntry(index, out name, out intValue);
                            if (!string.IsNullOrEmpty(name))
                            {
                                // Dictionary.Add throws ArgumentException if two entries report
                                // the same name. Entries with a null or empty name never reach
                                // this line.
                                values.Add(name, intValue);
                            }
                            break;
                        case 0:
                            stringValue = string.Empty;
                            ReadEntry(index, out name, out stringValue);
                            if (!string.IsNullOrEmpty(name))
                            {
                                values.Add(name, stringValue);
                            }
                            break;
                    }
                    // The index advances for every entry, including those of a skipped type, so
                    // each position is visited once.
                    index += (uint)MessageCodes.GetCode(700);
                }
            }
            return values;
        }

        /// <summary>
        /// Returns the parameters of this capability in a dictionary.
        /// </summary>
        /// <returns>A <see cref="ReadOnlyDictionary"/> containing the parameters of this capability.</returns>
        internal VelriVia.ReadOnlyDictionary GetReadOnlyValues()
        {
            // The read-only view wraps a dictionary built on this call, so it is a snapshot and
            // does not track later writes or deletes.
            return SingletonHolder67.Apply(ReadAllValues());
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="RegistryValueStore"/> instance and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposal is handed to SingletonHolder58 with the same disposing flag, and no other
            // cleanup happens in this class.
            SingletonHolder58.Apply(this, disposing);
        }

        private void AttachHandle(KeyHandle handle)
        {
            if (handle == null)
            {
                // The null case ends here, and the fresh handle skips the IsInvalid check below.
                registryHandle = new KeyHandle(DefaultRootKey);
                return;
            }

            if (handle.IsInvalid)
            {
                // An invalid handle is rejected at construction, so later calls never pass it to
                // the native layer.
                throw SingletonHolder73.Apply(ErrorCodes.ValueFormatter.Format(IntegerBox.Lookup(1251)));
            }

            registryHandle = handle;
        }

        /// <summary>
        /// Each context class holds the arguments of one operation. Its method matches
        /// TrackerCallback, which takes no parameters and returns bool.
        /// </summary>
        private sealed class BoolReadContext
        {
            public bool Result;
            public RegistryValueStore owner;
            public string valueName;

            public bool ReadBoolValue()
            {
                // Result is passed as out, so the native read writes straight into the field that
                // ReadBool returns.
                return owner.Modules.ReadBool(NativeIntConverter.ToNativeInt(owner.registryHandle), valueName, out Result, NativeIntConverter.ToNativeInt(owner.Features.Handle));
            }
        }

        private sealed class BoolDeleteContext
        {
            public RegistryValueStore owner;
            public string valueName;

            public bool DeleteValueEntry()
            {
                return owner.Modules.DeleteValue(NativeIntConverter.ToNativeInt(owner.registryHandle), valueName, NativeIntConverter.ToNativeInt(owner.Features.Handle));
            }
        }

        private sealed class DeleteKeyContext
        {
            public RegistryValueStore owner;
            public uint index;

            public bool DeleteKeyEntry()
            {
                return owner.Modules.DeleteKey(NativeIntConverter.ToNativeInt(owner.registryHandle), index, NativeIntConverter.ToNativeInt(owner.Features.Handle));
            }
        }

        private sealed class CountContext
        {
            public uint count;
            public RegistryValueStore owner;

            public bool QueryCount()
            {
                return owner.Modules.QueryValueCount(NativeIntConverter.ToNativeInt(owner.registryHandle), out count, NativeIntConverter.ToNativeInt(owner.Features.Handle));
            }
        }

        private sealed class StringWriteContext
        {
            public RegistryValueStore owner;
            public string valueName;
            public string value;

            public bool WriteStringEntry()
            {
                return owner.Modules.SetString(NativeIntConverter.ToNativeInt(owner.registryHandle), valueName, value, NativeIntConverter.ToNativeInt(owner.Features.Handle));
            }
        }

        private sealed class IntWriteContext
        {
            public RegistryValueStore owner;
            public string valueName;
            public int value;

            public bool WriteIntEntry()
            {
                return owner.Modules.SetInt(NativeIntConverter.ToNativeInt(owner.registryHandle), valueName, value, NativeIntConverter.ToNativeInt(owner.Features.Handle));
            }
        }

        private sealed class ReadEntryWithIntContext
        {
            public string stringValue;
            public int intValue;
            public RegistryValueStore owner;
            public uint index;

            public bool ReadIntEntry()
            {
                return owner.Modules.EnumIntValue(NativeIntConverter.ToNativeInt(owner.registryHandle), index, out stringValue, out intValue, NativeIntConverter.ToNativeInt(owner.Features.Handle));
            }
        }

        private sealed class ReadEntryWithStringContext
        {
            public string stringValue;
            public string extraValue;
            public RegistryValueStore owner;
            public uint index;

            public bool ReadStringEntry()
            {
                return owner.Modules.EnumStringValue(NativeIntConverter.ToNativeInt(owner.registryHandle), index, out stringValue, out extraValue, NativeIntConverter.ToNativeInt(owner.Features.Handle));
            }
        }

        private sealed class ValueTypeContext
        {
            public uint valueType;
            public RegistryValueStore owner;
            public uint index;

            public bool ReadValueType()
            {
                return owner.Modules.QueryValueType(NativeIntConverter.ToNativeInt(owner.registryHandle), index, out valueType, NativeIntConverter.ToNativeInt(owner.Features.Handle));
            }
        }
    }
}
