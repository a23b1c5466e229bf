using UnityEngine;
using UnityEngine.UI;
using UITools;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// [Using wizard] 
/// create a new item obj : add class , the objects in the class must bee nullabled
public class CGameSelectUnitGroup : MonoBehaviour
{
	public GameObject[] m_aryItem;
	public int m_iCurrentBarIdx;
}
