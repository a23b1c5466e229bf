/*
 * Cross-fades the bonus background to a new level. The current sky and colour sprites are copied
 * onto overlay images shown at full opacity, and the base images switch to the level's sprites.
 * One DOTween sequence then fades the overlays out while the colour layer fades in from
 * transparent. When the sequence completes, the overlays are hidden again. The sequence can be
 * paused and resumed through the bonus pause interface, and it is killed when the object is
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace BonusGame04 {
    public class CBG : MonoBehaviour, Public.IBonusPause {

        [SerializeField]
        Image m_imgBGSky;
        [SerializeField]
        Sprite[] m_sprAryBGSky;
        [SerializeField]
        Image m_imgBGColor;
        [SerializeField]
        Sprite[] m_sprAryBGColor;
        [SerializeField]
        Image m_imgBGSkyFade;
        [SerializeField]
        Image m_imgBGColorFade;
        [SerializeField]
        GameObject m_goAurora;

        /// <summary>
        /// Holds the latest fade sequence; pause, resume and OnDestroy act only on this one.
        /// </summary>
        Sequence m_seqFadeAni;

        private void OnDestroy() {
            if (m_seqFadeAni != null) {
                m_seqFadeAni.Kill();
            }
        }

        public void showBGLevel(int _iLevel, float _fFadeTime) {
            if (_iLevel >= 0) {
                if (_iLevel < m_sprAryBGSky.Length && _iLevel < m_sprAryBGSky.Length) {
                    // The overlays take the outgoing sprites, so the old picture stays on top and
                    // fades away over the new one.
                    m_imgBGSkyFade.sprite = m_imgBGSky.sprite;
                    m_imgBGSkyFade.enabled = true;
                    m_imgBGColorFade.sprite = m_imgBGColor.sprite;
                    m_imgBGColorFade.enabled = true;
                    m_imgBGSky.sprite = m_sprAryBGSky[_iLevel];
                    // Level 0 has no colour layer, so colour sprites are indexed from level 1:
                    // level 2 uses m_sprAryBGColor[1]. The aurora shows only at level 2; at level
                    // 0 it keeps whatever state it had.
                    if (_iLevel > 0) {
                        m_imgBGColor.enabled = true;
                        m_imgBGColor.sprite = m_sprAryBGColor[_iLevel - 1];
                        m_goAurora.SetActive(_iLevel == 2);
                    } else {
                        m_imgBGColor.enabled = false;
                    }


                    m_imgBGColor.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

                    m_imgBGSkyFade.color = Color.white;
                    m_imgBGColorFade.color = Color.white;

                    m_seqFadeAni = DOTween.Sequence();
                    m_seqFadeAni.Append(m_imgBGSkyFade.DOFade(0.0f, _fFadeTime).SetEase(Ease.Linear)).
                        Join(m_imgBGColorFade.DOFade(0.0f, _fFadeTime).SetEase(Ease.Linear)).
                        Join(m_imgBGColor.DOFade(1.0f, _fFadeTime).SetEase(Ease.Linear)).
                        OnComplete(onFadeOut);
                }
            }
        }

        void onFadeOut() {
            m_imgBGSkyFade.enabled = false;
            m_imgBGColorFade.enabled = false;
        }

        public void pauseAnimation() {
            if (m_seqFadeAni != null) {
                m_seqFadeAni.Pause();
            }
        }

        public void unPauseAnimation() {
            if (m_seqFadeAni != null) {
                // Resumes the sequence left paused by pauseAnimation by toggling its pause state.
                m_seqFadeAni.TogglePause();
            }
        }
    }
}
