/*
 * Internal contract giving read-only access to two buttons and a background RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Public
{
  internal interface IDoubleBet
  {
    Button _btnLeft { get; }

    Button _btnRight { get; }

    RectTransform _recttfBg { get; }
  }
}
