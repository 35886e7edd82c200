using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Resources paths of the atlas textures at each quality, each with its separate alpha texture.
/// </summary>
public class TextureQualityLoader : MonoBehaviour
{
    [Serializable]
    public class MaterialData
    {
        public string pathLowResAndroid_no_alpha;
        public string pathLowResAndroid_alpha;
        public string pathHiResAndroid_no_alpha;
        public string pathHiResAndroid_alpha;
    }

    public List<MaterialData> materialData = new List<MaterialData>();
}
