using System;
using Interop.Protocol;

namespace Interop
{
    internal abstract partial class CommandClientBase
    {
        /// <summary>
        /// This sends one command with a session handle and returns the boolean status from the
        /// reply.
        /// </summary>
        internal bool CheckHandle(IntPtr hFdSess)
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3776));
                // IntPtr.ToInt32 throws OverflowException in a 64-bit process when the value does
                // not fit in 32 bits, so only handles that fit in 32 bits can be sent. The wire
                // field is an unsigned 32-bit value.
                packed.SET_NCUINT((UInt32)hFdSess.ToInt32());
                // The request id is passed by ref so the transport can advance it for each call.
                // The reader is disposed when the single result has been read.
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                    return Convert.ToBoolean(dataCom.GET_result_NCBOOL());
            }   // auto dispose
        }

        internal bool SetHandleEnabled(IntPtr hHandle, bool bVal, IntPtr hFdSess)
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3780));
                packed.SET_NCUINT((UInt32)hHandle.ToInt32());
                // The flag goes on the wire as a single byte taken from one of two lookup codes,
                // not as the raw bool. Both branches must use the lookup pair that belongs to this
                // command.
                packed.SET_NCBYTE((byte)(bVal == true ? MessageCodes.Lookup(3788) : MessageCodes.Lookup(3784)));
                packed.SET_NCUINT((UInt32)hFdSess.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                    return Convert.ToBoolean(dataCom.GET_result_NCBOOL());
            }   // auto dispose
        }

        internal bool QueryHandle(IntPtr hFdSess)
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3792));
                packed.SET_NCUINT((UInt32)hFdSess.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                    return Convert.ToBoolean(dataCom.GET_result_NCBOOL());
            }   // auto dispose
        }

        internal bool ReleaseHandle(IntPtr hHandle)
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3796));
                packed.SET_NCUINT((UInt32)hHandle.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                    return Convert.ToBoolean(dataCom.GET_result_NCBOOL());
            }   // auto dispose
        }

        internal int GetHandleCount(IntPtr hHandle)
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3800));
                packed.SET_NCUINT((UInt32)hHandle.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                    return dataCom.GET_result_NCINT();
            }   // auto dispose
        }

        internal bool TryGetHandle(out IntPtr ptr, IntPtr hFdSess)
        {
            // The output is reset to zero first, so a failed call leaves IntPtr.Zero rather than a
            // stale value.
            ptr = IntPtr.Zero;
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3804));
                packed.SET_NCUINT((UInt32)hFdSess.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                {
                    bool result = Convert.ToBoolean(dataCom.GET_result_NCBOOL());
                    if (result)
                        ptr = new IntPtr((long)dataCom.GET_result_NCUINT());
                    return result;
                }
            }   // auto dispose
        }

        internal bool TryUpdateHandle(ref IntPtr ptr, IntPtr hFdSess)
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3808));
                // The handle passed in is sent as the current value and replaced only when the
                // reply reports success; on failure the caller keeps its original handle.
                packed.SET_NCUINT((UInt32)ptr.ToInt32());
                packed.SET_NCUINT((UInt32)hFdSess.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                {
                    bool result = Convert.ToBoolean(dataCom.GET_result_NCBOOL());
                    if (result)
                        ptr = new IntPtr((long)dataCom.GET_result_NCUINT());
                    return result;
                }
            }   // auto dispose
        }

        internal bool SetHandleEnabledChecked(IntPtr ptr, bool bVal, IntPtr hFdSess)
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3812));
                packed.SET_NCUINT((UInt32)ptr.ToInt32());
                // This command uses its own pair of lookup codes for true and false, separate from
                // the pair used by SetHandleEnabled.
                packed.SET_NCBYTE((byte)(bVal == true ? MessageCodes.Lookup(3820) : MessageCodes.Lookup(3816)));
                packed.SET_NCUINT((UInt32)hFdSess.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                    return Convert.ToBoolean(dataCom.GET_result_NCBOOL());
            }   // auto dispose
        }

        internal bool IsHandleOpen(IntPtr ptr)
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3824));
                packed.SET_NCUINT((UInt32)ptr.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                    return Convert.ToBoolean(dataCom.GET_result_NCBOOL());
            }   // auto dispose
        }

        internal bool SendNamedRequest(IntPtr hHandle, string name, int nIndex, IntPtr pData, IntPtr hFdSess)
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3828));
                packed.SET_NCUINT((UInt32)hHandle.ToInt32());
                // Arguments are packed in this order, handle, name, index, data pointer and
                // session, and the receiver reads them positionally, so their order must not
                // change.
                packed.SET_NCSTRING(name);
                packed.SET_NCINT(nIndex);
                // The data pointer is sent as a 32-bit number, not as the memory it points to, and
                // it is subject to the same 32-bit limit as the handles.
                packed.SET_NCUINT((UInt32)pData.ToInt32());
                packed.SET_NCUINT((UInt32)hFdSess.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                    return Convert.ToBoolean(dataCom.GET_result_NCBOOL());
            }   // auto dispose
        }

        internal IntPtr GetHandleValue(IntPtr hHandle)
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3832));
                packed.SET_NCUINT((UInt32)hHandle.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                    return new IntPtr((long)dataCom.GET_result_NCUINT());
            }   // auto dispose
        }

        internal IntPtr GetHandleAddress(IntPtr hHandle)
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3836));
                packed.SET_NCUINT((UInt32)hHandle.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                    return new IntPtr((long)dataCom.GET_result_NCUINT());
            }   // auto dispose
        }

        internal bool TryGetFlag(IntPtr hHandle, out bool bVal, IntPtr hFdSess)
        {
            // The default comes from a lookup code, and the value is read from the reply only when
            // the leading flag reports success. The reply carries two booleans in sequence, the
            // status first and then the value.
            bVal = MessageCodes.Lookup(3840) != 0;
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3844));
                packed.SET_NCUINT((UInt32)hHandle.ToInt32());
                packed.SET_NCUINT((UInt32)hFdSess.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                {
                    bool result = Convert.ToBoolean(dataCom.GET_result_NCBOOL());
                    if (result)
                        bVal = Convert.ToBoolean(dataCom.GET_result_NCBOOL());
                    return result;
                }
            }   // auto dispose
        }

        internal bool HasHandleFlag(IntPtr hHandle)
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3848));
                packed.SET_NCUINT((UInt32)hHandle.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                    return Convert.ToBoolean(dataCom.GET_result_NCBOOL());
            }   // auto dispose
        }

        internal bool IsHandleReady(IntPtr hHandle)
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3852));
                packed.SET_NCUINT((UInt32)hHandle.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                    return Convert.ToBoolean(dataCom.GET_result_NCBOOL());
            }   // auto dispose
        }

        internal bool IsHandleLocked(IntPtr hHandle)
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3856));
                packed.SET_NCUINT((UInt32)hHandle.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                    return Convert.ToBoolean(dataCom.GET_result_NCBOOL());
            }   // auto dispose
        }

        /// <summary>
        /// The request carries only the command number and no arguments.
        /// </summary>
        internal bool IsSessionActive()
        {
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3860));
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                    return Convert.ToBoolean(dataCom.GET_result_NCBOOL());
            }   // auto dispose
        }

        /// <summary>
        /// This requests a data buffer for a key id within a session and returns whether the reply
        /// succeeded.
        /// </summary>
        internal bool TryReadBuffer(uint nKeyID, out byte[] buffer, IntPtr hFdSess)
        {
            // On failure the buffer stays null, so callers must check the return value before
            // using it.
            buffer = null;
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3864));
                packed.SET_NCUINT(nKeyID);
                packed.SET_NCUINT((UInt32)hFdSess.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                {
                    bool result = Convert.ToBoolean(dataCom.GET_result_NCBOOL());
                    if (result)
                        buffer = dataCom.GET_result_ARRAY_NCBYTE24();
                    return result;
                }
            }   // auto dispose
        }

        /// <summary>
        /// This fetches six unsigned counters for a handle in one round trip.
        /// </summary>
        internal void ReadMetrics(IntPtr hHandle, out uint metric1, out uint metric2, out uint metric3, out uint metric4, out uint metric5, out uint metric6)
        {
            // The six outputs are given lookup values before the call so they are assigned on
            // every path, including when the call or a read throws; on normal return all six are
            // overwritten by the response.
            metric1 = (uint)MessageCodes.Lookup(3868);
            metric2 = (uint)MessageCodes.Lookup(3872);
            metric3 = (uint)MessageCodes.Lookup(3876);
            metric4 = (uint)MessageCodes.Lookup(3880);
            metric5 = (uint)MessageCodes.Lookup(3884);
            metric6 = (uint)MessageCodes.Lookup(3888);
            using (RequestWriter packed = new RequestWriter())
            {
                packed.SET_dispid((ushort)MessageCodes.Lookup(3892));
                packed.SET_NCUINT((UInt32)hHandle.ToInt32());
                using (ResponseReader dataCom = Transport.InvokeCallbackCOM(ref RequestId, packed.GET_param()))
                {
                    // This command has no leading success flag, so the six counters are read
                    // directly and in this fixed order; reordering these reads would swap the
                    // values.
                    metric1 = dataCom.GET_result_NCUINT();
                    metric2 = dataCom.GET_result_NCUINT();
                    metric3 = dataCom.GET_result_NCUINT();
                    metric4 = dataCom.GET_result_NCUINT();
                    metric5 = dataCom.GET_result_NCUINT();
                    metric6 = dataCom.GET_result_NCUINT();
                }
            }   // auto dispose
        }
    }
}
