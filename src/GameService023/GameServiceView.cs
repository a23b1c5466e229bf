/*
 * Drives the view side of a slot game: GameServiceView connects a reel machine, a line animation,
 * an animation manager and the win effects to a controller, and reports back through its two
 * events. Control runs from Initial to StartRun and SetResult, then OnBarStop raises
 * m_BarStopCallBack, PlayWinAni hands the win data to the animation manager, and OnWinAniOver
 * raises m_WinAniCallBack. SettleScore then shows a big win or goes straight to the controller's
 * startWashPoint. SetSoundMgr must run before StartRun or a reel stop, and SetWinEffect and
 * SetBigWin before any score or settlement, since those paths use the fields they set. LineAni
 * draws one line per entry of the rule's line table, and LineArrow keeps an attached object
 * following a line's end marker.
 */
using I_MVC;
using System.Collections;
using System.Collections.Generic;
using static GameService023.GameData;
using UnityEngine;
using UnityEngine.Events;
using UTimer_Test;
using LogBuffer;
using Public;
using UCore;
using UnityEngine.UI;
using UI_DOTween;
using USingleton;
namespace GameService023
{
    public class GameServiceView :MonoBehaviour, IView<ResultData, AllWinData>
    {
        /// <summary>
        /// Created with the view; it only gets the play units, the line animation and its callbacks
        /// once Initial runs.
        /// </summary>
        private VAniMgr m_AniMgr = new VAniMgr();
        private CGameControlMgr m_ControllerMgr;
        #region -- IView基本功能 --
        public event BarStopCallBack m_BarStopCallBack;
        public event WinAniCallBack m_WinAniCallBack;
        public void Initial(CGameControlMgr _ControllerMgr)
        {
            m_ControllerMgr = _ControllerMgr;

            //關卡BG
            if (null != m_pBgCreater)
            {
                GameObject _objBgCreater = Instantiate(m_pBgCreater, this.transform);
            }

            //拉霸機
            m_Bar.m_Finish += OnBarStop;
            m_Bar.Init();

            //主場景演出相關
            if (null != m_pLineObj)
            {
                // Replaces the serialized m_LineAni only when a prefab is set; otherwise the
                // serialized reference is what m_AniMgr receives.
                m_LineAni = Instantiate(m_pLineObj, this.transform).GetComponent(typeof(LineAni)) as LineAni;
                m_LineAni.Initial();
            }            

            // Timer added at runtime; it supplies the end-of-round delay and the delay after each
            // score effect.
            m_timerFake = this.gameObject.AddComponent(typeof(DelayTimer)) as DelayTimer;

            m_AniMgr.Initial(m_Bar.m_AryPlayUnit, m_Bar, m_LineAni, m_FreeGameAni);
            m_AniMgr.SetControlMgr(_ControllerMgr);
            // Two AddScore overloads exist; the one bound here is whichever matches the delegate
            // type of m_AddScore.
            m_AniMgr.m_AddScore += this.AddScore;
            m_AniMgr.m_BonusCallBack += CallBonus;
        }

        public void InitVideoUrl(Video_Play.VideoSource[] _AryVideoSource)
        {
            m_FreeGameAni.InitVideoUrl(_AryVideoSource);
        }
        #endregion

        public void SetSoundMgr(SoundMgr _SoundMgr)
        {
            m_SoundMgr = _SoundMgr;
            m_Bar.SetSoundMgr(m_SoundMgr);
            m_AniMgr.SetSoundMgr(m_SoundMgr);
            // Background track 0 starts here, and BonusBack returns to the same track.
            m_SoundMgr.PlayBGMusic(0);
        }

        [SerializeField]
        private CBarMachine m_Bar;
        public void InitBarData(int[] _Data)
        {
            m_Bar.ResetAssign(_Data);
        }

        void Update()
        {
            // Each non-null play unit is ticked once per frame, so the reels only advance while
            // this component is enabled.
            if (null != m_Bar.m_AryPlayUnit && m_Bar.m_AryPlayUnit.Length > 0)
            {
                for (int i = 0; i < m_Bar.m_AryPlayUnit.Length; i++)
                {
                    if (null != m_Bar.m_AryPlayUnit[i])
                        m_Bar.m_AryPlayUnit[i].UpdateTick();
                }
            }
        }
        public void StartRun()
        {
            m_Bar.StartRun();
            // Roll music stays on until OnBarStop turns it off.
            m_SoundMgr.PlayRollMusic(true);
        }

        public void SetResult(ResultData ResultData)
        {
            // Only the first icon array of the result is sent to the reels.
            m_Bar.SetResult(ResultData.m_iListAryIconData[0]);
        }

        public void PlayWinAni(AllWinData _AllWinData)
        {
            // With no win data the animation is skipped and the completion callback fires at once,
            // so the round still moves on.
            if (null == _AllWinData)
            {
                OnWinAniOver();
                return;
            }

            m_AniMgr.PlayAni(_AllWinData, this.OnWinAniOver);
        }

        [SerializeField]
        private LineAni m_LineAni;
        [SerializeField]
        private FreeGameAni m_FreeGameAni;
        public delegate void CallBonusEvent();
        public CallBonusEvent m_CallBonus;
        public void BonusBack(int _iBonusMoney)
        {
            m_SoundMgr.PlayBGMusic(0);

            // The bonus amount is added to the controller's total win before the animation manager
            // resumes.
            m_ControllerMgr.setTotalWin(_iBonusMoney);
            m_AniMgr.BonusBack();
        }

        [SerializeField]
        private float m_fEndDelay = 0.1f;
        void CallBonus()
        {
            Debug.Log("呼喚bonus");
            if (null != m_CallBonus)
                m_CallBonus();
        }

        private DelayTimer m_timerFake;
        private SoundMgr m_SoundMgr;
        /// <summary>
        /// 中獎轉獎輪結束
        /// </summary>
        public void SettleScore(int _iWinScore)
        {
            // The check uses the controller's win and bet, not the argument; with a bet of 10, a
            // win of 300 shows the big-win display and 299 goes straight on.
            if (m_ControllerMgr.iWinMoney >= m_ControllerMgr._iBetMoney * 30)
            {
                m_BigWin.showBigWinMoney(m_ControllerMgr.iWinMoney, m_ControllerMgr._iBetMoney, RunBigWinOver);
            }
            else
            {
                RunBigWinOver();
            }
        }
        void RunBigWinOver()
        {
            // Settlement waits m_fEndDelay seconds (0.1 by default) before the controller's
            // startWashPoint is called.
            m_timerFake.DelayTimeToDo(m_fEndDelay, m_ControllerMgr.startWashPoint);
        }


        /// <summary>
        /// 中獎轉獎輪結束
        /// </summary>
        private void OnBarStop()
        {            
            // Reels stop first, roll music ends, and only then are listeners told the reels are
            // done.
            m_Bar.Onstop();
            m_SoundMgr.PlayRollMusic(false);
            m_BarStopCallBack();
        }

        private void AddScore(int _iScore, int _iRound)
        {
        }
        private void AddScore(int _iScore)
        {
            // Once the earn-money effect ends, a 0.1 s delay passes before the animation manager
            // is told the score step is over, so it can go on to the next win.
            m_WinEffect.showEarnMoney(_iScore, () =>
            {
                m_timerFake.DelayTimeToDo(0.1f, m_AniMgr.OnAddScoreEnd);
            }, 2);
            // The total win is updated straight away, before the effect finishes.
            m_ControllerMgr.setTotalWin(_iScore);
        }

        void OnWinAniOver()
        {
            m_WinAniCallBack();
        }

        [UnityEngine.SerializeField] private GameObject m_pLineObj;
        [UnityEngine.SerializeField] private GameObject m_pBgCreater;
        private CGameControlWinEffect m_WinEffect; 
        private CGameControlBigWin m_BigWin;

        public void SetWinEffect(GameObject _go)
        {
            var t = _go.transform;
            // The win effect becomes a child of this view, placed at its local origin.
            t.SetParent(this.transform);
            t.localScale = new Vector3(1, 1, 0);
            t.localPosition = new Vector3(0, 0, 0);
            m_WinEffect = _go.GetComponent(typeof(CGameControlWinEffect)) as CGameControlWinEffect;
        }

        public void SetBigWin(GameObject _go)
        {
            var t = _go.transform;
            // The big-win object goes under this view's parent, so it sits beside the view rather
            // than inside it.
            t.SetParent(this.transform.parent);
            t.localScale = new Vector3(1, 1, 1);
            t.localPosition = new Vector3(0, 0, 0);
            m_BigWin = _go.GetComponent(typeof(CGameControlBigWin)) as CGameControlBigWin;

            
        }
    }

    public class LineAni : MonoBehaviour
    {
        [SerializeField] bool m_bShowLine = true;
        [SerializeField] float m_fFadeTime = 0.75f;

        public Public.CLineManager m_LineManager;
        public Image[] m_imageLineNumber;

        [SerializeField]
        private int m_iLineCount;
        [SerializeField]
        private Image[] m_LineStart;
        [SerializeField]
        private LineArrow[] m_AryLineArrow;
        private Vector3[][] m_VecAryLinePos;

        [SerializeField] Public.SpriteAnim m_SpriteAni;
        [SerializeField] SpriteGroup m_SpriteGroup;

        [SerializeField] bool m_bRunAni;

        [SerializeField] int m_iData;

        public void Initial()
        {
            if (null == m_SpriteAni)
            {
                m_SpriteAni = FindObjectOfType(typeof(Public.SpriteAnim)) as Public.SpriteAnim;
            }
            if (null == m_SpriteGroup)
            {
                m_SpriteGroup = FindObjectOfType(typeof(SpriteGroup)) as SpriteGroup;
            }

            this.transform.localPosition = new Vector3(0, 0, 0);
            this.transform.localScale = new Vector3(1, 1, 1);

            // m_iData is passed, but getLineData returns the rule's shared line table whatever the
            // index.
            m_VecAryLinePos = getLineData(m_iData);

            // The line count comes from the table only when the table exists; otherwise the
            // serialized count stays, and a count of zero turns line display off.
            if (GameRule.m_VecAryLinePos != null)
                m_iLineCount = m_VecAryLinePos.Length;

            if (m_iLineCount == 0)
            {
                m_bShowLine = false;
            }
            else
            {
                // These arrays replace any serialized contents and are filled by AddLine, one slot
                // per line.
                m_LineStart = new Image[m_iLineCount];
                m_AryLineArrow = new LineArrow[m_iLineCount];
            }

            m_timerFake = this.gameObject.AddComponent(typeof(DelayTimer)) as DelayTimer;

            AddLine();
        }

        private Vector3[][] getLineData(int _iDataIndex)
        {
            Vector3[][] result = GameRule.m_VecAryLinePos;

            return result;
        }

        DelayTimer m_timerFake;

        void AddLine()
        {
            // Lines are registered in table order, so manager index i is line i of the table.
            for (int i = 0; i < m_iLineCount; i++)
            {
                m_LineManager.addLine(m_VecAryLinePos[i], 0);
            }

            m_LineManager.SetDelegateShowAllLineEnd(onShowEnd);
            m_LineManager.SetDelegateShowAllFadeOutEnd(onFadeOutEnd);

            for (int i = 0; i < m_iLineCount; i++)
            {
                m_LineStart[i] = m_LineManager.GetLineStartGameObject(i).GetComponent<Image>();
                m_AryLineArrow[i] = m_LineManager.GetLineEndGameObject(i).GetComponent<LineArrow>();
                // An arrow's start and end are the first and last points of its line, which
                // LineArrow uses to spot the ends.
                m_AryLineArrow[i].m_VecStart = m_VecAryLinePos[i][0];
                m_AryLineArrow[i].m_VecEnd = m_VecAryLinePos[i][m_VecAryLinePos[i].Length - 1];
            }
        }

        /// <summary>
        /// 顯示連線
        /// </summary>
        /// <param name="_iLine"></param>
        /// <param name="fDelay"></param>
        public void showLine(int _iLine, float fDelay = 0)
        {
            if (false == m_bShowLine)
                return;

            // The line is drawn after fDelay seconds on this object's timer; with the default of 0
            // the call is still made through the timer.
            m_timerFake.DelayTimeToDo(fDelay, () =>
            {
                ShowLineAni(_iLine);
            });
        }

        /// <summary>
        /// 播放爆走線
        /// </summary>
        /// <param name="_iLine"></param>
        void ShowLineAni(int _iLine)
        {
            // m_bRunAni chooses the animated line over the plain one.
            if (m_bRunAni)
                m_LineManager.RunLineAnimation(_iLine);
            else
                m_LineManager.RunLine((int)_iLine);

            PlayNumAni(_iLine);
        }

        void PlayNumAni(int _iLine)
        {
            // Number images are indexed like lines, so line i lights m_imageLineNumber[i].
            m_imageLineNumber[_iLine].enabled = true;
        }

        private void onShowEnd()
        {
            // Once every line is shown, the fade waits m_fFadeTime seconds (0.75 by default).
            Coroutine DelayFadeOut_Co = StartCoroutine(DelayFadeOut(m_fFadeTime));
        }

        private void onFadeOutEnd()
        {
            // After the fade every number image is hidden and its sprite animation stopped,
            // whichever lines were lit.
            for (int i = 0; i < m_imageLineNumber.Length; i++)
            {
                m_imageLineNumber[i].enabled = false;
                m_SpriteAni.Stop(m_imageLineNumber[i]);
            }
        }

        IEnumerator DelayFadeOut(float _timer)
        {
            yield return new WaitForSeconds(_timer);
            m_LineManager.FadeOut(10, 0.1f, 0.03f);
        }
    }

    public class LineArrow : MonoBehaviour
    {
        [SerializeField] GameObject m_objPar;

        public Vector3 m_VecEnd;
        public Vector3 m_VecStart;
        private void Start()
        {
            // The attached object is moved up to the arrow's parent so it no longer takes on the
            // arrow's transform, and Update moves it by hand.
            m_objPar.transform.SetParent(this.transform.parent);
        }
        private void OnEnable()
        {
            // Switching it off then on restarts it each time the arrow is enabled, even if it was
            // already active.
            if (m_objPar.activeSelf)
                m_objPar.SetActive(false);
            m_objPar.SetActive(true);
        }
        void Update()
        {
            // The object follows the arrow only while the arrow sits at neither line end; at the
            // start or end point it stays where it was.
            if (transform.localPosition != m_VecStart && transform.localPosition != m_VecEnd)
            {
                m_objPar.transform.position = this.transform.position;
            }
        }
    }
}
