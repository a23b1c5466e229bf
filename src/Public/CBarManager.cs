/*
 * Drives a row of bar units. Awake initialises each unit with the shared sprite arrays, gives it a
 * target buffer sized to its unit count, can place the units side by side, and then raises the
 * ready event. play loads optional targets and either starts every unit at once or, for type 0,
 * lets Update start one unit every m_iDelayPlay frames in list order. Update ticks every unit each
 * frame, and onBarStop raises the finish event once as many stops as units have been reported.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Public
{
public class CBarManager : MonoBehaviour {
    
    public List<CBarUnit> m_listBarUnit = new List<CBarUnit>();					// 直線物件群
    /// <summary>
    /// One buffer per bar unit, in the same order as m_listBarUnit, with one entry per unit slot;
    /// Awake allocates them and play fills them.
    /// </summary>
    protected List<int[]> m_listLineTarget = new List<int[]>();					// 直線的目標
    public Sprite[] m_arySprite;
    public Sprite[] m_aryBlurSprite;

    public int m_iDelayPlay = 0;		// 延遲時間

    public bool m_bAutoAdjust = false;					// 社動依照barUnit的大小決定barmanager位置
    int m_iAnimateType = 0;				// 動畫執行類型
    int m_iTargetIndex = 0;				// target次數
    int m_iTickTime = 0;				// 每個畫面計數
    protected bool m_bTargetFlag = false;				// play時，指定每條線停的位置
    protected int m_iDoneCount = 0;
    
    public delegate void FUNDEF_FinishEvent();
    public event FUNDEF_FinishEvent m_funFinish;
    
    public delegate void ReadyCallBack();
    public event ReadyCallBack m_ReadyCallBack;

    protected virtual void Awake()
    {
        int[] aryData;
        Vector3 target = Vector3.zero;

        for(int i=0; i<m_listBarUnit.Count; i++)
        {
            m_listBarUnit[i].init(this, m_arySprite, m_aryBlurSprite);

			aryData = new int[m_listBarUnit[i].m_iUnitConut];
			m_listLineTarget.Add( aryData );

			if( m_bAutoAdjust == true ) {
				// Only x is set, so y and z stay 0; for example, a width of 100 places unit 2 at x
				// = 200.
				target.x = m_listBarUnit[i].m_iWidth*i;
				m_listBarUnit[i].transform.localPosition = target;
            }
        }

        // The event is raised inside Awake, so only handlers added before Awake runs are called.
        if (m_ReadyCallBack != null)
            m_ReadyCallBack();
    }
    protected virtual void Update()
    {
        for( int i=0; i<m_listBarUnit.Count; i++ ) {
			// Bar執行每個畫面的動畫更新
			m_listBarUnit[i].tick();
        }

        switch( m_iAnimateType ) {
        case 0:                                      // none
			return;
        case 1:                                      // barsRun
            // With a delay of 3, units start on ticks 0, 3 and 6.
            if ( m_iTickTime%m_iDelayPlay == 0 ) {
				// 控制BarLine依序開始執行
				if( m_bTargetFlag == true ) {
					m_listBarUnit[m_iTargetIndex].setRun( m_listLineTarget[m_iTargetIndex] );
                } else {
					m_listBarUnit[m_iTargetIndex].setRun();
                }
				m_iTargetIndex++;
				// After the last unit has started, the type returns to 0 so Update stops
				// sequencing.
				if( m_iTargetIndex >= m_listBarUnit.Count ) {
					m_iAnimateType = 0;
                }
            }
			m_iTickTime++;
            break;
        }
    }
    
    // 供外部啟動BarLine開始執行
    public void BarStartRun()
    {
		for( int i=0; i<m_listBarUnit.Count; i++ ) {
			// 設定運動
			m_listBarUnit[i].setRun();
        }
    }
    
    // 停止特定一條線
    public void stopLine( int index )
    {
        m_listBarUnit[index].setStop();
    }

    // 強制全部BarLine停止
    public void allStop()
    {
        for( int i=0; i<m_listBarUnit.Count; i++ ) {
            m_listBarUnit[i].setStop();
        }
    }

    // 實作BarLine接收每條BarLine全部停止自動回呼的方式
    public virtual void onBarStop()
    {
        m_iDoneCount++;
        // This counts calls, not distinct units, and resets to 0 so the next round counts from
        // zero.
        if( m_iDoneCount == m_listBarUnit.Count ) {
            m_iDoneCount = 0;
            if( m_funFinish!=null ) { m_funFinish(); }
        }
    }
    
    // 播放方式
    //		0: 依序停單條線運動，並播放動畫
    public void play( int iType, int[] aryITarget )
    {
        // The flat array is read unit by unit; with two units of 3 slots each, entries 0–2 go to
        // unit 0 and entries 3–5 go to unit 1.
        if( aryITarget != null ) {                           // 如果傳來的是固定資料
            m_iTargetIndex = 0;
            for( int i=0; i<m_listLineTarget.Count; i++ ) {
                for( int j=0; j<m_listLineTarget[i].Length; j++ ) {
                    m_listLineTarget[i][j] = aryITarget[m_iTargetIndex];
                    m_iTargetIndex++;
                }
            }
            m_bTargetFlag = true;
        } else {
            m_bTargetFlag = false;
        }
        
        // The index was used as a read position above, so it is cleared before sequencing starts.
        m_iTargetIndex = 0;
        m_iTickTime = 0;
        m_iDoneCount = 0;
        switch( iType ) {
            case 0:                                      // barsRun                        
                m_iAnimateType = 1;                        
                break;
            // Any type other than 0 starts every unit in the same frame, using the loaded targets
            // if there are any.
            default:
                if( m_bTargetFlag == true ) {
                    for( int i=0; i<m_listBarUnit.Count; i++ ) {
                        m_listBarUnit[i].setRun( m_listLineTarget[i] );
                    }
                } else {
                    for( int i=0; i<m_listBarUnit.Count; i++ ) {
                        m_listBarUnit[i].setRun();
                    }
                }
                break;
        }


    }

    public void setRandom()
    {
        for( int i=0; i<m_listBarUnit.Count; i++ ) {
            m_listBarUnit[i].setRandom();
        }
    }
}
}
