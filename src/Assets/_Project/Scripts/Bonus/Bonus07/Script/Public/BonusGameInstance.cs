/*
 * Base for a loaded bonus game: the owner registers an end callback through Init and hands over a
 * camera and a byte payload, and the subclass reports its score and record through GameOver, which
 * does nothing until Init has stored a callback.
 */
using UnityEngine;

namespace Public
{
    public delegate void BonusEndCallBack(int _iClientScore, string _sBonusRecord);

    public abstract class BonusGameInstance : MonoBehaviour
    {
        private BonusEndCallBack m_BonusGameOver;

        public abstract void InitialGameData(byte[] _btData);
        public abstract void SetCanvasCamera(Camera _camGameCamera);

        public void Init(BonusEndCallBack _CallBack)
        {
			m_BonusGameOver = _CallBack;
        }

		protected void GameOver(int _iClientScore, string _sBonusRecord)
        {
			if (m_BonusGameOver != null)
            {
                m_BonusGameOver(_iClientScore, _sBonusRecord);
            }
        }
    }
}
