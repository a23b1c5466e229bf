/*
 * An in-game log viewer drawn with Unity's immediate-mode GUI. When enabled, it subscribes to
 * Application.logMessageReceivedThreaded and wraps each message in a LogData that holds ready-made
 * rich-text strings. It also counts messages per category. Every OnGUI frame draws a control
 * window, a filter window and a scrolling list with one button per visible message. Clicking a
 * button swaps these for a full-screen detail window. The message list is shared with the logging
 * callback, which may run on other threads, so every access to it is locked.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogMessage : MonoBehaviour
{
	/// <summary>
	/// Three display categories that Unity's richer LogType values are folded into; they drive
	/// colour, counting and filtering.
	/// </summary>
	public enum ELogType
	{
		Log,
		Warning,
		Error,
	};
	
	/// <summary>
	/// One captured message. The constructor formats both display strings once, so drawing later
	/// only returns cached text.
	/// </summary>
	private sealed class LogData
	{
		private string m_stContent = string.Empty;
		private string m_stStackTrace = string.Empty;
		private LogType m_LogType = LogType.Log;
		private ELogType m_eLogType = ELogType.Log;
		
		/// <summary>
		/// Starts as a format template and is overwritten with the finished button text in
		/// initToButtonString.
		/// </summary>
		private string m_stToButtonString = "{0}[{1}]{2} {3}";
		
		/// <summary>
		/// Same pattern as the button template, with the full content and the stack trace on
		/// separate paragraphs.
		/// </summary>
		private string m_stToDetailString = "{0}[{1}]{2}\n\n{3}\n\n{4}\n";
		
		/// <summary>
		/// Starts as a template with a {0} slot; setColor replaces it with a finished opening
		/// colour tag.
		/// </summary>
		private string m_stColorStart = "<color=#{0}>";
		private static string st_COLOR_END = "</color>";
		private static string st_COLOR_RED = "FF0000FF";
		private static string st_COLOR_WHITE = "FFFFFFFF";
		private static string st_COLOR_YELLOW = "FBFF00FF";
		
		public LogData(string _stContent,string _stStackTrace,LogType _logType,ELogType _elogType)
		{
			m_stContent = _stContent;
			m_stStackTrace = _stStackTrace;
			m_LogType = _logType;
			m_eLogType = _elogType;
			
			// Order matters: both init methods embed m_stColorStart, so it must already be turned
			// from template into a real tag.
			setColor();
			initToButtonString();
			initToDetailString();
		}
		
		public ELogType getELogType()
		{
			return m_eLogType;
		}
		
		public string toButtonString()
		{
			return m_stToButtonString;
		}
		
		public string toDetailString()
		{
			return m_stToDetailString;
		}
		
		/// <summary>
		/// Picks red for Error, yellow for Warning and white for anything else, then formats the
		/// tag in place. After the first call m_stColorStart no longer has a {0} slot.
		/// </summary>
		private void setColor()
		{
			string stColor = st_COLOR_WHITE;
			
			
			switch(m_eLogType)
			{
			case ELogType.Error:
				{
					stColor = st_COLOR_RED;
				}
				break;
			case ELogType.Warning:
				{
					stColor = st_COLOR_YELLOW;
				}
				break;
			default:
				{
					stColor = st_COLOR_WHITE;
				}
				break;
			}
			
			m_stColorStart = string.Format(m_stColorStart,stColor);
		}
		
		/// <summary>
		/// Keeps only the first line so each list button stays one row. For example, content "A\nB"
		/// from a Warning gives the coloured "[Warning]" prefix followed by " A". Single-line
		/// content is used unchanged.
		/// </summary>
		private void initToButtonString()
		{
			string stContent = m_stContent;
			
			string[] l_at = m_stContent.Split('\n');

			if(l_at.Length > 1)
			{
				
				stContent = l_at[0];
			}
			
			// The bracketed type is Unity's LogType name, not the folded category. For example, an
			// Exception shows "[Exception]" but is coloured red as an Error.
			m_stToButtonString = string.Format(m_stToButtonString,
				m_stColorStart,
				m_LogType.ToString(),
				st_COLOR_END,
				stContent);

		}
		
		private void initToDetailString()
		{
			m_stToDetailString = string.Format(m_stToDetailString,
				m_stColorStart,
				m_LogType.ToString(),
				st_COLOR_END,
				m_stContent,
				m_stStackTrace);
		}
	}
	
	//----------------------------Static LogMessage參數----------------------------
	private static string st_CONTROL_WINDOW_TITLE = "Log Control";
	private static string st_FILTER_WINDOW_TITLE = "Filter";
	private static string st_DETAIL_WINDOW_TITLE = "Detail";
	
	private static string st_DISPLAY_ON = "Display";
	private static string st_DISPLAY_OFF = "Close";
	private static string st_CLAER = "Clear";
	private static string st_DISTINCT = "Distinct";
	private static string st_CLOSE = "Close";
	
	/// <summary>
	/// Filter button labels: {0} receives the category count and {1} receives On or Off. The
	/// warning and error labels colour only the letter and count.
	/// </summary>
	private static string st_BTN_LOG_FORMAT = "L {0} {1}";
	private static string st_BTN_WARNING_FORMAT = "<color=#FBFF00FF>W {0}</color> {1}";
	private static string st_BTN_ERROR_FORMAT = "<color=#FF0000FF>E {0}</color> {1}";
	
	private static string st_ON = "On";
	private static string st_OFF = "Off";
	
	/// <summary>
	/// PlayerPrefs key read at init. A stored 1 turns the viewer on.
	/// </summary>
	private static string st_LOGMESSGAGE_TEMP_KEY = "MLG.LogMessage.Show";
	private static int int_LOGMESSAGE_SHOW = 1;
	private static int int_LOGMESSAGE_NO_SHOW = 0;
	//-------------------------------------------------------------------------
	//----------------------------LogData物件----------------------------
	private List<LogData> m_listLogData = new List<LogData>();
	
	/// <summary>
	/// Scratch reference to the entry being drawn in setAllLogBtn, copied out of the list under the
	/// lock.
	/// </summary>
	private LogData m_logDataBuffer = null;
	//-------------------------------------------------------------------------
	
	//----------------------------資料區----------------------------
	
	//----------------------------設計時Editor螢幕大小----------------------------
	[Header("設計時Editor螢幕大小")]
	[SerializeField]
	private float m_fEditorScreenWidth = 726;
	[SerializeField]
	private float m_fEditorScreenHeight = 408;
	//-------------------------------------------------------------------------
	//----------------------------能調整的GUI位置大小----------------------------
	[Header("能調整的GUI位置大小")]
	[SerializeField]
	private Rect m_rtControlWindow = new Rect(30,0,240,55);
	
	
	
	[SerializeField]
	private Rect m_rtFilterWindow = new Rect(486,0,240,55);
	
	[SerializeField]
	private Rect m_rtBtnDisplay= new Rect(5,20,70,30);
	
	[SerializeField]
	private Rect m_rtBtnClear= new Rect(85,20,70,30);
	
	[SerializeField]
	private Rect m_rtBtnDistinct= new Rect(165,20,70,30);
	
	[SerializeField]
	private Rect m_rtBtnLog = new Rect(5,20,70,30);
	
	[SerializeField]
	private Rect m_rtBtnWarning= new Rect(85,20,70,30);
	
	[SerializeField]
	private Rect m_rtBtnError= new Rect(165,20,70,30);
	
	[SerializeField]
	private float m_fBtnLogMsgHeight = 25;
	
	[SerializeField]
	private Vector2 m_v2DetailCloseSize = new Vector2(70,30);
	
	[SerializeField]
	private Vector2 m_v2DetailLabelSize = new Vector2(2048,2048);

	//SetAllLogBtn
	private Vector2 m_v2ControlWindowScrollPanelDragPos = new Vector2(0,0);
	private Vector2 m_v2DetailWindowScrollPanelDragPos = new Vector2(0,0);
	[Header("字體大小")]
	[SerializeField]
	private float m_fWindowFontSize = 13;
	
	[SerializeField]
	private float m_fButtonFontSize = 15;
	
	[SerializeField]
	private float m_fLabelFontSize = 18;
	
	[Header("水平垂直 Scroll Bar條寬長")]
	[SerializeField]
	private float m_fVerticalScrollBarWidth = 40;
	[SerializeField]
	private float m_fHorizontalScrollBarHeight = 40;
	//-------------------------------------------------------------------------
	
	
	
	//----------------------------Rect----------------------------
	private Rect m_rtDistinct = new Rect();
	private Rect m_rtBtnLogMsg = new Rect();
	private Rect m_rtLogScrollPanel = new Rect();
	private Rect m_rtAllBtnLogMsg = new Rect();
	private Rect m_rtDetailWindow = new Rect();
	private Rect m_rtDetailClose = new Rect();
	private Rect m_rtDetailLabel = new Rect();
	private Rect m_rtDetailScrollPanel = new Rect();
	//-------------------------------------------------------------------------
	
	//----------------------------BtnText----------------------------
	string m_stDisplay = string.Empty;
	
	string m_stBtnLog = string.Empty;
	string m_stBtnWarning = string.Empty;
	string m_stBtnError = string.Empty;

	//-------------------------------------------------------------------------
	
	
	
	
	private float m_fBtnLogMsgPosY = 0;
	
	/// <summary>
	/// Snapshot of the list length taken under the lock, so one frame draws a fixed number of rows
	/// even if messages arrive meanwhile.
	/// </summary>
	private int m_ilistLogDataCount = 0;
	
	/// <summary>
	/// Scratch value used only inside acceptLogMessage while the lock is held.
	/// </summary>
	private ELogType m_eLogTypeBuffer = ELogType.Log;
	private int m_iLogCount = 0;
	private int m_iWarningCount = 0;
	private int m_iErrorCount = 0;
	
	private bool m_bIsLogDisplay = true;
	private bool m_bIsWarningDisplay = true;
	private bool m_bIsErrorDisplay = true;
	private bool m_bIsShowByDefnieLog;
	private bool m_bIsShowLogMessage  = false;
	private bool m_bIsDistinct = false;
	/// <summary>
	/// Master visibility of the filter window and message list; the control window stays visible
	/// regardless.
	/// </summary>
	private bool m_bIsDisplay = true;
	private bool m_bIsOpenDetailWindow = false;
	
	/// <summary>
	/// Entry shown in the detail window. Clearing sets it to null, and the detail window then
	/// closes itself.
	/// </summary>
	private LogData m_logDataChoose = null;
	
	/// <summary>
	/// Backing field for the lazily created singleton.
	/// </summary>
	private static LogMessage m_logMessage = null;
	
	private GUISkin m_guiSkinDefault;
	private GUIStyle m_styleControlButton = new GUIStyle();
	
	private Texture2D m_t2DistinctBackGround;
	
	
	/// <summary>
    /// 得到當前對象的實例
    /// </summary>
    public static LogMessage instance
    {
        get
        {
			// First access builds a GameObject with this component. DontDestroyOnLoad keeps it
			// across scene loads. OnDestroy resets the field, so the next access builds a new one.
			if(m_logMessage == null)
			{
				GameObject l_go = new GameObject("LogMessage");

				m_logMessage = l_go.AddComponent(typeof(LogMessage)) as LogMessage;

				DontDestroyOnLoad(l_go);
				
			}
            return m_logMessage;
        }
    }
	
	public void changeLogMessageState(bool _bIsShowLogMessage)
	{
		m_bIsShowLogMessage = _bIsShowLogMessage;

		if(m_bIsShowLogMessage)
		{
			initLogMessage();
		}
		else
		{
			missLogMessage();
		}
	}
	
	/// <summary>
	/// Must run before anything is drawn: it creates the dimming texture used by OnGUI and decides
	/// from PlayerPrefs whether to start capturing.
	/// </summary>
	public void init()
	{
		// A 1x1 black texture with alpha 240, stretched full-screen by GUI.DrawTexture to dim the
		// game behind the list. Apply uploads the pixel change.
		Texture2D t2DistinctBackGround = new Texture2D(1,1);
		t2DistinctBackGround.SetPixel(0,0,new Color32(0,0,0,240));
		t2DistinctBackGround.Apply();
		m_t2DistinctBackGround = t2DistinctBackGround;

		m_bIsShowLogMessage = getNeedShowLogMessageOnAwake();

		if(m_bIsShowLogMessage)
		{
			initLogMessage();
		}
	}
	
	/// <summary>
	/// Runs on whatever thread logged the message. The category, list append and counters all
	/// change inside one lock, so a Clear cannot interleave with them.
	/// </summary>
	private void acceptLogMessage(string _stContent,string _stStackTrace,LogType _logType)
	{
		lock(m_listLogData)
		{
			m_eLogTypeBuffer = getChangeLogTypeToELogType(_logType);
			
			m_listLogData.Add(new LogData(_stContent,_stStackTrace,_logType,m_eLogTypeBuffer));
			
			setELogTypeCount(m_eLogTypeBuffer);
		}
	}
	

	
	private void OnGUI()
	{
		// Nothing is drawn unless capture is on; the detail window replaces the control and filter
		// windows rather than stacking over them.
		if(m_bIsShowLogMessage)
		{
			settingGUISkin();
			
			if(m_bIsDisplay && m_bIsDistinct)
			{
				GUI.DrawTexture(m_rtDistinct,m_t2DistinctBackGround);
			}
			
			if(m_bIsOpenDetailWindow)
			{
				//顯示明細視窗
				m_rtDetailWindow = GUI.Window(4,m_rtDetailWindow,onDetailWindowFun,st_DETAIL_WINDOW_TITLE);
				
			}
			else
			{
				//控制視窗
				m_rtControlWindow = GUI.Window(2,m_rtControlWindow,onControlWindowFun,st_CONTROL_WINDOW_TITLE);
				
				if(m_bIsDisplay)
				{
					//篩選視窗
					m_rtFilterWindow = GUI.Window(3,m_rtFilterWindow,onFilterWindowFun,st_FILTER_WINDOW_TITLE);
					
					setAllLogBtn();
				}

			}
		}
	}
	
	
	void OnDestroy()
	{
		
		m_logMessage = null;
	}
	

	private void onControlWindowFun(int _iId)
	{
		// The label is chosen from the state before toggling, then the flag flips.
		if(GUI.Button(m_rtBtnDisplay,m_stDisplay,m_styleControlButton))
		{
			if(m_bIsDisplay)
			{
				m_stDisplay = st_DISPLAY_ON;
			}
			else
			{
				m_stDisplay = st_DISPLAY_OFF;
			}
			
			m_bIsDisplay = !m_bIsDisplay;
		}
		if(GUI.Button(m_rtBtnClear,st_CLAER,m_styleControlButton))
		{
			pressBtnClear();
		}
		if(GUI.Button(m_rtBtnDistinct,st_DISTINCT,m_styleControlButton))
		{
			m_bIsDistinct = !m_bIsDistinct;
		}
		
		// Lets the whole window body act as a drag handle; the buttons above still receive their
		// clicks first.
		GUI.DragWindow();
	}
	

	/// <summary>
	/// Each toggle rebuilds only its own label, so the count and On/Off text stay in step with the
	/// flag.
	/// </summary>
	private void onFilterWindowFun(int _iId)
	{
		if(GUI.Button(m_rtBtnLog,m_stBtnLog,m_styleControlButton))
		{
			m_bIsLogDisplay = !m_bIsLogDisplay;
			
			m_stBtnLog = getStringFormatLog(st_BTN_LOG_FORMAT,m_iLogCount,m_bIsLogDisplay);
		}
		if(GUI.Button(m_rtBtnWarning,m_stBtnWarning,m_styleControlButton))
		{
			m_bIsWarningDisplay = !m_bIsWarningDisplay;
			
			m_stBtnWarning = getStringFormatLog(st_BTN_WARNING_FORMAT,m_iWarningCount,m_bIsWarningDisplay);
		}
		if(GUI.Button(m_rtBtnError,m_stBtnError,m_styleControlButton))
		{
			m_bIsErrorDisplay = !m_bIsErrorDisplay;
			
			m_stBtnError = getStringFormatLog(st_BTN_ERROR_FORMAT,m_iErrorCount,m_bIsErrorDisplay);
		}
		
		GUI.DragWindow();
	}
	
	private void onDetailWindowFun(int _iId)
	{
		if(GUI.Button(m_rtDetailClose,st_CLOSE,m_styleControlButton))
		{
			m_bIsOpenDetailWindow = false;
		}
		
		// A null selection, for example after Clear, closes the window instead of drawing an empty
		// label.
		if(m_logDataChoose != null)
		{
			// The scroll content is the fixed label size, with both scrollbars forced on, so long
			// stack traces can be scrolled in either direction.
			m_v2DetailWindowScrollPanelDragPos = GUI.BeginScrollView(m_rtDetailScrollPanel,
				m_v2DetailWindowScrollPanelDragPos,
				m_rtDetailLabel,
				true,
				true);
			
			GUI.Label(m_rtDetailLabel,
				m_logDataChoose.toDetailString());
			
			GUI.EndScrollView();
		}
		else
		{
			m_bIsOpenDetailWindow = false;
		}
	}

	
	/// <summary>
	/// A stored 1 wins. Otherwise the result is m_bIsShowByDefnieLog, which nothing in this class
	/// assigns, so it stays at its default false.
	/// </summary>
	private bool getNeedShowLogMessageOnAwake()
	{
		if(PlayerPrefs.GetInt(st_LOGMESSGAGE_TEMP_KEY,int_LOGMESSAGE_NO_SHOW) == int_LOGMESSAGE_SHOW)
		{
			return true;
		}
		
		return m_bIsShowByDefnieLog;
	}

	
	//目前只有開啟才會執行
	private void initLogMessage()
	{
		// Layout is computed before subscribing, so sizes are ready once messages start arriving.
		initGUIDisplaySettingData();
		
		Application.logMessageReceivedThreaded += acceptLogMessage;
	}
	
	
	/// <summary>
	/// Unsubscribes first so no message is appended between the clear and the stop.
	/// </summary>
	private void missLogMessage()
	{
		Application.logMessageReceivedThreaded -= acceptLogMessage;
		
		pressBtnClear();
	}

	/// <summary>
	/// Converts design-resolution layout to the current screen. Example: on a 1452x816 screen
	/// against 726x408, both scales are 2. The control window (30,0,240,55) becomes (60,0,480,110)
	/// and the 13pt window font becomes 26. Widths and fonts use the width scale, heights use the
	/// height scale.
	/// </summary>
	private void initGUIDisplaySettingData()
	{
		//將螢幕大小跟比例算出
		float l_fScreenWidth = Screen.width;
		float l_fScreenHeight = Screen.height;
		
		float m_fWidthScale = l_fScreenWidth / m_fEditorScreenWidth;
		float m_fHeightScale = l_fScreenHeight / m_fEditorScreenHeight;
		
		m_fWindowFontSize *= m_fWidthScale;
		m_fButtonFontSize *= m_fWidthScale;
		m_fLabelFontSize *= m_fWidthScale;
		
		m_fVerticalScrollBarWidth *= m_fWidthScale;
		m_fHorizontalScrollBarHeight *= m_fHeightScale;
		
		m_fBtnLogMsgHeight *= m_fHeightScale;
		
		
		
		// Resets counters and filters and rebuilds the three filter labels, so they read "0 On"
		// right after enabling.
		m_iLogCount = 0;
		m_iWarningCount = 0;
		m_iErrorCount = 0;
		
		m_bIsLogDisplay = true;
		m_bIsWarningDisplay = true;
		m_bIsErrorDisplay = true;
		
		m_stDisplay = st_DISPLAY_ON;
		
		m_stBtnLog = getStringFormatLog(st_BTN_LOG_FORMAT,m_iLogCount,m_bIsLogDisplay);
		m_stBtnWarning = getStringFormatLog(st_BTN_WARNING_FORMAT,m_iWarningCount,m_bIsWarningDisplay);
		m_stBtnError = getStringFormatLog(st_BTN_ERROR_FORMAT,m_iErrorCount,m_bIsErrorDisplay);

		m_rtControlWindow = changeRectToScreenScale(m_fWidthScale,m_fHeightScale,m_rtControlWindow);
		m_rtBtnDisplay = changeRectToScreenScale(m_fWidthScale,m_fHeightScale,m_rtBtnDisplay);
		m_rtBtnClear = changeRectToScreenScale(m_fWidthScale,m_fHeightScale,m_rtBtnClear);
		m_rtBtnLogMsg = changeRectToScreenScale(m_fWidthScale,m_fHeightScale,m_rtBtnLogMsg);
		m_rtBtnDistinct = changeRectToScreenScale(m_fWidthScale,m_fHeightScale,m_rtBtnDistinct);
		
		m_rtFilterWindow = changeRectToScreenScale(m_fWidthScale,m_fHeightScale,m_rtFilterWindow);
		m_rtBtnLog = changeRectToScreenScale(m_fWidthScale,m_fHeightScale,m_rtBtnLog);
		m_rtBtnWarning = changeRectToScreenScale(m_fWidthScale,m_fHeightScale,m_rtBtnWarning);
		m_rtBtnError = changeRectToScreenScale(m_fWidthScale,m_fHeightScale,m_rtBtnError);

		m_v2DetailCloseSize.x *= m_fWidthScale;
		m_v2DetailCloseSize.y *= m_fHeightScale;
		
		// Full-screen rect used for the dimming texture.
		m_rtDistinct.Set(0,
			0,
			l_fScreenWidth,
			l_fScreenHeight);
			
		m_rtAllBtnLogMsg.Set(0,
			0,
			m_rtLogScrollPanel.width - m_fVerticalScrollBarWidth - 10, 
			0);
			
		m_rtBtnLogMsg.Set(0,
			0,
			(l_fScreenWidth - m_fVerticalScrollBarWidth), 
			m_fBtnLogMsgHeight);
			
		// The message list starts directly under the control window's scaled height and fills the
		// rest of the screen.
		m_rtLogScrollPanel.Set(0,
			m_rtControlWindow.height,
			l_fScreenWidth,
			l_fScreenHeight - m_rtControlWindow.height);
			
		m_rtDetailWindow.Set(0,
			0,
			l_fScreenWidth,
			l_fScreenHeight);
			
		// Pins the Close button to the top-right corner, at screen width minus its scaled width.
		m_rtDetailClose.Set(l_fScreenWidth - m_v2DetailCloseSize.x,
			0,
			m_v2DetailCloseSize.x,
			m_v2DetailCloseSize.y);
			
		m_rtDetailLabel.Set(0,
			0,
			m_v2DetailLabelSize.x,
			m_v2DetailLabelSize.y);
			
		// The detail scroll area starts below the Close button's height.
		m_rtDetailScrollPanel.Set(5,
			m_v2DetailCloseSize.y,
			l_fScreenWidth,
			l_fScreenHeight - m_v2DetailCloseSize.y);

	}
	
	/// <summary>
	/// Scales x and width by the width ratio, and y and height by the height ratio. Example:
	/// (5,20,70,30) at scales 2 and 1.5 gives (10,30,140,45).
	/// </summary>
	private Rect changeRectToScreenScale(float _fScreenWidthScale,float _fScreenHeightScale,Rect _rect)
	{
		Rect l_rt = new Rect(_rect.x*_fScreenWidthScale,
			_rect.y*_fScreenHeightScale,
			_rect.width*_fScreenWidthScale,
			_rect.height*_fScreenHeightScale);
		
		return l_rt;
	}
	
	private void settingGUISkin()
	{
		// GUI.skin is the active skin object itself, not a copy, so these edits apply to every
		// control drawn with it, every frame.
		m_guiSkinDefault = GUI.skin;

		//皆需滾動的時候，才要固定高度寬度，不然會被撐開
		m_guiSkinDefault.horizontalScrollbar.fixedHeight = m_fHorizontalScrollBarHeight;
		
		m_guiSkinDefault.horizontalScrollbarThumb.fixedHeight = m_fHorizontalScrollBarHeight;
		
		m_guiSkinDefault.verticalScrollbar.fixedWidth = m_fVerticalScrollBarWidth;
		
		m_guiSkinDefault.verticalScrollbarThumb.fixedWidth = m_fVerticalScrollBarWidth;
		
		// Left alignment makes message rows read like a log. The control buttons use their own
		// centred style instead.
		m_guiSkinDefault.button.alignment = TextAnchor.MiddleLeft;
		
		
		m_guiSkinDefault.window.fontSize = (int)m_fWindowFontSize;
		m_guiSkinDefault.button.fontSize = (int)m_fButtonFontSize;
		m_guiSkinDefault.label.fontSize = (int)m_fLabelFontSize;

		m_styleControlButton.fontSize = (int)m_fButtonFontSize;
		
		m_styleControlButton.alignment = TextAnchor.MiddleCenter;
		
		m_styleControlButton.normal.textColor = Color.white;
		
		// Borrows the skin's button border and background so the custom style still looks like a
		// button.
		m_styleControlButton.border = m_guiSkinDefault.button.border;
		
		m_styleControlButton.normal.background = m_guiSkinDefault.button.normal.background;
	}

	/// <summary>
	/// Clears everything under the same lock as acceptLogMessage, then rebuilds labels so they show
	/// zero with the current On/Off state.
	/// </summary>
	private void pressBtnClear()
	{
		lock(m_listLogData)
		{
			m_listLogData.Clear();
			
			m_logDataChoose = null;
			
			m_logDataBuffer = null;
			
			m_iLogCount = 0;
			m_iWarningCount = 0;
			m_iErrorCount = 0;
			
			m_stBtnLog = getStringFormatLog(st_BTN_LOG_FORMAT,m_iLogCount,m_bIsLogDisplay);
			m_stBtnWarning = getStringFormatLog(st_BTN_WARNING_FORMAT,m_iWarningCount,m_bIsWarningDisplay);
			m_stBtnError = getStringFormatLog(st_BTN_ERROR_FORMAT,m_iErrorCount,m_bIsErrorDisplay);
		}
	}
	

	private void setAllLogBtn()
	{
		// Only the count is read under the lock. Rows past this snapshot appear next frame.
		lock(m_listLogData) { m_ilistLogDataCount = m_listLogData.Count; }
		
		// Content height reserves a row for every entry, including filtered ones.
		m_rtAllBtnLogMsg.height = m_ilistLogDataCount * m_fBtnLogMsgHeight;
		
		m_v2ControlWindowScrollPanelDragPos = GUI.BeginScrollView(m_rtLogScrollPanel,
			m_v2ControlWindowScrollPanelDragPos,
			m_rtAllBtnLogMsg,
			false,
			true);
		
		// Rows are placed at a running Y that advances only for visible entries, so filtered
		// categories leave no gaps.
		m_fBtnLogMsgPosY = 0;
		
		
		for(int i = 0 ; i < m_ilistLogDataCount ; i++)
		{
			// Each element is read under a short lock, so the logging thread is not blocked for
			// the whole draw loop.
			lock(m_listLogData) { m_logDataBuffer = m_listLogData[i]; }
			
			if(getIsNeedDisplayByELogType(m_logDataBuffer.getELogType()))
			{
				m_rtBtnLogMsg.y = m_fBtnLogMsgPosY;
				m_fBtnLogMsgPosY += m_fBtnLogMsgHeight;
				
				if(GUI.Button(m_rtBtnLogMsg,m_logDataBuffer.toButtonString()))
				{
					m_bIsOpenDetailWindow = true;
					
					m_logDataChoose = m_logDataBuffer;
					
					m_logDataBuffer = null;
					
					// Stops drawing the remaining rows this frame once one is chosen.
					// EndScrollView below still runs, keeping the GUI begin/end calls balanced.
					break;
				}
			}
		}

		GUI.EndScrollView();
	}
	

	/// <summary>
	/// Assert and Exception fold into Error, and any unlisted LogType falls to Log.
	/// </summary>
	private ELogType getChangeLogTypeToELogType(LogType _logType)
	{
		ELogType l_eLogType = ELogType.Log;
		
		switch(_logType)
		{
		case LogType.Error:
		case LogType.Assert:
		case LogType.Exception:
			{
				l_eLogType = ELogType.Error;
			}
			break;
			
		case LogType.Warning:
			{
				l_eLogType = ELogType.Warning;
			}
			break;
			
		case LogType.Log:
		default:
			{
				l_eLogType = ELogType.Log;
			}
			
			break;	
		}
		
		return l_eLogType;
	}
	
	/// <summary>
	/// Bumps the category counter and rebuilds only that label, so the filter button shows the new
	/// total on the next frame.
	/// </summary>
	private void setELogTypeCount(ELogType _elogType)
	{
		switch(_elogType)
		{
		case ELogType.Error:
			{
				m_iErrorCount++;
				m_stBtnError = getStringFormatLog(st_BTN_ERROR_FORMAT,m_iErrorCount,m_bIsErrorDisplay);
			}
			break;
		
		case ELogType.Warning:
			{
				m_iWarningCount++;
				m_stBtnWarning = getStringFormatLog(st_BTN_WARNING_FORMAT,m_iWarningCount,m_bIsWarningDisplay);
			}
			break;
		default:
			{
				m_iLogCount++;
				m_stBtnLog = getStringFormatLog(st_BTN_LOG_FORMAT,m_iLogCount,m_bIsLogDisplay);
			}
			break;
		}
	}
	

	/// <summary>
	/// Maps a category to its filter flag. Anything not Error or Warning uses the Log flag,
	/// matching how counting defaults.
	/// </summary>
	private bool getIsNeedDisplayByELogType(ELogType _elogType)
	{
		switch(_elogType)
		{
		case ELogType.Error:
			{
				return m_bIsErrorDisplay;
			}
			
		case ELogType.Warning:
			{
				return m_bIsWarningDisplay;
			}
		default:
			{
				return m_bIsLogDisplay;
			}
		}
	}
	

	/// <summary>
	/// Fills {0} with the count and {1} with On or Off. Example: "L {0} {1}" with 3 and true gives
	/// "L 3 On".
	/// </summary>
	private string getStringFormatLog(string _stFormat,int _iCount,bool _bIsDisplay)
	{
		string l_stButton = _stFormat;
		string l_stChange = _iCount.ToString();
		string l_stToggle;
		
		if(_bIsDisplay)
		{
			l_stToggle = st_ON;
		}
		else
		{
			l_stToggle = st_OFF;
		}
		return string.Format(l_stButton,l_stChange,l_stToggle);
	}
	
	
}
