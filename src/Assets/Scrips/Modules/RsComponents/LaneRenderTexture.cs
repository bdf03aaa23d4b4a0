/*
 * Turns on the depth texture for the camera on this object and passes each rendered frame through
 * depthMaterial, or copies it unchanged when no material is set.
 */
using UnityEngine;

namespace Assets.Scrips.Modules.RsComponents
{
	public class LaneRenderTexture : MonoBehaviour
	{
		public Material depthMaterial;

		void Start()
		{
			gameObject.GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
		}

		void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			if (depthMaterial != null)
			{
				Graphics.Blit(source, destination, depthMaterial);
			}
			else
			{
				Graphics.Blit(source, destination);
			}
		}
	}
}
