/*
 * Store dialog that keeps a static reference to its live instance. While the dialog exists,
 * showNewSpecialOfferTip can show an OK message that closes it; the reference is cleared on
 * destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Utility.Data;
using UITools;
using ReadFile;

public class CLobbyBuyDialogView : CGenerallyDialogView
{
/// <summary>
	/// 邏輯檔頭
	/// </summary>
	private static CLobbyBuyDialogView m_dialogView = null;

	/// <summary>
	/// 初始化
	/// </summary>
	protected override void Awake(){
		base.Awake();
		m_dialogView = this;
	}

	/// <summary>
	/// 释放
	/// </summary>
	void OnDestroy(){
		m_dialogView = null;
	}

	/// <summary>
	/// 檢查新的商品顯示於畫面
	/// </summary>
	public static void showNewSpecialOfferTip(){
		do{
			// With no open dialog the tip is not shown.
			if( null == m_dialogView){
				break;
			}

			string sSystemString = CMessageLibrary.GetSystemMsg(1127);
			string sBuff = sSystemString;
			// The OK action closes the dialog so it can be reopened with the new list.
			UnityAction delete = new UnityAction( m_dialogView.setCloseDialog);
			UIMsgBox.Show(sBuff, string.Empty, delete, null, UIMsgBox.EMsgBoxType.MsgBoxType_Ok, 
					      UIMsgBox.EButtonSprite.OK, UIMsgBox.EButtonSprite.CANCEL, string.Empty
					      , string.Empty);
		}while(false);
	}
	/// <summary>
	/// 編輯測試 新的商品清單出現刷新畫面
	/// </summary>
	[ContextMenu(" 新的商品清單出現刷新畫面")]
	void testRefeshPage(){
		
		do{
			// The test runs only when the object's name equals the lowercase form
			// "prelobbybuycanvas".
			if(!gameObject.name.Equals( "preLobbyBuyCanvas".ToLower())){
				break;
			}

			showNewSpecialOfferTip();
		}while(false);
	}
}
