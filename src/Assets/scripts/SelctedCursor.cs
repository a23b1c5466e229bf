/*
 * Makes a UI element pulse without end, growing its scale from MinSize to MaxSize and shrinking it
 * back at a rate set by m_fSpeed.
 */
using UnityEngine;

public class SelctedCursor : MonoBehaviour {
	public 	Vector2 	MinSize;
	public 	Vector2 	MaxSize;
	public  float       m_fSpeed = 0.2f;

	private Vector2 DSize;
	private Vector2 SpeedSize;

	private Vector2 CurrentSize;
	private int m_State;

	private RectTransform m_recTransform;

	void Start () {
	    // A zero minimum falls back to one and a zero maximum to twice the minimum, so (1,1)
	    // pulses up to (2,2).
	    if(MinSize == Vector2.zero)
            MinSize = Vector2.one;

        if (MaxSize == Vector2.zero)
            MaxSize = MinSize *2;

        DSize = MaxSize - MinSize;
        CurrentSize = MinSize;
        m_State = 0;

        m_recTransform = GetComponent<RectTransform>();
        SpeedSize = DSize * m_fSpeed;
	}
	
	void Update () {

        // Recomputed every frame so speed changes take effect at once; one full sweep takes
        // 1/m_fSpeed seconds, which is 5 seconds at 0.2.
        SpeedSize = DSize * m_fSpeed;

        if (m_State == 0)
        {
            CurrentSize += SpeedSize * Time.deltaTime;
            if (CurrentSize.x >= MaxSize.x)
            {
                CurrentSize = MaxSize;
                m_State = 1;
            }
        }
        else
        {
            CurrentSize -= SpeedSize * Time.deltaTime;
            if (CurrentSize.x <= MinSize.x)
            {
                CurrentSize = MinSize;
                m_State = 0;
            }
        }

        m_recTransform.localScale = CurrentSize;
	}
}
