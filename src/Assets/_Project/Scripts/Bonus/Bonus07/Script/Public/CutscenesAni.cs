/*
 * Plays the bonus-selection cutscene: PlayCutscenes starts a sound and the BonusCut animation and
 * sets the cylinder material and centre icon from the bonus index, while OnCutscenesEnd turns the
 * animators off and fires the stored callback. While a cutscene is playing, further PlayCutscenes
 * calls are ignored, so the end handler must run before another one can start.
 */
namespace Public
{
	using UI;
	using UnityEngine;
	using UnityEngine.UI;

	public class CutscenesAni : MonoBehaviour
	{
		private static int BONUS_INDEX_START;
		private int m_iBonusIndex = -1;

		private bool m_bIsPlaying;
		public delegate void CutscenesEndCallBack();
		private CutscenesEndCallBack m_CallBack;

		[SerializeField]
		private Material m_matCylinder;

		[SerializeField]
		private Animator m_aniBonusSelector = null;

		[SerializeField]
		private Image m_imgMidIcon = null;

		[SerializeField]
		private Sprite[] m_sprAryIcon = null;

		[SerializeField]
		private Animator m_aniShowIcon = null;

		[SerializeField]
		private Image m_imgWhiteBG = null;

		[SerializeField]
		private AudioClip m_audioClipBGM = null;

		public void Init()
		{
			m_aniBonusSelector.enabled = false;
			m_bIsPlaying = false;
		}

		public void PlayCutscenes(int _iBonusIndex, CutscenesEndCallBack _CallBack)
		{
			if (!m_bIsPlaying)// of important,to prevent sequence logic error
			{
 
				AudioPlayer audioPlayer = SoundPlayer.PlaySound(m_audioClipBGM, SoundPlayer.FadeType.None, SoundPlayer.SoundType.Sound, 30, 0f);
				m_bIsPlaying = true;
				// Bonus types are shifted by 3 to index the icon array: type 7 gives index 4, and
				// types below 3 give negatives that ChangeBonusResult skips.
				m_iBonusIndex = _iBonusIndex - 3;
				m_CallBack = _CallBack;

				m_aniBonusSelector.enabled = true;
				m_aniShowIcon.enabled = false;
				// The white background starts fully transparent for each cutscene.
				m_imgWhiteBG.color = new Color(1, 1, 1, 0);
				m_aniBonusSelector.Play("BonusCut", 0, 0);
				ChangeBonusResult();
			}
		}

		//彩球視窗跳出來的時候，就直接顯示獎項名稱
		private void ChangeBonusResult()
		{
			if (m_iBonusIndex >= 0 && m_iBonusIndex < m_sprAryIcon.Length)
			{
				m_matCylinder.SetFloat("_InitValue", m_iBonusIndex);
				m_imgMidIcon.sprite = m_sprAryIcon[m_iBonusIndex];
			}
		}

		private void showRewardIcon()
		{
			m_aniShowIcon.enabled = true;
			m_aniShowIcon.Play("BonusSelectorTransition", 0, 0);
		}
	
		private void OnCutscenesEnd()
		{
			m_bIsPlaying = false;
			m_aniBonusSelector.enabled = false;
			m_aniShowIcon.enabled = false;

			if (m_CallBack != null)
			{
				m_CallBack();
			}
		}
	}
}
