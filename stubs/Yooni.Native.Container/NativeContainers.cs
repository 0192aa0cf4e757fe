// Stand-in for the Yooni.Native.Container library (not served by the registry): the two blittable
// containers that cross the native boundary.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Yooni.Native.Container;

/// <summary>Up to 256 bytes of UTF-8 text and its length in bytes, passed by value.</summary>
[StructLayout(LayoutKind.Sequential)]
public unsafe struct NativeString256
{
    public const int Capacity = 256;
    private fixed byte _bytes[Capacity];
    private int _length;

    /// <summary>Text longer than 256 bytes of UTF-8 is cut at that size.</summary>
    public NativeString256(string value)
    {
        var utf8 = Encoding.UTF8.GetBytes(value);
        _length = Math.Min(utf8.Length, Capacity);
        fixed (byte* bytes = _bytes)
            utf8.AsSpan(0, _length).CopyTo(new Span<byte>(bytes, Capacity));
    }

    public readonly int Length => _length;

    public override readonly string ToString()
    {
        fixed (byte* bytes = _bytes)
            return Encoding.UTF8.GetString(bytes, _length);
    }
}

/// <summary>
/// A pointer and a length over native memory, passed by value to the native side, which reads it.
/// The owner that made it frees it with Dispose.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public readonly unsafe struct NativeList<T> : IDisposable where T : unmanaged
{
    public readonly T* Data;
    public readonly int Length;

    public NativeList(ReadOnlySpan<T> items)
    {
        Data = (T*)NativeMemory.Alloc((nuint)Math.Max(items.Length, 1), (nuint)sizeof(T));
        Length = items.Length;
        items.CopyTo(new Span<T>(Data, Length));
    }

    public ReadOnlySpan<T> AsSpan() => new(Data, Length);

    public void Dispose() => NativeMemory.Free(Data);
}
