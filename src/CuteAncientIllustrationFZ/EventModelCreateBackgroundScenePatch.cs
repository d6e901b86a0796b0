/*
 * Harmony prefix on EventModel.CreateBackgroundScene. When the runtime gives a non-null scene,
 * that scene becomes the result and returning false skips the original; otherwise returning true
 * lets the game build its own background.
 */
using MegaCrit.Sts2.Core.Models;
using HarmonyLib;

namespace CuteAncientIllustrationFZ;

[HarmonyPatch(
    typeof(EventModel),
    nameof(EventModel.CreateBackgroundScene))]
internal static class EventModelCreateBackgroundScenePatch
{
    private static bool Prefix(
        EventModel __instance,
        ref Godot.PackedScene __result)
    {
        if (CuteAncientIllustrationRuntime.TryCreateScene(
            __instance,
            out var scene))
        {
            if (scene != null)
            {
                __result = scene;

                ModLogger.Log("[PATCH] Custom background used");

                return false;
            }
        }

        ModLogger.Log("[PATCH] Fallback to vanilla");

        return true;
    }
}
