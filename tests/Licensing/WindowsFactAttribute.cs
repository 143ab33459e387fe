using System;

namespace Tests.Licensing;

// ActivationID keeps its value through DPAPI (ProtectedData), which exists on Windows only.
public sealed class WindowsFactAttribute : FactAttribute
{
    public WindowsFactAttribute()
    {
        if (!OperatingSystem.IsWindows())
            Skip = "ActivationID needs DPAPI, which runs on Windows only";
    }
}
