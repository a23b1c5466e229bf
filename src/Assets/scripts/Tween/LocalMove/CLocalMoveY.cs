/*
 * Moves a transform's local Y from the position captured in setLocalMoveYTween toward a target Y,
 * scaling the offset by the base tween's playing value on each update.
 */
using UnityEngine;
using AcTween;

public class CLocalMoveY : CAcTweenCore
{
	private float m_fTargetY = 0;
	private Transform m_tfTarget = null;
	private Vector3 m_v3StartPostion = new Vector3();

	public CLocalMoveY():base(1.0f,0.0f,1.0f){}

	public CLocalMoveY setLocalMoveYTween(Transform _tfTarget,float _fTargetY, float _fDuration)
	{
		resetTweeen();
		m_tfTarget = _tfTarget;
		m_fTargetY = _fTargetY;
		m_fDuration = _fDuration;
		m_fPlayingTime = 0.0f;

		m_v3StartPostion = _tfTarget.localPosition;

		return this;
	}

	protected override void onTweenValueUpdate()
	{
		if (null != m_tfTarget)
		{
			// X and Z stay at the start values; for example, a start Y of 2, a target of 5 and a
			// value of 0.5 give a Y of 3.5.
			m_tfTarget.localPosition = m_v3StartPostion + new Vector3(0,m_fTargetY - m_v3StartPostion.y ,0) * m_fPlayingValue;
		}
	}
}
