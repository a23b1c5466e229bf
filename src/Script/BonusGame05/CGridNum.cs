/*
 * One reusable number label. It sets its text from a sign type and a value, drops into place while
 * growing to 0.8 scale, can grow to full size and can shrink away, and calls back when each tween
 * ends. init hides the label and must run before any show call, because the appearance sequence
 * plays a sound through the stored sound manager. Running tweens are killed when the object is
 * destroyed.
 */
using UnityEngine;
using UITools;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace BonusGame05
{
    /// <summary>
    /// 格子數字
    /// </summary>
    public class CGridNum : MonoBehaviour
    {

        /// <summary>
        /// 數字的 rect
        /// </summary>
        [SerializeField]
        private RectTransform m_rtfNum;

        /// <summary>
        /// 字的 text
        /// </summary>
        [SerializeField]
        private UIModifiedCharGenerator m_uiMCGNum;

        /// <summary>
        /// 顯示字串的時間
        /// </summary>
        [SerializeField]
        private float m_fShowNumTime = 0.2f;

        /// <summary>
        /// 目前的 sequence
        /// </summary>
        private Sequence m_seqNumShow;

        /// <summary>
        /// 縮放的 tweeh
        /// </summary>
        private Tween m_twNumScale;

        /// <summary>
        /// 音效
        /// </summary>
        private BonusSoundMgr m_SoundMgr;

        /// <summary>
        /// 初始化
        /// </summary>
        public void init(BonusSoundMgr _SoundMgr)
        {
            m_SoundMgr = _SoundMgr;
            // The text starts at zero scale, so the appearance tween grows from nothing and the
            // close tween returns it there.
            m_uiMCGNum.transform.localScale = Vector3.zero;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 設定格子的資料
        /// </summary>
        /// <param name="_eStarValueType"></param>
        /// <param name="_iStarValue"></param>
        public void setGridInfo(EStarType _eStarValueType, int _iStarValue)
        {
            // Any type other than PLUS or MULT leaves the text empty. Example: MULT with 3 shows
            // X3, and PLUS with 20 shows +20.
            string strValue = string.Empty;

            if (_eStarValueType == EStarType.PLUS)
            {
                strValue = "+" + _iStarValue.ToString();
            }
            else if (_eStarValueType == EStarType.MULT)
            {
                strValue = "X" + _iStarValue.ToString();
            }

            m_uiMCGNum.ShowWords(strValue);
        }

        /// <summary>
        /// 開始顯示格子數字
        /// </summary>
        /// <param name="_v2TargetPosition"></param>
        /// <param name="_fDelay"></param>
        /// <param name="_endCallback"></param>
        public void showGridNum(Vector2 _v2TargetPosition, float _fDelay, TweenCallback _endCallback)
        {
            gameObject.SetActive(true);

            // 先決定座標
            m_rtfNum.anchoredPosition = _v2TargetPosition;

            // 出現動畫
            m_seqNumShow = DOTween.Sequence();
            // The label is placed at the target, then slides 20 units down while the text grows to
            // 0.8, both with OutBack over m_fShowNumTime. Example: a target y of 100 ends at y 80.
            // The delay lets the manager stagger a batch, and the sound plays after the delay
            // rather than at call time.
            m_seqNumShow
                .AppendInterval(_fDelay)
                .AppendCallback(playSound)
                .Append(m_rtfNum.DOAnchorPosY(_v2TargetPosition.y - 20, m_fShowNumTime).SetEase(Ease.OutBack))
                .Join(m_uiMCGNum.transform.DOScale(0.8f, m_fShowNumTime).SetEase(Ease.OutBack))
                .AppendCallback(_endCallback);
        }

        /// <summary>
        /// 撥音效
        /// </summary>
        private void playSound()
        {
            m_SoundMgr.playSound("ngNum");
        }

        /// <summary>
        /// 格子數字放大
        /// </summary>
        /// <param name="_endCallback"></param>
        public void scaleGridNum(TweenCallback _endCallback)
        {
            // Grows from the 0.8 reached in showGridNum to full size after a fixed 0.4 second
            // wait.
            m_twNumScale = m_uiMCGNum.transform
                .DOScale(1f, m_fShowNumTime)
                .SetDelay(0.4f)
                .SetEase(Ease.InOutBack)
                .OnComplete(_endCallback);

        }

        /// <summary>
        /// 格子數字結束顯示
        /// </summary>
        /// <param name="_endCallback"></param>
        public void closeGridNum(TweenCallback _endCallback)
        {
            // Shrinks to zero without deactivating the object, so the label keeps its position
            // until showGridNum places it again.
            m_twNumScale = m_uiMCGNum.transform
                .DOScale(0f, m_fShowNumTime)
                .SetEase(Ease.InBack)
                .OnComplete(_endCallback);

        }

        /// <summary>
        /// 釋放
        /// </summary>
        private void OnDestroy()
        {
            // Kills running tweens so none keeps updating a destroyed transform or calls back into
            // the manager.
            if (m_seqNumShow != null)
                m_seqNumShow.Kill();
            if (m_twNumScale != null)
                m_twNumScale.Kill();
        }

    }

}
