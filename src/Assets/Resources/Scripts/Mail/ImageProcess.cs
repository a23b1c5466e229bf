/*
 * Copies a render texture into a 1024-square Texture2D once, about one second after start, and
 * sets that snapshot as _MainTex on the materials of a set of UI images. FixedUpdate adds up time
 * and starts the one-shot capture. RenderImage reads the pixels back, assigns the texture to each
 * image and forces a canvas refresh. Pressing A renders the assigned camera by hand.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ImageProcess : MonoBehaviour
{
	public Shader m_curShander = null;
	public RenderTexture m_RenderTexture;
	public Material m_material;
	private Texture2D m_ScreenTexture;

	public UnityEngine.UI.Image[] m_arrayImages;
	public Camera m_Camera;
	float m_fTime = 0;
	bool m_bCapture = false;

	/// <summary>
	/// Side length of both the snapshot texture and the read rectangle; pixels are read from the
	/// active texture's lower-left corner at this size.
	/// </summary>
	int sqr = 1024;

	void Start ()
	{
		// 创建Texture
		m_ScreenTexture = new Texture2D(sqr, sqr, TextureFormat.ARGB32, false);

		if (!SystemInfo.supportsImageEffects) {
			return;
		}
		
		if (m_curShander != null)
		{
			if (!m_curShander.isSupported) 
			{
				return;
			}
		}

	}

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.A)) {
			m_Camera.Render();
		}
		 
	}

	void FixedUpdate()
	{
		m_fTime += Time.deltaTime;
		if (m_fTime > 1 && !m_bCapture) {
			// Set before the null check, so a missing material or render texture cancels the
			// capture for good instead of retrying on later steps.
			m_bCapture = true;
			if (m_material == null || m_RenderTexture == null)
				return;
			// 开始协程中方法
			Coroutine co = StartCoroutine("RenderImage");
		}
	}

	IEnumerator RenderImage()
	{
		if (m_material.HasProperty("_MainTex")) {
			RenderTexture.active = m_RenderTexture;
			m_ScreenTexture.ReadPixels (new Rect (0, 0, sqr, sqr), 0, 0);
			m_ScreenTexture.Apply ();
		}

		for (int i = 0; i < m_arrayImages.Length; i++) {
			m_arrayImages [i].material.SetTexture("_MainTex", m_ScreenTexture);
			m_arrayImages [i].SetAllDirty ();
		}
		Canvas.ForceUpdateCanvases ();
		yield return null;
	}

	void RenderImage2()
	{
		if (m_material == null || m_RenderTexture == null)
			return;
		if (m_material.HasProperty("_MainTex")) {
			RenderTexture.active = m_RenderTexture;
			m_ScreenTexture.ReadPixels (new Rect (0, 0, sqr, sqr), 0, 0);
			m_ScreenTexture.Apply ();
			m_material.SetTexture("_MainTex", m_ScreenTexture);
		}
	}
}
