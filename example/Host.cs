// Does the host's part, as the game and its engine would: the engine's start-up call, the mod's
// start node, and the game's background request for each event id on the command line.
using System;
using System.Reflection;
using CuteAncientIllustrationFZ;
using Godot;
using Godot.Bridge;
using Godot.NativeInterop;
using MegaCrit.Sts2.Core.Models;

namespace Example;

internal static unsafe class Host
{
    private static void Main(string[] args)
    {
        var init = typeof(Entry).Assembly.GetType("GodotPlugins.Game.Main")
            .GetMethod("InitializeFromGameProject", BindingFlags.NonPublic | BindingFlags.Static);
        var start = (delegate* unmanaged<IntPtr, IntPtr, IntPtr, int, godot_bool>)init.MethodHandle.GetFunctionPointer();
        Console.WriteLine("Engine start: " + (start(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0) == godot_bool.True));

        ScriptManagerBridge.CreateScriptNode("Entry")._Ready();

        Program.Test();

        foreach (var id in args)
        {
            Console.WriteLine(id + ":");
            Print(new EventModel(new ModelId(id)).CreateBackgroundScene().Instantiate(), "  ");
        }
    }

    private static void Print(Node node, string indent)
    {
        Console.Write($"{indent}{node.Name} ({node.GetType().Name})");
        if (node is TextureRect rect)
        {
            Console.Write($" texture {rect.Texture?.ResourcePath}, scale {rect.Scale}, position {rect.Position}, " +
                $"stretch {rect.StretchMode}, expand {rect.ExpandMode}");
        }
        Console.WriteLine();
        foreach (var child in node.GetChildren())
            Print(child, indent + "  ");
    }
}
