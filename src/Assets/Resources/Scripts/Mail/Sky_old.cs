/*
 * Moves this transform left at 0.1 units per second and jumps it 30.8 to the right once x drops
 * below 4.2, so it loops, while y and z stay at height and 105.
 */
using UnityEngine; 

public class Sky_old : MonoBehaviour{
	private float m_fSpeed = 0.1f;
	private float m_fStartPos = 4.2f;
	private float m_fIntervalValue = 30.8f;
	private bool bPause = false;

	public float height = 2.5f;
	private Vector3 m_v3OffsetPosition;
	public float m_MovementDistance;
	public float m_fHalfWidth;

	void Start(){
		m_v3OffsetPosition = new Vector3 (m_MovementDistance, height, 105.0f);
	}

	void Update(){
		if(!bPause)
		{
			float dist = m_fSpeed * Time.deltaTime;
			m_MovementDistance -= dist;
			if(m_MovementDistance < m_fStartPos)
				m_MovementDistance += m_fIntervalValue;

			m_v3OffsetPosition.x = m_MovementDistance;
			this.transform.localPosition = m_v3OffsetPosition;
		}
	}
	
	public void SetScreenRate(float rate, float scale)
	{
		float height = 4.0f;
		if (scale > 0f)
		{
			// Height grows with scale: a scale of 0.5 gives 4 × 1.5 = 6, and a scale of zero or
			// less keeps 4.
			height = 4.0f * (1 + scale);
		}
		this.transform.localScale = new Vector3 (4.0f, height,1);
	}

	public void Pause()
	{
		bPause = true;
	}
	public void Resume()
	{
		bPause = false;
	}
}
