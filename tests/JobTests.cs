using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Godot;
using Godot.Bridge;
using Godot.NativeInterop;
using MegaCrit.Sts2.Core.Models;
using Xunit;

namespace CuteAncientIllustrationFZ.Tests;

/// <summary>
/// Starts the mod once for the run, as the example does: the engine's start-up call, then Entry._Ready.
/// </summary>
public sealed unsafe class ModStart
{
    public static readonly string ModDir = Path.GetDirectoryName(typeof(Entry).Assembly.Location);

    public static readonly string LogPath = Path.Combine(ModDir, "CuteAncientModLogs", "mod.log");

    public ModStart()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
        // A line that the log test later expects to be gone, showing that start-up emptied the
        // log.
        File.WriteAllText(LogPath, "line of an earlier start\n");
        FirstAnswer = InitializeFromGameProject();
        // CreateScriptNode finds only classes that ScriptManagerBridge.LookupScriptsInAssembly
        // registered; without that registration during start-up, the dictionary lookup throws.
        ScriptManagerBridge.CreateScriptNode("Entry")._Ready();
    }

    public godot_bool FirstAnswer { get; }

    public static godot_bool InitializeFromGameProject()
    {
        var init = typeof(Entry).Assembly.GetType("GodotPlugins.Game.Main")
            .GetMethod("InitializeFromGameProject", BindingFlags.NonPublic | BindingFlags.Static);
        var start = (delegate* unmanaged<IntPtr, IntPtr, IntPtr, int, godot_bool>)init.MethodHandle.GetFunctionPointer();
        return start(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0);
    }
}

// One class, so that no two of these tests run at once on the mod's static state.
public class JobTests : IClassFixture<ModStart>
{
    /// <summary>
    /// Shared by every test, so each one writes the contents it needs before reading backgrounds.
    /// </summary>
    private static readonly string ConfigPath = Path.Combine(ModStart.ModDir, "config.json");

    private readonly ModStart _start;

    public JobTests(ModStart start) => _start = start;

    private static PackedScene Background(string id) => new EventModel(new ModelId(id)).CreateBackgroundScene();

    private static void UseConfig(string json)
    {
        File.WriteAllText(ConfigPath, json);
        // Load runs after the write so the mod picks up the new file contents.
        AncientConfigManager.Load();
    }

    private static void AssertGameBackground(string id)
    {
        var root = Background(id).Instantiate();
        Assert.Equal(id, root.Name);
        Assert.Empty(root.GetChildren());
    }

    [Fact]
    public void EngineStart_AnswersTrueAndRegistersEntry_ThenFalseOnceTheResolverIsSet()
    {
        Assert.Equal(godot_bool.True, _start.FirstAnswer);
        Assert.IsType<Entry>(ScriptManagerBridge.CreateScriptNode("Entry"));
        // A repeated start call is expected to answer False, unlike the fixture's first call.
        Assert.Equal(godot_bool.False, ModStart.InitializeFromGameProject());
    }

    [Fact]
    public void ModStart_EmptiesTheLogAndLogsEachStep()
    {
        UseConfig("{}");
        Background("nonupeipe");

        var log = File.ReadAllLines(ModStart.LogPath);
        Assert.Equal("===== LOG START =====", log[0]);
        Assert.DoesNotContain(log, line => line.Contains("earlier start"));
        foreach (var step in new[] { "] ===== INIT START", "] Harmony patched", "] [SCENE CREATED] nonupeipe", "] [PATCH] Custom background used" })
            Assert.Contains(log, line => line.Contains(step));
    }

    [Fact]
    public void AncientEvent_GetsTheModScene_OtherEventsTheGames()
    {
        UseConfig("{}");
        // Window size is static state; 1000 by 600 gives the position numbers asserted below.
        DisplayServer.WindowSetSize(new Vector2I(1000, 600));

        var scene = Background("TezCatara");
        var root = Assert.IsType<Control>(scene.Instantiate());
        Assert.Equal("tezcatara_AncientIllustration", root.Name);
        Assert.Equal(Control.LayoutPreset.FullRect, root.AnchorsPreset);
        var background = Assert.IsType<TextureRect>(Assert.Single(root.GetChildren()));
        Assert.Equal("Background", background.Name);
        Assert.Same(root, background.Owner);
        Assert.Equal("res://images/tezcatara.png", background.Texture.ResourcePath);
        Assert.Equal(TextureRect.StretchModeEnum.KeepAspectCovered, background.StretchMode);
        Assert.Equal(TextureRect.ExpandModeEnum.FitWidthProportional, background.ExpandMode);
        Assert.Equal(Control.LayoutPreset.FullRect, background.AnchorsPreset);
        Assert.Equal(new[] { 0f, 0f, 0f, 0f },
            new[] { background.OffsetLeft, background.OffsetTop, background.OffsetRight, background.OffsetBottom });
        Assert.Equal(new Vector2(1.03f, 1.03f), background.Scale);
        // Scale 1.03 on a 1000 by 600 window adds 30 by 18 pixels, and half of that, 15 and 9,
        // shifts the image so it stays centred.
        Assert.Equal(new Vector2(-15f, -9f), background.Position);

        // A different letter case of the same id gets back the very same PackedScene object.
        Assert.Same(scene, Background("tezcatara"));
        var culture = CultureInfo.CurrentCulture;
        // Under Turkish rules, a culture-aware lowering of "I" gives a dotless i, so the expected
        // "nonupeipe" requires an invariant lowering.
        CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
        try
        {
            Assert.Equal("nonupeipe_AncientIllustration", Background("NONUPEIPE").Instantiate().Name);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        AssertGameBackground("some_event");
        // An empty id must not match any ancient.
        AssertGameBackground("");
    }

    [Fact]
    public void ConfigSwitch_FalseGivesTheGamesBackgroundEvenWhenCached_OtherValuesLeaveItOn()
    {
        UseConfig("{\"pael\": true}");
        Assert.Equal("pael_AncientIllustration", Background("pael").Instantiate().Name);

        // Only a JSON false turns an ancient off: the string "no" leaves orobas on, and vakuu,
        // absent from the file, stays on too.
        UseConfig("{\"pael\": false, \"orobas\": \"no\"}");
        // pael's scene was already made while on, yet false still yields the game's background.
        AssertGameBackground("pael");
        Assert.Equal("orobas_AncientIllustration", Background("orobas").Instantiate().Name);
        Assert.Equal("vakuu_AncientIllustration", Background("vakuu").Instantiate().Name);
    }

    [Fact]
    public void MissingConfig_IsWrittenWithEveryAncientOn()
    {
        File.Delete(ConfigPath);
        AncientConfigManager.Load();

        var keys = JsonDocument.Parse(File.ReadAllText(ConfigPath)).RootElement.EnumerateObject().ToArray();
        // The rewritten file lists all eight ancients in this order.
        Assert.Equal(new[] { "darv", "neow", "nonupeipe", "orobas", "pael", "tanx", "tezcatara", "vakuu" },
            keys.Select(key => key.Name));
        Assert.All(keys, key => Assert.True(key.Value.GetBoolean()));
    }

    [Fact]
    public void ProgramTest_PrintsTheGameAssemblysFullName()
    {
        var original = Console.Out;
        var output = new StringWriter();
        // Console output is redirected to capture what Test prints, and is restored in finally
        // even if Test throws.
        Console.SetOut(output);
        try
        {
            Program.Test();
        }
        finally
        {
            Console.SetOut(original);
        }
        Assert.Equal(typeof(EventModel).Assembly.FullName, output.ToString().Trim());
    }
}
