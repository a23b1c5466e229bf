/*
 * Scrolls a sky material's _MainTex sideways every frame and cross-fades day and night textures
 * through the _TexWeight1 and _TexWeight2 floats. SetStatus takes target weights from a table and
 * sets a per-frame step of 5% of the gap left. Update then applies one step per frame until both
 * weights meet their targets. Pause stops both scrolling and fading.
 */
using UnityEngine; 

//this script uses a Shader + Material to scroll sprites that have ONLY ONE image with no seams on the left and right.
public class Sky : MonoBehaviour{
	private static float fChangeDelta;

	public enum eSkyStatus : int
	{
		DAY = 0,
		DUSK,
		NIGHT
	}

	[SerializeField] private Material m_matSky = null;
	[SerializeField] private float m_fSpeed = 0.1f;
	
	
	private bool bPause = false;
	
	private Vector2 m_fSkyOffset = new Vector2(0, 0);
	private eSkyStatus m_eCurrentSkyStatus = eSkyStatus.DAY;
	private eSkyStatus m_eTargetSkyStatus = eSkyStatus.DAY;

	private float m_fWeightOfDay = 1.0f;
	private float m_fWeightOfNight = 0.0f;
	private float m_fTargetWeightOfDay = 1.0f;
	private float m_fTargetWeightOfNight = 0.0f;
	private float m_fChangeDeltaOfDay = 0.05f;
	private float m_fChangeDeltaOfNight = 0.05f;
	/// <summary>
	/// Rows are indexed by eSkyStatus; the columns hold the day weight then the night weight, so
	/// dusk shows both textures at full weight.
	/// </summary>
	private float[,] m_fArrSkyParameters = {
		{ 1.0f, 0.0f },
		{ 1.0f, 1.0f },
		{ 0.0f, 1.0f }
	};


	/// <summary>
	/// Pushes the starting DAY weights so the material matches the fields before the first fade.
	/// </summary>
	private void Awake(){
		m_matSky.SetFloat ("_TexWeight1", m_fWeightOfDay);
		m_matSky.SetFloat ("_TexWeight2", m_fWeightOfNight);
	}

	private void Update(){
		if(!bPause){
			float dist = m_fSpeed * Time.deltaTime;
			m_fSkyOffset.x += dist;
			m_matSky.SetTextureOffset("_MainTex", m_fSkyOffset);
			ChangingSkyStatus();
		}
	}

	private void ChangingSkyStatus()
	{
		if (m_eCurrentSkyStatus != m_eTargetSkyStatus) {
			if (m_fWeightOfDay != m_fTargetWeightOfDay || m_fWeightOfNight != m_fTargetWeightOfNight)
			{
				m_fWeightOfDay += m_fChangeDeltaOfDay;
				m_fWeightOfNight += m_fChangeDeltaOfNight;
				// Each weight is clamped to 0..1 so that the last step cannot overshoot.
				m_fWeightOfDay = (m_fWeightOfDay > 1.0f)? 1.0f : m_fWeightOfDay;
				m_fWeightOfDay = (m_fWeightOfDay < 0.0f)? 0.0f : m_fWeightOfDay;
				m_fWeightOfNight = (m_fWeightOfNight > 1.0f)? 1.0f : m_fWeightOfNight;
				m_fWeightOfNight = (m_fWeightOfNight < 0.0f)? 0.0f : m_fWeightOfNight;

				m_matSky.SetFloat ("_TexWeight1", m_fWeightOfDay);
				m_matSky.SetFloat ("_TexWeight2", m_fWeightOfNight);
			}
			else
			{
				m_eCurrentSkyStatus = m_eTargetSkyStatus;
			}
		}
	}

	public void Pause()
	{
		bPause = true;
	}
	public void Resume()
	{
		bPause = false;
	}

	public void SetStatus(eSkyStatus eStatus)
	{
		int nIndex = (int)eStatus;


		m_eTargetSkyStatus = eStatus;
		m_fTargetWeightOfDay = m_fArrSkyParameters [nIndex, 0];
		m_fTargetWeightOfNight = m_fArrSkyParameters [nIndex, 1];
		// Example: going from DAY (1, 0) to NIGHT (0, 1) gives steps of −0.05 and +0.05, so the
		// fade takes 20 frames.
		m_fChangeDeltaOfDay = (m_fTargetWeightOfDay - m_fWeightOfDay) * 0.05f;
		m_fChangeDeltaOfNight = (m_fTargetWeightOfNight - m_fWeightOfNight) * 0.05f;
	}
}
