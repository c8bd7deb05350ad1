/*
 * Holds fixed limits for resolution, camera field of view and global opacities, plus a help link
 * and a 32-bit OS flag computed once during type initialization.
 */
using System;
using UnityEngine;

public static class Constants
{
    public static readonly Vector2 cMinResolution = new Vector2(1024f, 768f);

    public const int cMinCameraFieldOfView = 50;

    public const int cMaxCameraFieldOfView = 85;

    public const float cMinGlobalBackgroundOpacity = 0.3f;

    public const float cMinGlobalForegroundOpacity = 0.5f;

    public const string cURLHelp = "https://example.com/help";

    public static readonly bool Is32BitOs = !Environment.Is64BitOperatingSystem;
}
