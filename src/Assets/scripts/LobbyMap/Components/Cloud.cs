/*
 * Two frame-driven animators. Cloud scrolls its material's main texture sideways in fixed time
 * steps and can be paused and resumed. GoNextMap cycles a UI image through a sprite array, and its
 * Active call restarts the cycle and shows or hides the GameObject.
 */
using UnityEngine;

namespace LobbyMap{
	public class Cloud : MonoBehaviour {

		[SerializeField]
		private Material	m_Material = null; 

		private bool 	m_bPause = false; 

		private float currentTime = 0.0f;
		private float changeTime = 0.03f;
		public  float scrollSpeed = 0.02f;
		private Vector2 uv = new Vector2();
		
		/// <summary>
		/// Falls back to the MeshRenderer's own material instance when none was assigned in the
		/// Inspector.
		/// </summary>
		private Material _Material{
			get{
				if(m_Material == null)
					m_Material = GetComponent<MeshRenderer>().material;
				return m_Material;
			}
			
		}
		
		// Use this for initialization
		void Start () {
			currentTime = 0.0f;
		}
			
		// Update is called once per frame
		void Update () {

			if(m_bPause)
				return;

			float dt = Time.deltaTime;
			currentTime += dt;
			
			// Advances at most one fixed 0.03 s step per frame and carries leftover time into
			// later frames. Each step moves the offset 0.02 × 0.03 = 0.0006, and the offset wraps
			// back by 0.5 once it passes 0.5.
			if(currentTime > changeTime)
			{
				currentTime -= changeTime;
				uv.x += scrollSpeed * changeTime;
				if(uv.x > 0.5f)
					uv.x -= 0.5f;
				_Material.SetTextureOffset ("_MainTex", uv);
			}
		}

		public void Pause(){
			m_bPause = true;
		}

		public void Resume(){
			m_bPause = false;
		}
	}
}

public class GoNextMap : MonoBehaviour {
	public UnityEngine.UI.Image 	m_AniImage		= null;
	public Sprite[]					arraySprite		= null;

	public float			TimePerFrame	= 0.1f;

	private float			fTime			= 0f;
	private int				m_iIndex		= 0;

	private bool			m_bWork			= true;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if(m_bWork){
			fTime += Time.deltaTime;
			if(fTime > TimePerFrame){
				fTime -= TimePerFrame;
				m_iIndex ++;
				m_iIndex %= arraySprite.Length;
				m_AniImage.sprite = arraySprite[m_iIndex];
			}
		}
	}

	/// <summary>
	/// Enabling restarts at index 0, but the image changes only on the next step, which shows index
	/// 1.
	/// </summary>
	public void Active(bool bActive){
		if(bActive){
			m_bWork = true;
			fTime = 0f;
			m_iIndex = 0;
		}else{
			m_bWork = false;
		}				

		this.gameObject.SetActive(bActive);
	}
}
