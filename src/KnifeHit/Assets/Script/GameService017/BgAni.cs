/*
 * Plays the background transitions between normal and free games and hands control back through
 * callbacks fired by animation events. The caller stores callbacks with GotoFreeGameAni or
 * BackToNormalAni. The clips then call OnChange mid-transition to swap the board and OnAniEnd when
 * they finish.
 */
using UnityEngine;

namespace GameService017
{
    public class BgAni : MonoBehaviour
    {
        public delegate void AniCallBack();

        //背景轉場動畫(動畫事件：OnChange 換盤面，OnAniEnd 結束)
        [SerializeField]
        private Animator m_Ani = null;
        //燈光動畫
        [SerializeField]
        private Animator m_LightAni = null;
        //免費遊戲次數
        [SerializeField]
        private UITools.UICharGenerator m_FreeCount = null;

        private AniCallBack m_EndCallBack;
        private AniCallBack m_ChangeCallBack;

        public void Init(bool _bLightAni)
        {
            // With the light animator disabled, the FreeLight clip and the light clip in
            // BackToNormalAni do not animate.
            this.m_LightAni.enabled = _bLightAni;
        }

        /// <summary>
        /// 進入免費遊戲：轉場中換盤面(_ChangeCallBack)，結束後開始免費遊戲(_EndCallBack)
        /// </summary>
        public void GotoFreeGameAni(AniCallBack _EndCallBack, AniCallBack _ChangeCallBack, int _iFreeCount)
        {
            this.m_EndCallBack = _EndCallBack;
            this.m_ChangeCallBack = _ChangeCallBack;
            this.m_FreeCount.ShowWork(_iFreeCount.ToString());
            this.m_Ani.Play("ToFree");
        }

        public void FreeLight()
        {
            this.m_LightAni.Play("FreeLight");
        }

        /// <summary>
        /// 回到一般遊戲
        /// </summary>
        public void BackToNormalAni(AniCallBack _EndCallBack)
        {
            this.m_EndCallBack = _EndCallBack;
            // Clearing the change callback makes any OnChange event in the return clip do nothing.
            this.m_ChangeCallBack = null;
            this.m_LightAni.Play("Light");
            this.m_Ani.Play("ToNormal");
        }

        //動畫事件
        public void OnChange()
        {
            if (this.m_ChangeCallBack != null)
                this.m_ChangeCallBack();
        }

        //動畫事件
        public void OnAniEnd()
        {
            // Callbacks are kept after firing, so a repeated event calls the same one again.
            if (this.m_EndCallBack != null)
                this.m_EndCallBack();
        }
    }
}
