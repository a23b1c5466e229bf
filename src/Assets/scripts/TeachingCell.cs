/*
 * Builds a runtime copy of teaching guide data as a four-level tree: a TeachingCourse holds
 * TeachingObjects, each TeachingObjects holds TeachingComponents, and each of those holds
 * TeachingContents. Each level's Clone copies its own fields from a matching data object, then
 * builds one new child for each entry in the data's list and calls that child's Clone, so one
 * Clone on the course fills the whole tree. Each level also keeps its own _Index cursor, and its
 * IsInRange and GetCurrent methods read the child at that cursor, giving null instead of throwing
 * when the cursor falls outside the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Holds one focus object's name and image index, its ordered prompt contents, and a cursor into
/// those contents.
/// </summary>
[System.Serializable]
public class TeachingComponents
{
	public string m_strFocusObjectName = string.Empty;
	public int m_iFocusImageIndex = -1;
	public List<TeachingContents> m_listTeachingContents = new List<TeachingContents>();

	/// <summary>
	/// Cursor into m_listTeachingContents; it starts at 0 and Clone leaves it unchanged.
	/// </summary>
	int m_iCurrentIndex;

	public int _Index{ 
		get { return m_iCurrentIndex; }
		set { m_iCurrentIndex = value; }
	}

	public void Clone(FocusObjectData data){
		m_strFocusObjectName = data.m_strFocusObjectName;
		m_iFocusImageIndex = data.m_iFocusImageIndex;
		// Clearing first makes a repeated Clone replace the contents rather than append to them.
		m_listTeachingContents.Clear();

		TeachingContents _content = null;
		for (int i = 0; i < data.m_listPrompt.Count; i++) {
			_content = new TeachingContents();
			_content.Clone( data.m_listPrompt[i] );

			m_listTeachingContents.Add(_content);
		}
	}

	public TeachingContents GetCurrentContent()
	{
		TeachingContents content = null;
		// Guards the list read, so with 3 contents and an _Index of 3 or -1 this returns null.
		if (IsInRange())
			content = m_listTeachingContents[_Index];

		return content;
	}

	public int GetNumOfMax(){
		return m_listTeachingContents.Count;
	}

	public bool IsInRange(){
		// Valid cursors run from 0 to count minus one, so an empty list leaves every cursor out of
		// range.
		return ( _Index < GetNumOfMax() && _Index >= 0);
	}

	public void GetNext()
	{

	}

	public void Working()
	{


	}

	public void StartWork(TeachingObjects parent)
	{

	}
}

/// <summary>
/// One prompt step: where and in which direction it is shown, what event it listens for, which
/// lesson, step and focus object to recover to, and its text lines with their index array.
/// </summary>
[System.Serializable]
public class TeachingContents
{
	public bool m_bLockPos = false;
	public bool m_bLockIdol = false;

	public EPromptType 		m_ePromptType;
	public EListenEventType m_eListenEventType;

	public int 				m_iReCoverLession;
	public int 				m_iReCoverStepIndex;
	public int 				m_iReCoverFocusObjectIndex;

	public Vector2 			m_PromptPos = new Vector2 ();
	public int 				m_PromptDir = 4;
	public string[] 		m_aryContents;
	public int[] 			m_iaryContentIndex;

	int m_iCurrentIndex;

	public int _Index{ 
		get { return m_iCurrentIndex; }
		set { m_iCurrentIndex = value; }
	}

	public void Clone( EachPromptContent data ){
		m_PromptPos 	= data.m_PromptPos;
		m_PromptDir 	= data.m_PromptDir;

		m_bLockPos 		= data.m_bLockPos;
		m_bLockIdol 	= data.m_bLockIdol;

		m_ePromptType 	= data.m_ePromptType;
		m_eListenEventType = data.m_eListenEventType;
		m_iReCoverLession 			= data.m_iReCoverLession;
		m_iReCoverStepIndex 		= data.m_iReCoverStepIndex;
		m_iReCoverFocusObjectIndex 	= data.m_iReCoverFocusObjectIndex;

		// Both arrays get fresh copies, so later changes to the source arrays' slots don't reach
		// this object.
		m_aryContents 	= StringCopy<string>( data.m_aryContents );
		m_iaryContentIndex 	= StringCopy<int>( data.m_iaryContentIndex );

	}

	/// <summary>
	/// Copies any array element by element into a new array of the same length; an empty source
	/// gives an empty array, and a null source throws when Length is read.
	/// </summary>
	T[] StringCopy<T>(T[] data)
	{
		int _total = 0;
		_total = data.Length;
		T[] content = new T[ _total ];
		for( int i = 0; i < _total; i++){
			content[i] = data[i];
		}
		return content;
	}

	/// <summary>
	/// The cursor range here is counted from m_iaryContentIndex, not from m_aryContents.
	/// </summary>
	public int GetNumOfMax(){
		return m_iaryContentIndex.Length;
	}

	public bool IsInRange(){
		return ( _Index < GetNumOfMax() && _Index >= 0);
	}

	public void GetNext()
	{

	}

	public void Working()
	{


	}

	public void StartWork(TeachingComponents parent)
	{

	}
}

/// <summary>
/// Top of the tree: the focus object names and scene placements a guide uses, how many focus
/// objects satisfy it, and its ordered list of TeachingObjects.
/// </summary>
[System.Serializable]
public class TeachingCourse
{
	public List<string> m_strFocusObjectName 			= new List<string>();
	public List<FocusObjectInScene> m_listFocusObjectInScene 	= new List<FocusObjectInScene>();
	public int 						m_iSatisfiedNumberOfFocusObjects = 1;

	public List<TeachingObjects> m_listTeachingObjects 	= new List<TeachingObjects>();

	int m_iCurrentIndex;

	public int _Index{ 
		get { return m_iCurrentIndex; }
		set { m_iCurrentIndex = value; }
	}

	public void Clone(GuideData data){
		m_iSatisfiedNumberOfFocusObjects = data.m_iSatisfiedNumberOfFocusObjects;
		m_strFocusObjectName.Clear();
		m_listFocusObjectInScene.Clear();
		m_listTeachingObjects.Clear();

		// Names are added one by one into this object's own list, while scene entries are cloned
		// so they don't share objects with the data.
		for (int i = 0; i < data.m_strFocusObjectName.Count; i++)
			m_strFocusObjectName.Add( data.m_strFocusObjectName[i] );
		for (int i = 0; i < data.m_listFocusObjectInScene.Count; i++) {
			FocusObjectInScene obj	= new FocusObjectInScene();
			obj.Clone( data.m_listFocusObjectInScene[i] );
			m_listFocusObjectInScene.Add( obj );
		}
		TeachingObjects _prompt = null;
		for (int i = 0; i < data.m_listPrompt.Count; i++) {
			_prompt = new TeachingObjects();
			_prompt.Clone( data.m_listPrompt[i] );
			m_listTeachingObjects.Add(_prompt);
		}
	}

	public int GetNumOfMax(){
		return m_listTeachingObjects.Count;
	}

	public bool IsInRange(){
		return ( _Index < GetNumOfMax() && _Index >= 0);
	}

	/// <summary>
	/// Returns the object at the cursor, or null when the cursor is outside the list.
	/// </summary>
	public TeachingObjects GetCurrentObject()
	{
		TeachingObjects contents = null;
		if (IsInRange())
			contents = m_listTeachingObjects[_Index];

		return contents;
	}

	public void GetNext()
	{

	}

	public void Working()
	{

	}
}

/// <summary>
/// One prompt screen: background and idol display flags, the idol's position, rotation and name, a
/// time limit, and its focus-object components.
/// </summary>
[System.Serializable]
public class TeachingObjects
{
	public bool 				bBlackBG 		= true;
	public bool 				bShowIdol 		= true;
	public EObjectType 			m_eObjectType;

	public float 				m_fLimitedFoundTime;

	public Vector2 				m_IdolPos 		= new Vector2 ();
	public Vector3 				m_IdolRotation = new Vector3 ();
	public string				m_strIdol;

	public List<TeachingComponents> m_listTeachingComponents = new List<TeachingComponents>();

	int m_iCurrentIndex;

	public int _Index{ 
		get { return m_iCurrentIndex; }
		set { m_iCurrentIndex = value; }
	}

	public void Clone(PromptData data){
		bBlackBG 	= data.bBlackBG;
		bShowIdol 	= data.bShowIdol;
		m_eObjectType = data.m_eObjectType;
		m_fLimitedFoundTime = data.m_fLimitedFoundTime;
		// Vector2 and Vector3 are structs, so these assignments copy the values.
		m_IdolPos 	= data.m_IdolPos;
		m_IdolRotation = data.m_IdolRotation;
		m_strIdol 	= data.m_strIdol;

		m_listTeachingComponents.Clear();
		TeachingComponents _object = null;
		for (int i = 0; i < data.m_listFocusObject.Count; i++) {
			_object = new TeachingComponents();
			_object.Clone( data.m_listFocusObject[i] );

			m_listTeachingComponents.Add(_object);
		}
	}

	/// <summary>
	/// Follows the same rule as the other levels and returns null when the cursor is out of range.
	/// </summary>
	public TeachingComponents GetCurrentComponent()
	{
		TeachingComponents component = null;
		if (IsInRange())
			component = m_listTeachingComponents[_Index];
	
		return component;
	}

	public bool IsInRange(){
		return ( _Index < GetNumOfMax() && _Index >= 0);
	}

	public int GetNumOfMax(){
		return m_listTeachingComponents.Count;
	}

	public void GetNext()
	{

	}

	public void Working()
	{


	}

	public void StartWork(TeachingCourse parent)
	{

	}
}
