/*
 * Masks forbidden words in user text and reports whether any were found, using a list read from a
 * language-specific file. The private constructor asks the file manager to read that file with
 * init as the callback. init splits the text into lines, keeps each line whose first tab-separated
 * field parses as an integer, stores the second field lowercased under that category, and then
 * sets _bInit. Callers take the single instance from getInstance and call IsForbiddenWord or
 * getForbiddenWordReplace, which may first split the text on spaces and then hand each piece to
 * IsCheckForbiddenWordAll and IsForbiddenWordReplace. The list is only created in init, so checks
 * should wait until _bInit is true.
 */
using System;
using System.Collections.Generic;

public class CLanguageManagement {
	#region 
		
		//比較模式
		public enum EComparisonMode
		{
			/// <summary>
			/// COMPLETE masks the text only when the whole of it equals a listed word, and BLURRY
			/// masks every occurrence inside it; the two SEMANTICS modes split on spaces first and
			/// apply the same rule to each piece.
			/// </summary>
			COMPLETE		=	0,//完整比較
			BLURRY			,//關鍵字比較
			SEMANTICS_COMPLETE	,//語意完整比較
			SEMANTICS_BLURRY	//語意關鍵字比較
		}
		
		//禁語種類
		public enum EForbiddenWordType
		{
			/// <summary>
			/// ALL skips the category filter, while any other value keeps only entries whose
			/// category equals it; init casts the file's first column straight to this enum, so 0,
			/// 1 and 2 map in declaration order.
			/// </summary>
			ALL			=	0,//全部
			INDEVENT	,//只檢查有禁止的禁語
			SYSTEM		//只檢查所有系統禁語
		}
		
		
		//一筆檢查資料
		private struct ForbiddenWordData
		{
			public string							m_sWord;//禁語
			public EForbiddenWordType				m_eForbiddenWordType;//禁語類別
			
			public ForbiddenWordData(string _sWord, EForbiddenWordType _eForbiddenWordType)
			{
				// The word is stored lowercased because IsForbiddenWordReplace lowercases the
				// input before comparing, which makes matching case-insensitive.
				this.m_sWord					=	_sWord.ToLower();//禁語轉換成全小寫
				this.m_eForbiddenWordType		=	_eForbiddenWordType;//禁語分類
			}
			
		}
		
		private static char SEPARATED;	//檔案間的隔離字元
		
		#endregion
		#region 成員變數
		
		//敏感詞資料表
		private	 List<ForbiddenWordData>		 m_forbiddenworddataList;
		
		//初始化片段開關
		private     bool						m_bInit;
		
		#endregion
	
	#region 屬性
		
		/// <summary>
		/// 是否已經初始化完畢
		/// </summary>
		public bool				_bInit
		{
			get{return m_bInit;}
			
			// Only init sets this, once the list has been filled.
			private set{m_bInit = value;}
		}
		
		#endregion
	
	#region 建構與解構
		
		/// <summary>
		/// 建構式
		/// </summary>
		private CLanguageManagement()
		{
			// The list stays unset until the file manager invokes init with the file's text.
			Utility.CFileManager.GetInstance().ReadSafety(Language.GetNowLanguageFileType("readForbiddenWord.{0}.ver"), init);
		}
		
		#endregion
	
	#region 公用方法
		
		/// <summary>
		/// 主要提供外界操作的實體
		/// </summary>
		/// <returns></returns>
		private static CLanguageManagement m_languagemanagement = null;
		public static CLanguageManagement getInstance()
		{
			// The instance is created on the first call, and every later call returns that same
			// object.
			if(m_languagemanagement == null)
				m_languagemanagement	=	new CLanguageManagement();
			return m_languagemanagement;
		}
		
		/// <summary>
		/// 開始進行敏感詞檢查，如果該字詞有含在敏感詞中，傳回TRUE，如沒有則會傳回FALSE
		/// </summary>
		/// <param name="_eComparisonMode">比較模式-選用哪種比較模式</param>
		/// <param name="_eForbiddenWordType">禁語類型-要檢查哪些類別的禁語</param>
		/// <param name="_sWord">待檢查的字串</param>
		public bool IsForbiddenWord(EComparisonMode _eComparisonMode, EForbiddenWordType _eForbiddenWordType, string _sWord)
		{
			bool bTemp		=	false;
			
			//語意比較
			if(_eComparisonMode == EComparisonMode.SEMANTICS_COMPLETE || _eComparisonMode == EComparisonMode.SEMANTICS_BLURRY)
			{
				//將可能要被檢查的訊息以空格為剖析拆開
				string[] sTemp	=	_sWord.Split(' ');
				// The loop does not stop at the first hit, so the result is true if any
				// space-separated piece matched; for "hi BAD" with "bad" listed, the second piece
				// makes it true.
				bool bTempChack	=	false;
				
				//依比較模式檢查
				for(int i=0; i<sTemp.Length; i++)
				{
					//檢查禁語
					bTempChack		=	IsCheckForbiddenWordAll(_eComparisonMode, _eForbiddenWordType, ref sTemp[i]);
					
					//如果有檢查到禁語，則設為有檢查到
					if(bTempChack == true)	bTemp	=	true;
					
				}
			}
			else
			{
				//檢查禁語
				bTemp			=	IsCheckForbiddenWordAll(_eComparisonMode, _eForbiddenWordType, ref _sWord);
			}
			
			return bTemp;
		}
		
		/// <summary>
		/// 檢查敏感詞，並將過濾後的字串傳出
		/// </summary>
		/// <param name="_eComparisonMode">比較模式-選用哪種比較模式</param>
		/// <param name="_eForbiddenWordType">禁語類型-要檢查哪些類別的禁語</param>
		/// <param name="_sWord">待檢查的字串</param>
		public string getForbiddenWordReplace(EComparisonMode _eComparisonMode, EForbiddenWordType _eForbiddenWordType, string _sWord)
		{
			//語意比較
			if(_eComparisonMode == EComparisonMode.SEMANTICS_COMPLETE || _eComparisonMode == EComparisonMode.SEMANTICS_BLURRY)
			{
				//將可能要被敏感詞檢查的訊息以空格為剖析拆開
				string[] sTemp	=	_sWord.Split(' ');
				
				bool bTemp		=	false;
				
				//依比較模式檢查
				for(int i=0; i<sTemp.Length; i++)
				{
					//檢查禁語
					if(IsCheckForbiddenWordAll(_eComparisonMode, _eForbiddenWordType, ref sTemp[i]))
						bTemp		=	true;
				}
				
				//是否有句子含有敏感詞?
				if(bTemp == true)
				{
					// The pieces are rejoined with single spaces only when one was masked, so
					// unmatched text comes back unchanged; "hi BAD" becomes "hi ***".
					_sWord		=	Utility.CArrays.ToString(sTemp, ' '.ToString());
				}
			}
			else
			{
				//檢查禁語
				IsCheckForbiddenWordAll(_eComparisonMode, _eForbiddenWordType, ref _sWord);
			}
			
			// In the non-semantic modes the masking already happened on _sWord through the ref
			// argument.
			return _sWord;
		}
		
		#endregion
	
	#region 方法
		
		/// <summary>
		/// 函式	：	init
		/// 功能	：	初始化方法
		/// </summary>
		public void init(string sData, string sName, string sError)
		{
			//產生敏感詞清單記錄表
			m_forbiddenworddataList     =  new List<ForbiddenWordData>();
			
			//將字串以換行符號為基準一行一行拆開
			string[] sTemp   =  sData.Split('\n');
			
			//一行資料以tab字元進行拆分
			string[] sSubTemp = null;
			
			//資料轉換
			int iTemp		=	0;
			
			//開始拆解每一行資料
			for (int i = 0;i< sTemp.Length ;i++)
			{
				//拆解-依tab拆解
				sSubTemp	=	sTemp[i].Split('\t');
				
				//確認禁語類型是否足夠
				if(sSubTemp.Length >= 2)
				{
					//資料類別是否需要轉換
					if(int.TryParse(sSubTemp[0], out iTemp))
					{
						//將一行資料組合成一個ForbiddenWordData結構後
						m_forbiddenworddataList.Add(new ForbiddenWordData(sSubTemp[1], (EForbiddenWordType)iTemp));
					}
				}
			}
			
			//解檔完實就是完成初始化
			_bInit					=	true;
		}
		
		/// <summary>
		/// 字詞檢查及替代方法-替代成 ＊
		/// </summary>
		/// <param name="_sWord">原字詞</param>
		/// <param name="_eComparisonMode">比較模式</param>
		/// <param name="_eForbiddenWordType">敏感詞種類</param>
		private bool IsCheckForbiddenWordAll(EComparisonMode _eComparisonMode, EForbiddenWordType _eForbiddenWordType, ref string _sWord)
		{
			//檢查器傳回參數
			bool	bReturn	=	false;
			
			//開始看需要替代哪些詞句
			for (int i=0; i<m_forbiddenworddataList.Count; i++)
			{
				//要判斷的字串如果是有指定比較類型
				if(_eForbiddenWordType != EForbiddenWordType.ALL)
				{
					//先過濾掉不需要比較的類別
					if(_eForbiddenWordType != m_forbiddenworddataList[i].m_eForbiddenWordType)	continue;
				}
				
				//有檢查到嗎?
				if(IsForbiddenWordReplace(_eComparisonMode, m_forbiddenworddataList[i].m_sWord, ref _sWord, '*'))
				{
					//如果有檢查到
					bReturn			=	true;
					
					//比較模式是COMPLETE，則表示已檢查到字詞完全符合，即可跳出檢查
					if(_eComparisonMode == EComparisonMode.COMPLETE || _eComparisonMode == EComparisonMode.SEMANTICS_COMPLETE)	break;
				}
			}
			
			// The complete modes stop at the first hit because an exact match has already replaced
			// the whole string, while the keyword modes go on so every listed word is masked, each
			// searched in the text as earlier words left it.
			return bReturn;
		}
		
		/// <summary>
		/// 字詞檢查及替代方法-自訂替代文
		/// </summary>
		/// <param name="_sForbiddenWord">要檢查的禁語</param>
		/// <param name="_eComparisonMode">比較模式</param>
		/// <param name="_cReplace">自訂替代文</param>
		private bool IsForbiddenWordReplace(EComparisonMode _eComparisonMode, string _sForbiddenWord, ref string _sWord, char _cReplace = '*')
		{
			//傳回參數
			bool bReturn	=	false;
			
			//都換搭小寫進行比對
			string sWord	=	_sWord.ToLower();
			
			//比較模式為關鍵字比較
			if(_eComparisonMode == EComparisonMode.BLURRY || _eComparisonMode == EComparisonMode.SEMANTICS_BLURRY)
			{
				//檢查特定詞彙在字串中的起始位置，-1 代表沒有找到
				int iStartIndex			=	sWord.IndexOf(_sForbiddenWord);
				
				// The search reads the lowercased copy while edits go to _sWord, and masks keep
				// the length, so indexes stay aligned; for "ab" in "xABab" the hit at 1 gives
				// "x**ab", and the next search from 3 gives "x****". An empty word matches at 0,
				// inserts nothing, reports a hit and then stops through the length check.
				while(iStartIndex != -1)
				{
					//從句子中找到關鍵字
					_sWord				=	_sWord.Remove(iStartIndex, _sForbiddenWord.Length);
					
					//塞字
					_sWord				=	_sWord.Insert(iStartIndex, getRepeatChar(_cReplace, _sForbiddenWord.Length));
					
					//已找到
					bReturn				=	true;
					
					//繼續尋找下一個相同的關鍵字
					iStartIndex			=	(_sForbiddenWord.Length == 0) ? -1 : sWord.IndexOf(_sForbiddenWord, iStartIndex + _sForbiddenWord.Length);
				}
			}
			else
			{
				//如果比較模式是COMPLETE，則表示要完整比較
				if(_eComparisonMode == EComparisonMode.COMPLETE || _eComparisonMode == EComparisonMode.SEMANTICS_COMPLETE)
				{
					//字詞完全符合
					if(_sForbiddenWord.Equals(sWord))
					{
						//塞字
						_sWord			=	getRepeatChar(_cReplace, _sForbiddenWord.Length);
						
						//已找到
						bReturn			=	true;
					}
				}
			}
			
			//傳回是否有尋找到禁語?
			return bReturn;
		}
		
		/// <summary>
		/// 取得重複字串
		/// </summary>
		/// <param name="_c">字元</param>
		/// <param name="_iCount">字元重複次數</param>
		private string getRepeatChar(char _c, int _iCount)
		{
			//參數初始化
			string sReturn				=	string.Empty;
			
			//開始重複字串
			for(int i=0; i<_iCount; i++)
			{
				// The mask is built one character per pass, so a count of zero or less returns an
				// empty string.
				sReturn					+=	_c;
			}
			
			return sReturn;
		}
		
		#endregion
}
