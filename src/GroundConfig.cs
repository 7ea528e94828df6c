/*
 * At Start, sets this renderer's material shader to Galdavo/Texture for low quality or to
 * GoldFish/VertexColor/Specular for high quality. Other quality settings are left untouched. It
 * then destroys this component, so it runs only once.
 */
using System;
using UnityEngine;

public class GroundConfig : MonoBehaviour
{
	private void Start()
	{
		Shader lowQualityShader = Shader.Find("Galdavo/Texture");
		Shader highQualityShader = Shader.Find("GoldFish/VertexColor/Specular");
		if (QualityManager.Instance.CurrentQuality == QualityManager.QualitySet.lowQuality)
		{
			renderer.material.shader = lowQualityShader;
		}
		else if (QualityManager.Instance.CurrentQuality == QualityManager.QualitySet.highQuality)
		{
			renderer.material.shader = highQualityShader;
		}
		UnityEngine.Object.Destroy(this);
	}
}
