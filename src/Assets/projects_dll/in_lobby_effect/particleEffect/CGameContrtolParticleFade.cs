using UnityEngine;

public class CGameContrtolParticleFade : MonoBehaviour 
{
	/// <summary>
	/// 材质从开起到第几秒期间，逐渐淡入
	/// </summary>
	[Header("材質從開起到第幾秒期間，逐漸淡入")]
	public float m_fFadeInTime;
	/// <summary>
	/// 材质第几秒开始要开始淡出
	/// </summary>
	[Header("材質第幾秒開始要開始淡出")]
	public float m_fFadeOutTime;
	/// <summary>
	/// 粒子总寿命
	/// </summary>
	[Header("粒子總時間長度")]
	public float m_fLifeTime;

	[Header("最初材質顏色")]
	public Color m_colorBeginColor;
	[Header("一般材質顏色")]
	public Color m_colorNormalColor;
	[Header("最終材質顏色")]
	public Color m_colorFinalColor;

	private Material m_Material = null;
	private float m_fTimer = 0;
	private Color m_colorTemp;


	// Use this for initialization
	void Start () 
	{
		m_Material = GetComponent<Renderer>().material;
	}
	
	// Update is called once per frame
	void Update () 
	{
		tick ();
	}

	void OnDisable()
	{
		m_fTimer = 0;
		m_Material.SetColor("_Color", m_colorBeginColor);
		m_Material.SetColor("_TintColor", m_colorBeginColor);
	}

	void tick()
	{	
		/*材总寿命 = m_fLifeTime
		材质第几秒开始要开始淡出（整体寿命的?%） = m_fFadeOutTime
		材质从开起到第几秒期间，逐渐淡入（淡入时间） = m_fFadeInTime
		开始颜色 = m_colorBeginColor
		正常颜色 = m_colorNormalColor
		最终颜色 = m_colorFinalColor
		计时器 = m_fTimer*/

		m_fTimer += Time.deltaTime;

		if(m_fTimer <= m_fFadeInTime)
		{
			if(m_fFadeInTime != 0)
			{
				m_colorTemp = Color.Lerp(m_colorBeginColor,m_colorNormalColor, m_fTimer / m_fFadeInTime);
				m_Material.SetColor("_Color", m_colorTemp);
				m_Material.SetColor("_TintColor", m_colorTemp);
			}
		}

		if(m_fTimer >= m_fFadeOutTime)
		{
			m_colorTemp = Color.Lerp(m_colorNormalColor,m_colorFinalColor, (m_fTimer - m_fFadeOutTime) / (m_fLifeTime - m_fFadeOutTime));
			m_Material.SetColor("_Color", m_colorTemp);
			m_Material.SetColor("_TintColor", m_colorTemp);
		}
	}
}
