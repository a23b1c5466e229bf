/*
 * Icon effect contract: init takes a transform and an index, and then three show methods each take
 * a sprite, an icon index and an int callback.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GameService029
{
  public interface IIconFX
  {
    void init(Transform _tfTopIconFX, int _iFxIndex);

    void showIconFX(Sprite _sprIcon, int _iIconIndex, UnityAction<int> _endCallBack);

    void showFakeIcon(Sprite _sprIcon, int _iIconIndex, UnityAction<int> _endCallBack);

    void showForecastFX(Sprite _sprIcon, int _iIconIndex, UnityAction<int> _endCallBack);
  }
}
