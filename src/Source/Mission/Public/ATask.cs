/*
 * Serves as the abstract base for mission task components, and subclasses supply the progress,
 * timer and icon drawing. Init registers setMessageIcon with the icon load manager, which
 * OnDestroy undoes. It then stores the end action, draws the progress and reads the countdown from
 * MapInfoMgr unless test mode is on. Depending on those values it shows the full time, resumes a
 * countdown corrected for the time since the server read, or marks the task as having no timer.
 * doCountdown starts a one-second repeating call to countdown. The static helpers queue a result
 * animation or message through CGameControlStructure, or show a message box.
 */
using UnityEngine;
using LobbyMap;

namespace Public
{
    public abstract class ATask : MonoBehaviour
    {
        /// <summary>
        /// These static accessors read MapInfoMgr's shared mission state on each access.
        /// </summary>
        static protected int _iMissionMaxTarget { get { return MapInfoMgr._iMissionMaxTarget; } }

        static protected int _iCurrentMissionVaule { get { return MapInfoMgr._iCurrentMissionVaule; } }

        static protected int _iCurrentMapStage { get { return MapInfoMgr._iCurrentMapStage; } }
        
        static protected int _iCurrentGameNo { get { return MapInfoMgr._iCurrentGameNo; } }

        /// <summary>
        /// This must match the countdown method's name, because InvokeRepeating and CancelInvoke
        /// find the method by this string.
        /// </summary>
        private const string INVOKE_COUNTDOWN = "countdown";

        public enum ETaskStatus
        {
            SUCCESS,
            FAILURE
        }

        protected UnityEngine.Events.UnityAction m_unityactionEndAction = null;

        /// <summary>
        /// Set once a countdown has started or when there is none, so doCountdown can never start a
        /// second repeating call.
        /// </summary>
        protected bool m_bTaskTimer = false;
        /// <summary>
        /// A value of -1 means no value. A total of -1 means the task has no timer.
        /// </summary>
        protected int m_iTotalSecond = -1;
        protected int m_iCurrentSecond = -1;

        protected abstract void RunTaskProgress(bool _bRunAnimation);
        protected abstract void showTaskTime(int _iTotalSecond, int _iCurrentSecond);
        protected abstract void setMessageIcon(Sprite _sprite, int _GameNum, byte _byteIconNum);
        /// <summary>
        /// Passes a delegate for the same instance and method that Init registered.
        /// </summary>
        protected void OnDestroy()
        {
            CMissonIconLoadMgr.getInstance().removeDelegateMissionIconData(new CMissonIconLoadMgr.DelegateIconPictureData(setMessageIcon));
            m_unityactionEndAction = null;
        }
        void countdown()
        {
            // Decrements once per tick and stops at zero. For example, 3 shows 2, 1 and 0, and the
            // fourth tick cancels the repeating call.
            if (m_iCurrentSecond != 0)
            {
                m_iCurrentSecond--;

                showTaskTime(m_iTotalSecond, m_iCurrentSecond);
            }
            else
            {
                CancelInvoke(INVOKE_COUNTDOWN);
            }
        }


        protected void Init(UnityEngine.Events.UnityAction _unityactionEndAction)
        {
            CMissonIconLoadMgr.getInstance().AddDelegateMissionIconData(new CMissonIconLoadMgr.DelegateIconPictureData(setMessageIcon));


            // Stays 0 when MapInfoMgr is absent or test mode is on. In that case both second
            // counts stay -1 and no countdown runs.
            long longGetServerTime = 0;
            this.m_unityactionEndAction = _unityactionEndAction;

            RunTaskProgress(false);

            if (null != MapInfoMgr._Instance)
            {
                if (!XMain.m_instance.m_bTestMode)
                {
                    MapInfoMgr._Instance.GetCountdownInfo(out m_iTotalSecond, out m_iCurrentSecond, out longGetServerTime);
                }
            }

            if (-1 != m_iTotalSecond)
            {
                if (-1 == m_iCurrentSecond)
                {
                    showTaskTime(m_iTotalSecond, m_iTotalSecond);
                }
                else
                {//-- 取得server時間後 重新計算時間
                    // Subtracts the seconds passed since the server time was read. For example, 60
                    // seconds left with a read 15 seconds ago gives 45.
                    m_iCurrentSecond -= calculateTimeDifference(longGetServerTime, System.DateTime.Now.Ticks);

                    // Clamped so that a countdown that has already run out shows 0 rather than a
                    // negative time.
                    if (0 > m_iCurrentSecond)
                    {
                        m_iCurrentSecond = 0;
                    }
                    showTaskTime(m_iTotalSecond, m_iCurrentSecond);
                    // A countdown resumed from the server starts ticking at once, and m_bTaskTimer
                    // is still false at this point, so doCountdown proceeds.
                    doCountdown();
                }
            }
            else
            {//-- not count down.
                // With this set, later doCountdown calls do nothing.
                m_bTaskTimer = true;
            }
        }

        public void SetTaskProgress(bool _bRunAnimation = false)
        {
            RunTaskProgress(_bRunAnimation);
        }

        public void doCountdown(bool bRegisterBlackBoard = false)
        {
            if (!m_bTaskTimer)
            {
                m_bTaskTimer = true;
                // If the countdown was never resumed, it starts from the full total.
                if (-1 == m_iCurrentSecond)
                {
                    m_iCurrentSecond = m_iTotalSecond;
                }
                // The first tick comes one second after this call, then one every second.
                InvokeRepeating(INVOKE_COUNTDOWN, 1, 1);

                if (bRegisterBlackBoard)
                {
                    RecordStatus.CBlackBoardMode.setObjectStatus(RecordStatus.ERecordObject.GAME_CONTROL_TASK_COUNTDOWN, RecordStatus.ERecordStatus.COMPLETED);
                }
            }
        }

        //-- add game state 
        static public void AddGameTaskStateAnimation(int _iCurrentLevel, ETaskStatus _eTaskStatus, string sBundleName, DlgInfo.delegateOnEndBundleLoad delegateOnEndBundleLoad)
        {
            //-- false && current level don't to add animation model.
            if (ETaskStatus.FAILURE == _eTaskStatus && _iCurrentLevel != _iCurrentGameNo)
            { 
            
            }
            else
            {
                // Only reached for a success, or for a failure on level _iCurrentGameNo. A failure
                // on any other level queues nothing.
                CGameControlStructure.addWaitWork(CGameControlStructure.EDisplayType.BUNDLE,
                                       CGameControlStructure.EExitType.EXIT,
                                       sBundleName,
                                       delegateOnEndBundleLoad);
            }
        }

        static public void AddGameTaskStateMessage(int _iCurrentLevel, ETaskStatus _eTaskStatus)
        {
            string sMsgContent = string.Empty;
            if (ETaskStatus.FAILURE == _eTaskStatus)
            {
                // The level number fills the placeholder in the system message text.
                sMsgContent = string.Format(CMessageLibrary.GetSystemMsg(1212), _iCurrentLevel.ToString());
            }
            else
            {
                sMsgContent = string.Format(CMessageLibrary.GetSystemMsg(1114), _iCurrentLevel.ToString());
            }
            
            // A message for a level other than the current map stage is shown at once as an OK
            // box. A message for the current stage is queued instead.
            if (_iCurrentLevel != _iCurrentMapStage)
            {
                UIMsgBox.Show(sMsgContent, string.Empty,
                                            null, null,
                                            UIMsgBox.EMsgBoxType.MsgBoxType_Ok, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL,  
                                            string.Empty, string.Empty,
                                            EPriority.NONE, EExcutedScene.All);
            }
            else
            {//-- current map stage message.
                CGameControlStructure.addWaitWork(CGameControlStructure.EDisplayType.MASSAGE,
                                                       CGameControlStructure.EExitType.EXIT,
                                                       sMsgContent,
                                                       null);
            }
        }

        //-- for timer module.
        int calculateTimeDifference(long lStartTime, long lEndTime)
        {
                    // DateTime ticks are 100 nanoseconds each, so multiplying by 1e-7 gives
                    // seconds. For example, 25,000,000 ticks is 2.5 seconds, and Math.Round
                    // returns 2 because it rounds halves to even.
                    return (int)System.Math.Round((lEndTime - lStartTime) * 1.0E-007);
        }
    }
}
