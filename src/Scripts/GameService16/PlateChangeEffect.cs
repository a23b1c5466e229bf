/*
 * Plays a sweep of jumps across a grid of JumpEffect objects: setArray groups grid indices into
 * diagonals, and Show, called each frame, fires one group whenever its timer passes m_fTurnTimer.
 * setArray must run before Show, which reads JaggedArray.
 */
namespace GameService016{
    using UnityEngine;

    public class PlateChangeEffect : MonoBehaviour {
        private int m_iJumpCount;

        int[][] JaggedArray;
        float m_fTimer;
        float m_fTurnTimer = 0.001f;

        public int iJumpCount {
            get { return m_iJumpCount; }
            set { m_iJumpCount = value; }
        }

        public void Show(JumpEffect[] _arrJumpEffect) {
            // Once every group has fired, Show does nothing; setting iJumpCount back to 0 replays
            // the sweep.
            if (iJumpCount < JaggedArray.Length) {
                if (m_fTimer < m_fTurnTimer) {
                    m_fTimer += Time.deltaTime;
                } else {
                    for (int j = 0; j < JaggedArray[iJumpCount].Length; ++j) {
                        _arrJumpEffect[JaggedArray[iJumpCount][j]].Jump(0);
                    }
                    m_fTimer = 0f;
                    iJumpCount++;
                }
            }
        }

        //設定陣列.會移動的雜項
        public void setArray(int _iWidth, int _iHeight, JumpEffect[] _arrJumpEffect) {
            int _iW = _iWidth - 1;
            int _iA = _iWidth + _iHeight - 1;
            _arrJumpEffect = new JumpEffect[_iWidth * _iHeight];
            // A width by height grid has width plus height minus one diagonals.
            JaggedArray = new int[_iA][];
            for (int i = 0; i < JaggedArray.Length; ++i) {
                if (i < _iWidth) {
                    JaggedArray[i] = new int[Mathf.Min(i + 1, _iHeight)];
                } else {
                    JaggedArray[i] = new int[Mathf.Min(JaggedArray.Length - i, _iWidth)];
                }
            }

            for (int i = 0; i < _iA; ++i) {
                for (int j = 0; j < JaggedArray[i].Length; ++j) {
                    // For width 3 and height 2 this yields the groups [2], [5,1], [4,0], [3], each
                    // index stepping back by width plus one.
                    JaggedArray[i][j] = _iW + (_iWidth + 1) * Mathf.Min(i, _iHeight - 1) - i - (_iWidth + 1) * j;
                }
            }
        }
    }
}
