/*
 * Hands its mask Image to the shared coin animation manager on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lobby {
	public class CTransparentMask : MonoBehaviour {
		[SerializeField] private Image m_imgTransparentMask;
		void Awake() {
			CCoinAniMgr.Instance.onImgMaskAwake (m_imgTransparentMask);
		}
	}
}
