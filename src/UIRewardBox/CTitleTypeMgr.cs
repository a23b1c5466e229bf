/*
 * Keeps one title object under this transform that matches the requested type, built from the
 * prefab at that type's index.
 */
using UnityEngine;
using Utility;

namespace UIRewardBox
{
  public class CTitleTypeMgr : MonoBehaviour
  {
    [SerializeField]
    private GameObject[] m_prefebTitle;

    private ETitleType m_eTitleType;
    [SerializeField]
    private GameObject m_goNowTitle;


    public void setTitleType(ETitleType _eTitleType)
    {
      if (_eTitleType == ETitleType.NULL)
      {
        if (m_goNowTitle != null)
          Destroy(m_goNowTitle);

        m_goNowTitle = null;
        m_eTitleType = ETitleType.NULL;
      }
      else if (m_eTitleType != _eTitleType)
      {
        if (m_goNowTitle != null)
          Destroy(m_goNowTitle);

        Debug.Log(_eTitleType);
        m_goNowTitle = Instantiate(m_prefebTitle[(int)_eTitleType], transform);
        Transform tf = m_goNowTitle.transform;

        tf.localScale = Vector3.one;
        tf.localPosition = Vector3.zero;

        m_eTitleType = _eTitleType;
      }
    }
  }
}
