/*
 * Runs one step of an on-screen tutorial overlay. GetNextFocusObject finds the UI object to
 * highlight and copies its rect onto a front mask and a focus image. SetupFocusObject then shows
 * the idol, places and fills the prompt dialog, and runs the step's prompt event. Two MaskClick
 * components carry input back in: taps on the whole-screen mask call ClickFromMask, and taps on
 * the focus mask call PressButton. Shared flags decide which tap is armed and whether a
 * listen-event watcher has already started. Awake must run and Init must be called before any
 * focus setup, because both supply objects that the later methods dereference.
 */
using UnityEngine;
using UnityEngine.UI;
/////////////////////////////////////////////////////////////////////////////


public class FocusObjectPrompt : MonoBehaviour
{
	/////////////////////////////////////////////////////////////////////////////
	// external variables
	/////////////////////////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////////////////////////
	#region External Variables
	/// <summary>
	/// <para>被聚焦物件的停留時間</para>
	/// <para>秒</para>
	/// </summary>
	public float m_fShowTapObjectTime = 1.5f;
	#endregion

	///////////////////////////////////////////////////////////////////////////// 
	// internal variables
	/////////////////////////////////////////////////////////////////////////////
	/////////////////////////////////////////////////////////////////////////////
	#region Internal Variables
	public static FocusObjectPrompt _Instance { get { return m_Instance; } }
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so _Instance returns the most recently awakened
	/// component.
	/// </summary>
	private static FocusObjectPrompt m_Instance = null;
	/// <summary>
	/// Read only through _Prompt, which searches the scene again whenever this is null.
	/// </summary>
	private PromptDlg m_Prompt;
	/// <summary>
	/// Shown or hidden by ShowIdol and hidden by the HIDE_IDOL event. Init sets it.
	/// </summary>
	private GameObject m_DesciptionIdol;

	public RectTransform _rectMaskFront { get { return m_rectMaskFront; } }
	/// <summary>
	/// Takes on the current focus object's position, pivot, scale and size. It also serves as the
	/// anchor for the prompt and the finger, and as the temporary parent in RegisterAutoSpin.
	/// </summary>
	private RectTransform m_rectMaskFront;
	private Image m_imgMaskFront;
	private GameObject m_goMask;
	private RectTransform m_rectFocusImage;
	private GameObject m_goFocusImage;
	private GameObject m_CurrentFocusObject;
	private RectTransform m_rectCurrentFocusObject;
	/// <summary>
	/// Arms the whole-screen tap. ShowTap sets it; ResetMaskStatus, Hide and ClickFromMask clear
	/// it.
	/// </summary>
	private bool m_bUnLock;
	/// <summary>
	/// One-shot arm for the focus-mask press. HideTap sets it and PressButton consumes it.
	/// </summary>
	private bool m_bUnLockButton;
	
	/// <summary>
	/// Both masks must be assigned in the inspector, because Awake dereferences them to wire their
	/// press delegates.
	/// </summary>
	[SerializeField] private MaskClick m_FocusObjectMask;
	[SerializeField] private MaskClick m_WholeScreenMask;

	private PromptDlg _Prompt
	{
		get
		{
			// Unity's overloaded null check also treats a destroyed dialog as null, so a replaced
			// dialog is found again by FindObjectOfType.
			if (m_Prompt == null)
			{
				m_Prompt = FindObjectOfType<PromptDlg>();
			}
			return m_Prompt;
		}

		set
		{
			m_Prompt = value;
		}
	}

	private bool _bUnLockButton
	{
		get
		{
			return m_bUnLockButton;
		}
		set
		{
			m_bUnLockButton = value;
		}
	}

	/// <summary>
	/// Keeps each guarded listen event from starting its CatchFoucsObject watcher more than once.
	/// ReStartProcess clears it.
	/// </summary>
	private bool m_bProcess;

	/// <summary>
	/// ResetMaskStatus, HideTap, ShowTap and Hide each set this to true, so the whole-screen mask
	/// keeps catching taps across all of them.
	/// </summary>
	private Image m_imgWholeScreenMask;

	#endregion

	///////////////////////////////////////////////////////////////////////////// 
	// Funciton : Core
	/////////////////////////////////////////////////////////////////////////////
	#region Function : Core 
	private void Awake( )
	{

		m_Instance = this;
		GuideProcess._Instance.SetStart( true );
		// The focus mask routes to PressButton, which needs _bUnLockButton. The whole-screen mask
		// routes to ClickFromMask, which needs m_bUnLock.
		m_FocusObjectMask.m_delegateMousePressProcess = new MaskClick.delegateMousePressProcess( PressButton );
		m_WholeScreenMask.m_delegateMousePressProcess = new MaskClick.delegateMousePressProcess( ClickFromMask );
		// Cached here without a null check. Later methods write its raycastTarget directly, so the
		// whole-screen mask needs an Image component.
		m_imgWholeScreenMask = m_WholeScreenMask.gameObject.GetComponent<Image>( );
	}

	/// <summary>
	/// <para>將訓練課程主要需要的物件建立出來</para>
	/// </summary>
	public void Init( PromptDlg prompt, GameObject idol, RectTransform rectMask, RectTransform rectFocus )
	{

		_Prompt = prompt;
		m_DesciptionIdol = idol;
		
		// rectMask and rectFocus are dereferenced right away, so both must be non-null when Init
		// is called.
		m_rectMaskFront = rectMask;
		m_goMask = m_rectMaskFront.gameObject;

		m_rectFocusImage = rectFocus;
		m_goFocusImage = rectFocus.gameObject;
		GuideProcess._Instance.SetStart( true );

		// This Image may be null. Every later write to its raycastTarget is guarded.
		m_imgMaskFront = rectMask.GetComponent<Image>( );


		if( m_goMask != null )
		{
			m_goMask.SetActive( true );
		}
		DialogMgr.RegisterLeaveGameRoom( GuideProcess._Instance.SceneChange );
	}

	/// <summary>
	/// <para>取得指定的人物</para>
	/// </summary>
	private GameObject GetIdol( string name )
	{
        GameObject goCharacter = null;
        // A null or empty name returns null without searching. Otherwise the name is matched as a
        // child path under the preguidercanvas object.
        if( !string.IsNullOrEmpty( name ) )
        {
            goCharacter = GameObject.Find( "preguidercanvas/" + name ); 
        }
		return goCharacter;
	}

	/// <summary>
	/// <para>讓提示文字的對話視窗出現</para>
	/// </summary>
	public bool PromptDlgWork( )
	{
		bool isHavDlg = false;
		// Returns false when no PromptDlg exists. The getter may search the scene once before this
		// check.
		if( _Prompt != null )
		{
			_Prompt.gameObject.SetActive( true );
			isHavDlg = true;
		}
		
		return isHavDlg;
	}
	#endregion

	///////////////////////////////////////////////////////////////////////////// 
	// Funciton : Focus Object
	/////////////////////////////////////////////////////////////////////////////
	#region Function : Focus Object 

	public void GetNextFocusObject( TeachingComponents teachingComponents, GameObject goFocusObject = null )
	{
		// Resetting first keeps the previous step's raycast flags and armed tap from leaking into
		// the new step.
		ResetMaskStatus( );
		GetNewFocusObjectForNextLession( teachingComponents, goFocusObject );
	}

	/// <summary>
	/// <para>重新達到焦點的 Focus Object</para>
	/// </summary>
	private void GetNewFocusObjectForNextLession( TeachingComponents teachingComponents, GameObject goFocusObject )
	{
		string strFocusObjectName = teachingComponents.m_strFocusObjectName;
		// A name equal to string.Empty skips the whole block. m_CurrentFocusObject and
		// m_rectCurrentFocusObject then keep the previous step's values.
		if( strFocusObjectName != string.Empty )
		{
			// A passed object overrides the scene search, but only when the name is non-empty.
			if( goFocusObject == null )
			{
				m_CurrentFocusObject = GameObject.Find( strFocusObjectName );
			}
			else
			{
				m_CurrentFocusObject = goFocusObject;
			}

			if( m_CurrentFocusObject != null )
			{
				SetupTeachingComponents( teachingComponents.m_iFocusImageIndex );
			}
			else
			{
				// Clearing the rect makes ShowPromptMsg and ShowFingerPointer skip focus-relative
				// placement. The step then advances at once.
				m_rectCurrentFocusObject = null;
                GuideProcess._Instance.ShowNextPrompt();
            }
		}
	}

	public void ResetMaskStatus( )
	{
		if( m_imgMaskFront != null )
		{
			// The front mask stops catching raycasts and m_bUnLock is cleared. No tap counts until
			// ShowTap or HideTap arms one.
			m_imgMaskFront.raycastTarget = false;
		}
		m_bUnLock = false;
		m_imgWholeScreenMask.raycastTarget = true;
	}

	/// <summary>
	/// <para>設定 Focus Object 週邊的區域(mask, 箭頭方塊)</para>
	/// </summary>
	private void SetupTeachingComponents( int iImageIndex )
	{
        // A focus object without a RectTransform only clears m_rectCurrentFocusObject. The mask
        // and the focus image stay where the last step left them.
        RectTransform rtfCurrentFocusObject = m_CurrentFocusObject.GetComponent<RectTransform>();
        bool bSeting = false;

        m_rectCurrentFocusObject = rtfCurrentFocusObject;

        if( rtfCurrentFocusObject != null )
        {
            int iIndex = iImageIndex;
            Sprite[ ] sprPool = GuideMgr._Instance.m_SpritePool;
            Sprite sprCurrentFocusImage = null;

            // Clone mask from focus object
            m_goMask.SetActive( true );
            // Copying position, pivot, scale and sizeDelta places the mask over the same rect as
            // the focus object.
            m_rectMaskFront.position = rtfCurrentFocusObject.position;
            m_rectMaskFront.pivot = rtfCurrentFocusObject.pivot;
            m_rectMaskFront.localScale = rtfCurrentFocusObject.localScale;
            Vector2 vSize = rtfCurrentFocusObject.sizeDelta;
            m_rectMaskFront.sizeDelta = vSize;
            bSeting = true;

            // An index outside the sprite pool, such as -1, shows no focus image for this step.
            if( iIndex >= 0 && iIndex < sprPool.Length )
            {
                if( m_goFocusImage != null )
                {
                    // Clone focus image
                    sprCurrentFocusImage = sprPool[ iIndex ];
                    // The image is re-pivoted to its center and then moved by (0.5 - target pivot)
                    // times the target size. For a target with pivot (0,0) and size (200,100), it
                    // shifts by (+100,+50), from the corner to the middle.
                    m_rectFocusImage.pivot = new Vector2( 0.5f, 0.5f );
                    Vector2 vOldPivot = rtfCurrentFocusObject.pivot;
                    m_rectFocusImage.position = m_rectMaskFront.position;
                    m_rectFocusImage.localScale = m_rectMaskFront.localScale;
                    m_rectFocusImage.sizeDelta = m_rectMaskFront.sizeDelta;

                    RectTransform rectTransform = m_rectFocusImage;
                    rectTransform.anchoredPosition = rectTransform.anchoredPosition + new Vector2( ( 0.5f - vOldPivot.x ) * rtfCurrentFocusObject.sizeDelta.x, ( 0.5f - vOldPivot.y ) * rtfCurrentFocusObject.sizeDelta.y );

                    Image imgCurrentFocusImageComponent = m_rectFocusImage.GetComponent<Image>( );
                    if( imgCurrentFocusImageComponent != null )
                    {
                        imgCurrentFocusImageComponent.sprite = sprCurrentFocusImage;
                        // SetNativeSize replaces the copied sizeDelta with the sprite's own size.
                        // The image ends up centered on the target at sprite size.
                        imgCurrentFocusImageComponent.SetNativeSize( );
                    }
                }
            }
            else
            {
                bSeting = false;
                m_goFocusImage.SetActive( false );
            }

            // The focus image is visible only when a pool sprite was applied. An out-of-range
            // index leaves it hidden.
            m_goFocusImage.SetActive( bSeting );

		}   // end if( rtfCurrentFocusObject != null )
    }

	/// <summary>
	/// <para>設定聚焦物件的新手教學內容</para>
	/// </summary>
	public void SetupFocusObject( TeachingObjects teachingObjects, TeachingContents teachingContents, int iContentStringIndex )
	{
		// The prompt is placed before the event runs, because ExecutePromptEvent may advance to
		// the next prompt or invoke the target at once.
		ShowIdol( teachingObjects );
		ShowPromptMsg( teachingContents, iContentStringIndex );
		ExecutePromptEvent( teachingContents );
	}

	/// <summary>
	/// <para>顯示提示訊息</para>
	/// </summary>
	public void ShowPromptMsg( TeachingContents ContentData, int iContentStringIndex )
	{
		if( ContentData == null )
		{
			// A missing content block is reported together with the current course progress, and
			// GuideProcess is asked to supply the content and index again.
			MainService.sendScoreErrorToGoogle( "Data Lost, " + GuideProcess._Instance.getCurrentCourseProgress( ), "ShowPromptMsg=> ContentStringIndex:" + iContentStringIndex );
			GuideProcess._Instance.SetupCourseData( out ContentData, out iContentStringIndex );
		}

		if( ContentData == null )
		{
			MainService.sendScoreErrorToGoogle( "ContentData is null, " + GuideProcess._Instance.getCurrentCourseProgress( ), "ShowPromptMsg=> ContentStringIndex:" + iContentStringIndex );
		}

		if( ContentData != null && iContentStringIndex <= ContentData.m_aryContents.Length )
		{
			if( ContentData.m_aryContents.Length > 0 )
			{
				// Placement priority: m_bLockPos anchors the prompt to the front mask, m_bLockIdol
				// anchors it to the talk center, and otherwise the fixed m_PromptPos is used.
				if( ContentData.m_bLockPos )
				{
					// With m_bLockPos but no focus rect, the prompt keeps its previous position.
					if( m_rectCurrentFocusObject != null )
					{
						_Prompt.SetPositionByObject( m_rectMaskFront, ContentData.m_PromptDir );
					}
				}
				else if( ContentData.m_bLockIdol )
				{
					RectTransform rtfFasterBoardFrame = GuiderObject._Instance._Canvas.GetComponent<RectTransform>( );
					Vector3 vScale = rtfFasterBoardFrame.localScale;
					RectTransform rtfCenter = GuiderObject._Instance._rtfTalkCenter;
					// The world offset from the canvas is divided by the canvas scale to get
					// canvas-local units. A (50,-20) offset at scale 0.5 becomes (100,-40).
					Vector3 vPos = rtfCenter.position - rtfFasterBoardFrame.position;
					vPos = new Vector3( vPos.x / vScale.x, vPos.y / vScale.y );
					_Prompt.SetPosition( vPos, ContentData.m_PromptDir );
				}
				else
				{
					Vector2 vPosition = ContentData.m_PromptPos;
					_Prompt.SetPosition( vPosition, ContentData.m_PromptDir );
				}

				_Prompt.gameObject.SetActive( true );
				// The text is a system message whose id is read from m_iaryContentIndex at
				// iContentStringIndex.
				string Word_Str = CMessageLibrary.GetSystemMsg( ContentData.m_iaryContentIndex[ iContentStringIndex ] );
				_Prompt.SetText( Word_Str, true );
			}
			else
			{
				// Empty contents hide the prompt, but the prompt type below still decides which
				// tap is armed.
				HidePrompt( );
			}

			// 根據不同的 Prompt 模式產生出相對應的按鈕
			switch( ContentData.m_ePromptType )
			{
				case EPromptType.EXECUTE_FUNCTION:
					HideTap( );
					break;
				case EPromptType.ENTER_GAME:
					HideTap( );
					break;
				case EPromptType.EXECUTE_FUNCTION_AND_FINGER_POINT:
					HideTap( );
					ShowFingerPointer( ContentData );
					break;
				case EPromptType.SHOW_MESSAGE:
					ShowTap( true );
					break;
				case EPromptType.LONG_PRESS_AUTO_SPIN:
					ShowTap( true );
                    RegisterAutoSpin( );
                    break;
			}
		}
		else
		{
			HidePrompt( );
		}
	}

	private void HideTap( )
	{
		if( GuiderObject._Instance != null )
		{
			GuiderObject._Instance.m_goTapToContinue.SetActive( false );
		}
		if( m_imgMaskFront != null )
		{
			// The front mask catches raycasts again and _bUnLockButton is armed, so the next
			// PressButton call runs OnClick for the current content.
			m_imgMaskFront.raycastTarget = true;
		}
		_bUnLockButton = true;
		m_imgWholeScreenMask.raycastTarget = true;
	}

	private void ShowFingerPointer( TeachingContents ContentData )
	{
		RectTransform rectFinger = GuiderObject._Instance._rectArrowToObject;
		GameObject goFinger = rectFinger.gameObject;

		if( m_rectCurrentFocusObject != null )
		{
			Vector2 vFingerPointerPos = new Vector2( 0, 0 );
			Vector2 vSize = m_rectMaskFront.sizeDelta;
			Vector2 vDistanceToCenter = new Vector2( 0.5f, 0.5f ) - m_rectMaskFront.pivot;
			// The base point is the center of the target's top edge. Anchored (0,100), pivot
			// (0.5,0.5) and size (200,80) give (0,140).
			vFingerPointerPos = m_rectMaskFront.anchoredPosition + new Vector2( vDistanceToCenter.x * vSize.x, vDistanceToCenter.y * vSize.y + vSize.y * 0.5f );
			float fPitchVaule = 260;
			// Above y 260, the point drops by 1.5 heights, from the top edge to half a height
			// below the bottom edge. A point at 300 with height 80 moves to 180.
			if( vFingerPointerPos.y > fPitchVaule )
			{
				vFingerPointerPos.y = vFingerPointerPos.y - vSize.y * 1.5f;
				rectFinger.localEulerAngles = new Vector3( 0, 0, 180 );
			}
			else
			{
				rectFinger.localEulerAngles = new Vector3( 0, 0, 0 );
			}

			// 計算手指的角度
			vFingerPointerPos += ContentData.m_PromptPos;
			rectFinger.localEulerAngles = new Vector3( 0, 0, ( float )ContentData.m_iReCoverLession );
			rectFinger.anchoredPosition = vFingerPointerPos;
			goFinger.SetActive( true );
		}
		else
		{
			goFinger.SetActive( false );
		}
	}

	private void ShowTap( bool bShow )
	{
		if( GuiderObject._Instance.m_goTapToContinue != null )
		{
			// The tap-to-continue hint is shown and the front mask stops catching raycasts. A tap
			// anywhere then goes to the whole-screen mask.
			GuiderObject._Instance.m_goTapToContinue.SetActive( true );
		}
		if( m_imgMaskFront != null )
		{
			m_imgMaskFront.raycastTarget = false;
		}
		GuiderObject._Instance.m_goArrowToObject.SetActive( false );
		m_bUnLock = true;
		m_imgWholeScreenMask.raycastTarget = true;
		// A tap left over from before this step must not count, so the click flag is cleared when
		// the tap is armed.
		GuideProcess._Instance._bClick = false;
	}
	#endregion

	///////////////////////////////////////////////////////////////////////////// 
	// Function : Idol
	/////////////////////////////////////////////////////////////////////////////
	#region Function : Idol
	public void ShowIdol( TeachingObjects teachingObjects )
	{
		if( m_DesciptionIdol != null )
		{
			if( teachingObjects.bShowIdol )
			{
				RectTransform rtIdol = m_DesciptionIdol.GetComponent<RectTransform>( );
				rtIdol.anchoredPosition = teachingObjects.m_IdolPos;
				rtIdol.localEulerAngles = teachingObjects.m_IdolRotation;
				m_DesciptionIdol.SetActive( true );
			}
			else
			{
				m_DesciptionIdol.SetActive( false );
			}
		}

		// bBlackBG dims the background to 70% opaque black. Otherwise the background is fully
		// transparent.
		if( teachingObjects.bBlackBG )
		{
			GuiderObject._Instance._imgBGColor = new Color( 0, 0, 0, 0.7f );
		}
		else
		{
			GuiderObject._Instance._imgBGColor = new Color( 0, 0, 0, 0 );
		}
	}
	#endregion

	///////////////////////////////////////////////////////////////////////////// 
	// Function : Event 
	/////////////////////////////////////////////////////////////////////////////
	#region Function : Event
	public void ClickFromMask( )
	{
		// This one-shot consumes the armed tap. Extra taps set _bClick only once, until ShowTap
		// arms it again.
		if( m_bUnLock )
		{
			GuideProcess._Instance._bClick = true;
			m_bUnLock = false;
		}
	}

	public void PressButton( )
	{
		if( _bUnLockButton )
		{
			// The flag is cleared before OnClick, so a repeated press cannot invoke the target
			// twice for one step.
			_bUnLockButton = false;
			OnClick( GuideProcess._Instance._TeachingContents );
		}
	}

	public void ReStartProcess( )
	{
		m_bProcess = false;
	}

	public void MoveNextPrompt( )
	{
		GuideProcess._Instance.ShowNextPrompt( );
	}

	public void Hide( bool bHideFocusObject = true )
	{
		// LISTEN_EVENT calls this with false, so the focus image stays visible while the event is
		// awaited.
		if( bHideFocusObject )
		{
			if( m_goFocusImage != null )
			{
				m_goFocusImage.SetActive( false );
			}
		}
		HidePrompt( );
		m_imgWholeScreenMask.raycastTarget = true;
		m_bUnLock = false;
	}

	private void HidePrompt( )
	{
		if( _Prompt != null )
		{
			if( _Prompt.gameObject != null )
			{
				_Prompt.gameObject.SetActive( false );
			}
		}
		if( GuiderObject._Instance != null )
		{
			GuiderObject._Instance.m_goTapToContinue.SetActive( false );
		}
	} 

	public void ExecutePromptEvent( TeachingContents ContentData )
	{
		// Types not listed here do nothing in this method. Their taps were already armed by
		// ShowPromptMsg.
		switch( ContentData.m_ePromptType )
		{
			case EPromptType.AUTO_EXECUTE:
				OnClick( ContentData );
				break;
			case EPromptType.HIDE_IDOL:
				m_DesciptionIdol.SetActive( false );
				GuideProcess._Instance.ShowNextPrompt( );
				break;
			case EPromptType.LISTEN_EVENT:
				Hide( false );
				ExcuteListenEvent( ContentData );
				break;

			case EPromptType.DIRECTLY_ENTER_FIRST_LEVEL_GAME:
				// Level index 1 selects both the mission progress and the game unit. The game is
				// then entered by that unit's game number.
				LobbyMap.MapInfoMgr._Instance.AssignedMissionProgressByLevelIndex( 1 );
				LobbyMap.GameUnitManager._Instance._CurrentGameUnit = LobbyMap.GM._Instance.GetCurrentGameUnit( 1 );
				LobbyMap.MapMgr._Instance.DirectlyEnterGame( LobbyMap.GameUnitManager._Instance._CurrentGameUnit.GameData._iGameNo, true );
				break;
		}
	}
	#endregion

	///////////////////////////////////////////////////////////////////////////// 
	// Function : Listen Event
	/////////////////////////////////////////////////////////////////////////////
	#region Function : Listen Event
	/// <summary>
	/// <para>訓練課程偵測事件的進入點</para>
	/// </summary>
	private void ExcuteListenEvent( TeachingContents ContentData )
	{
		// Most watcher cases are guarded by m_bProcess and start only once per step.
		// SAVE_PROGRESS, CHECK_STRING, CHECK_INIT_MONEY and WAIT_FOR_SECOND act on every call.
		// WAIT_FOR_DESTROY and GOBACK_LESSION do nothing here.
		switch( ContentData.m_eListenEventType )
		{
			case EListenEventType.SAVE_PROGRESS:
				SaveProgress( ContentData );
				break;

			// 轉輪停止
			case EListenEventType.CHECK_DIALOG_MGR_EMPTY:
				if( !m_bProcess )
				{
					m_bProcess = true;
					CatchFoucsObject._Instance.InitCheckDialogMgr( true );
				}
				break;

			// 轉輪開始
			case EListenEventType.CHECK_DIALOG_MGR_NOT_EMPTY:
				if( !m_bProcess )
				{
					m_bProcess = true;
					CatchFoucsObject._Instance.InitCheckDialogMgr( false );
				}
				break;

			// 檢查是否為 00:00
			case EListenEventType.CHECK_STRING:
				// The focus object's displayed text must equal "00:00" exactly. Any other value
				// ends the lesson through CheckString.
				CheckString( "00:00" );
				break;

			// 等待轉輪停下
			case EListenEventType.STOP_ROTATING:
				if( !m_bProcess )
				{
					m_bProcess = true;
					CatchFoucsObject._Instance.InitRotate( m_rectCurrentFocusObject );
				}
				break;

			case EListenEventType.WAIT_FOR_DESTROY:
				break;

			// 讓人物進到Scene裡
			case EListenEventType.CHECK_POSITION:
				if( !m_bProcess )
				{
					m_bProcess = true;
					CatchFoucsObject._Instance.InitPoistion( m_rectCurrentFocusObject );
				}
				break;

			// 當物件被激活的時候
			case EListenEventType.BUTTON_INTERACTABLE:
				if( !m_bProcess )
				{
					m_bProcess = true;
					CatchFoucsObject._Instance.InitIteractable( m_CurrentFocusObject.GetComponent<Button>( ) );
				}
				break;

			// 物件變大
			case EListenEventType.SCALE_SIZE:
				if( !m_bProcess )
				{
					m_bProcess = true;
					CatchFoucsObject._Instance.InitScale( m_rectCurrentFocusObject );
				}
				break;

			// 進度條到100%
			case EListenEventType.WAIT_FOR_100_PERCENT:
				if( !m_bProcess )
				{
					m_bProcess = true;
					CatchFoucsObject._Instance.InitWait100Pecent( m_rectCurrentFocusObject );
				}
				break;

			// 當進度滿(已經拿到100%的獎勵)，就完成新手教學
			case EListenEventType.CHECK_SLIDER:
				// CheckFinishMissionProgress advances by itself when the bar is not full. The
				// lesson finishes only when it returns true.
				if( CheckFinishMissionProgress( ) )
				{
					GuideProcess._Instance.FinishThisLession( );
				}
				break;

			// 允許根據進度跳過教學步驟
			case EListenEventType.NOT_SATISFIED_JUMP_STEP:
				JumpSteps( );
				break;

			case EListenEventType.LOGO_BACK_HOME:
				LobbyMap.MountObjectMgr._Instance.LogoBack( 0 );
				GuideProcess._Instance.ShowNextPrompt( );
				break;

			// 當玩家通過第一個關卡
			case EListenEventType.PASS_GAME_ONE:
				JumpToReward( ContentData );
				break;

			// 檢查玩家是否完成第三方注冊(Facebook, google+)
			case EListenEventType.THRID_PARTY_LOGIN:
				ThirdParthLogin( ContentData );
				break;

			// 判斷初始化金額是否為 10,000
			case EListenEventType.CHECK_INIT_MONEY:
				// The comparison is an exact string match, so the comma in "10,000" must appear in
				// the displayed text.
				CheckInitMoney( "10,000" );
				break;

			case EListenEventType.GOBACK_LESSION:
				break;

			// 等待數秒
			case EListenEventType.WAIT_FOR_SECOND:
				CatchFoucsObject._Instance.InitWaittingTime( 1.0f );
				break;

			// 等待獎勵顯示，然後自動消失
			case EListenEventType.WAIT_REWARD_MESSAGE_FOR_SECOND:
				if( !m_bProcess )
				{
					m_bProcess = true;
					CatchFoucsObject._Instance.InitRewardMessageForTime( 6.0f );
				}
				break;

			// 到第二關時，放置一顆新的樹苗的教學
			case EListenEventType.CHECK_HAVE_NEW_LEVEL_AINIMATION:
				if( !m_bProcess )
				{
					m_bProcess = true;
					if( LobbyMap.ProcessOfPassOneLevel._Instance.ProcessLength( ) == 2 )
					{
						// Lesson codes pack lesson*100 + step*10 + index, so 300 is lesson 3, step
						// 0, index 0. Steps and indexes above 9 would spill into the next digit.
						GuideMgr._Instance.BackToLession( 300 );		// level: 3, step: 0, index: 0
					}
					else
					{
						GuideProcess._Instance.ShowNextPrompt( );
					}
				}
				break;

			case EListenEventType.COVER_All_SCREEN:
				if( !m_bProcess )
				{
					m_bProcess = true;
					// All masks are hidden first. CatchFoucsObject later calls RecoverAllScreen,
					// which shows them again.
					CoverAllScreen( );
					CatchFoucsObject._Instance.InitAllScreen( m_CurrentFocusObject, RecoverAllScreen );
				}
				break;
		}
	}

	private void RecoverAllScreen( )
	{
		GuiderObject._Instance.ShowAllMask( true );
	}

	private void CoverAllScreen( )
	{
		if( m_CurrentFocusObject != null )
		{
			// Focus objects are put back only when this step has one. The masks are hidden either
			// way.
			GuiderObject._Instance.PutBackAllFocusObjects( );
		}
		GuiderObject._Instance.ShowAllMask( false );
	}

	private void RegisterAutoSpin( )
	{
		if( m_rectCurrentFocusObject != null )
		{
			// change parent to mask relative parent to make sure focus objet won't be hidden
			m_rftAutoSpinParent = m_rectCurrentFocusObject.parent;
			m_rectCurrentFocusObject.SetParent( m_rectMaskFront );
			// The focus object needs at least five children. Child 4's first child and that
			// child's first two children must carry ParticleSystemRenderers, all set to sorting
			// order 73.
			Transform tfLightChildObj = m_rectCurrentFocusObject.GetChild( 4 );
			if( tfLightChildObj != null )
			{
				tfLightChildObj = tfLightChildObj.GetChild( 0 );
				ParticleSystemRenderer psr = tfLightChildObj.GetComponent<ParticleSystemRenderer>( );
				psr.sortingOrder = 73;
				Transform tfChildHit = null;
				for( int i = 0; i < 2; ++i )
				{
					tfChildHit = tfLightChildObj.GetChild( i );
					psr = tfChildHit.GetComponent<ParticleSystemRenderer>( );
					psr.sortingOrder = 73;
				}
			}
			Transform tfFingerHand = GuiderObject._Instance._goFingerHold.transform;
			GuiderObject._Instance._goFingerHold.SetActive( true );
			Vector2 vPos = m_rectMaskFront.anchoredPosition;
			// The hold-finger graphic sits 78 units above the mask's anchored position.
			vPos.y += 78f;
			tfFingerHand.localPosition = vPos;
		}
		// The listener is added even when there is no focus object. DelegateAutoSpin removes it
		// once a spin trigger completes.
		Public.RecordStatus.CBlackBoardMode.addDelegate( DelegateAutoSpin );
	}

	private void DelegateAutoSpin( object _obj )
	{
		// Either a completed long-press or a completed click advances the step. The three spin
		// statuses are then reset to NONE, so the next lesson starts from a clean state.
		if( Public.RecordStatus.CBlackBoardMode.getObjectStatus( Public.RecordStatus.ERecordObject.GAME_CONTROL_SPIN_LONG_PRESSURE_TRIGGER ) == Public.RecordStatus.ERecordStatus.COMPLETED
			|| Public.RecordStatus.CBlackBoardMode.getObjectStatus( Public.RecordStatus.ERecordObject.GAME_CONTROL_SPIN_CLICK_TRIGGER ) == Public.RecordStatus.ERecordStatus.COMPLETED)
		{
			GuiderObject._Instance._goFingerHold.SetActive( false );
			Public.RecordStatus.CBlackBoardMode.removeDelegate( DelegateAutoSpin );
			Public.RecordStatus.CBlackBoardMode.setObjectStatus( Public.RecordStatus.ERecordObject.ASK_GAME_CONTROL_SPIN_CLICK, Public.RecordStatus.ERecordStatus.NONE );
			Public.RecordStatus.CBlackBoardMode.setObjectStatus( Public.RecordStatus.ERecordObject.GAME_CONTROL_SPIN_LONG_PRESSURE_TRIGGER, Public.RecordStatus.ERecordStatus.NONE );
			Public.RecordStatus.CBlackBoardMode.setObjectStatus( Public.RecordStatus.ERecordObject.GAME_CONTROL_SPIN_CLICK_TRIGGER, Public.RecordStatus.ERecordStatus.NONE );
			if( m_rectCurrentFocusObject != null )
			{
				m_rectCurrentFocusObject.SetParent( m_rftAutoSpinParent );
			}
			GuideProcess._Instance.ShowNextPrompt( );
		}
	}
	private Transform m_rftAutoSpinParent;

	/// <summary>
	/// <para>玩家是否已經完成第三方注冊(Facebook, google+)</para>
	/// </summary>
	private void ThirdParthLogin( TeachingContents ContentData )
	{
		if( !CGameMgr._instacne._playerMgr._bFacebookLogin )
		{
			// back
			int iBackLession = ( ContentData.m_iReCoverLession * 100 ) + ( ContentData.m_iReCoverStepIndex * 10 ) + ContentData.m_iReCoverFocusObjectIndex;
			GuideMgr._Instance.BackToLession( iBackLession );
		}
		else
		{
			GuideProcess._Instance.ShowNextPrompt( );
		}
	}

	/// <summary>
	/// <para>如果達到換關卡的條件時，直接將新手教學推到放置新樹苗的教學</para>
	/// </summary>
	private void JumpToReward( TeachingContents ContentData )
	{
		// Once the maximum stage index passes 1, the tutorial jumps to 210, which is lesson 2,
		// step 1, index 0.
		if( LobbyMap.MapInfoMgr._Instance._iMaxStageIndex > 1 )
		{
			// Back
			GuideMgr._Instance.BackToLession( 210 );            // level: 2, step:1, index: 0
		}
		else
		{
			GuideProcess._Instance.ShowNextPrompt( );
		}
	}

	/// <summary>
	/// <para>將進教學模式前的地點記錄下來</para>
	/// </summary>
	private void SaveProgress( TeachingContents ContentData )
	{
		// Saving is skipped while the current scene is GAME, but the step advances in either case.
		if( DialogMgr._eCurrentScene != EExcutedScene.GAME )
		{
			// Save data for next lession
			GuideMgr._Instance.SaveGuideLevel( ContentData.m_iReCoverLession, ContentData.m_iReCoverStepIndex, ContentData.m_iReCoverFocusObjectIndex );
		}

		GuideProcess._Instance.ShowNextPrompt( );
	}

	/// <summary>
	/// <para>執行按鈕的事件</para>
	/// </summary>
	public void OnClick( TeachingContents ContentData )
	{
		// Only the four press-type prompts act, and only with a focus object. SaveProgress ends
		// with its own ShowNextPrompt call, which runs before the target's click handler.
		if( m_CurrentFocusObject != null )
		{
			// For press button event
			if( ContentData.m_ePromptType == EPromptType.EXECUTE_FUNCTION || ContentData.m_ePromptType == EPromptType.EXECUTE_FUNCTION_AND_FINGER_POINT || ContentData.m_ePromptType == EPromptType.ENTER_GAME || ContentData.m_ePromptType == EPromptType.AUTO_EXECUTE )
			{
				if( ContentData.m_ePromptType == EPromptType.ENTER_GAME )
				{
					SaveProgress( ContentData );
				}

				if( GuiderObject._Instance.m_goArrowToObject != null )
				{
					GuiderObject._Instance.m_goArrowToObject.SetActive( false );
				}

				Toggle tgCurrentFocusObject = m_CurrentFocusObject.GetComponent<Toggle>( );
				Button btnCurrentFocusObject = m_CurrentFocusObject.GetComponent<Button>( );

				// A Button takes precedence over a Toggle, which takes precedence over any
				// IPointerClickHandler, called with null event data. If none is present, nothing
				// is invoked and the step does not advance.
				if( btnCurrentFocusObject != null )
				{
					btnCurrentFocusObject.onClick.Invoke( );
					GuideProcess._Instance.ShowNextPrompt( );
				}
				else if( tgCurrentFocusObject != null )
				{
					// Unity's Toggle raises onValueChanged only when isOn actually changes, so an
					// already-on toggle triggers no handler.
					tgCurrentFocusObject.isOn = true;
					GuideProcess._Instance.ShowNextPrompt( );
				}
				else
				{
					UnityEngine.EventSystems.IPointerClickHandler ipointerHandler = m_CurrentFocusObject.GetComponent<UnityEngine.EventSystems.IPointerClickHandler>( );
					if( ipointerHandler != null )
					{
						ipointerHandler.OnPointerClick( null );
						GuideProcess._Instance.ShowNextPrompt( );
					}
				}
			}
		}
	}
	#endregion

	#region Check string
	/// <summary>
	/// <para>確認內容是否為指定字串</para>
	/// </summary>
	private void CheckString( string str )
	{
		bool bCheckFinish = false;

		if( m_CurrentFocusObject != null )
		{
			UITools.UIModifiedCharGenerator TimeText = m_CurrentFocusObject.GetComponent<UITools.UIModifiedCharGenerator>( );
			if( TimeText == null )
			{
				bCheckFinish = false;
			}
			else
			{
				bCheckFinish = TimeText._sWords == str;
			}
		}
		else
		{
			bCheckFinish = false;
		}

		// A match advances the step. A mismatch or missing text hides the overlay and calls the
		// finish callback with 3, if one is registered.
		if( bCheckFinish )
		{
			GuideProcess._Instance.ShowNextPrompt( );
		}
		else
		{
			Hide( );
			if( GuideProcess._Instance.m_CallBackFinishLession != null )
			{
                GuideProcess._Instance.m_CallBackFinishLession( 3 );
			}
		}
	}
	#endregion

	#region CheckInitMoney
	/// <summary>
	/// <para>確認內容是否為指定字串</para>
	/// </summary>
	private void CheckInitMoney( string str )
	{
		bool bCheckFinish = false;
		if( m_CurrentFocusObject != null )
		{
			UITools.UICharGenerator showCash = m_CurrentFocusObject.GetComponent<UITools.UICharGenerator>( );
			if( showCash == null )
			{
				bCheckFinish = false;
			}
			else
			{
				// The displayed text is compared as a formatted string. A mismatch restarts the
				// tutorial through StartGuiderLession(100).
				bCheckFinish = showCash.sWork == str;
			}
		}
		else
		{
			bCheckFinish = false;
		}

		if( bCheckFinish )
		{
			GuideProcess._Instance.ShowNextPrompt( );
		}
		else
		{
			GuideMgr._Instance.StartGuiderLession( 100 );
		}
	}
	#endregion






	#region Jump to Process
	/// <summary>
	/// <para>檢查任務進度</para>
	/// </summary>
	private bool CheckFinishMissionProgress( )
	{
		bool bCheckFinish = false;
		// A missing focus object advances and returns false. A missing Image returns false without
		// advancing, so this step waits.
		if( m_CurrentFocusObject == null )
		{
			GuideProcess._Instance.ShowNextPrompt( );
			return bCheckFinish;
		}

		Image currentMissionProgress = m_CurrentFocusObject.GetComponent<Image>( );

		if( currentMissionProgress == null )
		{
			return bCheckFinish;
		}

		// The 0.999 threshold absorbs float rounding, so a fill of 0.9995 counts as full.
		if( currentMissionProgress.fillAmount >= 0.999 )
		{
			bCheckFinish = true;
		}
		else
		{
			GuideProcess._Instance.ShowNextPrompt( );
		}


		return bCheckFinish;
	}

	/// <summary>
	/// <para>根據進度跳到合乎現在進度的訓練課程</para>
	/// </summary>
	private void JumpSteps( )
	{
		// m_CurrentFocusObject is dereferenced directly, so this event needs a focus object. The
		// bar's fillAmount decides the jump in CanGotoNext.
		Image currentMissionProgress = m_CurrentFocusObject.GetComponent<Image>( );

		if( currentMissionProgress == null )
		{
			GuideProcess._Instance.ShowNextPrompt( );
			return;
		}

		GuideProcess._Instance.CanGotoNext( currentMissionProgress.fillAmount );
	}
	#endregion





	#region Destroy
	public void OnDestroy( )
	{
		// Clearing the static reference makes _Instance return null after this component is
		// destroyed.
		m_Instance = null;
	}
	#endregion
}
