using UnityEngine;

/// <summary>
/// 選項Button
/// </summary>
public class UIButton : MonoBehaviour
{
}
