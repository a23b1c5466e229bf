/*
 * Moves this object to the local position set in the inspector, once, on start.
 */
using UnityEngine;

public class PositionAutoSetter : MonoBehaviour
{
	[SerializeField]
	private Vector3 m_v3Position = new Vector3();

	void Start()
	{
		this.transform.localPosition = m_v3Position;
	}
}
