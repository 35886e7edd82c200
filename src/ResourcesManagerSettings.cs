/*
 * Serializable tool settings saved as ResourcesManagerSettings.asset, holding compressed texture
 * entries.
 */
using System;

[Serializable]
public class ResourcesManagerSettings : ToolSettings
{
    public static readonly string settingsAsset = "ResourcesManagerSettings.asset";

    public string[] compressedTextures;
}
