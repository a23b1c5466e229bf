/*
 * Shows a number string and widens its container to fit it.
 */
using UnityEngine;
using UnityEngine.UI;
using UITools;

namespace UIRewardBox
{
  public class CRewardItem : MonoBehaviour
  {
    [SerializeField]
    UIModifiedCharGenerator m_textItemValue;
    [SerializeField]
    RectTransform m_rtfItemValue;
    [SerializeField]
    float m_fTextWidth = 36;
    [SerializeField]
    float m_fCommaWidth = 14;

    public void init(string _sItemValue)
    {
      float imageWidth = 0;
      m_textItemValue.ShowWords(_sItemValue);
      // Example with default widths: "1,234" is four digits times 36 plus one comma of 14, so 158.
      for (int i = 0; i < _sItemValue.Length; ++i)
      {
        if (_sItemValue[i] == ',')
          imageWidth += m_fCommaWidth;
        else
          imageWidth += m_fTextWidth;
      }

      m_rtfItemValue.sizeDelta = new Vector2( imageWidth, m_rtfItemValue.sizeDelta.y );
    }

    public void setDisplay(bool _bDisplay)
    {
      this.gameObject.SetActive(_bDisplay);
    }
  }
}
