/*
 * Keeps up to three reward entries in slots indexed by their reward type and shows each in the
 * matching CRewardItem. setContentItems or setContentItem fill the slots, and clearContentItem
 * empties them. updateReward shows a slot only when it holds an entry above zero and hides the
 * rest, so it must run after the slots change.
 */
using UnityEngine;
using OnlineSystem.SharedFramework;
using OnlineSystem.Shell;

namespace UIRewardBox
{
  public class CRewardContent : MonoBehaviour
  {
    [SerializeField]
    private CRewardItem[] m_aryRewardItem = new CRewardItem[3];
    private SRewardItem[] m_aryRewardItemData = new SRewardItem[3];

    public void setActive(bool _bActive)
    {
      gameObject.SetActive(_bActive);
    }

    public void setContentItems( SRewardItem[] _arysRewardItem )
    {
      for (int i = 0, j = _arysRewardItem.Length; i < j; ++i)
      {
        if (_arysRewardItem[i] != null)
          m_aryRewardItemData[ (int)_arysRewardItem[i].m_eRewardType ] = _arysRewardItem[i];
      }
    }

    public void clearContentItem()
    {
      m_aryRewardItemData = new SRewardItem[3];
    }

    public void setContentItem( SRewardItem _RewardItem )
    {
      m_aryRewardItemData[ (int)_RewardItem.m_eRewardType ] = _RewardItem;
    }

    public void updateReward()
    {
      for (int i = 0, j = m_aryRewardItem.Length; i < j; ++i)
      {
        if (m_aryRewardItemData[i] != null)
        {
          if (m_aryRewardItemData[i].m_uintRewardValue > 0)
          {
            // "N0" adds group separators with no decimals, for example 12,500.
            m_aryRewardItem[i].init( m_aryRewardItemData[i].m_uintRewardValue.ToString("N0") );
            m_aryRewardItem[i].setDisplay( true );
            continue;
          }
        }

        m_aryRewardItem[i].setDisplay( false );
      }
    }
  }
}
