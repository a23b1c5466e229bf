/*
 * Drives a reel set built on CBarManager: it writes result symbols into each bar's line targets,
 * spins either every bar or only the unlocked ones, and counts bar callbacks to detect the end of
 * a round. The first slot of each bar gets a PlayUnit clone whose icon mirrors the target symbol.
 * While the bars spin, the clones are hidden; when the round ends, the clones are shown and the
 * bars' units are disabled. SetResult or SetSpecialRun reset the shared counters and decide which
 * event fires. BarTouchGround plays the landing sound once all running bars have touched, and
 * onBarStop raises m_Finish or m_RunFinish once all running bars have stopped.
 */
using FullSerializer;
using Lobby;
using Public;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameService017
{
    public class CBarMachine : CBarManager
    {
        // Event
        public event FUNDEF_FinishEvent m_Finish;
        public event FUNDEF_FinishEvent m_RunFinish;

        [SerializeField]
        private GameObject m_pPlayUnit = null;
        /// <summary>
        /// Filled by CreatePlayUnit and indexed by the same flat counter as the result arrays, so
        /// entry k shows result k.
        /// </summary>
        public PlayUnit[] m_AryPlayUnit = null;

        [SerializeField]
        public Lock[] m_AryLock = null;

        /// <summary>
        /// Holds one slot unit per bar, taken from slot index 0; the PlayUnit clones are positioned
        /// over these.
        /// </summary>
        private List<Public.CSlotUnit> m_SlotUnit = new List<Public.CSlotUnit>();

        /// <summary>
        /// Number of bars expected to report this round; both callback counters are compared to it
        /// with ==, so it must match the bars actually spinning.
        /// </summary>
        private int m_iRunCount = 0;
        private bool m_bSpecialRun = false;

        private SoundMgr m_SoundMgr = null;
        
        /// <summary>
        /// Counts BarTouchGround calls; SetResult and SetSpecialRun reset it, but StartRun does
        /// not.
        /// </summary>
        private int m_iCallBackCount = 0;

        //===============================================

        public void SetSoundMgr(SoundMgr _SoundMgr)
        {
            this.m_SoundMgr = _SoundMgr;
        }

        /// <summary>
        /// Only sets the expected bar count and starts nothing; with _bSpecial it is bars minus
        /// locked entries, e.g. 3 bars and a LockUnit of 1 give 2. Target is not read.
        /// </summary>
        public void SetSprcial(bool _bSpecial, List<int> LockUnit = null, List<int> Target = null)
        {
            if (_bSpecial)
            {
                this.m_iRunCount = this.m_listBarUnit.Count - LockUnit.Count;
            }
            else
            {
                this.m_iRunCount = this.m_listBarUnit.Count;
            }
        }

        /// <summary>
        /// 創造PlayUnit
        /// </summary>
        public void CreatePlayUnit()
        {
            // Registers BarTouchGround with every bar, so each bar's landing feeds the shared
            // callback counter.
            for (int i = 0; i < this.m_listBarUnit.Count; i++)
            {
                this.m_listBarUnit[i].SetTouchGround(this.BarTouchGround);
                // Runs once per bar, taking only slot 0.
                for (int j = 0; j < 1; j++)
                {
                    this.m_SlotUnit.Add(this.m_listBarUnit[i].getSlotUnit(j));
                }
            }

            //背景物件List
            this.m_AryPlayUnit = new PlayUnit[9];

            // The array has nine entries; clone i takes slot i's parent, scale and world position
            // so it sits over that slot.
            for (int i = 0; i < this.m_SlotUnit.Count; i++)
            {
                GameObject _gameObject = GameObject.Instantiate(this.m_pPlayUnit);
                Transform _cTransform = this.m_SlotUnit[i].transform;
                _gameObject.transform.SetParent(_cTransform.parent);
                _gameObject.transform.localScale = _cTransform.localScale;
                _gameObject.transform.position = _cTransform.position;
                this.m_AryPlayUnit[i] = _gameObject.GetComponent<PlayUnit>();
            }
            this.setPlayUnitActive(false);
        }

        /// <summary>
        /// 設定PlayUnit開闔
        /// </summary>
        /// <param name="b"></param>
        private void setPlayUnitActive(bool b)
        {
            // Bars and clones are toggled oppositely: true shows the clones and disables the bars'
            // units, false does the reverse.
            for (int i = 0; i < this.m_listBarUnit.Count; i++)
            {
                this.m_listBarUnit[i].SetUnitEnable(!b);
            }
            for(int i = 0; i < this.m_AryPlayUnit.Length; i++)
            {
                this.m_AryPlayUnit[i].gameObject.SetActive(b);
            }
        }

        /// <summary>
        /// 手動開始
        /// </summary>
        public void StartRun()
        {
            // Hides the clones so the spinning bars are visible, then hands off to the base
            // BarStartRun.
            this.setPlayUnitActive(false);
            this.BarStartRun();
        }

        public void SetResult(int[] _iAryResult)
        {
            // Resets round state for a normal run: every bar is expected to report, and onBarStop
            // will raise m_Finish.
            this.m_bSpecialRun = false;
            this.m_iCallBackCount = 0;
            this.m_iRunCount = this.m_listBarUnit.Count;
            // Walks the flat result array bar by bar; e.g. with 3 bars of 3 targets,
            // _iAryResult[4] goes to bar 1, row 1 and to clone 4.
            int iAryCount = 0;
            for (int i = 0; i < this.m_listLineTarget.Count; i++)
            {
                for (int j = 0; j < this.m_listLineTarget[i].Length; j++)
                {
                    // A value of 153 is stored and shown as 7; any other value is copied
                    // unchanged.
                    if (_iAryResult[iAryCount] == 153)
                    {
                        this.m_listLineTarget[i][j] = 7;
                        this.m_AryPlayUnit[iAryCount].setIcon(7);
                    }
                    else
                    {
                        this.m_listLineTarget[i][j] = _iAryResult[iAryCount];
                        this.m_AryPlayUnit[iAryCount].setIcon(_iAryResult[iAryCount]);
                    }
                    iAryCount++;
                }
                this.m_listBarUnit[i].setTarget(this.m_listLineTarget[i]);
            }
        }

        public void SetSpecialRun(bool[] m_bLock = null, int[] Target = null)
        {
            CCoinAniMgr.Instance.setCoinFadeOut();
            this.m_iCallBackCount = 0;
            // The run count starts at zero and grows by one for each unlocked bar in the loop
            // below.
            this.m_iRunCount = 0;
            this.m_bSpecialRun = true;
            this.setPlayUnitActive(false);

            int iAryCount = 0;
            for (int i = 0; i < this.m_listLineTarget.Count; i++)
            {
                for (int j = 0; j < this.m_listLineTarget[i].Length; j++)
                {
                    if (Target[iAryCount] == 153)
                    {
                        this.m_listLineTarget[i][j] = 7;
                        this.m_AryPlayUnit[iAryCount].setIcon(7);
                    }
                    else
                    {
                        this.m_listLineTarget[i][j] = Target[iAryCount];
                        this.m_AryPlayUnit[iAryCount].setIcon(Target[iAryCount]);
                    }                    
                    iAryCount++;
                }
                // Locked bars still get their targets and clone icons updated but are not spun or
                // counted; e.g. locks {true,false,true} spin only bar 1 and give a run count of 1.
                if (!m_bLock[i])
                {
                    this.m_iRunCount++;
                    this.m_listBarUnit[i].setRun(this.m_listLineTarget[i]);
                }
            }
        }

        /// <summary>
        /// Rewrites targets in reverse row order without touching clone icons or counters: for a
        /// 3-row bar, input a,b,c becomes row c,b,a.
        /// </summary>
        public void ResetAssign(int[] _iAryTarget)
        {
            int iAryCount = 0;
            for (int i = 0; i < this.m_listLineTarget.Count; i++)
            {
                for (int j = this.m_listLineTarget[i].Length - 1; j >= 0 ; j--)
                {
                    if (_iAryTarget[iAryCount] == 153)
                    {
                        this.m_listLineTarget[i][j] = 7;
                    }
                    else
                    {
                        this.m_listLineTarget[i][j] = _iAryTarget[iAryCount];
                    }                   
                    iAryCount++;
                }
                this.m_listBarUnit[i].ResetAssign(this.m_listLineTarget[i]);
            }
        }

        /// <summary>
        /// 暫停
        /// </summary>
        public void Onstop()
        {
            // Shows the clones over the bars and disables the bar units; the counters are left
            // unchanged.
            this.setPlayUnitActive(true);
        }

        public void ResetFinish()
        {
            // Drops every m_RunFinish subscriber; m_Finish keeps its subscribers.
            this.m_RunFinish = null;
        }

        //=============================================================
        private void BarTouchGround()
        {
            // Plays the landing sound and stops the roll music exactly once, when the count
            // reaches this run's bar count; touches after that do nothing.
            this.m_iCallBackCount++;
            if (this.m_iRunCount == this.m_iCallBackCount)
            {
                //正常轉完回傳動畫          
                m_SoundMgr.PlaySound(4, false, 1f);
                m_SoundMgr.PlayRollMusic(false, 0f);
            }
        }

        /// <summary>
        /// Bar是否完成
        /// </summary>
        public override void onBarStop()
        {
            // m_iDoneCount comes from the base manager and is reset only when it reaches the run
            // count, so a round that never reaches that count raises no event.
            this.m_iDoneCount++;
            if (this.m_iDoneCount == this.m_iRunCount)
            {
                //單回合結束
                this.m_iDoneCount = 0;
                this.setPlayUnitActive(true);

                // The flag set by SetResult or SetSpecialRun decides which event fires.
                if (this.m_bSpecialRun)
                {
                    if (this.m_RunFinish != null)
                    {
                        this.m_RunFinish();
                    }
                }
                else
                {
                    if (this.m_Finish != null)
                    {
                        this.m_Finish();
                    }
                }
            }
        }
    }
}
