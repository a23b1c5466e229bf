/*
 * One reel cell: moves its rect vertically and swaps or hides its icon, so CSlotRow can scroll
 * cells and cover them with effects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService029{
	public class CSlotUnit : MonoBehaviour{

		[SerializeField ] private Image m_imgIcon;

		[SerializeField ] private RectTransform m_rtfUnit;

		public void setPositionY( float _fPositionY ){
			// X is always reset to zero.
			m_rtfUnit.anchoredPosition = new Vector2( 0 , _fPositionY );
		}

		public float getPositionY(){
			return m_rtfUnit.anchoredPosition.y;
		}

		public void setIcon( Sprite _sprIcon ){
			m_imgIcon.sprite = _sprIcon;
		}

		public void switchIconDisplay( bool _bDisplay ){
			m_imgIcon.enabled = _bDisplay;
		}


	}
}
