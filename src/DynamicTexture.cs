/*
 * Replaces the renderer's main texture with one loaded from Resources, choosing a full or
 * low-resolution version by screen width and platform. It then shows the renderer and removes
 * itself, so the swap runs once.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class DynamicTexture : MonoBehaviour
{
	public string textureName;
	public bool shared;

	public DynamicTexture()
	{
		textureName = "textureName";
	}

	// Awake is called when the script instance is being loaded.
	public virtual void Awake()
	{
		Renderer rend = (Renderer)gameObject.GetComponent("Renderer");
		// For example, a textureName of "wall" loads DynamicTextures/wall here and
		// DynamicTextures/wallLo otherwise.
		if(UnityEngine.Screen.width > 500 || UnityEngine.Application.platform == RuntimePlatform.Android) //tablets need the high-resolution textures as well
		{
			// sharedMaterial changes every renderer that uses the material, while material gives
			// this renderer its own copy.
			if(shared)
			{
				rend.sharedMaterial.mainTexture = (Texture)Resources.Load(RuntimeServices.op_Addition("DynamicTextures/", textureName));
			}
			else
			{
				rend.material.mainTexture = (Texture)Resources.Load(RuntimeServices.op_Addition("DynamicTextures/", textureName));
			}
		}
		else
		{
			if(shared)
			{
				rend.sharedMaterial.mainTexture = (Texture)Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition("DynamicTextures/", textureName), "Lo"));
			}
			else
			{
				rend.material.mainTexture = (Texture)Resources.Load(RuntimeServices.op_Addition(RuntimeServices.op_Addition("DynamicTextures/", textureName), "Lo"));
			}
		}
		
		rend.enabled = true;
		UnityEngine.Object.Destroy(this);
	}

}
