/*
 * Plays sound 2 each time the base bar's stop callback fires. The callback is registered in Awake.
 */
using UnityEngine;

namespace GameService014
{
    public class CBarUnit : Public.CBarUnit
    {
        private void Awake()
        {
            m_funOnStop += OnStop;
        }

        private void OnStop()
        {
            SoundMgr.GetInstance.PlaySound(2, false, 1);
        }
    }
}
