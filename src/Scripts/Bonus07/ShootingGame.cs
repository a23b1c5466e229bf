/*
 * Entry point of the shooting bonus game. InitialGameData initialises the controller with
 * onGameOver, then sends it the payload. SetCanvasCamera saves the camera's orthographic flag,
 * switches the camera to orthographic and assigns it to both canvases. onGameOver restores that
 * flag before reporting the result through GameOver. With the test flag set, Start feeds a
 * built-in payload through the same path.
 */
using UnityEngine;
using Public;

namespace Bonus07
{
    public class ShootingGame : BonusGameInstance
    {
        /// <summary>
        /// 射擊遊戲控制腳本
        /// </summary>
        [SerializeField]
        private ShootGameController m_ShootGameController;

        private Camera m_camGameCamera;

        /// <summary>
        /// 此輪遊戲的canvas
        /// </summary>
        [SerializeField]
        private Canvas m_cvBonusGame;

        /// <summary>
        /// 自動中獎的canvas
        /// </summary>
        [SerializeField]
        private Canvas m_cvAutoPLay;

        /// <summary>
        /// 遊戲開始前攝影機是否為Orthographic
        /// </summary>
        private bool m_bGameCameraOrthoGraphic;

        [SerializeField]
        private bool m_bTest;

        private void Start()
        {
            // The test flag is set in the Inspector and lets the stage run from a fixed payload
            // without server data.
            if (m_bTest)
            {
                byte[] btTest = { 0x13, 0x07, 0x00, 0x00, 0x00,
        0x64, 0x00, 0x00,0x1F,0x40, 0x0F, 0x1E, 0x0A, 0x00, 0x00, 0x1E, 0x28,
        0x00, 0x0A, 0x0F, 0x3C, 0x50, 0x41, 0x00, 0x46, 0x37, 0x00, 0x00,
        0x4B, 0x00, 0x37, 0x4B, 0x6E, 0x78, 0x8C, 0xA0, 0xC8, 0x6E, 0x6E,
        0x96, 0x8C, 0xA0, 0xB4, 0xC8, 0xC8, 0x78 };

                InitialGameData(btTest);
            }
        }

        public override void InitialGameData(byte[] _btData)
        {
            m_ShootGameController.Init(onGameOver);
            m_ShootGameController.SendData(_btData);
        }

        public override void SetCanvasCamera(Camera _camGameCamera)
        {
            m_camGameCamera = _camGameCamera;
            // The previous value is stored before it is overwritten, so onGameOver can restore it.
            m_bGameCameraOrthoGraphic = m_camGameCamera.orthographic;
            m_camGameCamera.orthographic = true;

            m_cvBonusGame.worldCamera = m_camGameCamera;
            m_cvAutoPLay.worldCamera = m_camGameCamera;
        }

        private void onGameOver(int _iClientScore, string _strRecord)
        {
            // If SetCanvasCamera was never called, as can happen in test mode, the camera restore
            // is skipped.
            if (m_camGameCamera != null)
            {
                m_camGameCamera.orthographic = m_bGameCameraOrthoGraphic;
            }
            GameOver(_iClientScore, _strRecord);
        }
    }
}
