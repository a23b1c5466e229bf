/*
 * Builds a profile panel with an info page and a history page. Each page is created from a prefab
 * under one content transform and is shown or hidden by the toggle whose object name matches it.
 * CLobbyProfileHistory fills fixed text slots from a Friend.STR_PROFILE_HISTORY record. It also
 * shows a game logo for each recorded biggest-win machine that has one.
 */
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using DG.Tweening;
using IAP;

namespace Lobby
{
    public class CLobbyProFileCanvas : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_prefsProFile;
        [SerializeField]
        private GameObject m_prefebHistory;
        [SerializeField]
        private RectTransform m_transContext;
        [SerializeField]
        private Toggle[] m_aryToggle;

        private CLobbyProfileHistory m_history;
        private CPlayerProfileMgr m_proFileMgr;

        /// <summary>
        /// Instantiates the prefab under m_transContext, resets its local position and scale,
        /// activates it and returns its component of type T; if the prefab has no such component,
        /// the result is null.
        /// </summary>
        private T initInstantiate<T>(GameObject prefs)
        {
            GameObject goObj = Instantiate(prefs, m_transContext) as GameObject;
            goObj.transform.localPosition = Vector3.zero;
            goObj.transform.localScale = Vector3.one;
            goObj.SetActive(true);
            return goObj.GetComponent<T>();
        }

        // Use this for initialization
        void Awake()
        {
            for (int i = 0; i < m_aryToggle.Length; i++)
            {
                // A fresh local in each iteration lets every listener capture its own toggle
                // object rather than a shared loop variable.
                GameObject obj = m_aryToggle[i].gameObject;
                m_aryToggle[i].onValueChanged.AddListener((b) => { onToggleValueChanged(b, obj); });
            }
            // The history page is created but hidden, so the info page shows first.
            m_history = initInstantiate<CLobbyProfileHistory>(m_prefebHistory);
            m_history.gameObject.SetActive(false);
            m_proFileMgr = initInstantiate<CPlayerProfileMgr>(m_prefsProFile);
            m_proFileMgr.gameObject.SetActive(true);

        }

        void onToggleValueChanged(bool bSelect, GameObject obj)
        {
            // The click sound plays only when the toggle object's own active state differs from
            // the new value. Names other than the two below trigger nothing else.
            if (obj.gameObject.activeSelf != bSelect)
            {
                CPublicSoundPlayMgr.playSound(CPublicSoundPlayMgr.E_PUBLIC_SOUND.CLICK_PAG);
            }
            switch (obj.name)
            {
                case "Toggle_Info": m_proFileMgr.gameObject.SetActive(bSelect); break;
                case "Toggle_History": m_history.gameObject.SetActive(bSelect); break;
            }
        }
    }
    public class CLobbyProfileHistory : MonoBehaviour
    {
        [SerializeField]
        Text[] m_aryTextItem;
        [SerializeField]
        GameObject[] m_aryImageMask;
        void Awake()
        {
            for (int i = 0; i < m_aryTextItem.Length; i++)
            {
                m_aryTextItem[i].text = "－";
            }
        }
        /// <summary>
        /// Expects at least 14 text slots and at least three entries in each score and ranking
        /// array. Values get thousands separators, so 1234567 shows as 1,234,567 under an English
        /// culture.
        /// </summary>
        public void initData(Friend.STR_PROFILE_HISTORY str_History)
        {

            m_aryTextItem[0].text = str_History.m_iMaxGetMoeny.ToString("n0");
            m_aryTextItem[1].text = str_History.m_iMaxGetDiomand.ToString("n0");
            m_aryTextItem[2].text = str_History.m_lTotalScore.ToString("n0");
            m_aryTextItem[3].text = str_History.m_lTotalBet.ToString("n0");
            m_aryTextItem[4].text = str_History.m_lTotalGameCount.ToString("n0");
            m_aryTextItem[5].text = str_History.m_aryUshortBiggestTotalScore[0].ToString("n0");
            m_aryTextItem[6].text = str_History.m_aryUshortBiggestTotalScore[1].ToString("n0");
            m_aryTextItem[7].text = str_History.m_aryUshortBiggestTotalScore[2].ToString("n0");
            m_aryTextItem[8].text = str_History.m_aryUsortDailyRanding[0].ToString("n0");
            m_aryTextItem[9].text = str_History.m_aryUsortDailyRanding[1].ToString("n0");
            m_aryTextItem[10].text = str_History.m_aryUsortDailyRanding[2].ToString("n0");
            m_aryTextItem[11].text = str_History.m_aryByteWeekRanding[0].ToString("n0");
            m_aryTextItem[12].text = str_History.m_aryByteWeekRanding[1].ToString("n0");
            m_aryTextItem[13].text = str_History.m_aryByteWeekRanding[2].ToString("n0");
            // Each mask starts hidden and is shown only when its machine index is positive, a logo
            // sprite exists for it, and it has at least two Image children.
            // m_aryUshortBiggestWinMachine needs at least as many entries as there are masks.
            for (int i = 0; i < m_aryImageMask.Length; i++)
            {
                m_aryImageMask[i].gameObject.SetActive(false);
                if (str_History.m_aryUshortBiggestWinMachine[i] > 0)
                {
                    Sprite spGameLogo = LobbyMap.MapInfoMgr._Instance.GetGameLogoSpriteByRoomIndex(str_History.m_aryUshortBiggestWinMachine[i]);
                    if (null != spGameLogo)
                    {
                        Image[] images = m_aryImageMask[i].GetComponentsInChildren<Image>();
                        if (images.Length >= 2)
                        {
                            m_aryImageMask[i].gameObject.SetActive(true);
                            for (int j = 0; j < images.Length; j++)
                            {
                                // Only the second Image found gets the logo and is resized to the
                                // sprite's native size. GetComponentsInChildren also returns an
                                // Image on the mask object itself, and that one would come first.
                                if (1 == j)
                                {
                                    images[j].sprite = spGameLogo;
                                    images[j].SetNativeSize();
                                }
                            }
                            
                        }
                    }
                }
            }
        }
    }
}
