/*
 * Scrolls a RawImage texture vertically by tweening the V offset of its uvRect, keeping the x
 * offset and size read in initBGAni, which must run before playing.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using SlotMachineLib;

public class CBackGroundAni : MonoBehaviour, Public.IBonusPause {
    [SerializeField]
    RawImage m_rimgBG;

    Vector2 m_v2BGSize = new Vector2(0, 0);
    float m_fOffsetX = -0.2f;
    float m_fOffset;
    Tweener m_BGTweener;

    public void initBGAni() {
        m_v2BGSize = m_rimgBG.uvRect.size;
        m_fOffsetX = m_rimgBG.uvRect.x;
    }

    public void playBGRunningAni(float _fTargetOffset, float _fRunTime) {
        // The target is relative: from offset 0.4 with a target of 1.8 the tween ends at 2.2,
        // which resetOffset trims to 0.2.
        m_BGTweener = DOTween.To(
            () => m_fOffset, (x) => m_fOffset = x, _fTargetOffset + m_fOffset, _fRunTime)
             .SetEase(Ease.InOutCubic).OnUpdate(updateOffset).OnComplete(resetOffset);

    }

    void updateOffset() {
        m_rimgBG.uvRect = new Rect(new Vector2(m_fOffsetX, m_fOffset), m_v2BGSize);
    }

    void resetOffset() {
        // Dropping the whole part keeps the offset small across runs; one whole UV unit moves a
        // repeating texture by exactly one tile.
        m_fOffset -= (int)m_fOffset;
    }

    private void OnDestroy() {
        if (m_BGTweener != null) {
            m_BGTweener.Kill();
        }
    }

    public void pauseAnimation() {
        if (m_BGTweener != null) {
            m_BGTweener.Pause();
        }
    }

    public void unPauseAnimation() {
        if (m_BGTweener != null) {
            m_BGTweener.TogglePause();
        }
    }
}
