/*
 * Appends timestamped lines to CuteAncientModLogs/mod.log beside the mod assembly and empties the
 * file on initialization. Log initializes lazily when no path is set, and each error is swallowed,
 * so logging never throws to callers.
 */
using System;
using System.IO;
using System.Reflection;

namespace CuteAncientIllustrationFZ;

internal static class ModLogger
{
    private static string _logPath;

    public static void Initialize()
    {
        try
        {
            // 当前 DLL 所在目录
            var dllPath =
                Assembly.GetExecutingAssembly().Location;

            var modDir =
                Path.GetDirectoryName(dllPath);

            // 日志目录放在 mod 目录内
            var logDir =
                Path.Combine(modDir, "CuteAncientModLogs");

            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(logDir);

            _logPath = Path.Combine(logDir, "mod.log");

            // 覆盖旧日志
            File.WriteAllText(
                _logPath,
                "===== LOG START =====\n");

            // _logPath is set by now, so Log does not call back into Initialize.
            Log("Logger initialized");
            Log("Log path: " + _logPath);
            Log("DLL location: " + dllPath);
        }
        catch (Exception e)
        {
            try
            {
                // On a setup failure the error goes to a desktop file instead; if it failed before
                // _logPath was assigned, the next Log call retries Initialize.
                var fallback =
                    Path.Combine(
                        Environment.GetFolderPath(
                            Environment.SpecialFolder.DesktopDirectory),
                        "modlogger_fallback.txt");

                File.WriteAllText(
                    fallback,
                    $"[ERROR] {DateTime.Now}\n{e}");
            }
            catch
            {
            }
        }
    }

    public static void Log(string msg)
    {
        try
        {
            if (string.IsNullOrEmpty(_logPath))
                Initialize();

            var line =
                $"[{DateTime.Now:HH:mm:ss.fff}] {msg}\n";
            File.AppendAllText(_logPath, line);
        }
        catch
        {
        }
    }
}
