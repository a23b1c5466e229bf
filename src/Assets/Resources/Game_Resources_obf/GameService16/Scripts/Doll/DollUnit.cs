/*
 * Drives a stack of four stage dolls. Awake builds them from prefabs and subscribes TickOver to
 * each one. The public methods act on the doll at iCurrentStage. Each doll reports back through
 * TickOver with a notice code, which is turned into a code for this unit's own callback depending
 * on the bSplash and bCloseSplash flags. setCallBack must be called before any notice arrives,
 * because that handler is invoked directly.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace GameService016
{
    public class DollUnit : MonoBehaviour
    {
        public delegate void EndCallBack(int index);

        [SerializeField]
        private BoomEffect m_Boom;

        [SerializeField]
        private GameObject[] m_pDoll = new GameObject[4];
        [SerializeField]
        private IDoll[] m_StageDoll = new IDoll[4];
        [SerializeField]
        private GameObject[] m_Doll = new GameObject[4];

        private int m_iCurrentColor = 1;

        private int m_iCurrentStage;

        private float m_fShowDoll;

        private bool m_bSplash;

        private bool m_bCloseSplash;

        private static int MIN_STAGE;

        private static int MAX_UNIT;

        private static int MAX_COLORTYPE;

        private static float DOLL_TURN_TIME;

        private UTimer_Test.DelayTimer m_timefake;

        private DollUnit.EndCallBack m_EndCallBack;

        public int iCurrentColor
        {
            get
            {
                return this.m_iCurrentColor;
            }
            set
            {
                this.m_iCurrentColor = value;
            }
        }

        public int iCurrentStage
        {
            get
            {
                return this.m_iCurrentStage;
            }
            set
            {
                this.m_iCurrentStage = value;
            }
        }

        public bool bSplash
        {
            get
            {
                return this.m_bSplash;
            }
            set
            {
                this.m_bSplash = value;
            }
        }

        public bool bCloseSplash
        {
            get
            {
                return this.m_bCloseSplash;
            }
            set
            {
                this.m_bCloseSplash = value;
            }
        }

        private void Awake()
        {
            Transform transform = base.transform;

            if (this.m_Boom == null)
            {
                this.m_Boom = transform.Find("Boom").GetComponent<BoomEffect>();
            }
            // Instantiating from index 3 down to 0 appends each clone as the newest child, so
            // Stage1Doll ends up last in sibling order. The IDoll is then found by the name just
            // assigned.
            for (int i = 3; i >= 0; i--)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_pDoll[i], base.transform);
                gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);

                gameObject.name = string.Format("Stage{0}Doll", i + 1);
                this.m_Doll[i] = gameObject;
                this.m_StageDoll[i] = base.transform.Find(string.Format("Stage{0}Doll", i + 1)).GetComponent<IDoll>();
                if (this.m_StageDoll[i] != null)
                {
                    this.m_StageDoll[i].setCallBack(new EndCall.EndCallBack(this.TickOver), 0);
                }
            }
            // This timer is added at runtime and is used in TickOver to delay the completion
            // notice.
            this.m_timefake = base.gameObject.AddComponent<UTimer_Test.DelayTimer>();
        }

        /// <summary>
        /// Doll의 컬러를 설정한다.
        /// </summary>
        /// <param name="_iColor">설정할 Doll의 컬러</param>
        public void setCurrentDoll(int _iColor)
        {
            // Every stage doll is reactivated, reset and given the same color with its own stage
            // index, and the unit returns to stage 0.
            for(int i = 0; i < 4; i++ ) {
                this.m_StageDoll[i].GetGameObject().SetActive(true);
                this.m_StageDoll[i].Reset();
                iCurrentStage = 0;
                this.m_StageDoll[i].setDollColor(_iColor, i);
                iCurrentColor = _iColor;
            }
        }

        /// <summary>
        /// 설정된 Doll의 컬러로 CurrentStage를 보여준다.
        /// </summary>
        public void ShowColor(float timer)
        {
            // The timer argument is not used. The color is read back from the current doll. After
            // 0.2 s of accumulated frame time it steps 1 to 2 and on up to 5, then wraps, so 5
            // becomes 1, and the wait starts again.
            iCurrentColor = this.m_StageDoll[this.iCurrentStage].getColor();
            if (this.m_fShowDoll < 0.2f)
            {
                this.m_fShowDoll += Time.deltaTime;
                return;
            }
            if (this.iCurrentColor < 5)
            {
                this.iCurrentColor++;
            }
            else
            {
                this.iCurrentColor = 1;
            }
            this.m_StageDoll[this.iCurrentStage].setDollColor(this.iCurrentColor, this.iCurrentStage);
            this.m_fShowDoll = 0f;
        }

        public void TickOver(int _nCallBackType)
        {
            // Codes follow EndCall.END_CALL_ID. Codes other than 0 to 4 are ignored.
            switch (_nCallBackType)
            {
                case 0:
                    // A completed doll while splashing is forwarded as 3. Otherwise it is
                    // forwarded as 0 after 0.5 s, unless bCloseSplash is set, in which case
                    // nothing is sent.
                    if (this.bSplash)
                    {
                        this.m_EndCallBack(3);
                        return;
                    }
                    if (!this.bSplash)
                    {
                        if (!this.bCloseSplash)
                        {
                            this.m_timefake.DelayTimeToDo(0.5f, delegate
                            {
                                this.m_EndCallBack(0);
                            });
                        }
                    }
                    break;
                case 1:
                    // While splashing, a doll below stage 3 is opened and the top stage reports 3.
                    // Outside splash the notice becomes 0.
                    if (this.bSplash)
                    {
                        if (this.iCurrentStage < 3)
                        {
                            this.m_StageDoll[this.iCurrentStage].Open();
                            return;
                        }
                        this.m_EndCallBack(3);
                        return;
                    }
                    else
                    {
                        this.m_EndCallBack(0);
                    }
                    break;
                case 2:
                    if (this.bCloseSplash)
                    {
                        this.m_EndCallBack(0);
                        return;
                    }
                    this.m_EndCallBack(2);
                    return;
                case 3:
                    {
                        // Hides the dolls above the current stage. At stage 1, for example,
                        // indices 3 and 2 are hidden.
                        for (int i = 3; i > this.iCurrentStage; i--)
                        {
                            this.m_StageDoll[i].GetGameObject().SetActive(false);
                        }
                        return;
                    }
                case 4:
                    // Outside splash, 7 is sent and the current doll is shown. During splash, 6 is
                    // sent, m_Boom.PlayBoom is called and the top doll (index 3) is shown.
                    if (!this.bSplash)
                    {
                        this.m_EndCallBack(7);
                        this.m_StageDoll[this.iCurrentStage].GetGameObject().SetActive(true);
                    }
                    else
                    {
                        this.m_EndCallBack(6);
                        this.m_Boom.PlayBoom(0.04f);
                        this.m_StageDoll[3].GetGameObject().SetActive(true);
                    }
                    break;
                default:
                    return;
            }
        }

        public void CloseOver(int index)
        {
            // Returns to stage 0 with all four dolls hidden and reset and splash cleared. The
            // parent hears 0 only when bCloseSplash is set.
            this.iCurrentStage = 0;
            for (int i = 0; i < 4; i++)
            {
                this.m_StageDoll[i].GetGameObject().SetActive(false);
                this.m_StageDoll[i].Reset();
            }
            this.bSplash = false;
            if (this.bCloseSplash)
            {
                this.m_EndCallBack(0);
            }
        }

        public void setCallBack(DollUnit.EndCallBack _CallBack, int i)
        {
            // The index argument is ignored.
            this.m_EndCallBack = _CallBack;
        }

        public void NextStage(int iStage)
        {
            // iStage must be 0 to 2, because the next index is iStage + 1 in a four-element array.
            // The next doll takes the current color.
            this.m_StageDoll[iStage].Open();
            this.m_StageDoll[iStage + 1].setDollColor(this.iCurrentColor, iStage + 1);
            this.iCurrentStage = iStage + 1;
        }

        public void Tick()
        {
            this.m_StageDoll[this.iCurrentStage].PlayBling();
            this.m_StageDoll[this.iCurrentStage].setState(5);
        }

        /// <summary>
        /// The iStage argument is ignored, and the state is applied to the doll at iCurrentStage.
        /// </summary>
        public void TickNotSplash(int iStage)
        {
            this.m_StageDoll[this.iCurrentStage].setState(4);
        }

        public void Reset()
        {
            for (int i = 0; i < 4; i++)
            {
                this.m_StageDoll[i].Reset();
            }
        }
    }
}
