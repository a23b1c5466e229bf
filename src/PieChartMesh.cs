/*
 * Builds a pie chart mesh step by step as a UI mesh effect. Each CreatePieChart call appends one
 * wedge of up to 10 degrees to a growing vertex list, and ModifyMesh replaces the graphic's mesh
 * with the whole list. Wedges end exactly on each boundary given to SetAngles, where a thin blue
 * divider is added, along with a percent label for blocks of at least 20 degrees. The scan line
 * turns to the current angle, and the particle object is visible from SetAngles until Finish.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PieChartMesh : BaseMeshEffect
{
    [SerializeField]
    private Image m_image;

    [SerializeField]
    private GameObject m_prefabNum;

    [SerializeField]
    private float m_fRadius = 200;

    [SerializeField]
    private RectTransform m_rtfScanLine;

    [SerializeField]
    private GameObject m_goParticle;

    /// <summary>
    /// Triangle list, three vertices per triangle; it only grows, so each rebuild redraws every
    /// wedge so far.
    /// </summary>
    private List<UIVertex> m_listUIVertex = new List<UIVertex>();

    private Vector3[] vertices;
    private Vector2[] uv;
    private int[] trangles;

    // 1度角 對應到的弧度值
    private const float RadiansPerDegree = 0.017453292f;

    /// <summary>
    /// 10 degrees in radians, one full step.
    /// </summary>
    private float m_fSita = 180f * RadiansPerDegree / 18;
    private float[] m_Angle;    // 確認切換下一個顏色區塊的角度
    private Color[] m_color;    // 各區塊的顏色
    /// <summary>
    /// Index of the next boundary in m_Angle.
    /// </summary>
    private int m_iPoint;       // 克隆切換下一個顏色區塊的角度索引

    /// <summary>
    /// Leading edge of the next wedge in radians, starting at 10 degrees.
    /// </summary>
    private float m_fCurrentAngle = 180f * RadiansPerDegree / 18;

    /// <summary>
    /// Leading edge of the next wedge in degrees, compared with the boundary.
    /// </summary>
    private float m_fEular = 10f;
    private bool m_bSlideLine = false;

    private float m_fMinAngle = 20f;
    private Vector3 m_v3ScaleSize = new Vector3(1, 1, 1);  // 縮放倍率

    private Vector2 m_v2Zeros = new Vector2(0, 0);

    private float m_CurrentZValue = 0;

    [SerializeField]
    private static float m_delta;
    /// <summary>
    /// Turns a width in degrees into a fraction of the circle.
    /// </summary>
    private float m_fCycleRate = 1f / 360f;

    public void Awake()
    {
        m_goParticle.SetActive(false);
        base.Awake();
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;
        // The whole list is re-added on every rebuild, so the earlier wedges persist.
        vh.Clear();
        vh.AddUIVertexTriangleStream(m_listUIVertex);
    }

    // 設定各區塊的角度和顏色
    public void SetAngles(float[] angle, Color[] color)
    {
        m_Angle = angle;
        m_color = color;
        m_iPoint = 0;

        m_goParticle.SetActive(true);
    }

    public float CreatePieChart(out bool bFinishDrawingOneBlock)
    {
        float Diff = 0.0f;
        float fSita = m_fSita;
        m_bSlideLine = false;
        // A step that would pass the boundary is shortened by the overshoot; e.g. at 280 with
        // boundary 275, Diff is 5, the wedge covers 270 to 275, and both edges then move to 285.
        if (m_fEular >= m_Angle[m_iPoint])
        {
            Diff = m_fEular - m_Angle[m_iPoint];
            fSita -= Diff * RadiansPerDegree;
            m_fCurrentAngle -= Diff * RadiansPerDegree;

            // The first block is measured from 0 degrees, the others from the previous boundary.
            if (m_iPoint == 0)
                ShowPercent(m_Angle[0], 0);
            else
                ShowPercent(m_Angle[m_iPoint], m_Angle[m_iPoint - 1]);

            m_bSlideLine = true;
        }

        DrawOneScetor(m_fCurrentAngle, fSita, m_iPoint);

        if (m_bSlideLine)
        {
            DrawLineBlock(m_fCurrentAngle);
            m_iPoint++;
        }

        m_fCurrentAngle += m_fSita;
        m_fEular += 10f - Diff;

        bFinishDrawingOneBlock = m_bSlideLine;

        // Marks the graphic for rebuild, which runs ModifyMesh on the updated list.
        m_image.SetVerticesDirty(); // mesh產生器 
        return m_fEular;
    }
    // Mesh產生器
    private void DrawOneScetor(float fCurrentAngle, float range, int iIndex)
    {
        float Diff;
        float colorRange0 = 0.0f;
        float colorRange1 = 0.0f;
        float current = 0.0f;

        Diff = 0.01f + iIndex * 0.2f;
        // Vertex color is white, so each block's color comes from a UV band 0.18 high at 0.2
        // spacing; e.g. index 2 samples v 0.41 to 0.59.
        colorRange0 = Diff + 0.18f;

        m_rtfScanLine.localEulerAngles = new Vector3(0, 0, m_fEular);

        current = fCurrentAngle;
        // One triangle: an outer point at the leading edge, an outer point range radians back,
        // then the center.
        Vector3 pos = new Vector3(m_fRadius * Mathf.Cos(current), m_fRadius * Mathf.Sin(current), m_CurrentZValue);
        Vector2 uv = new Vector2(1, colorRange0);

        AddVertex(pos, Color.white, uv);

        current = fCurrentAngle - range;
        pos = new Vector3(m_fRadius * Mathf.Cos(current), m_fRadius * Mathf.Sin(current), m_CurrentZValue);
        uv = new Vector2(1, Diff);

        AddVertex(pos, Color.white, uv);

        pos = new Vector3(0, 0, m_CurrentZValue);
        uv = new Vector2(0, Diff);

        AddVertex(pos, Color.white, uv);
    }

    private void DrawLineBlock(float fCurrentAngle)
    {
        Vector3 localPos;
        //轉換顏色時的區塊寬度
        float colorDelta = 0.2f * RadiansPerDegree;
        float LineScaleLength = 0;
        float current = 0;
        // The divider sits 0.1 further along z than the wedges.
        float zPos = m_CurrentZValue + 0.1f;

        current = fCurrentAngle;
        localPos = new Vector3(m_fRadius * Mathf.Cos(current), m_fRadius * Mathf.Sin(current), zPos);
        AddVertex(localPos, Color.blue, m_v2Zeros);

        current = fCurrentAngle - colorDelta;

        Vector3 localPos2 = new Vector3(m_fRadius * Mathf.Cos(current), m_fRadius * Mathf.Sin(current), zPos);
        AddVertex(localPos2, Color.blue, m_v2Zeros);

        localPos -= localPos2;

        // Chord of the 0.2 degree sliver, about 0.7 at radius 200.
        LineScaleLength = localPos.magnitude;

        AddVertex(new Vector3(0, 0, zPos), Color.blue, m_v2Zeros);

        // The first triangle is the sliver; this second one joins the center, the trailing outer
        // point and a point one chord length from the center at right angles to the boundary.
        AddVertex(new Vector3(0, 0, zPos), Color.blue, m_v2Zeros);

        current = fCurrentAngle - colorDelta;
        localPos = new Vector3(m_fRadius * Mathf.Cos(current), m_fRadius * Mathf.Sin(current), zPos);
        AddVertex(localPos, Color.blue, m_v2Zeros);

        current = fCurrentAngle - Mathf.PI / 2;
        localPos = new Vector3(LineScaleLength * Mathf.Cos(current), LineScaleLength * Mathf.Sin(current), zPos);
        AddVertex(localPos, Color.blue, m_v2Zeros);
    }
    // Mesh產生器
    private void AddVertex(Vector3 position, Color color, Vector2 uv)
    {
        var vertex = new UIVertex();
        vertex.position = position;
        vertex.color = color;
        vertex.uv0 = uv;
        m_listUIVertex.Add(vertex);
    }

    // 顯示百分比
    private void ShowPercent(float fAngle1, float fAngle0)
    {
        float fDiffAngle = fAngle1 - fAngle0;

        float current = 0;
        float localPosX = 0f;
        float localPosY = 0f;
        float fAverageAngle = 0;
        float fLengthRadius = m_fRadius * 0.5f; // 100
        if (fDiffAngle >= m_fMinAngle)
        {
            GameObject gameObjectNumber = Object.Instantiate(m_prefabNum) as GameObject;
            RectTransform rect = gameObjectNumber.GetComponent<RectTransform>();
            rect.SetParent(base.gameObject.transform);
            rect.localScale = m_v3ScaleSize;
            // The label sits at half the radius, at the block's mid-angle, and is rotated to that
            // angle.
            fAverageAngle = (fAngle0 + fAngle1) * 0.5f;
            rect.localEulerAngles = new Vector3(0f, 0f, fAverageAngle);

            //文字位置算法
            current = fAverageAngle * RadiansPerDegree;
            localPosX = fLengthRadius * Mathf.Cos(current);
            localPosY = fLengthRadius * Mathf.Sin(current);
            rect.localPosition = new Vector3(localPosX, localPosY, 0);

            // E.g. 160 degrees gives 0.444, shown as "44.4%".
            float percentf = fDiffAngle * m_fCycleRate;
            string percent = percentf.ToString("##.#%");// 0.123 -> 12.3% 

            UITools.UIModifiedCharGenerator modified = gameObjectNumber.GetComponent<UITools.UIModifiedCharGenerator>();
            modified.ShowWords(percent);
            
        }
    }

    public void Finish()
    {
        m_goParticle.SetActive(false);
    }
}
