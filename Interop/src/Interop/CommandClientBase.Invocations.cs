using System;

namespace Interop {
    internal abstract partial class CommandClientBase {
        internal Boolean InvokeWithStatusAndValue(System.IntPtr handle, System.IntPtr sessionHandle, Byte[] data, out Boolean status, out UInt32 value, System.IntPtr errorHandle) {
            // Outputs get their defaults before any I/O, so a caller sees them set even when the
            // call fails or the transport throws.
            status = (MessageCodes.GetCode(2552) != 0);
            value = (UInt32)(MessageCodes.GetCode(2556));
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2560)));
                // Request fields go out in a fixed order that the service decodes positionally.
                // Adding, removing or reordering a write changes the message format. On a 64-bit
                // process, ToInt32 throws OverflowException for a handle that does not fit in 32
                // bits.
                writer.WriteUInt32((UInt32)handle.ToInt32());
                writer.WriteUInt32((UInt32)sessionHandle.ToInt32());
                writer.WriteBytes(data);
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                // RequestId is passed by reference so the transport can advance it per call.
                // Concurrent callers share this field.
                using (Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray())) {
                    // The response starts with one status byte, and any nonzero value counts as
                    // success. The remaining fields exist only on success, so nothing further is
                    // read on failure.
                    Boolean success = Convert.ToBoolean(reader.ReadByte());
                    if (success) {
                        // Read order must match the response layout: the status byte first, then
                        // the 32-bit value. Swapping these two reads would misalign every later
                        // field.
                        status = Convert.ToBoolean(reader.ReadByte());
                    }

                    // This is a separate success check, but it still has to run after the status
                    // byte is read, because that byte comes first on the wire.
                    if (success) {
                        value = reader.ReadUInt32();
                    }

                    return success;
                }
            }
        }

        internal Boolean InvokeWithBuffer(System.IntPtr handle, System.IntPtr sessionHandle, Byte[] data, System.IntPtr objectHandle, System.IntPtr errorHandle) {
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2564)));
                writer.WriteUInt32((UInt32)handle.ToInt32());
                writer.WriteUInt32((UInt32)sessionHandle.ToInt32());
                writer.WriteBytes(data);
                writer.WriteUInt32((UInt32)objectHandle.ToInt32());
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                // The try/finally with a null check disposes the reader just as a using block
                // would. The reader is released even if reading the status byte throws.
                Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray());
                try {
                    return Convert.ToBoolean(reader.ReadByte());
                }
                finally {
                    if (reader != null) {
                        reader.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Sends two handles plus the error handle and returns only the success flag.
        /// </summary>
        internal Boolean InvokeWithTwoHandles(System.IntPtr handle, System.IntPtr objectHandle, System.IntPtr errorHandle) {
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2568)));
                writer.WriteUInt32((UInt32)handle.ToInt32());
                writer.WriteUInt32((UInt32)objectHandle.ToInt32());
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                using (Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray())) {
                    return Convert.ToBoolean(reader.ReadByte());
                }
            }
        }

        /// <summary>
        /// Same wire layout as InvokeWithTwoHandles, sent under a different operation code.
        /// </summary>
        internal Boolean InvokeWithTwoHandlesDisposing(System.IntPtr handle, System.IntPtr objectHandle, System.IntPtr errorHandle) {
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2572)));
                writer.WriteUInt32((UInt32)handle.ToInt32());
                writer.WriteUInt32((UInt32)objectHandle.ToInt32());
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray());
                try {
                    return Convert.ToBoolean(reader.ReadByte());
                }
                finally {
                    if (reader != null) {
                        reader.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// The smallest request form: operation code, one handle and the error handle. Only the
        /// success flag comes back.
        /// </summary>
        internal Boolean InvokeWithHandle(System.IntPtr handle, System.IntPtr errorHandle) {
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2576)));
                writer.WriteUInt32((UInt32)handle.ToInt32());
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray());
                try {
                    return Convert.ToBoolean(reader.ReadByte());
                }
                finally {
                    if (reader != null) {
                        reader.Dispose();
                    }
                }
            }
        }

        internal Boolean InvokeWithHandleOut(System.IntPtr handle, out IntPtr resultHandle, System.IntPtr errorHandle) {
            // On failure the caller gets IntPtr.Zero rather than a stale value.
            resultHandle = System.IntPtr.Zero;
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2580)));
                writer.WriteUInt32((UInt32)handle.ToInt32());
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                using (Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray())) {
                    Boolean success = Convert.ToBoolean(reader.ReadByte());
                    if (success) {
                        // The value is widened to Int64 before building the IntPtr, so a 32-bit
                        // value above 0x7FFFFFFF stays positive; for example, 0x80000000 becomes
                        // 2147483648 rather than a negative number. In a 32-bit process, the
                        // IntPtr constructor throws OverflowException for such values.
                        resultHandle = new System.IntPtr((Int64)(reader.ReadUInt32()));
                    }

                    return success;
                }
            }
        }

        internal Boolean InvokeWithStringArgsOut(System.IntPtr handle, System.IntPtr parentHandle, System.String key, System.String text, out Int32 result, System.IntPtr errorHandle) {
            // The result keeps this default unless the service reports success.
            result = MessageCodes.GetCode(2584);
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2588)));
                writer.WriteUInt32((UInt32)handle.ToInt32());
                writer.WriteUInt32((UInt32)parentHandle.ToInt32());
                // Strings are encoded by the writer in key-then-text order, and the service reads
                // them in that same order.
                writer.WriteString(key);
                writer.WriteString(text);
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                using (Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray())) {
                    Boolean success = Convert.ToBoolean(reader.ReadByte());
                    if (success) {
                        result = reader.ReadInt32();
                    }

                    return success;
                }
            }
        }

        /// <summary>
        /// The returned value is unsigned, and the preset default is kept when the call fails.
        /// </summary>
        internal Boolean InvokeWithUintOut(System.IntPtr handle, System.IntPtr sessionHandle, System.IntPtr objectHandle, out UInt32 result, System.IntPtr errorHandle) {
            result = (UInt32)(MessageCodes.GetCode(2592));
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2596)));
                writer.WriteUInt32((UInt32)handle.ToInt32());
                writer.WriteUInt32((UInt32)sessionHandle.ToInt32());
                writer.WriteUInt32((UInt32)objectHandle.ToInt32());
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                using (Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray())) {
                    Boolean success = Convert.ToBoolean(reader.ReadByte());
                    if (success) {
                        result = reader.ReadUInt32();
                    }

                    return success;
                }
            }
        }

        /// <summary>
        /// Signed counterpart of InvokeWithUintOut, with the same request layout and a different
        /// operation code.
        /// </summary>
        internal Boolean InvokeWithIntOut(System.IntPtr handle, System.IntPtr sessionHandle, System.IntPtr objectHandle, out Int32 result, System.IntPtr errorHandle) {
            result = MessageCodes.GetCode(2600);
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2604)));
                writer.WriteUInt32((UInt32)handle.ToInt32());
                writer.WriteUInt32((UInt32)sessionHandle.ToInt32());
                writer.WriteUInt32((UInt32)objectHandle.ToInt32());
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                using (Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray())) {
                    Boolean success = Convert.ToBoolean(reader.ReadByte());
                    if (success) {
                        result = reader.ReadInt32();
                    }

                    return success;
                }
            }
        }

        internal System.String ReadStringResult(System.IntPtr handle) {
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2608)));
                writer.WriteUInt32((UInt32)handle.ToInt32());
                Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray());
                try {
                    // This response has no leading success byte; the whole payload is read as one
                    // string. Any failure must come through as an exception from the transport or
                    // the reader.
                    return reader.ReadString();
                }
                finally {
                    if (reader != null) {
                        reader.Dispose();
                    }
                }
            }
        }

        internal System.String ReadStringResultAlt(System.IntPtr handle) {
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2612)));
                writer.WriteUInt32((UInt32)handle.ToInt32());
                Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray());
                try {
                    // Same layout as ReadStringResult, differing only in the operation code sent.
                    return reader.ReadString();
                }
                finally {
                    if (reader != null) {
                        reader.Dispose();
                    }
                }
            }
        }

        internal Boolean ReadBytes(System.IntPtr handle, System.IntPtr sessionHandle, out Byte[] bytes, System.IntPtr errorHandle) {
            // Bytes stay null on failure, so callers must check the return value before using the
            // buffer.
            bytes = null;
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2616)));
                writer.WriteUInt32((UInt32)handle.ToInt32());
                writer.WriteUInt32((UInt32)sessionHandle.ToInt32());
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                using (Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray())) {
                    Boolean success = Convert.ToBoolean(reader.ReadByte());
                    if (success) {
                        // The buffer length is taken from the response itself, so the result may
                        // be empty on a successful call.
                        bytes = reader.ReadBytes();
                    }

                    return success;
                }
            }
        }

        internal Boolean InvokeWithBytesHandleOut(out IntPtr objectHandle, System.IntPtr sessionHandle, Byte[] data, System.IntPtr errorHandle) {
            objectHandle = System.IntPtr.Zero;
            // The writer is disposed in the finally block, which behaves the same as the using
            // blocks elsewhere.
            Protocol.RequestWriter writer = new Protocol.RequestWriter();
            try {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2620)));
                // This request carries no leading handle; the session handle is the first field
                // after the operation code.
                writer.WriteUInt32((UInt32)sessionHandle.ToInt32());
                writer.WriteBytes(data);
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                using (Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray())) {
                    Boolean success = Convert.ToBoolean(reader.ReadByte());
                    if (success) {
                        objectHandle = new System.IntPtr((Int64)(reader.ReadUInt32()));
                    }

                    return success;
                }
            }
            finally {
                if (writer != null) {
                    writer.Dispose();
                }
            }
        }

        /// <summary>
        /// Same layout as InvokeWithBytesHandleOut, differing only in the operation code.
        /// </summary>
        internal Boolean InvokeWithBytesHandleOutAlt(out IntPtr objectHandle, System.IntPtr sessionHandle, Byte[] data, System.IntPtr errorHandle) {
            objectHandle = System.IntPtr.Zero;
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2624)));
                writer.WriteUInt32((UInt32)sessionHandle.ToInt32());
                writer.WriteBytes(data);
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                using (Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray())) {
                    Boolean success = Convert.ToBoolean(reader.ReadByte());
                    if (success) {
                        objectHandle = new System.IntPtr((Int64)(reader.ReadUInt32()));
                    }

                    return success;
                }
            }
        }

        /// <summary>
        /// Sends only the session and error handles, and on success receives a new handle.
        /// </summary>
        internal Boolean InvokeWithHandleResult(out IntPtr objectHandle, System.IntPtr sessionHandle, System.IntPtr errorHandle) {
            objectHandle = System.IntPtr.Zero;
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2628)));
                writer.WriteUInt32((UInt32)sessionHandle.ToInt32());
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                using (Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray())) {
                    Boolean success = Convert.ToBoolean(reader.ReadByte());
                    if (success) {
                        objectHandle = new System.IntPtr((Int64)(reader.ReadUInt32()));
                    }

                    return success;
                }
            }
        }

        internal Boolean InvokeWithRefHandle(ref IntPtr objectHandle, System.IntPtr errorHandle) {
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2632)));
                // The handle is both sent and replaced. The caller's value changes only on
                // success; on failure, it keeps the handle it passed in.
                writer.WriteUInt32((UInt32)objectHandle.ToInt32());
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                using (Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray())) {
                    Boolean success = Convert.ToBoolean(reader.ReadByte());
                    if (success) {
                        // Widened through Int64 like the other returned handles, so the sign is
                        // never extended.
                        objectHandle = new System.IntPtr((Int64)(reader.ReadUInt32()));
                    }

                    return success;
                }
            }
        }

        /// <summary>
        /// The input handle is left untouched; the result comes back through a separate output that
        /// defaults to zero.
        /// </summary>
        internal Boolean InvokeWithHandleAndResult(System.IntPtr objectHandle, out IntPtr resultHandle, System.IntPtr errorHandle) {
            resultHandle = System.IntPtr.Zero;
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2636)));
                writer.WriteUInt32((UInt32)objectHandle.ToInt32());
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray());
                try {
                    Boolean success = Convert.ToBoolean(reader.ReadByte());
                    if (success) {
                        resultHandle = new System.IntPtr((Int64)(reader.ReadUInt32()));
                    }

                    return success;
                }
                finally {
                    if (reader != null) {
                        reader.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Same layout as InvokeWithHandleResult, sent under a different operation code.
        /// </summary>
        internal Boolean InvokeWithHandleOutResult(out IntPtr objectHandle, System.IntPtr sessionHandle, System.IntPtr errorHandle) {
            objectHandle = System.IntPtr.Zero;
            using (Protocol.RequestWriter writer = new Protocol.RequestWriter()) {
                writer.WriteUInt16((UInt16)(MessageCodes.GetCode(2640)));
                writer.WriteUInt32((UInt32)sessionHandle.ToInt32());
                writer.WriteUInt32((UInt32)errorHandle.ToInt32());
                using (Protocol.ResponseReader reader = Transport.Call(ref RequestId, writer.ToArray())) {
                    Boolean success = Convert.ToBoolean(reader.ReadByte());
                    if (success) {
                        objectHandle = new System.IntPtr((Int64)(reader.ReadUInt32()));
                    }

                    return success;
                }
            }
        }
    }
}
