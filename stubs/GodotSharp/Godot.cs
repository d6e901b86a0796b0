// Stand-in for the Godot 4 engine and its C# API (assembly GodotSharp), which can't be had here:
// only the members that the mod and its example call, each doing the engine's work in plain form.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Godot;

public enum Error
{
    Ok
}

public class GodotObject
{
}

public class Node : GodotObject
{
    private List<Node> _children = new();

    public string Name { get; set; } = "";

    public Node Owner { get; set; }

    public void AddChild(Node node) => _children.Add(node);

    public Node[] GetChildren() => _children.ToArray();

    public virtual void _Ready()
    {
    }

    /// <summary>
    /// Frees this node and its children at once.
    /// </summary>
    public void Free()
    {
        foreach (var child in _children)
            child.Free();
        _children.Clear();
    }

    /// <summary>
    /// Copies this node with those descendants that <paramref name="owner"/> owns, the way a scene
    /// is packed and instantiated; the copies are owned by the copy of the root.
    /// </summary>
    internal Node CopyOwned(Node owner, Node copyRoot = null)
    {
        var copy = (Node)MemberwiseClone();
        copy._children = new List<Node>();
        if (copyRoot == null)
            copyRoot = copy;
        else
            copy.Owner = copyRoot;
        foreach (var child in _children)
        {
            if (child.Owner == owner)
                copy._children.Add(child.CopyOwned(owner, copyRoot));
        }
        return copy;
    }
}

public class Control : Node
{
    public enum LayoutPreset
    {
        FullRect = 15
    }

    public LayoutPreset AnchorsPreset { get; private set; }

    public float OffsetLeft { get; set; }

    public float OffsetTop { get; set; }

    public float OffsetRight { get; set; }

    public float OffsetBottom { get; set; }

    public Vector2 Position { get; set; }

    public Vector2 Scale { get; set; } = new(1, 1);

    public void SetAnchorsPreset(LayoutPreset preset, bool keepOffsets = false) => AnchorsPreset = preset;
}

public class TextureRect : Control
{
    public enum StretchModeEnum
    {
        KeepAspectCovered = 6
    }

    public enum ExpandModeEnum
    {
        FitWidthProportional = 3
    }

    public Texture2D Texture { get; set; }

    public StretchModeEnum StretchMode { get; set; }

    public ExpandModeEnum ExpandMode { get; set; }
}

public class Resource : GodotObject
{
    public string ResourcePath { get; set; } = "";
}

public class Texture2D : Resource
{
}

public class PackedScene : Resource
{
    private Node _packed;

    public Error Pack(Node path)
    {
        _packed = path.CopyOwned(path);
        return Error.Ok;
    }

    public Node Instantiate() => _packed.CopyOwned(_packed);
}

/// <summary>
/// res:// is the host program's folder.
/// </summary>
public static class ResourceLoader
{
    public enum CacheMode
    {
        Reuse = 1
    }

    private static readonly Dictionary<string, Resource> Loaded = new();

    public static bool Exists(string path) =>
        File.Exists(Path.Combine(AppContext.BaseDirectory, path.Replace("res://", "")));

    public static T Load<T>(string path, string typeHint = null, CacheMode cacheMode = CacheMode.Reuse)
        where T : class
    {
        if (cacheMode == CacheMode.Reuse && Loaded.TryGetValue(path, out var cached))
            return cached as T;
        if (!Exists(path))
            return null;
        // Images are the only resources loaded here.
        Resource resource = new Texture2D { ResourcePath = path };
        if (cacheMode == CacheMode.Reuse)
            Loaded[path] = resource;
        return resource as T;
    }
}

/// <summary>
/// The one window of the host program.
/// </summary>
public static class DisplayServer
{
    private static Vector2I _windowSize = new(1920, 1080);

    public static Vector2I WindowGetSize() => _windowSize;

    public static void WindowSetSize(Vector2I size) => _windowSize = size;
}

public struct Vector2
{
    public Vector2(float x, float y)
    {
        X = x;
        Y = y;
    }

    public float X;

    public float Y;

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1})", X, Y);
}

public struct Vector2I
{
    public Vector2I(int x, int y)
    {
        X = x;
        Y = y;
    }

    public int X;

    public int Y;
}
