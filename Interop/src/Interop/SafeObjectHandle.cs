/*
 * Owns a native object handle and releases it through Modules.FreeObject on disposal, unless it
 * was built with the flag that suppresses that release.
 */
using System;

namespace Interop
{
    internal sealed class SafeObjectHandle : SafeHandleBase
    {
        private bool m_fReleaseKeyOnlyWhenFlagIsSet;

        public SafeObjectHandle(ILicenseDetails details, IntPtr handle)
            : base(details)
        {
            SetHandle(handle);
        }

        public SafeObjectHandle(ILicenseDetails details, IntPtr handle, bool fReleaseKeyOnlyWhenFlagIsSet)
            : base(details)
        {
            SetHandle(handle);
            m_fReleaseKeyOnlyWhenFlagIsSet = fReleaseKeyOnlyWhenFlagIsSet;
        }

        protected override void Dispose(bool disposing)
        {
            // Returns at once when already marked disposed, skipping both the free and the base
            // step.
            if (Disposed)
            {
                return;
            }

            if (!IsInvalid && !IsClosed && !m_fReleaseKeyOnlyWhenFlagIsSet)
            {
                Features.Lock(
                    () => Modules.FreeObject(
                        ref handle,
                        disposing ? Features.ParentHandle.DangerousGetHandle() : IntPtr.Zero),
                    this);
            }

            SingletonHolder82.Invoke(this, disposing);
        }
    }
}
