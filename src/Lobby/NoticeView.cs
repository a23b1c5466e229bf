/*
 * Shows one notification at a time as a banner that slides left into view, waits, then slides
 * back, driven by NotificationLogger. Start registers the "Notice" resource library and hands this
 * view to the logger. The logger then calls runActive with one Data item, which lays out the
 * banner for its type and starts the LEFT state. Each Update runs the current state's movement,
 * then advances the state once it reports an end, pausing while DialogMgr reports a scene change.
 * Reaching NONE hides the banner and calls closeActive so the logger can pass the next item.
 */
using Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Lobby
{
	/// <summary>
	/// 這個View是用畫面來顯示
	/// </summary>
	public class NoticeView : ANoticeView
	{
		private static float MIN_SIZE_X;
		private static float MAN_SIZE_X;
		private static float MOVE_TIME;
		private static float WAIT_TIME;
		private static float WIN_WAIT_TIME;
		private static float FAST_MOVE_TIME;

		/// <summary>
		/// Move cycle order: LEFT, WAIT, then RIGHT (or FAST_RIGHT after a click), then NONE, which
		/// ends the display.
		/// </summary>
		private enum EMoveStatus
		{
			NONE,
			LEFT,
			WAIT,
			RIGHT,
			FAST_RIGHT,
		}

		private EMoveStatus m_eMoveStatus;
		/// <summary>
		/// Start x and target x of the current slide in local position units, both set by
		/// setMoveStatus.
		/// </summary>
		private float m_fMoveMin;
		private float m_fMoveMax;
		/// <summary>
		/// Elapsed-time accumulator passed by reference to the timing helpers; every state change
		/// resets it to 0.
		/// </summary>
		private float m_fExecutionTime;

		[SerializeField] private Utility.ResourceLibrary m_resourcelibrary;

		[SerializeField] private RectTransform   m_recttransformMain            ;
		[SerializeField] private Button          m_btnBg                        ;
		[SerializeField] private Text            m_textMessage                  ;
		[SerializeField] private Image           m_imgBg                        ;
		[SerializeField] private RectTransform   m_recttransformTitile          ;
		[SerializeField] private Image           m_imgTitile                    ;
		[SerializeField] private RawImage        m_rawimgTitile                 ;
		[SerializeField] private Image           m_imgHead                      ;
		[SerializeField] private UITools.UICharGenerator  m_chargenerator                ;

		/// <summary>
		/// Seconds spent in WAIT; setViewFormat sets 5 for plain and avatar notices and 3 for win
		/// notices.
		/// </summary>
		private float m_fWaitTime = 5f;

		private bool m_bPause;
		/// <summary>
		/// True once the current state has finished; while true Update does nothing, so starting
		/// true keeps the idle view still until runActive.
		/// </summary>
		private bool m_bMoveEnd = true;

		public static string CALSS_NAME;
		public static string MATERIAL_FLASH;
		public static string SPRITE_TYPE1_BG;
		public static string SPRITE_TYPE1_MESSAGE;
		public static string SPRITE_TYPE1_DEFAULT_AVATAR;
		public static string SPRITE_TYPE2_BG;
		public static string SPRITE_TYPE2_MESSAGE;
		public static string SPRITE_WIN_BG;
		public static string SPRITE_WIN_MESSAGE_BIG;
		public static string SPRITE_WIN_MESSAGE_HUGE;
		public static string SPRITE_WIN_MESSAGE_MEGA;
		public static string SPRITE_WIN_MONEY_TYPE;

		
		private void Start()
		{
			// Must come before the getResource calls below, since every lookup goes to the
			// "Notice" library.
			ResourceManager.getInstance().AddResourceLibrary("Notice" , m_resourcelibrary)       ;
			// setView may at once ask this view to show an item that is already queued.
			NotificationLogger._instance.setView(this);

			//預先轉換好win使用的字
			//會這麼麻煩的做法只是因為如果使用文字的話英文和數字會有字距效果所以無法正常顯示
			string[] str2ChangChar = new string[] {"0", "1", 
													"2" ,"3" ,"4" ,"5" ,"6" ,
													"7" ,"8" ,"9" 	,"44" ,"g" ,
													"m" ,"k"};
			// Only these keys are loaded into the char generator, so they are the only characters
			// win amounts can use.
			for (int i = 0; i < str2ChangChar.Length; ++i)
			{
				//把Sprite的圖片存做字圖: "word_win_" + str2ChangChar[i]是這個圖片的key值
				m_chargenerator.SetSpriteWork(getResource("word_win_" + str2ChangChar[i]) as Sprite);
			}

			//設定生成的圖片規則是置中
			m_chargenerator.eAlinmentType = UITools.UICharGenerator.EAlinmentType.Center;

			m_btnBg.onClick.AddListener(onClick);
			// Hidden until runActive; the head image is switched on because every notice type uses
			// it.
			gameObject.SetActive(false);
			m_imgHead.gameObject.SetActive(true);
		}
		
		private void Update()
		{
			// While a move runs, a scene change freezes it; m_fExecutionTime is only advanced
			// inside runStatusAction, so the slide resumes where it stopped.
			if (!m_bMoveEnd)
			{
				//跳過等待時項目
				if (DialogMgr._eCurrentScene == EExcutedScene.CHANGING)
				{
					m_bPause = true;
				}
				else
				{
					m_bPause = false;
				}

				if (!m_bPause)
				{
					// Action before transition: runStatusAction sets m_bMoveEnd when the slide or
					// wait is over, and changeStatus reads it in the same frame.
					runStatusAction();
					changeStatus();
				}
			}
		}
		
		private void OnDestroy()
		{
			// Unregisters so the logger holds no destroyed view; with no view, rumActive shows
			// nothing.
			NotificationLogger._instance.setView(null);
		}
		
		public override void runActive(NotificationLogger.Data data)
		{
			gameObject.SetActive(true);
			setViewFormat(data);
			// Runs after setViewFormat so that LEFT measures the resized width as its slide
			// distance.
			setMoveStatus(EMoveStatus.LEFT);
		}

		/// <summary>
		/// 自動調整大小
		/// </summary>
		private void autoAdjustSizeDelta()
		{
			// Width is the text's preferred width plus the margin the main rect keeps around the
			// text, clamped to 211..1280, with height fixed at 76; e.g. preferred width 400 with
			// an 89 margin gives 489, while preferred width 50 gives 139 and is raised to 211.
			float fSizeX = m_textMessage.preferredWidth + (m_recttransformMain.rect.width - m_textMessage.rectTransform.rect.width);
			if (fSizeX < 211f)
			{
				fSizeX = 211f;
			}
			else if (fSizeX > 1280f)
			{
				fSizeX = 1280f;
			}

			Vector2 v2SizeDelta = new Vector2(fSizeX, 76);

			m_recttransformMain.sizeDelta = v2SizeDelta;
		}

		private void setSizeDelta(Vector2 v2SizeDelta)
		{
			m_recttransformMain.sizeDelta = v2SizeDelta;
		}

		private void setViewFormat(NotificationLogger.Data data)
		{
			// NONE and AVATAR get a stretched text field fitted to the message; the three win
			// types show the flash band and the char-generator amount, use a fixed text box and
			// take their size from the background sprite.
			switch (data.m_eType)
			{
				case NotificationLogger.Data.EType.NONE:
				case NotificationLogger.Data.EType.AVATAR:
					m_chargenerator.gameObject.SetActive(false);
					m_rawimgTitile.gameObject.SetActive(false);
					m_fWaitTime = 5f;
					m_textMessage.fontSize = 25;
					m_textMessage.rectTransform.anchorMax = new Vector2(1, 1);
					m_textMessage.rectTransform.anchorMin = new Vector2(0, 0);
					m_textMessage.rectTransform.offsetMax = new Vector2(-7 , -38);
					m_textMessage.rectTransform.offsetMin = new Vector2(82, 7);

					m_recttransformTitile.offsetMax = new Vector2(0, -4);
					m_recttransformTitile.offsetMin = new Vector2(75, 40);

					string spriteBg = "sys_tipbg1";
					string spriteTitle = "sys_tipw1";

					// NONE differs from AVATAR only in the head position and size and in its
					// background and title sprite keys.
					if (data.m_eType == NotificationLogger.Data.EType.NONE)
					{
						m_imgHead.rectTransform.anchoredPosition = new Vector2(6 , 0);
						m_imgHead.rectTransform.sizeDelta = new Vector2(68, 68);
						spriteBg = "sys_tipbg";
						spriteTitle = "sys_tipw";
					}
					else
					{
						m_imgHead.rectTransform.anchoredPosition = new Vector2(8 , 0);
						m_imgHead.rectTransform.sizeDelta = new Vector2(60, 60);
					}

					m_imgBg.sprite = getResource(spriteBg) as Sprite;
					m_imgTitile.sprite = getResource(spriteTitle) as Sprite;
					m_imgTitile.SetNativeSize();
						
					m_imgHead.sprite = getHead(data);
					m_textMessage.text = data.m_sMainMessage;
					// Fitted after the text is set, because preferredWidth depends on it.
					autoAdjustSizeDelta();
					break;

				case NotificationLogger.Data.EType.BIG_WIN:
				case NotificationLogger.Data.EType.HUGE_WIN:
				case NotificationLogger.Data.EType.MEGA_WIN:
					m_chargenerator.gameObject.SetActive(true);
					m_rawimgTitile.gameObject.SetActive(true);
					m_fWaitTime = 3f;
					m_textMessage.fontSize = 18;
					m_textMessage.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
					m_textMessage.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
					m_textMessage.rectTransform.offsetMax = new Vector2(72 , 15);
					m_textMessage.rectTransform.offsetMin = new Vector2(-22, -5);
					// Set after the offsets, this fixes the text box at 94 by 20.
					m_textMessage.rectTransform.sizeDelta = new Vector2(94 , 20);

					m_recttransformTitile.offsetMax = new Vector2(0, -10);
					m_recttransformTitile.offsetMin = new Vector2(0, 85);

					m_imgHead.rectTransform.anchoredPosition = new Vector2(30 , -10);
					m_imgHead.rectTransform.sizeDelta = new Vector2(38, 38);
					
					m_rawimgTitile.uvRect = getWinFlashRect(data.m_eType);
					m_rawimgTitile.material = getResource("Flash") as Material;
					
					m_imgBg.sprite = getResource("message_bg") as Sprite;
					m_imgTitile.sprite = getResource(getWinMessageName(data.m_eType)) as Sprite;
					m_imgTitile.SetNativeSize();
					m_imgHead.sprite = getHead(data);
					// Lowercased to match the lowercase letter keys preloaded in Start.
					m_chargenerator.ShowWork(data.m_sSecondaryInformation.ToLower());
					CTextCalculator.setShowTextLimit(data.m_sMainMessage , m_textMessage);
					// Win banners take the background sprite's size instead of fitting the text.
					setSizeDelta(new Vector2(m_imgBg.sprite.rect.width, m_imgBg.sprite.rect.height));
					break;
			}
		}

        /// <summary>
        /// 取得頭像
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private Sprite getHead(NotificationLogger.Data data)
        {
            // The item's own sprite wins; without one, NONE uses a "Notice" library sprite and
            // every other type the shared default head.
            Sprite head = null;
            if(null == data.m_spriteHead)
			{
				//系统通报默认是一个分享图标
				if(data.m_eType == NotificationLogger.Data.EType.NONE)
				{
					head = getResource("sys_tipbg3") as Sprite;
				}
				else
				{
					head = CPublicUseResource.getDefaultHead();
				}
			}
			else
			{
				head = data.m_spriteHead;
			}

            return head;
        }

		private string getWinMessageName(NotificationLogger.Data.EType eType)
		{
			// Non-win types get an empty key.
			string fileName = string.Empty;

			if (eType == NotificationLogger.Data.EType.BIG_WIN)
			{
				fileName = "message_word_bigwin";
			}
			else if (eType == NotificationLogger.Data.EType.HUGE_WIN)
			{
				fileName = "message_word_hugewin";
			}
			else if (eType == NotificationLogger.Data.EType.MEGA_WIN)
			{
				fileName = "message_word_megawin";
			}

			return fileName;
		}

		private Rect getWinFlashRect(NotificationLogger.Data.EType eType)
		{
			// Each win type samples one horizontal third of the texture: BIG_WIN the top (y 0.66),
			// HUGE_WIN the middle, MEGA_WIN the bottom; other types get an all-zero rect.
			Rect rect = new Rect();

			if (eType == NotificationLogger.Data.EType.BIG_WIN)
			{
				rect.x = 0;
				rect.y = 0.66f;
				rect.width = 1;
				rect.height = 0.33f;
			}
			else if (eType == NotificationLogger.Data.EType.HUGE_WIN)
			{
				rect.x = 0;
				rect.y = 0.33f;
				rect.width = 1;
				rect.height = 0.33f;
			}
			else if (eType == NotificationLogger.Data.EType.MEGA_WIN)
			{
				rect.x = 0;
				rect.y = 0;
				rect.width = 1;
				rect.height = 0.33f;
			}

			return rect;
		}

		private void FinishAnimation()
		{
			// Hiding comes first because closeActive can call runActive at once for the next item,
			// which reactivates the view; in the other order that banner would stay hidden.
			gameObject.SetActive(false);
			NotificationLogger._instance.closeActive();
		}

		private void setLocalPosition(float fLocalPositionX)
		{
			m_recttransformMain.localPosition = new Vector3(fLocalPositionX , m_recttransformMain.localPosition.y , 0);
		}

		private void onClick()
		{
			// A click during a slide or wait cuts to a 0.1 s return; repeated clicks do not
			// restart it.
			if (m_eMoveStatus != EMoveStatus.FAST_RIGHT)
			{
				setMoveStatus(EMoveStatus.FAST_RIGHT);
			}
		}

		private void setMoveStatus(EMoveStatus eMoveStatus)
		{
			m_eMoveStatus = eMoveStatus;
			m_bMoveEnd = false;
			m_fExecutionTime = 0;

			switch(m_eMoveStatus)
			{
				case EMoveStatus.LEFT:
					// LEFT slides one banner width left of where it starts; e.g. x 640 with width
					// 489 targets 151.
					m_fMoveMin = m_recttransformMain.localPosition.x;
					m_fMoveMax = m_fMoveMin - m_recttransformMain.rect.width;
					break;

				case EMoveStatus.RIGHT:
				case EMoveStatus.FAST_RIGHT:
					// Both returns go to x 0 from the current position, so a click mid-slide
					// returns from that point.
					m_fMoveMax = 0;
					m_fMoveMin = m_recttransformMain.localPosition.x;
					break;
			}
		}

		/// <summary>
		/// 改變狀態
		/// </summary>
		private void changeStatus()
		{
			if (m_bMoveEnd)
			{
				// Entering NONE clears m_bMoveEnd, so the next Update runs the NONE action, which
				// hides the view; NONE has no case here, so the cycle stops until runActive.
				switch(m_eMoveStatus)
				{
					case EMoveStatus.LEFT:
						setMoveStatus(EMoveStatus.WAIT);
						break;

					case EMoveStatus.WAIT:
						setMoveStatus(EMoveStatus.RIGHT);
						break;

					case EMoveStatus.RIGHT:
						setMoveStatus(EMoveStatus.NONE);
						break;

					case EMoveStatus.FAST_RIGHT:
						setMoveStatus(EMoveStatus.NONE);
						break;
				}
			}
		}

		/// <summary>
		/// 執行狀態指示的動作
		/// </summary>
		private void runStatusAction()
		{
			switch(m_eMoveStatus)
			{
				case EMoveStatus.NONE:		// 不做
					// Marked ended first so Update stays idle after FinishAnimation, unless
					// closeActive has already started the next item.
					m_bMoveEnd = true;
					FinishAnimation();
					break;

				case EMoveStatus.WAIT:
					// The helper's result ends WAIT once m_fWaitTime has been counted against
					// m_fExecutionTime.
					m_bMoveEnd = CUpdataImplementationRules.getWaitTimeRules(m_fWaitTime , ref m_fExecutionTime);
					break;

				default:
					{
						float fValue = 0;
						float fMoveTime = m_eMoveStatus == EMoveStatus.FAST_RIGHT ? 0.1f : 1f;
						// LEFT and RIGHT take 1 s, FAST_RIGHT 0.1 s; the helper returns this
						// frame's x and reports completion through m_bMoveEnd.
						fValue = CUpdataImplementationRules.getUnidirectionalRules(fMoveTime, m_fMoveMin, m_fMoveMax, ref m_fExecutionTime, ref m_bMoveEnd);
						setLocalPosition(fValue);
					}
					break;
			}
		}

		private Object getResource(string _sResourceKey)
		{
			return ResourceManager.getInstance().GetObject("Notice" , _sResourceKey);
		}
	}
}
