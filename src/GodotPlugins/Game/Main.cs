/*
 * Native entry point Godot calls to start the managed side. It routes the Godot assembly's DLL
 * imports through the handle passed in, sets up the native function table, fills the managed
 * callbacks and looks up script classes in this assembly. On any exception it prints the exception
 * and returns false to the engine.
 */
using System;
using System.Runtime.InteropServices;
using Godot;
using Godot.NativeInterop;

namespace GodotPlugins.Game;

internal static class Main
{
    [UnmanagedCallersOnly(EntryPoint = "godotsharp_game_main_init")]
    private static godot_bool InitializeFromGameProject(IntPtr godotDllHandle, IntPtr outManagedCallbacks, IntPtr unmanagedCallbacks, int unmanagedCallbacksSize)
    {
        try
        {
            DllImportResolver resolver = new GodotDllImportResolver(godotDllHandle).OnResolveDllImport;
            System.Reflection.Assembly godotAssembly = typeof(GodotObject).Assembly;
            NativeLibrary.SetDllImportResolver(godotAssembly, resolver);
            NativeFuncs.Initialize(unmanagedCallbacks, unmanagedCallbacksSize);
            Godot.Bridge.ManagedCallbacks.Create(outManagedCallbacks);
            Godot.Bridge.ScriptManagerBridge.LookupScriptsInAssembly(typeof(Main).Assembly);
            return godot_bool.True;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex);
            return false.ToGodotBool();
        }
    }
}
