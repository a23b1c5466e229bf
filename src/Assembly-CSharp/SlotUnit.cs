/*
 * Shows one reel cell: setIcon swaps the Image sprite from SpriteCollection and records the index
 * that SlotMachine scores.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameService005
{
	public class SlotUnit : MonoBehaviour
	{
		public Image icon;
		public int iconNumber;
		public bool isCalculated = false;

		void Awake()
		{
			icon = GetComponent<Image>();
		}

		void Start()
		{
		}

		//負責切換圖示為目標圖示
		public virtual void setIcon(int index)
		{
			icon.sprite = SpriteCollection.instance.slotIcons[index];
			iconNumber = index;
		}
	}
}
