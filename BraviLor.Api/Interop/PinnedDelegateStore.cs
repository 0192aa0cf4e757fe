using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BraviLor.Api.Interop;

/// <summary>Keeps delegates handed to the native side referenced, so they are never collected.</summary>
public sealed class PinnedDelegateStore
{
    private readonly List<Delegate> _delegates = new();

    public IntPtr PinDelegate(Delegate @delegate)
    {
        _delegates.Add(@delegate);
        return Marshal.GetFunctionPointerForDelegate(@delegate);
    }
}
