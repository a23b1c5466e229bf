using UnityEngine;

namespace GameService016
{
    /// <summary>
    /// 一層娃娃 (DollUnit 的 Stage1Doll..Stage4Doll)
    /// </summary>
    public interface IDoll
    {
        void setCallBack(EndCall.EndCallBack CallBack, int index);

        GameObject GetGameObject();

        int getColor();

        void setDollColor(int nDollColor, int nStage);

        void setState(int _iState);

        void Open();

        void PlayBling();

        void Reset();
    }
}
