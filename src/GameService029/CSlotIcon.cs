/*
 * Serves the reel sprites set in the inspector, either by index or at random.
 */
using UnityEngine;

namespace GameService029{
	public class CSlotIcon : MonoBehaviour
	{
		//图标素材
		[SerializeField]private Sprite[] m_SlotIcon;

		public CSlotIcon(){
		}
		
		//按IconIndex获取图标
		public Sprite getIcon( int _iIconIndex ){

			Sprite sprIcon = null;

			if( 0 <= _iIconIndex ){
				if( m_SlotIcon.Length > _iIconIndex ){
					sprIcon = m_SlotIcon[ _iIconIndex ];
				}
			}
			return sprIcon;
		}
		
		//取随机图标
		public Sprite getRadomIcon( bool _bHasWild ){
			// The int overload of Random.Range excludes its upper bound, so without wild the draw
			// skips the last five sprites.
			if( _bHasWild )
				return m_SlotIcon[ Random.Range( 0 , m_SlotIcon.Length ) ];
			else
				return m_SlotIcon[ Random.Range( 0 , m_SlotIcon.Length - 5 ) ];
		}
	}
}
