/*
 * Wraps a native handle that is opened at construction by running the Api's Open through the
 * tracker's Execute with the tracker's parent handle, and closed on Dispose by running Close
 * through Execute. A ReleaseState object carries the owner and the disposing flag into that
 * callback, and a successful close marks the handle invalid.
 */
using System;

namespace Interop
{
    internal sealed class SafeNativeHandle : SafeHandleBase
    {
        internal SafeNativeHandle(ILicenseDetails details) : base(details)
        {
            this.Initialize();
        }

        private void Initialize()
        {
            this.Tracker.Execute(new HandleTracker.TrackerCallback(this.OpenNative), this);
        }

        protected override void Dispose(bool disposing)
        {
            SafeNativeHandle.ReleaseState state = new SafeNativeHandle.ReleaseState();
            state.IsDisposing = disposing;
            state.Owner = this;
            // A detached instance returns here, so neither Close nor DisposeBase runs.
            if (this.IsDetached)
                return;
            if (!this.IsInvalid && !this.IsClosed)
                this.Tracker.Execute(new HandleTracker.TrackerCallback(state.ReleaseNative), this);
            SingletonHolder82.DisposeBase(this, state.IsDisposing);
        }

        private bool OpenNative()
        {
            return this.Api.Open(out this.handle, NativeIntConverter.ToNativeInt(this.Tracker.ParentHandle));
        }

        private sealed class ReleaseState
        {
            public SafeNativeHandle Owner;

            public bool IsDisposing;

            public bool ReleaseNative()
            {
                // The parent's raw handle is passed only when disposing; when disposing is false,
                // IntPtr.Zero is passed instead.
                bool closed = this.Owner.Api.Close(ref this.Owner.handle, this.IsDisposing ? this.Owner.Tracker.ParentHandle.DangerousGetHandle() : IntPtr.Zero);
                if (closed)
                {
                    this.Owner.SetHandleAsInvalid();
                }
                return closed;
            }
        }
    }
}
