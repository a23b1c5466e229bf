/*
 * Holds the serialized placement and level state of one lobby map object: block and stage indices,
 * world and relative transform values, the mapped level name, a parent MapObject and the linked
 * GameUnit. The SetData overloads fill the record from layout values or from a GameUnit. The
 * status methods then move the level state, and most of them write only when the current state is
 * OPEN or SELECTED. Star counts can move only special levels to FINISH.
 */
using System;
using UnityEngine;
using DG.Tweening;


namespace LobbyMap
{	
	[System.Serializable]
	public class MapObjectsData 
	{
		[SerializeField] int m_iDataIndex;
		[SerializeField] public Vector3 m_vPosition = new Vector3(0,0,0);
		[SerializeField] public Vector3 m_vRelativePos = new Vector3(0,0,0);
		[SerializeField] public Vector3 m_vRelativeScale = new Vector3 (1f, 1f, 1f);
		[SerializeField] public Vector3 m_vRotation = new Vector3(0,0,0);
		[SerializeField] public bool m_bSelected = false;
		/// <summary>
		/// Both indices start at -1 until a SetData call assigns them through the iMapIndex and
		/// iBlockIndex properties.
		/// </summary>
		[SerializeField] private int m_iMapStage = -1;
		[SerializeField] private int m_iBlockIndex = -1;
		[SerializeField] private string m_strMappedLevelName = string.Empty;
		[SerializeField] private ELevelState m_eLevelState;
		[SerializeField] public MapObject parent;
		[SerializeField] public bool m_bRelativeRotation;
		[SerializeField] public ELevelType m_LevelType;	// level type

		[SerializeField] protected string m_sGameUnitName;
		[SerializeField] protected GameUnit m_GameUnit;
		[SerializeField] protected int m_iGameUnitIndex = -1;
		[SerializeField] protected int m_iLevelIndex;
		[SerializeField] public ActivitiesContainer.delegateShowGift	m_delegateShowGift;
		[SerializeField] protected bool m_bOverlapLevelBtn;

		public GameUnit _GameUnit { get { return m_GameUnit; } set { m_GameUnit = value; } }
		public string sGameUnitName { get { return m_sGameUnitName; } }
		public int iDataIndex { get { return m_iDataIndex; } set { m_iDataIndex = value; } }
		public int iMapIndex {
			get { return m_iMapStage; }
			set { m_iMapStage = value; }
		}
		public int iBlockIndex {
			get { return m_iBlockIndex; }
			set { m_iBlockIndex = value; }
		}
		public Vector3 vRelativePos {
			get { return m_vRelativePos; }
			set { m_vRelativePos = value; }
		}
		public Vector3 vRelativeScale {
			get { return m_vRelativeScale; }
			set { m_vRelativeScale = value; }
		}
		public Vector3 vRotation {
			get { return m_vRotation; }
			set { m_vRotation = value; }
		}
		public Vector3 vPosition {
			get { return m_vPosition; }
			set { m_vPosition = value; }
		}
		public string LevelName {
			get { return m_strMappedLevelName; }
			set { m_strMappedLevelName = value; }
		}
		public ELevelState _eState {
			get { return m_eLevelState; }
			set { m_eLevelState = value; }
		}
		public bool bRelativeRotation {
			get { return m_bRelativeRotation; }
			set { m_bRelativeRotation = value; }
		}
		public int iGameUnitIndex { get { return m_iGameUnitIndex; } set { m_iGameUnitIndex = value; } }
		
		/// <summary>
		/// Negative input is clamped, so Init(-3) stores 0 while Init(5) stores 5.
		/// </summary>
		public int _iLevelIndex { get { return m_iLevelIndex; } set {
				if (value < 0) value = 0;
				m_iLevelIndex = value; 
			} 
		}

		public bool _bOverlapLevelBtn { get { return m_bOverlapLevelBtn; } set { m_bOverlapLevelBtn = value; } }
		public ELevelType _LevelType { get { return m_LevelType; } set { m_LevelType = value; } }
		
		
		public MapObjectsData()
		{
		}
		
		public void Init(int iLevelIndex)
		{
			_iLevelIndex = iLevelIndex;
		}


		#region setData

		public void SetData(int blockIndex, int mapIndex, Vector3 pos, Vector3 rot, Vector3 relPos, Vector3 scale)
		{			
			iBlockIndex = blockIndex;
			iMapIndex = mapIndex;
			vPosition = pos;
			vRelativePos = relPos;
			vRotation = rot;
			vRelativeScale = scale;
		}
		
		/// <summary>
		/// Runs the six-argument overload first, then stores the level name and parent. The
		/// parameter names match the properties, but they are only passed through.
		/// </summary>
		public void SetData(int iBlockIndex, int iMapIndex,
		                    Vector3 pos, Vector3 rot, Vector3 relPos, Vector3 scale, 
		                    string name, MapObject parent)
		{
			SetData(iBlockIndex, iMapIndex, pos, rot, relPos, scale);
			m_strMappedLevelName = name;
			this.parent = parent;
		}

		public void SetData(GameUnit gameUnit)
		{
			// gameUnit must be non-null, because its GameData is read at once. The game number
			// becomes iGameUnitIndex, and the unit's state is copied as it is at call time.
			int iIndex = gameUnit.GameData._iGameNo;
			_eState = gameUnit._eState;
			iGameUnitIndex = iIndex;
			_GameUnit = gameUnit;
		}
		#endregion

		// Change the Level State
		#region Status


		// change level state
		public void SetStatus(ELevelState eState) {
			_eState = eState;
		}

		/// <summary>
		/// Writes only from OPEN or SELECTED, so a call made while the level is CLOSE or FINISH
		/// leaves the state unchanged.
		/// </summary>
		public void ChangeStatus(ELevelState eState) {
			if(_eState == ELevelState.OPEN || _eState == ELevelState.SELECTED)
				_eState = eState;
		}

		public bool ChangeStatus_UnderNotClose(ELevelState state)
		{
			// Refuses only CLOSE and FINISH, which lets other states be overwritten too. The
			// return value tells whether the write happened.
			bool bChange = false;

			if(_eState != ELevelState.CLOSE && _eState != ELevelState.FINISH)
			{
				_eState = state;
				bChange = true;
			}

			return bChange;
		}

		public void ChangeLevelStatus(int iStars)
		{
			// Applies the same rule as SetStatusByStars with the checks in the other order: a
			// special level with one star or more goes from OPEN or SELECTED to FINISH.
			if (iStars >= 1 && _LevelType == ELevelType.SPECIAL)
				if(_eState == ELevelState.OPEN || _eState == ELevelState.SELECTED)
					_eState = ELevelState.FINISH;
		}
		

		public void SetStatusByStars(int iNumStars) {
			if (_eState == ELevelState.OPEN || _eState == ELevelState.SELECTED) {	// check map level is open
				if(_LevelType == ELevelType.SPECIAL && iNumStars >= 1)		// check special level and stars > 0
					_eState = ELevelState.FINISH;															// update level status.
			}
		}
		
		/// <summary>
		/// Also changes state. A special OPEN level with 2 stars returns false and becomes FINISH.
		/// A special level with 0 stars, or any non-special level, returns true and keeps its
		/// state.
		/// </summary>
		public bool CanPlay(int iNumStars) {
			bool bPlay = true;
			
			if (_LevelType == ELevelType.SPECIAL) {
				// special level.
				if (iNumStars >= 1	) {
					bPlay = false; // if get 1 star, then not to play
					if(_eState == ELevelState.SELECTED || _eState == ELevelState.OPEN)
						_eState = ELevelState.FINISH;
				}
			}
			
			return bPlay;
		}
		
		
		/// <summary>
		/// True exactly when the level type is SPECIAL.
		/// </summary>
		public bool IsBonus() {
			bool bBonus = false;
			
			if (_LevelType == ELevelType.SPECIAL) {
				bBonus = true;
			}
			
			return bBonus;
		}

		/// <summary>
		/// Sets the state without conditions, then applies the star rule.
		/// StronglyChangeStatus(OPEN, 1) on a special level ends in FINISH, while the same call
		/// with 0 stars leaves it OPEN.
		/// </summary>
		public void StronglyChangeStatus(ELevelState eState, int iNumStars) {
			_eState = eState;
			SetStatusByStars(iNumStars);
		}
		#endregion
	}
}
