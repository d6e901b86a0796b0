/*
 * Starts the mod when its Godot node becomes ready. It sets up the logger, then the runtime, then
 * the Harmony patches, in that order, inside one catch.
 */
using System;
using Godot;
using HarmonyLib;

namespace CuteAncientIllustrationFZ;

public partial class Entry : Node
{
    public override void _Ready()
    {
        try
        {
            // First writes a marker file holding the current time; a failed write is ignored so
            // startup goes on.
            try
            {
                System.IO.File.WriteAllText(
                    "C:/ENTRY_FORCE_TEST.txt",
                    "ENTRY EXECUTED\nTIME: " + DateTime.Now
                );
            }
            catch
            {
            }

            ModLogger.Initialize();

            ModLogger.Log("===== INIT START =====");
            ModLogger.Log("Entry._Ready executed");

            CuteAncientIllustrationRuntime.Initialize();
            ModLogger.Log("Runtime initialized");

            var harmony = new Harmony("CuteAncientIllustrationFZ");
            // PatchAll applies each Harmony patch class in this assembly, including the
            // background-scene prefix.
            harmony.PatchAll();

            ModLogger.Log("Harmony patched");

            ModLogger.Log("===== INIT SUCCESS =====");
        }
        catch (Exception ex)
        {
            // Any startup failure is logged and written to a file, and never rethrown to the engine.
            ModLogger.Log("===== INIT FAILED =====");
            ModLogger.Log(ex.ToString());
            try
            {
                System.IO.File.WriteAllText(
                    "C:/ENTRY_ERROR.txt",
                    ex.ToString()
                );
            }
            catch
            {
            }
        }
    }
}
