/*
 * Shows up to three reward slots on a mail post row. Awake first binds the "Reward" child
 * transform and then builds the slots under it. After that, setReward fills the slots from the
 * money, diamond and lottery amounts.
 */
using DataDefine;
using UITools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Mail
{
    public class CPostItem : MonoBehaviour
    {
        [SerializeField]
        private CTrophyRewardItem[] m_aryReward = new CTrophyRewardItem[3];

        private int m_iRewardCount;
        public Button m_btnGetReward;
        public Text m_text;
        public Text m_tDeadLine;
        [SerializeField]
        private Sprite[] m_SprRewardGroup;
        [SerializeField]
        private CTrophyRewardItem m_pRewardItem;
        [SerializeField]
        private Transform m_Reward;
        public int m_iCurrentItemNo = 0;
        public int m_iTagNo = 0; //20150318 add for 信件
        //頭像
        public Button m_btnHead;
        [HideInInspector]
        public string m_sID;
        private static int REWARD_COUNT;

        private void Awake()
        {
            // Must run before CreateRewardItem, because every new slot is parented to this
            // transform. It replaces any value assigned in the Inspector.
            m_Reward = transform.Find("Reward");
            CreateRewardItem();
        }

        // 塞獎勵
        public void setReward(int _iMoney, int _iDiamond, int _iLottery)
        {
            // Hides every slot before filling, so rewards from a previous call don't linger.
            // Amounts of zero or less are skipped and the remaining ones pack left: money 0,
            // diamond 5, lottery 2 puts the diamond in slot 0 and the lottery in slot 1.
            m_iRewardCount = 0;
			for (int i = 0; i < m_aryReward.Length;i++ )
				m_aryReward[i].gameObject.SetActive(false);

            if (0 < _iMoney)
            {
                m_aryReward[m_iRewardCount].setReward(m_SprRewardGroup[0], _iMoney);			
                m_iRewardCount++;				
            }
            if (0 < _iDiamond)
            {
                m_aryReward[m_iRewardCount].setReward(m_SprRewardGroup[1], _iDiamond);			 			
                m_iRewardCount++;
            }
            if (0 < _iLottery)
            {
                m_aryReward[m_iRewardCount].setReward(m_SprRewardGroup[3], _iLottery);			
            }
        }

        // 生成獎勵item
        private void CreateRewardItem()
        {
            // Instantiates one slot per array entry from the m_pRewardItem prefab. Slots are
            // spaced 162 units apart, so with three slots they sit at x = 0, 162 and 324 with unit
            // scale.
            for (int i = 0; i < m_aryReward.Length; i++)
            {
                m_aryReward[i] = Instantiate<CTrophyRewardItem>(m_pRewardItem).GetComponent<CTrophyRewardItem>();
                Transform trRewardTransform = m_aryReward[i].transform;
                trRewardTransform.SetParent(m_Reward);
                trRewardTransform.localPosition = new Vector3(162 * i, 0f, 0f);
                trRewardTransform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }
}
