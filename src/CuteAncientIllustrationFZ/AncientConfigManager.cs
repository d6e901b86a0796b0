/*
 * Reads per-ancient on/off switches from config.json beside the mod assembly and keeps the parsed
 * document in a static field. If the file is absent, it first writes one with every switch true.
 * ShouldReplace loads lazily on its first query, so callers need not call Load first. A load
 * error, a missing key or a non-boolean value all answer true, so a broken config leaves
 * replacement on.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using MegaCrit.Sts2.Core.Models;

namespace CuteAncientIllustrationFZ;

internal static class AncientConfigManager
{
    /// <summary>
    /// Null until a parse succeeds; after a failed Load it stays null, so each later query retries
    /// loading.
    /// </summary>
    private static JsonDocument _json;

    // =========================
    // 加载 config.json
    // =========================
    public static void Load()
    {
        try
        {
            ModLogger.Log("CONFIG MANAGER VERSION = JSON_DOC_003");

            string dllPath = Assembly.GetExecutingAssembly().Location;
            string modDir = Path.GetDirectoryName(dllPath);

            string path = Path.Combine(modDir, "config.json");

            ModLogger.Log("[CONFIG PATH] " + path);

            // The default is written only when no file exists, so edits to an existing file
            // survive later loads.
            if (!File.Exists(path))
            {
                string json = @"{
  ""darv"": true,
  ""neow"": true,
  ""nonupeipe"": true,
  ""orobas"": true,
  ""pael"": true,
  ""tanx"": true,
  ""tezcatara"": true,
  ""vakuu"": true
}";

                File.WriteAllText(path, json);

                ModLogger.Log("[CONFIG] Default created");
            }

            string text = File.ReadAllText(path);

            ModLogger.Log("[CONFIG RAW] " + text);

            _json = JsonDocument.Parse(text);

            ModLogger.Log("[CONFIG] Loaded OK");
        }
        catch (Exception e)
        {
            ModLogger.Log("[CONFIG ERROR]");
            ModLogger.Log(e.ToString());
        }
    }


    // =========================
    // 查询开关
    // =========================
    public static bool ShouldReplace(string id)
    {
        try
        {
            ModLogger.Log("[CONFIG QUERY] " + id);

            // 关键：AUTO LOAD
            if (_json == null)
            {
                ModLogger.Log("[CONFIG] AUTO LOAD");
                Load();

                // 关键：null check
                if (_json == null)
                {
                    ModLogger.Log("[CONFIG] LOAD FAILED");
                    return true;
                }
            }

            // The property lookup is case-sensitive, so the lowercase ids from the runtime need
            // lowercase keys; GetBoolean throws on a non-boolean value, and the catch turns that
            // into true.
            if (_json.RootElement.TryGetProperty(id, out var value))
            {
                bool result = value.GetBoolean();

                ModLogger.Log("[CONFIG JSON] " + id + " => " + result);

                return result;
            }

            ModLogger.Log("[CONFIG JSON] Missing key: " + id);

            return true; // 默认允许
        }
        catch (Exception e)
        {
            ModLogger.Log("[CONFIG READ ERROR]");
            ModLogger.Log(e.ToString());

            return true;
        }
    }

}
