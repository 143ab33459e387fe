using System;
using System.Linq;

namespace Interop
{
    abstract partial class CommandClientBase
    {
        /// <summary>
        /// Reads one signed 32-bit value for a handle. On failure, value keeps the preset from
        /// MessageCodes and the method returns false.
        /// </summary>
        internal bool TryGetInt32(IntPtr handle, out int value, IntPtr error)
        {
            value = MessageCodes.GetValue(2740);
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                // Each request starts with a 16-bit command code, followed by 32-bit handle fields
                // in a fixed order.
                request.WriteUInt16((ushort)MessageCodes.GetValue(2744));
                request.WriteUInt32((uint)handle.ToInt32());
                request.WriteUInt32((uint)error.ToInt32());
                // RequestId is passed by ref, so Send can read and change the shared request
                // counter. Disposing the response ends the exchange even when nothing is read from
                // it.
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    // The payload is only read when the status is true, because on failure it is
                    // not read at all.
                    bool success = Convert.ToBoolean(response.ReadStatus());
                    if (success)
                    {
                        value = response.ReadInt32();
                    }

                    return success; 
                }
            }
        }

        /// <summary>
        /// Returns the string the service sends for this handle, with no status check. Any failure
        /// handling is left to the reader.
        /// </summary>
        internal string GetStringProperty(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2748));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    return response.ReadString();
                }
            }
        }

        internal string GetDescription(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2752));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    return response.ReadString();
                }
            }
        }

        internal string GetLabel(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2756));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    return response.ReadString();
                }
            }
        }

        internal string GetPath(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2760));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    return response.ReadString();
                }
            }
        }

        internal string GetVersion(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2764));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    return response.ReadString();
                }
            }
        }

        internal string GetKeyName(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2768));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    return response.ReadString();
                }
            }
        }

        /// <summary>
        /// The returned 32-bit value is widened through long, so a value such as 0x80000000 becomes
        /// 2147483648 rather than a negative pointer.
        /// </summary>
        internal System.IntPtr GetHandle(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2772));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    // The cast to long before building the IntPtr keeps the unsigned value from
                    // being read as negative.
                    return new System.IntPtr((long)response.ReadUInt32());
                }
            }
        }

        // four bytes to identify an int
        internal int GetCount(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2776));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    return response.ReadInt32();
                }
            }
        }

        /// <summary>
        /// Returns a 32-bit address for the handle, widened the same way as in GetHandle.
        /// </summary>
        internal System.IntPtr GetBaseAddress(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2780));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    return new System.IntPtr((long)response.ReadUInt32());
                }
            }
        }

        internal System.IntPtr GetLimitAddress(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2784));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    return new System.IntPtr((long)response.ReadUInt32());
                }
            }
        }

        /// <summary>
        /// The handle is both input and output. On failure the caller's handle is left unchanged,
        /// and on success it is replaced by the value the service returns.
        /// </summary>
        internal bool TryReplaceHandle(ref System.IntPtr handle, IntPtr error)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2788));
                request.WriteUInt32((uint)handle.ToInt32());
                request.WriteUInt32((uint)error.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    bool success = Convert.ToBoolean(response.ReadStatus());
                    if (success)
                    {
                        // This overwrites the incoming handle only after a successful status.
                        handle = new System.IntPtr((long)response.ReadUInt32());
                    }

                    return success;
                }
            }
        }

        /// <summary>
        /// Sends a source handle with a byte payload and gets back a new handle. The handle stays
        /// zero unless the service reports success.
        /// </summary>
        internal bool TryInvokeWithData(out System.IntPtr handle, IntPtr source, byte[] data, IntPtr error)
        {
            handle = IntPtr.Zero;
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                // The field order here (command code, source, data, error) is the layout the
                // service reads, so the data must stay between the two handles.
                request.WriteUInt16((ushort)MessageCodes.GetValue(2792));
                request.WriteUInt32((uint)source.ToInt32());
                request.WriteBytes(data);
                request.WriteUInt32((uint)error.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    bool success = Convert.ToBoolean(response.ReadStatus());
                    if (success)
                    {
                        handle = new System.IntPtr((long)response.ReadUInt32());
                    }

                    return success;
                }
            }
        }
        
        /// <summary>
        /// Asks for one indexed entry of a handle and returns three fields: an integer status, a
        /// text and an integer detail. All three keep their preset values when the status reports
        /// failure.
        /// </summary>
        internal bool TryQueryDetails(IntPtr handle, uint index, out int status, out string text, out int detail, IntPtr error)
        {
            // The outputs are preset before anything is sent, so a failed call or a thrown
            // exception never leaves them unassigned for the caller.
            status = MessageCodes.GetValue(2796);
            text = null;
            detail = MessageCodes.GetValue(2800);
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2804));
                request.WriteUInt32((uint)handle.ToInt32());
                request.WriteUInt32(index);
                request.WriteUInt32((uint)error.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    // The reply carries the status first and the payload only after it. No field
                    // may be read before the status, and none on failure, or the reader would
                    // misread or run past the reply.
                    bool success = Convert.ToBoolean(response.ReadStatus());
                    if (success)
                    {
                        // The three reads must keep this order (int, string, int), since the reply
                        // is read one field at a time from the front.
                        status = response.ReadInt32();
                    }
                    
                    if (success)
                    {
                        text = response.ReadString();
                    }
                    
                    if (success)
                    {
                        detail = response.ReadInt32();
                    }

                    return success;
                }
            }
        }

        internal System.IntPtr GetAddress(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2808));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    return new System.IntPtr((long)response.ReadUInt32());
                }
            }
        }

        /// <summary>
        /// On failure, flags keep the value preset from MessageCodes.
        /// </summary>
        internal bool TryGetFlags(IntPtr handle, out UInt32 flags, IntPtr error)
        {
            flags = (uint)MessageCodes.GetValue(2812);
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2816));
                request.WriteUInt32((uint)handle.ToInt32());
                request.WriteUInt32((uint)error.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    bool success = Convert.ToBoolean(response.ReadStatus());
                    if (success)
                    {
                        flags = response.ReadUInt32();
                    }

                    return success;
                }
            }
        }

        internal System.IntPtr GetPointer(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2820));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    return new System.IntPtr((long)response.ReadUInt32());
                }
            }
        }

        internal uint GetFlags(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2824));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    return response.ReadUInt32();
                }
            }
        }

        internal uint GetSize(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2828));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    return response.ReadUInt32();
                }
            }
        }

        internal string GetTag(IntPtr handle)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2832));
                request.WriteUInt32((uint)handle.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    return response.ReadString();
                }
            }
        }

        /// <summary>
        /// Reads two strings in the order first, then second. Both stay null unless the status
        /// reports success.
        /// </summary>
        internal bool TryGetNames(IntPtr handle, out string first, out string second, IntPtr error)
        {
            first = null;
            second = null;
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2836));
                request.WriteUInt32((uint)handle.ToInt32());
                request.WriteUInt32((uint)error.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    bool success = Convert.ToBoolean(response.ReadStatus());
                    if (success)
                    {
                        // The order of these two reads must match the order of the strings in the
                        // reply.
                        first = response.ReadString();
                    }
                    
                    if (success)
                    {
                        second = response.ReadString();
                    }

                    return success;
                }
            }
        }

        /// <summary>
        /// On success, data is whatever ReadBytes returns. On failure it stays null, so callers
        /// must check the return value before using it.
        /// </summary>
        internal bool TryGetBytes(IntPtr handle, out byte[] data, IntPtr error)
        {
            data = null;
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2840));
                request.WriteUInt32((uint)handle.ToInt32());
                request.WriteUInt32((uint)error.ToInt32());
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                    bool success = Convert.ToBoolean(response.ReadStatus());
                    if (success)
                    {
                        data = response.ReadBytes();
                    }

                    return success;
                }
            }
        }

        /// <summary>
        /// Sends a one-byte on/off field after the handle. The reply is opened and disposed but
        /// never read, so no result or status reaches the caller.
        /// </summary>
        internal void SetEnabled(IntPtr handle, bool enabled)
        {
            using (Protocol.RequestWriter request = new Protocol.RequestWriter())
            {
                request.WriteUInt16((ushort)MessageCodes.GetValue(2844));
                request.WriteUInt32((uint)handle.ToInt32());
                // The byte value for each state comes from MessageCodes, not from a plain 0 or 1
                // cast of the bool.
                request.WriteByte((byte)(enabled ? MessageCodes.GetValue(2852) : MessageCodes.GetValue(2848)));
                // The empty using block still waits for the reply and disposes it, which keeps the
                // exchange complete before the method returns.
                using (Protocol.ResponseReader response = Transport.Send(ref RequestId, request.ToArray()))
                {
                }
            }
        }
    }
}
