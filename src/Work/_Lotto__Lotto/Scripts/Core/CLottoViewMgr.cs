/*
 * Runs the lottery dialog. It builds a CLotto with callbacks for results and closing, wires up the
 * machine, winning number, button and award views, and ticks them all from Update. A round starts
 * from a ticket or, after a confirm box, from diamonds; the spend sets the machine spinning. When
 * the result data arrives, the six drawn balls are animated one after another with DOTween
 * sequences, and each is checked against the player's six numbers. After the sixth ball, or a
 * skip, the machine winds down and endOfTure either pays out through the reward box or just
 * re-enables the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using Message;

namespace Lobby {
	public class CLottoViewMgr : MonoBehaviour {
		#region const private
		private static float COUNTDOWN = 3.0f;
		#endregion

		public enum ELottoMesssage {
			DIAMOND_NOT_ENOUGH,
			LOTTERY_NOT_ENOUGH,
			USE_DIAMOND,
			USE_LEAVE,
	
		}

		/// <summary>
		/// Handshake between the diamond fly-in and the result data: WAIT still needs both,
		/// WAIT_EXECUTION needs one more, and IN_EXECUTION means doLotto has run.
		/// </summary>
		private enum EStatus {
			WAIT,
			WAIT_EXECUTION,
			IN_EXECUTION,
		}

		private EStatus m_eStatus = EStatus.WAIT_EXECUTION;
		private CLotto.LottoData m_lottodata = new CLotto.LottoData();
		private CLotto m_lotto;

		[SerializeField]
		private Canvas m_canvas;

		[SerializeField]
		private Image m_imgLottoBg;
		[SerializeField]
		private GameObject m_ResourceLibrary;

		[SerializeField]
		private Image m_imgDiamon;
		private Transform m_tfDiamon;
		private Material m_materialTwinkling;
		private float m_fTwinklingTime = 0;
		private float m_fTwinklingMinColor = 0.8f;
		private float m_fTwinklingMaxColor = 1.5f;

		/// <summary>
		/// Matches found so far in this round; a value of zero at endOfTure means no payout.
		/// </summary>
		private int m_iWinningNumbetCount;

		private uint m_iMoney;
		[SerializeField]
		private CLottoViewMachine m_lottomachine;

		private CLottoDialogView m_dialogView;
		[SerializeField]
		private CLottoViewWinningNumber m_lottowinningnumber;
		[SerializeField]
		public CLottoViewButton m_lottobutton;
		[SerializeField]
		private CLottoViewAwardMgr m_lottoawardmanager;
		
		/// <summary>
		/// Index of the next ball to animate, from 0 to 6; reaching 6 ends the draw.
		/// </summary>
		private int m_iRunSequencePosition = 0;


		/// <summary>
		/// One reusable sequence per drawn ball, built the first time that ball is animated.
		/// </summary>
		private Sequence[] m_sequenceArrBall = new Sequence[6];
		private Utility.CDelatTimeUpdate m_updateDiamonMove;
		/// <summary>
		/// Fly-in path of the diamond icon: Min is the button's diamond and Max is the machine
		/// ball; all four stay zero until first computed.
		/// </summary>
		private	float	m_fDiamonPositionMaxX = 0;
		private float	m_fDiamonPositionMaxY = 0;
		private float	m_fDiamonPositionMinX = 0;
		private float	m_fDiamonPositionMinY = 0;
		private Vector3 m_v3PersonalNumberMoveEnd;

		private Sequence m_sequenceSpendLottery = null;
		private Sequence m_sequenceSpendDiamond = null;
		private Sequence m_sequenceDescriptionPuls = null;
		/// <summary>
		/// The sequence currently playing, kept so that a skip can pause it.
		/// </summary>
		private Sequence m_sequenceCurrentyExecuted = null;

		private static float DELAT_TIME_DIAMON = 0.5f;

		/// <summary>
		/// The dialog view must be fetched before init, which hands its canBeForcedOff to CLotto.
		/// </summary>
		private void Awake() {
			m_dialogView = GetComponent<CLottoDialogView>();
			init();
		}
		
		private void Start() {
			// Registers the before-close hook first, then opens the dialog.
			m_dialogView._DlgInfo._unityActionAnimation_BeforeClose += DoSomeThingsBeforeClose;
			m_dialogView.startShowDialog(null);
		}

		private void Update() {
			m_updateDiamonMove.runUpdate();
			m_lottowinningnumber.runUpdate();
			m_lottoawardmanager.runUpdate();
			m_lottomachine.runUpdate();
			runUpdateTwinkling();
		}

		/// <summary>
		/// Tears down what init created and clears the "Lotto" gallery; the loaded material's color
		/// is reset so the twinkle tint does not stay on it.
		/// </summary>
		private void OnDestroy() {
			m_updateDiamonMove.doDestroy();
			CLottoSoundMgr._getInstance.doDestroy();
			Utility.ResourceManager.getInstance().ClearGallery("Lotto");
			if(null != m_materialTwinkling) {
				m_materialTwinkling.color = Color.white;
			}
			if(null != m_sequenceDescriptionPuls) {
				m_sequenceDescriptionPuls.Kill();
			}
			if(null != m_sequenceSpendLottery) {
				m_sequenceSpendLottery.Kill();
			}
			if(null != m_sequenceSpendDiamond) {
				m_sequenceSpendDiamond.Kill();
			}
			if(null != m_lotto) {
				m_lotto.doDestroy();
				m_lotto = null;
			}
		}

		/// <summary>
		/// The resource library is registered before any getResource call below, and the child
		/// views are initialised before displayButton reads the ticket count.
		/// </summary>
		public void init() {
			m_lotto = new CLotto(setLottoData, prepareClose, m_dialogView.canBeForcedOff);
			if(null != Lobby.m_lobby) {
				m_canvas.worldCamera = Lobby.m_lobby.m_lobyCamera;
			}

			setEnterGame(true);
			// Diamond fly-in helper: runs for 0.5 s, calls setDiamonMove while running and
			// doDiamonMoveEnd at the end.
			m_updateDiamonMove = new Utility.CDelatTimeUpdate(DELAT_TIME_DIAMON, setDiamonMove, doDiamonMoveEnd, true, false);

			
			Utility.ResourceManager.getInstance().AddResourceLibrary("Lotto", m_ResourceLibrary);
			CLottoSoundMgr._getInstance.init();
			CLottoSoundMgr._getInstance.PlayMusic(CLottoSoundMgr.ESoundType.BGM);

			m_imgDiamon.sprite = getResource("lottery_icon_diamonds") as Sprite;
			m_imgDiamon.SetNativeSize();
			m_imgDiamon.gameObject.SetActive(false);
			m_tfDiamon = m_imgDiamon.transform;
			m_imgLottoBg.sprite = getResource("lottery_bg") as Sprite;
			m_materialTwinkling = getResource("LottoSpritesDefault") as Material;
			m_lottomachine.init(endOfTure);
			m_lottowinningnumber.init();
			m_lottobutton.init(onClickAnimationSkipped, onClickSpendLottery, onClickSpendDiamond);
			m_lottobutton.setLotteryTicket(m_lotto._iLotteryTicket);
			m_lottoawardmanager.init();

			if(null != Lobby.m_lobby) {
				Lobby.m_lobby.showOnlyInLobbyScene(false);
			}
			displayButton();
		}

		/// <summary>
		/// Result callback from CLotto. After a ticket spend the status is already WAIT_EXECUTION,
		/// so the draw starts at once; after a diamond spend the status is WAIT, and the draw waits
		/// for doDiamonMoveEnd.
		/// </summary>
		private void setLottoData(CLotto.LottoData lottodata) {
			m_lottodata = lottodata;
			if(m_eStatus == EStatus.WAIT_EXECUTION) {
				doLotto();
				m_eStatus = EStatus.IN_EXECUTION;
			} else if(m_eStatus == EStatus.WAIT) {
				m_eStatus = EStatus.WAIT_EXECUTION;
			}
		}

		/// <summary>
		/// Locks the award switch, copies the payout and cost, and loads the personal numbers. It
		/// then starts the chain of ball animations at index 0 and shows the skip button.
		/// </summary>
		private void doLotto() {
			m_lottoawardmanager.setSwitchInteractable(false);
			m_lottoawardmanager.openSwitch(true, null);
			// The again flag from the data decides whether closing needs confirmation (see
			// prepareClose).
			m_lottobutton._bButtonStatus = m_lottodata._bAngain;
			m_iWinningNumbetCount = 0;
			m_iMoney = m_lottodata._iMoney;
			m_lottobutton.setDiamond(m_lottodata._iNeedSpendDiamond);
			m_lottowinningnumber.setLottoData(m_lottodata);

			for(int i = 0; i < 6; i++) {
				m_lottoawardmanager.setNumberValue(i,m_lottodata._iArrPersonalNumbers[i]);
			}
			m_iRunSequencePosition = 0;
			runAnumationWinningBall();
			m_lottobutton.setAnimationSkippedActive(true);
		}		

		/// <summary>
		/// Closes directly when the button status allows it; otherwise it asks for confirmation
		/// first.
		/// </summary>
		private void prepareClose() {
			if(m_lottobutton._bButtonStatus) {
				m_dialogView.setCloseDialog();
			} else {
				showMsgBox(ELottoMesssage.USE_LEAVE);
			}
		}

		public void DoSomeThingsBeforeClose() {
			Lobby.m_lobby.showOnlyInLobbyScene(true);
			setEnterGame(false);
		}

		/// <summary>
		/// Sets the machine to START and starts the spin and the roll sound; the wind-down is
		/// triggered later by onCompleteWinningBall.
		/// </summary>
		private void runLottoMachineRotatingFrameRotate() {
			m_lottomachine._eLottoMachineBall = CLottoViewMachine.ELottoMachineBall.START;
			m_lottomachine._bRunLottoMachineRotatingFrameRotate = true;
			CLottoSoundMgr._getInstance.PlayMusic(CLottoSoundMgr.ESoundType.ROLL);
		}

		#region event button
		/// <summary>
		/// Zero tickets shows a message, and a failed buckleLottery does nothing. On success the
		/// status becomes WAIT_EXECUTION, so setLottoData runs the draw as soon as the data
		/// arrives.
		/// </summary>
		private void onClickSpendLottery() {
			CLottoSoundMgr._getInstance.PlayMusic(CLottoSoundMgr.ESoundType.STAERT);
			if(m_lotto._iLotteryTicket == 0) {
				showMsgBox(ELottoMesssage.LOTTERY_NOT_ENOUGH);
			} else if(m_lotto.buckleLottery()) {
				m_eStatus = EStatus.WAIT_EXECUTION;
				m_lottowinningnumber.setAllWinningBallLastTimeActiveFalse();
				onClickInit();
				m_lottowinningnumber.setAllWinningBallActiveFalse();
				runLottoMachineRotatingFrameRotate();
			}
		}

		private void onClickInit() {
			m_lottobutton.onClickInit();
			m_lottoawardmanager.show(0);
			m_lottoawardmanager.doActionStatus(0);
		}

		private void onClickSpendDiamond() {
			CLottoSoundMgr._getInstance.PlayMusic(CLottoSoundMgr.ESoundType.STAERT);
			showMsgBox(ELottoMesssage.USE_DIAMOND);
		}

		/// <summary>
		/// Pauses the running ball sequence, shows every ball at once and recounts matches from
		/// zero through setLotteryBall. It then winds the machine down just as after a full draw.
		/// </summary>
		private void onClickAnimationSkipped() {
			CLottoSoundMgr._getInstance.PlayMusic(CLottoSoundMgr.ESoundType.STAERT);
			m_lottobutton.setAnimationSkippedActive(false);
			
			if(null != m_sequenceCurrentyExecuted) {
				Sequence t = m_sequenceCurrentyExecuted.Pause();
			}
			m_iWinningNumbetCount = 0;
			m_lottowinningnumber.showAllBall(setLotteryBall);
			onCompleteWinningBall();
		}

		
		/// <summary>
		/// Reached from the confirm box's OK. On success it sets WAIT, so both the fly-in and the
		/// data must finish; on failure it opens the buy dialog instead.
		/// </summary>
		private void buckleDiamond() {
			if(m_lotto.buckleDiamond()) {
				m_eStatus = EStatus.WAIT;
				onClickInit();
				doDiamonMoveStart();
			} else {
				DlgInfo dlg = DialogViewSetUp.openLobbyBuy(EPriority.HIGH, null);
			}
		}

		private void spendDiamondAction() {
			runLottoMachineRotatingFrameRotate();
			m_lottowinningnumber.setAllWinningBallActiveFalse();
			m_lottowinningnumber.recordingBall();
			m_lottomachine.showEffect(true);
		}
		#endregion

		/// <summary>
		/// Called by the machine when its wind-down ends. With no matches the buttons return at
		/// once; otherwise closing is allowed, the award switch opens, and showScoreScreen runs
		/// after it.
		/// </summary>
		private void endOfTure() {
			
			if(m_iWinningNumbetCount == 0) {
				doAllEnds();
			} else {
				CLottoSoundMgr._getInstance.PlayMusic(CLottoSoundMgr.ESoundType.REWARD);
				m_lottobutton._bButtonStatus = true;
				m_lottoawardmanager.openSwitch(true, showScoreScreen);
			}
		}
		private void setEnterGame(bool bEnterGame) {
			if(null != CGameMgr._instacne.UIMgr.m_gameToolbar) {
				CGameMgr._instacne.UIMgr.m_gameToolbar.setEnterGame(bEnterGame);
			}
		}

		public void showMsgBox(ELottoMesssage eLottoMesssage) {
			switch(eLottoMesssage) {
				// Message texts come from system message IDs; only the diamond and leave boxes
				// pass an OK action.
				case ELottoMesssage.DIAMOND_NOT_ENOUGH: UIMsgBox.Show(CMessageLibrary.GetSystemMsg(30), string.Empty, null, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE, EExcutedScene.All, true, false, string.Empty);
					break;
				case ELottoMesssage.LOTTERY_NOT_ENOUGH: UIMsgBox.Show(CMessageLibrary.GetSystemMsg(34), string.Empty, null, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE, EExcutedScene.All, true, false, string.Empty);
					break;
				// Inserts the diamond cost into the text; OK calls buckleDiamond.
				case ELottoMesssage.USE_DIAMOND: UIMsgBox.Show(string.Format(CMessageLibrary.GetSystemMsg(1214),m_lotto._iNeedSpendDiamond.ToString()), string.Empty, buckleDiamond, null, UIMsgBox.EMsgBoxType.MsgBoxType_OkCancel, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE, EExcutedScene.All, true, false, string.Empty);
					break;
				case ELottoMesssage.USE_LEAVE: string sWork = CMessageLibrary.GetSystemMsg(1215);
					UnityEngine.Events.UnityAction actionCallBack = m_dialogView.setCloseDialog;
					UIMsgBox.Show(sWork, string.Empty, actionCallBack, null, UIMsgBox.EMsgBoxType.MsgBoxType_OkCancel, UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, string.Empty, string.Empty, EPriority.NONE, EExcutedScene.All, true, false, string.Empty);
										break;
			}
		}

		

		/// <summary>
		/// Ping-pongs the twinkle material's brightness between 0.8 and 1.5, taking 0.5 s per leg
		/// and swapping the bounds at each end; e.g. 0.25 s into the first leg the value is 1.15.
		/// </summary>
		private void runUpdateTwinkling() {
			float fTwinkling = Mathf.Lerp(m_fTwinklingMinColor, m_fTwinklingMaxColor, m_fTwinklingTime);
			m_materialTwinkling.color = new Color(fTwinkling,fTwinkling,fTwinkling);
			m_fTwinklingTime += Time.deltaTime * 2;
			if(1 <= m_fTwinklingTime) {
				float fTempColor = m_fTwinklingMinColor;
				m_fTwinklingMinColor = m_fTwinklingMaxColor;
				m_fTwinklingMaxColor = fTempColor;
				m_fTwinklingTime = 0;
			}
		}

		

		/// <summary>
		/// Reads both end points once, while they are still equal (all zero), then places the icon
		/// at the button and starts the fly-in.
		/// </summary>
		private void doDiamonMoveStart() {
			if(m_fDiamonPositionMaxX == m_fDiamonPositionMinX && m_fDiamonPositionMaxY == m_fDiamonPositionMinY) {
				Vector3 v3Machine = m_lottomachine.getMachinePosition();
				Vector3 v3Diamon = m_lottobutton.getDiamondPosition();
				m_fDiamonPositionMaxX = v3Machine.x;
				m_fDiamonPositionMaxY = v3Machine.y;
				m_fDiamonPositionMinX = v3Diamon.x;
				m_fDiamonPositionMinY = v3Diamon.y;
			}

			m_imgDiamon.gameObject.SetActive(true);
			m_updateDiamonMove.startUpdate();
			m_tfDiamon.position = new Vector3(m_fDiamonPositionMinX,m_fDiamonPositionMinY,m_tfDiamon.position.z);
		}

		/// <summary>
		/// fDeltaTime is used as 0 to 1 progress from the button to the machine; Lerp clamps any
		/// value outside that range.
		/// </summary>
		private void setDiamonMove(float fDeltaTime) {
			m_tfDiamon.position = new Vector3(Mathf.Lerp(m_fDiamonPositionMinX,m_fDiamonPositionMaxX,fDeltaTime),Mathf.Lerp(m_fDiamonPositionMinY,m_fDiamonPositionMaxY,fDeltaTime),m_tfDiamon.position.z);
		}

		/// <summary>
		/// Snaps the icon to the end and hides it, then starts the machine with its effect. It then
		/// takes its half of the status handshake: if the data has already arrived
		/// (WAIT_EXECUTION), the draw starts here.
		/// </summary>
		private void doDiamonMoveEnd() {
			m_tfDiamon.position = new Vector3(m_fDiamonPositionMaxX,m_fDiamonPositionMaxY,m_tfDiamon.position.z);
			m_imgDiamon.gameObject.SetActive(false);
			spendDiamondAction();
			if(m_eStatus == EStatus.WAIT_EXECUTION) {
				doLotto();
				m_eStatus = EStatus.IN_EXECUTION;
			} else if(m_eStatus == EStatus.WAIT) {
				m_eStatus = EStatus.WAIT_EXECUTION;
			}
		}
	
		/// <summary>
		/// Stops the spin and the roll sound and sets OPERATION_END; the machine then winds down
		/// and calls endOfTure.
		/// </summary>
		private void onCompleteWinningBall() {
			m_lottomachine._bRunLottoMachineRotatingFrameRotate = false;
			m_lottoawardmanager.doActionStatus(6);
			CLottoSoundMgr._getInstance.StopMusic(CLottoSoundMgr.ESoundType.ROLL);
			m_lottomachine._eLottoMachineBall = CLottoViewMachine.ELottoMachineBall.OPERATION_END;
		}

		private void showScoreScreen() {
			CUIRewardBox.addItem(UIRewardBox.ERewardType.WORLD_MONEY, m_iMoney);		
			CUIRewardBox.showJustWashAni(doAllEnds, m_lottoawardmanager.getMoneyRectTransform(), null, default(Rect), null);
		}
		
		private void doAllEnds() {
			m_lottoawardmanager.setSwitchInteractable(true);
			displayButton();
		}

		private void displayButton() {
			m_lottobutton.setLotteryTicket(m_lotto._iLotteryTicket);
			m_lottobutton.displayButton();		
		}

		/// <summary>
		/// Plays the ball at m_iRunSequencePosition. Each sequence's last step calls
		/// setLotteryProcess, which calls back here, so the balls play one after another until the
		/// index reaches 6.
		/// </summary>
		private void runAnumationWinningBall() {
			if(6 <= m_iRunSequencePosition) {
				onCompleteWinningBall();
			} else {
				Sequence sequence = m_sequenceArrBall[m_iRunSequencePosition];
				if(null == sequence) {
					sequence = getAnumationWinningBallType(m_lottowinningnumber.getBall(m_iRunSequencePosition), m_lottowinningnumber.getBallLocalPosition(m_iRunSequencePosition));
					m_sequenceArrBall[m_iRunSequencePosition] = sequence;
				} else {
					// Reused sequences are rewound and replayed; they keep the ball and target
					// position from the round in which they were built.
					sequence.Rewind(true);
					Sequence t = sequence.Play();
				}
				m_sequenceCurrentyExecuted = sequence;
				m_iRunSequencePosition++;
			}
		}

		/// <summary>
		/// For each ball: wait 1 s, jump to the machine's exit point and show at 0.4 scale, wait
		/// 0.1 s, grow over 0.2 s, then move to its slot over 0.5 s, about 1.83 s in total.
		/// SetAutoKill(false) keeps the sequence alive for reuse.
		/// </summary>
		private Sequence getAnumationWinningBallType(CLottoViewUnitBall _lottoball, Vector3 v3Move) {
			Sequence sequence = DOTween.Sequence();
			sequence.AppendInterval(1)
				.Append(_lottoball.transform.DOMove(m_lottomachine.getAnumationBallPosition(), 0.03f).OnComplete(()=>setAnumationInitWinningBall(_lottoball)))
				.AppendInterval(0.1f)
				.Append(_lottoball.transform.DOScale(new Vector3(1.0f,1.0f,0),0.2f).OnComplete(readyMove))
				.Append(_lottoball.transform.DOLocalMove(v3Move, 0.5f).OnComplete(()=>setLotteryProcess(_lottoball)))
				.SetAutoKill(false);
			return sequence;
		}

		private void readyMove() {
			CLottoSoundMgr._getInstance.PlayMusic(CLottoSoundMgr.ESoundType.BOLL);
		}

		private void setLotteryProcess(CLottoViewUnitBall _lottoball) {
			setLotteryBall(_lottoball);
			runAnumationWinningBall();
		}

		/// <summary>
		/// Counts the ball as a win when it equals any personal number; break stops after the first
		/// hit, so duplicates in the list count only once.
		/// </summary>
		private void setLotteryBall(CLottoViewUnitBall _lottoball) {
			for(int i = 0; i < m_lottodata._iArrPersonalNumbers.Length; i++) {
				if(_lottoball.iNumber == m_lottodata._iArrPersonalNumbers[i]) {
					m_lottoawardmanager.glowing(_lottoball.iNumber);
					_lottoball.showShineBall(m_materialTwinkling);
					m_iWinningNumbetCount++;
					m_lottoawardmanager.show(m_iWinningNumbetCount);
					CLottoSoundMgr._getInstance.PlayMusic(CLottoSoundMgr.ESoundType.WIN);
					break;
				}
			}
		}
		private void setAnumationInitWinningBall(CLottoViewUnitBall _lottoball) {
			_lottoball.setActive(true);
			_lottoball.transform.localScale = new Vector3(0.4f,0.4f);
		}

		///////////////////////////////////////////////////////////
		/// 외부 함수
		///////////////////////////////////////////////////////////
		public static GameObject addGameObject (GameObject _go, Transform _tfParent, Vector3 _v3Position = default) {
			// A null prefab yields an empty object; either way the object is parented here with
			// unit scale and the given local position.
			var	c_go = (null == _go) ? (new GameObject()) : (Object.Instantiate(_go) as GameObject);
			var c_go_tf = c_go.transform;
			c_go_tf.SetParent(_tfParent);
			c_go_tf.localScale = new Vector3(1,1,1);
			c_go_tf.localPosition = _v3Position;

			return c_go;
		}
		/////////////////////////////////
		/// UI Help
		/////////////////////////////////
		public static void setUICharGenerator(UITools.UICharGenerator uichargenerator, string sImageWork, object[] oArr, string sWork = "", UITools.UICharGenerator.EAlinmentType eAlinmentType = UITools.UICharGenerator.EAlinmentType.Center, float fBlankApacing = 10.0f, float fInterval = 2.0f) {
			// Each element is appended to sImageWork to form a sprite key, e.g. prefix P with
			// element 3 gives "P3".
			for(int i = 0; i < oArr.Length; i++) {
				uichargenerator.SetSpriteWork(getResource(sImageWork + oArr[i]) as Sprite );
			}
			uichargenerator.eAlinmentType = eAlinmentType;
			uichargenerator.fBlankApacing = fBlankApacing;
			uichargenerator.fInterval = fInterval;
			uichargenerator.ShowWork(sWork);
		}





		/// <summary>
		/// Looks up objects in the "Lotto" library that init registers and OnDestroy clears, so it
		/// only works between those two calls.
		/// </summary>
		public static Object getResource(string _sResourceKey) {
			return Utility.ResourceManager.getInstance().GetObject("Lotto", _sResourceKey);
		}
	}
}
