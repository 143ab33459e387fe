/*
 * Lists the native handles under a parent provider handle by asking the native layer for a count,
 * then reading each handle by index. Both native calls go through Features.Lock with this instance
 * and receive the provider handle and Features.ParentHandle as native ints. Enumeration can end
 * before the count is reached, because a failed read or a zero handle stops it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Interop
{
    internal sealed class HandleCollection : ClientBase, IEnumerable<IntPtr>
    {
        public HandleCollection(ILicenseDetails details, SafeObjectHandle prov)
            : base(details)
        {
            m_parentProv = prov;
        }

        protected override void Dispose(bool fDisposing)
        {
            SingletonHolder58.Invoke(this, fDisposing);
        }

        internal uint HandleCount
        {
            get
            {
                // Starts from code 756 and is returned unchanged if the lambda never runs, because
                // the result of Features.Lock is ignored.
                uint count = (uint)MessageCodes.GetCode(756);

                Features.Lock(
                    () => Modules.GetCount(
                        NativeIntConverter.ToNativeInt(m_parentProv),
                        out count,
                        NativeIntConverter.ToNativeInt(Features.ParentHandle)),
                    this);

                return count;
            }
        }

        /// <summary>
        /// nextHandle stays zero when the locked read fails, and the result then comes from code 760
        /// instead of 764.
        /// </summary>
        bool TryReadNextHandle(out IntPtr nextHandle, uint requestCount)
        {
            nextHandle = IntPtr.Zero;
            IntPtr handle = IntPtr.Zero;

            // The lambda writes into the captured local, and nextHandle is set from it only after
            // the locked call reports success.
            if (!Features.Lock(
                () => Modules.ReadNext(
                    NativeIntConverter.ToNativeInt(m_parentProv),
                    out handle,
                    requestCount,
                    NativeIntConverter.ToNativeInt(Features.ParentHandle)),
                this))
            {
                return (MessageCodes.GetCode(760) != 0);
            }

            nextHandle = handle;
            return (MessageCodes.GetCode(764) != 0);
        }

        public IEnumerator<IntPtr> GetEnumerator()
        {
            // Read once, so the loop bound does not follow later changes; each index is passed to
            // ReadNext as the request count.
            int total = (int)HandleCount;
            if (total <= MessageCodes.GetCode(4548))
            {
                yield break;
            }

            for (int index = MessageCodes.GetCode(4552); index < total; index += MessageCodes.GetCode(4568))
            {
                IntPtr nextHandle = IntPtr.Zero;
                if (!TryReadNextHandle(out nextHandle, (uint)index) ||
                    !IntPtrInequalityComparer.IsIntPtrNotEqual(nextHandle, IntPtr.Zero))
                {
                    yield break;
                }

                yield return nextHandle;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return SingletonHolder54.Invoke(this);
        }
    }
}
