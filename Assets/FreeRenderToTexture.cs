/*
 * Copies each frame the attached camera renders into a Texture2D after rendering, and keeps the
 * camera's pixel rect matching the texture size so ReadPixels reads exactly that area.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FreeRenderToTexture : MonoBehaviour
{

	private Camera m_camera;
	private Texture2D m_renderTexture;

	public Texture RenderTexture
	{
		get
		{
			return m_renderTexture;
		}
	}

	private void Awake()
	{
		m_camera = GetComponent<Camera>();
		SetTextureSize(100, 100);
	}

	public void SetTextureSize(int width, int height)
	{
		// The same size or a non-positive dimension keeps the current texture; for example, asking
		// for 100x100 again after Awake does nothing.
		if( (m_renderTexture != null && width == m_renderTexture.width && height == m_renderTexture.height) ||
			(width <= 0 || height <= 0))
		{
			return;
		}

		if (m_renderTexture != null)
			Destroy(m_renderTexture);
		m_renderTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
		m_camera.pixelRect = new Rect(0f, 0f, width, height);
	}

	private void OnPostRender()
	{
		m_renderTexture.ReadPixels(m_camera.pixelRect, 0, 0);
		m_renderTexture.Apply();
	}
}
