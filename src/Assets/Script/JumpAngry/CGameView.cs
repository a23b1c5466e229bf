/*
 * A festival dialog that, in Awake, spawns the gift box and gift-open effect prefabs under
 * m_moveBody and claims the first activity record not yet shown in a game view, flagging it and
 * removing it from the manager; Start then opens the dialog with the accept button hidden.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CFestivalGameView : CGenerallyDialogView {
	[SerializeField]
	private GameObject m_prefabGiftBox;
	[SerializeField]
	private GameObject m_prefabGiftOpenEffect;
	
	[HideInInspector]
	public IFestivalGiftBoxView m_giftBox;
	public IFestivalGiftOpen m_giftOpenAni;


	public Button m_btnAccept;


	public CFestivalActivitesDataMgr.CActiveiteData m_activteData;


	protected override void Awake() {
		base.Awake();

		GameObject objTemp = Instantiate(m_prefabGiftBox, m_moveBody) as GameObject;
		objTemp.transform.localPosition = Vector3.zero;
		objTemp.transform.localScale = Vector3.one;

		m_giftBox = objTemp.GetComponent<CAbstractGiftBoxView>();


		objTemp = Instantiate(m_prefabGiftOpenEffect, m_moveBody) as GameObject;
		objTemp.transform.localPosition = Vector3.zero;
		objTemp.transform.localScale = Vector3.one;
		m_giftOpenAni = objTemp.gameObject.GetComponent<CAbstractGiftOpenView>();

		m_activteData = CFestivalActivitesDataMgr._instance.getNotUseGameData();
		if (m_activteData != null) {
			// The open effect starts hidden only when a record was claimed; otherwise it keeps
			// whatever state the prefab had.
			m_giftOpenAni.setObjectActive(false);
			m_activteData.m_bShowGameView = true;
			CFestivalActivitesDataMgr._instance.removeActiveiteData(m_activteData);
		}
	}


	protected override void Start() {
		base.Start();
		startShowDialog();
		m_btnAccept.gameObject.SetActive(false);
	}
}
