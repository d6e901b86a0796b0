// Stand-in for the native start-up part of the Godot 4 C# API (assembly GodotSharp): how the engine
// hands over its native library and callbacks.
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Godot.NativeInterop;

public enum godot_bool : byte
{
    False = 0,
    True = 1
}

public static class Marshaling
{
    public static godot_bool ToGodotBool(this bool value) => value ? godot_bool.True : godot_bool.False;
}

public class GodotDllImportResolver
{
    private const string EngineLibraryName = "godot";

    private readonly IntPtr _engineHandle;

    public GodotDllImportResolver(IntPtr engineHandle) => _engineHandle = engineHandle;

    public IntPtr OnResolveDllImport(string libraryName, Assembly assembly, DllImportSearchPath? searchPath) =>
        libraryName == EngineLibraryName ? _engineHandle : IntPtr.Zero;
}

public static class NativeFuncs
{
    /// <summary>
    /// The stand-in engine has no native functions to take from the callback table.
    /// </summary>
    public static void Initialize(IntPtr unmanagedCallbacks, int unmanagedCallbacksSize)
    {
    }
}
