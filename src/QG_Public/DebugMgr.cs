/*
 * Sends string or integer messages to Debug.Log only while the static print flag is true.
 */
using UnityEngine;

public class DebugMgr : MonoBehaviour
{
    static bool m_bPrint = false;

    public static void Log(string s)
    {
        if (m_bPrint)
        {
            Debug.Log(s);
        }
    }

    public static void Log(int s)
    {
        if (m_bPrint)
        {
            Debug.Log(s);
        }
    }

}
