// Stand-in for the licensing SDK, which is not part of this source: its trusted storage, one file
// under the storage path holding the last time seen and the private data slots. Without a storage
// path it is kept in memory only.
using System;
using System.Collections.Generic;
using System.IO;

namespace VelriVia
{
    internal sealed class TrustedStorage : IPrivateDataSource
    {
        static readonly object Sync = new object();

        readonly string _file;

        DateTime? _lastSeen;

        Dictionary<uint, byte[]> _slots = new Dictionary<uint, byte[]>();

        public TrustedStorage(string storagePath)
        {
            _file = storagePath == null ? null : Path.Combine(storagePath, "trusted.dat");
        }

        public byte[] this[uint slot]
        {
            get
            {
                lock (Sync)
                {
                    Load();
                    return _slots.TryGetValue(slot, out var data) ? data : null;
                }
            }
            set
            {
                lock (Sync)
                {
                    Load();
                    _slots[slot] = value;
                    Store();
                }
            }
        }

        public DateTime? LastSeen
        {
            get
            {
                lock (Sync)
                {
                    Load();
                    return _lastSeen;
                }
            }
            set
            {
                lock (Sync)
                {
                    Load();
                    _lastSeen = value;
                    Store();
                }
            }
        }

        /// <summary>
        /// Layout: last-seen ticks (0 for none), slot count, then each slot number, length and bytes
        /// (length -1 for null).
        /// </summary>
        void Load()
        {
            if (_file == null || !File.Exists(_file))
                return;

            using var reader = new BinaryReader(File.OpenRead(_file));
            var ticks = reader.ReadInt64();
            _lastSeen = ticks == 0 ? null : new DateTime(ticks, DateTimeKind.Utc);
            _slots = new Dictionary<uint, byte[]>();
            for (var n = reader.ReadInt32(); n > 0; --n)
            {
                var slot = reader.ReadUInt32();
                var length = reader.ReadInt32();
                _slots[slot] = length < 0 ? null : reader.ReadBytes(length);
            }
        }

        void Store()
        {
            if (_file == null)
                return;

            using var writer = new BinaryWriter(File.Create(_file));
            writer.Write(_lastSeen?.Ticks ?? 0);
            writer.Write(_slots.Count);
            foreach (var (slot, data) in _slots)
            {
                writer.Write(slot);
                writer.Write(data?.Length ?? -1);
                if (data != null)
                    writer.Write(data);
            }
        }
    }
}
