/*
 * Animates a pie chart. The chart is built up in steps of up to 10 degrees through PieChartMesh,
 * pausing 0.2 s after each finished block and 2 s after the whole circle. It then spins eight
 * turns over 10 s with an ease-out and stops. Update is a state machine over ePieChartStatus, and
 * the shared m_fTime drives both the drawing steps and the waits.
 */
using UnityEngine;
using UnityEngine.UI;

public class PieChartController : MonoBehaviour
{
    private enum ePieChartStatus
    {
        CREATE,
        INIT_ROTATE,
        ROTATE,
        STOP,
        HIDE,
        WAIT_FOR_1SEC,
        WAIT_FOR_2SEC,
    }

    [SerializeField]
    private PieChartMesh m_PieChartMesh;

    [SerializeField]
    private RectTransform m_rtfPieChartMesh;


    private PieChartMesh _PieChartMesh
    {
        get
        {
            return m_PieChartMesh;
        }
    }

    private float m_fTime;
    private float m_fWaittingTime = 2.0f;
    private float m_fWaittingTime_1s = 0.2f;

    /// <summary>
    /// Cleared when the circle is complete, after which DrawPieChart does nothing.
    /// </summary>
    private bool m_bDrawPieChart = true;


    private const float EULER_RADIUS = 360;


    private ePieChartStatus m_ePieChartStatus = ePieChartStatus.STOP;
    private float m_fStartTime;
    private float m_fEndTime;
    private float m_fDuration = 10.0f;
    private Vector3 m_fStartEularAngle = new Vector3(0, 0, 0);
    /// <summary>
    /// 8 × 360 = 2880 degrees of spin.
    /// </summary>
    private Vector3 m_fEndEularAngle = new Vector3(0, 0, EULER_RADIUS * 8);
    private Vector3 m_v3CurrentEularAngle;

    void Start()
    {
        m_ePieChartStatus = ePieChartStatus.CREATE;
        InitPieChartData();
    }

    void Update()
    {
        switch (m_ePieChartStatus)
        {
            case ePieChartStatus.CREATE: // 協程的換成畫圖的功能
                DrawPieChart();
                break;

            case ePieChartStatus.WAIT_FOR_1SEC:
                m_fTime += Time.deltaTime;
                if (m_fTime >= m_fWaittingTime_1s)
                {
                    m_ePieChartStatus = ePieChartStatus.CREATE;
                }
                break;

            case ePieChartStatus.WAIT_FOR_2SEC:
                m_fTime += Time.deltaTime;
                if (m_fTime >= m_fWaittingTime)
                {
                    m_ePieChartStatus = ePieChartStatus.INIT_ROTATE;
                }
                break;

            case ePieChartStatus.INIT_ROTATE:
                m_fStartTime = Time.time;
                m_fEndTime = m_fStartTime + m_fDuration;
                m_ePieChartStatus = ePieChartStatus.ROTATE;
                break;

            case ePieChartStatus.ROTATE:
                // InverseLerp clamps progress to 0..1, so the angle stops at 2880 even on a late
                // frame; halfway, the ease gives 0.875, which is 2520 degrees.
                float progress = Mathf.InverseLerp(m_fStartTime, m_fEndTime, Time.time);
                float t = CubicEaseOut(progress);
                m_v3CurrentEularAngle = Vector3.LerpUnclamped(m_fStartEularAngle, m_fEndEularAngle, t);//Lerp
                m_rtfPieChartMesh.localEulerAngles = m_v3CurrentEularAngle;//Euler
                if (Time.time >= m_fEndTime)
                {
                    m_ePieChartStatus = ePieChartStatus.STOP;
                }
                break;

            case ePieChartStatus.STOP:
                break;
        }
    }

    private float CubicEaseOut(float t)
    {
        // (t - 1)^3 + 1 runs from 0 at t 0 to 1 at t 1 and slows toward the end; t 0.5 gives
        // 0.875.
        return (t -= 1) * t * t + 1;
    }

    public void InitPieChartData()
    {
        // Cumulative end angles in degrees, one color per block; block widths are the differences,
        // e.g. 160, 115, 73.
        _PieChartMesh.SetAngles(new float[] { 160, 275, 348, 354, 358, 360, 360 },
        new Color[] { Color.yellow, Color.gray, Color.red, Color.green, Color.magenta, new Color(1, 0.5f, 0), Color.blue });
    }

    private void DrawPieChart()
    {
        if (m_bDrawPieChart)
        {
            bool bFinishDrawingOneBlock = false;// 确认是否即将画另一个色块了

            m_fTime += Time.deltaTime;
            if (m_fTime > 0.05f)
            {
                float fEuler = 0.0f;
                // Subtracting instead of zeroing keeps the leftover time for the next step.
                m_fTime -= 0.05f;
                fEuler = _PieChartMesh.CreatePieChart(out bFinishDrawingOneBlock);

                // A step that closes a block at boundary B returns B + 10, so closing the 360
                // block returns 370, the signal that the circle is done.
                if (fEuler >= 370)
                {
                    m_fTime = 0f;
                    m_bDrawPieChart = false;
                    m_ePieChartStatus = ePieChartStatus.WAIT_FOR_2SEC;
                    _PieChartMesh.Finish();
                }
                else if (bFinishDrawingOneBlock)
                {
                    // Reset so the pause is measured from zero.
                    m_fTime = 0f;
                    m_ePieChartStatus = ePieChartStatus.WAIT_FOR_1SEC;
                }
            }
        }
    }
}
