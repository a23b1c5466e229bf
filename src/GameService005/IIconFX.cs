/*
 * Contract for the win-icon flash-frame effect: set up with rollers, build a frame per slot unit,
 * then show or hide frames.
 */
using UnityEngine;

namespace GameService005
{
    /// <summary>
    /// 中獎Icon效果(光框)的介面，SlotMachine從m_prefabIconFX取得
    /// </summary>
    public interface IIconFX
    {
        void init(int _iFrameNum, SlotRoller[] _AryRoller);

        void instantiateFlashFrames(int _iFeameIndex, GameObject _goSlotUnit);

        void ShowFlashFrame(bool[] _bAryResult, int[] _iAryResult = null);

        void CloseFlashFrame();
    }
}
