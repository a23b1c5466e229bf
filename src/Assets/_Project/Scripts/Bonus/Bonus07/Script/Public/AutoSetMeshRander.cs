/*
 * Copies a sorting layer name and order set in the Inspector onto one MeshRenderer at Start, and
 * does nothing when no renderer is assigned.
 */
using UnityEngine;

public class AutoSetMeshRander : MonoBehaviour {
	[SerializeField]
	private MeshRenderer m_meshRandererTarget = null;
	[SerializeField]
	private string m_strLayer;
	[SerializeField]
	private int m_iOrderInLayer;
	// Use this for initialization
	void Start () {
		if (m_meshRandererTarget != null) {
			m_meshRandererTarget.sortingLayerName = m_strLayer;
			m_meshRandererTarget.sortingOrder = m_iOrderInLayer;
		}
	}
}
