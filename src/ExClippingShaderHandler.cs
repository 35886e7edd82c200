/*
 * Two frames after Awake, finds every renderer whose shared material uses the "ex2D/Alpha Blended
 * (Clipping)" shader and gives it a separate alpha texture loaded from Resources. When a
 * TextureQualityLoader is on the same object, the alpha path comes from its material data, matched
 * by the main texture's name against the low-res and then hi-res Android no-alpha paths. Without
 * one, the path is built as 2D/Atlases/<name>/<name>_alpha. Because sharedMaterial is edited,
 * every renderer using that material sees the change.
 */
using UnityEngine;
using System.Collections;
using System.Linq; // We need to include this so we get the LINQ extensions to .NET for free
using ParkingGame;

public class ExClippingShaderHandler : MonoBehaviour 
{

	TextureQualityLoader textureQualityLoader;


	void Awake () 
	{
        textureQualityLoader = GetComponent<TextureQualityLoader>();
        StartCoroutine( "SetTextures" );
	}

    IEnumerator SetTextures()
    {
        // Runs two frames after Awake, so it sees the renderers and textures present at that point
        // rather than at Awake.
        yield return StartCoroutine( Util.WaitForFrames( 2 ) );

        Renderer[] renderers = (Renderer[])FindObjectsOfType(typeof(Renderer));
        Shader exClippingShader = Shader.Find("ex2D/Alpha Blended (Clipping)");

        string alphaTexturePath = string.Empty;

        foreach(Renderer renderer in renderers)
        {
            if(renderer.sharedMaterial != null && renderer.sharedMaterial.shader == exClippingShader)
            {
                Texture texture = renderer.sharedMaterial.mainTexture;
                if(texture != null) 
                {
                    if (textureQualityLoader != null)
                    {
                        alphaTexturePath = GetAlphaTexturePath(texture.name);
                    }
                    else
                    {
                        alphaTexturePath = "2D/Atlases/" + renderer.sharedMaterial.mainTexture.name + "/" + renderer.sharedMaterial.mainTexture.name + "_alpha";
                    }
                    Texture2D alphaTexture = Resources.Load(alphaTexturePath, typeof(Texture2D)) as Texture2D;

                    // The alpha texture is assigned only if it loaded and the material has an
                    // _AlphaTex slot; otherwise the material is left untouched.
                    if(alphaTexture != null && renderer.sharedMaterial.HasProperty("_AlphaTex"))
                    {
                        // single alpha channel 
                        if(renderer.sharedMaterial.HasProperty("_HasAlphaChannel"))
                        {
                            renderer.sharedMaterial.SetFloat("_HasAlphaChannel", 0);
                        }
                        renderer.sharedMaterial.SetTexture("_AlphaTex", alphaTexture);
                    }
                }
            }    
        }
    }

    public string GetAlphaTexturePath( string noAlphaTextureName )
    {

        // Matches by path suffix, so a texture named "Cars" matches a path ending in "/Cars".
        // Low-res entries are checked before hi-res ones.
        TextureQualityLoader.MaterialData result = textureQualityLoader.materialData.FirstOrDefault( 
            matData => matData.pathLowResAndroid_no_alpha.EndsWith( noAlphaTextureName )
        );

        if (result != null)
        {
            return result.pathLowResAndroid_alpha;
        }

        result = textureQualityLoader.materialData.FirstOrDefault( 
            matData => matData.pathHiResAndroid_no_alpha.EndsWith( noAlphaTextureName )
        );

        if (result != null)
        {
            return result.pathHiResAndroid_alpha;
        }

        return string.Empty; 

    }
 
}
