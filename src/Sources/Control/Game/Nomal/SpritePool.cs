/*
 * Holds the sprite arrays for the scratch game, published through a static instance.
 */
using UnityEngine;


namespace GameService013
{
	public class SpritePool : MonoBehaviour
	{
		public Sprite[] Scratch;

		public Sprite[] BigNumber;
		public Sprite[] SmallNumber;

		public Sprite Background;

		public Sprite[] SpecialCodeBg;


		// Spinner 관련
		//-0 normal, 1 Normal Over 
		public Sprite[] SpinBtn;
		public Sprite[] Spin_Number;


		private static SpritePool m_Instatnce = null;
		/// <summary>
		/// Null until this component's Awake has run; the most recently awakened instance wins.
		/// </summary>
		public static SpritePool _Instatnce { get { return m_Instatnce; } }


		void Awake()
		{
			m_Instatnce = this;
		}
	}
}
