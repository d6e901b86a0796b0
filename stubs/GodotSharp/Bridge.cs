// Stand-in for the script bridge of the Godot 4 C# API (assembly GodotSharp): how the engine hands
// over its callbacks and finds the script classes of a game assembly.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Godot.Bridge;

public static class ManagedCallbacks
{
    /// <summary>
    /// The stand-in host calls no managed callbacks through the table.
    /// </summary>
    public static void Create(IntPtr outManagedCallbacks)
    {
    }
}

public static class ScriptManagerBridge
{
    private static readonly Dictionary<string, Type> Scripts = new();

    /// <summary>
    /// Keeps the assembly's Node classes by class name, as the scripts the engine can create.
    /// </summary>
    public static void LookupScriptsInAssembly(Assembly assembly)
    {
        foreach (var type in assembly.GetTypes())
        {
            if (type.IsSubclassOf(typeof(Node)) && !type.IsAbstract)
                Scripts[type.Name] = type;
        }
    }

    /// <summary>
    /// Creates the node of a registered script class, as the host does for its start node.
    /// </summary>
    public static Node CreateScriptNode(string className) => (Node)Activator.CreateInstance(Scripts[className]);
}
