/*
 * Builds a background scene from images/<id>.png for events whose id is one of eight listed
 * ancients and whose config switch is on. The id is lowercased and checked against the list, then
 * the config, then a per-id cache; only after that is the texture loaded and wrapped in a newly
 * built scene. A false result tells the caller to keep the game's own background.
 */
using System;
using System.Collections.Generic;
using MegaCrit.Sts2.Core.Models;
using Godot;

namespace CuteAncientIllustrationFZ;

internal static class CuteAncientIllustrationRuntime
{
    private static readonly HashSet<string> AncientIds = new(StringComparer.OrdinalIgnoreCase)
    {
        "darv",
        "neow",
        "nonupeipe",
        "orobas",
        "pael",
        "tanx",
        "tezcatara",
        "vakuu"
    };

    /// <summary>
    /// Holds built scenes by id and is filled only after a successful build, so a missing image is
    /// retried on the next request. The config switch is checked before this cache on every call.
    /// </summary>
    private static readonly Dictionary<string, PackedScene> Cache =
        new(StringComparer.OrdinalIgnoreCase);

    public static void Initialize()
    {
        ModLogger.Log("Runtime init");
        ModLogger.Log("RUNTIME VERSION = CONFIG_AUTOLOAD_001");
    }

    public static bool TryCreateScene(EventModel eventModel, out PackedScene scene)
    {
        scene = null;

        if (eventModel?.Id?.Entry == null)
            return false;

        string id = eventModel.Id.Entry.ToLowerInvariant();

        ModLogger.Log($"[PIPELINE] Scene request: {id}");

        // 只处理古代角色
        if (!AncientIds.Contains(id))
        {
            ModLogger.Log("[SKIP] Not in whitelist");
            return false;
        }

        // =========================
        // 关键：在这里做 config 过滤
        // =========================
        ModLogger.Log($"[CONFIG CHECK] {id}");

        bool enabled = AncientConfigManager.ShouldReplace(id);

        ModLogger.Log($"[CONFIG RESULT] {id} => {enabled}");

        if (!enabled)
        {
            ModLogger.Log($"[CONFIG] Disabled: {id}");
            return false;
        }

        // 缓存
        if (Cache.TryGetValue(id, out scene))
        {
            ModLogger.Log($"[CACHE HIT] {id}");
            return true;
        }

        string path = $"res://images/{id}.png";

        ModLogger.Log($"[RESOURCE CHECK] {path}");

        if (!ResourceLoader.Exists(path))
        {
            ModLogger.Log($"[RESOURCE MISS] {path}");
            return false;
        }

        // CacheMode.Reuse lets Godot return a texture already loaded from the same path.
        var tex =
            ResourceLoader.Load<Texture2D>(
                path,
                null,
                ResourceLoader.CacheMode.Reuse);

        if (tex == null)
        {
            ModLogger.Log($"[RESOURCE LOAD FAIL] {path}");
            return false;
        }

        // BuildScene throws if packing fails; nothing catches it here and nothing is cached.
        scene = BuildScene(id, tex);

        Cache[id] = scene;

        ModLogger.Log($"[SCENE CREATED] {id}");

        return true;
    }

    /// <summary>
    /// Builds a full-rect Control with one TextureRect child, packs it and returns the PackedScene.
    /// The background is scaled to 1.03 and shifted up and left by 1.5% of the window size on each
    /// axis, so it overhangs the edges.
    /// </summary>
    private static PackedScene BuildScene(string id, Texture2D tex)
    {
        var root = new Control();

        root.Name = id + "_AncientIllustration";

        root.SetAnchorsPreset(
            Control.LayoutPreset.FullRect,
            false);

        var background = new TextureRect();

        background.Name = "Background";
        background.Texture = tex;

        // =========================
        // 重新启用背景缩放
        // =========================
        // 关键：缩放背景，防止出现白边
        background.SetAnchorsPreset(
            Control.LayoutPreset.FullRect,
            false);

        // 重置 anchors 后，offset 还可能保留旧值
        // 白边通常就是这里残留导致的

        background.OffsetLeft = 0;
        background.OffsetTop = 0;
        background.OffsetRight = 0;
        background.OffsetBottom = 0;

        background.StretchMode =
            TextureRect.StretchModeEnum.KeepAspectCovered;

        background.ExpandMode =
            TextureRect.ExpandModeEnum.FitWidthProportional;

        background.Scale = new Vector2(1.03f, 1.03f);

        // The window size is read once per build, and the cached scene keeps this offset. For a
        // 1920x1080 window the position is (-28.8, -16.2).
        var viewport = DisplayServer.WindowGetSize();

        background.Position =
            new Vector2(
                -viewport.X * 0.015f,
                -viewport.Y * 0.015f
            );

        ModLogger.Log("[BACKGROUND]");
        ModLogger.Log("Scale = 1.03");
        ModLogger.Log($"Position = {background.Position}");

        root.AddChild(background);
        // Without this owner, Pack would leave the TextureRect out of the saved scene.
        background.Owner = root;
        var scene = new PackedScene();

        var error = scene.Pack(root);
        // The packed scene keeps its own copy, so the built tree is freed rather than left orphaned.
        root.Free();

        if (error != Error.Ok)
        {
            throw new InvalidOperationException(
                $"Failed to pack scene: {id} ({error})");
        }

        return scene;
    }
}
