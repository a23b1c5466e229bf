/*
 * Drives this game's row of reels, inherited from CBarManager as m_listBarUnit. It lays a PlayUnit
 * copy over the first slot of each reel, and those copies show the final icons whenever the reels
 * stand still. Init sets the blur sprites, position and overlays. SetSoundMgr has to be called
 * before any spin, because StartRun, SetSpecialRun and BarTouchGround all use m_SoundMgr. A full
 * spin is StartRun then SetResult; a partial respin is SetSpecialRun. Either way, onBarStop counts
 * stopped reels against m_iRunCount and, once all have stopped, shows the overlays and raises
 * m_Finish, or m_RunFinish for a special run.
 */
using UnityEngine;
using System.Collections.Generic;
using Public;
using Lobby;

namespace GameService012
{
    public class CBarMachine : CBarManager
    {
        [SerializeField] private Vector3 m_BarPos = new Vector3(0, 0, 0);

        private List<CSlotUnit> m_SlotUnit = new List<CSlotUnit>();

        public PlayUnit[] m_AryPlayUnit;
        [SerializeField] private GameObject m_pPlayUnit;
        [SerializeField] private Sprite m_sprBlurAll;
        private SoundMgr m_SoundMgr;

        private int m_iRunCount = 0;
        private bool m_bSpecialRun = false;

        private float m_fDelay = 0.1f;
        private float m_fSpecialDelay;

        public event FUNDEF_FinishEvent m_Finish;
        public event FUNDEF_FinishEvent m_RunFinish;

        public void SetBarBlurSpr()
        {
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                m_listBarUnit[i].ChangeBlurSpr(m_sprBlurAll, true);
            }
        }

        public void Init()
        {
            SetBarBlurSpr();
            SetBarPos();
            CreatePlayUnit();
        }



        public void SetSoundMgr(SoundMgr _SoundMgr)
        {
            m_SoundMgr = _SoundMgr;
        }

        public void SetBarPos()
        {
            Transform _trans = transform;
            _trans.localScale = new Vector3(1, 1, 1);
            _trans.localPosition = m_BarPos;
        }

        public void CreatePlayUnit()
        {
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                m_listBarUnit[i].SetTouchGround(BarTouchGround);

                // This loop runs once, taking only slot 0 of each reel, so m_SlotUnit holds one
                // entry per reel in reel order.
                for (int j = 0; j < 1; j++)
                {
                    m_SlotUnit.Add(m_listBarUnit[i].getSlotUnit(j));
                }
            }

            // Index i here pairs with m_SlotUnit[i], and setPlayUnitActive walks all 15 entries.
            m_AryPlayUnit = new PlayUnit[15];

            for (int i = m_SlotUnit.Count - 1; i >= 0; i--)
            {
                GameObject _obj = Instantiate(m_pPlayUnit);

                Transform anchor = m_SlotUnit[i].transform;

                // The copy takes the slot's parent, scale and world position so it sits exactly
                // over that slot.
                _obj.transform.SetParent(anchor.parent);
                _obj.transform.localScale = anchor.localScale;
                _obj.transform.position = anchor.position;

                m_AryPlayUnit[i] = _obj.GetComponent<PlayUnit>();
                m_AryPlayUnit[i].Init();
                m_AryPlayUnit[i].setEffect(_obj.transform);
            }

            setPlayUnitActive(false);

        }

        /// <summary>
        /// true hides every reel unit and shows every overlay; false does the reverse, so reels and
        /// overlays are never shown together.
        /// </summary>
        void setPlayUnitActive(bool b)
        {
            for (int i = 0; i < m_listBarUnit.Count; i++)
            {
                m_listBarUnit[i].SetUnitEnable(!b);
            }

            for (int i = 0; i < m_AryPlayUnit.Length; i++)
            {
                m_AryPlayUnit[i].gameObject.SetActive(b);
            }
        }

        public void StartRun()
        {
            m_SoundMgr.PlayRollMusic(true, 0.8f);
			setPlayUnitActive(false);

			for (int i = 0; i < m_listBarUnit.Count; i++)
				{
					// This staggers the starts: with m_fDelay 0.1, reel 0 starts at once and reel
					// 3 waits 0.3.
					m_listBarUnit[ i ].m_fDelayTime = m_fDelay * i;
					m_listBarUnit[ i ].m_fStopTime = 1;
				}

			BarStartRun();
        }

        /// <summary>
        /// Each reel takes the next Length values of _iAryResult in reel order; with five reels of
        /// three rows, reel 1 reads indices 3 to 5. Setting m_iRunCount to the reel count makes
        /// onBarStop and BarTouchGround wait for every reel.
        /// </summary>
        public void SetResult( int[] _iAryResult )
        {
            m_bSpecialRun = false;
			m_iRunCount = m_listBarUnit.Count;

            int _pos = 0;

            for (int i = 0; i < m_listLineTarget.Count; i++)
            {
                for (int j = 0; j < m_listLineTarget[i].Length; j++)
                {
					m_listLineTarget[i][j] = _iAryResult[_pos];
					m_AryPlayUnit[ _pos ].setIcon( _iAryResult[_pos], false );
                    _pos++;
                }

                m_listBarUnit[i].setTarget(m_listLineTarget[i]);
            }
        }

        /// <summary>
        /// Only reels whose m_bLock entry is false are spun again, but every overlay icon is
        /// updated. m_iRunCount counts just those reels, so the first unlocked reel gets no delay
        /// and the stop counters wait for that count.
        /// </summary>
        public void SetSpecialRun( bool[] m_bLock = null, int[] Target = null, bool _bSpecialDelay = true , float fStopTime = 0.5f )
        {
            Lobby.CCoinAniMgr.Instance.setCoinFadeOut();
            m_SoundMgr.PlayRollMusic(true, 0.8f);
            m_iRunCount = 0;
            m_bSpecialRun = true;
            setPlayUnitActive(false);

            int _pos = 0;

            for (int i = 0; i < m_listLineTarget.Count; i++)
            {
                for (int j = 0; j < m_listLineTarget[i].Length; j++)
                {
                    // A target of 153 is stored and shown as the wild symbol rather than as given.
                    if (Target[_pos] == 153)
                    {
                        m_listLineTarget[i][j] = (int)CValue.eWinSymbol.wild;
                        m_AryPlayUnit[_pos].setIcon((int)CValue.eWinSymbol.wild, false);
                    }
                    else
                    {
                        m_listLineTarget[i][j] = Target[_pos];
                        m_AryPlayUnit[_pos].setIcon(Target[_pos], false);
                    }

                    _pos++;
                }

                if (!m_bLock[i])
                {
                    m_listBarUnit[i].m_fStopTime = fStopTime;

                    if(_bSpecialDelay)
                        m_listBarUnit[i].m_fDelayTime = m_fSpecialDelay * m_iRunCount;
                    else
                        m_listBarUnit[i].m_fDelayTime = m_fDelay * m_iRunCount;

                    m_iRunCount++;
                    m_listBarUnit[i].setRun(m_listLineTarget[i]);
                }
            }
        }

        public void ResetFinish()
        {
            // This clears every handler on m_RunFinish; m_Finish is left as it is.
            m_RunFinish = null;
        }

        int m_iBarDown;
        /// <summary>
        /// Each reel calls this when it lands. On the landing that reaches m_iRunCount, the roll
        /// music stops, sound 4 plays and the counter resets for the next spin.
        /// </summary>
        void BarTouchGround()
        {
            m_iBarDown ++;
            
            if(m_iBarDown == m_iRunCount)
            {
                m_SoundMgr.PlayRollMusic(false, 0);
                m_SoundMgr.PlaySound(4, 1.0f);
                m_iBarDown = 0;
            }
        }

        public void ResetAssign(int[ ] _iAryTarget)
        {
            int _pos = 0;

            for (int i = 0; i < m_listLineTarget.Count; i++)
            {
                // j counts down, so the values at _pos 0, 1, 2 of a three-row reel land at rows 2,
                // 1, 0.
                for (int j = m_listLineTarget[i].Length - 1; j >= 0; j--)
                {
                    m_listLineTarget[i][j] = _iAryTarget[_pos];
                    _pos++;
                }

                m_listBarUnit[i].ResetAssign(m_listLineTarget[i]);
            }
        }

        //覆寫父類別刪除父類別的Destroy( 不能刪除 Barunit裡的小孩 )
        public override void onBarStop()
        {
            // The counter is reset once all running reels have stopped, so the next spin counts
            // from zero.
            m_iDoneCount++;

            if (m_iDoneCount == m_iRunCount)
            {
                m_iDoneCount = 0;
				setPlayUnitActive(true);

                if (m_bSpecialRun)
                {
                    if (m_RunFinish != null)
                        m_RunFinish();
                }
                else
                {
                    if (m_Finish != null)
                        m_Finish();
                }
            }
        }

        /// <summary>
        /// This shows the overlays at once, without waiting for the stop count.
        /// </summary>
        public void Onstop()
        {
            setPlayUnitActive(true);
        }
    }
}
