using UnityEngine;
using UnityEngine.UI;

public class RateAni : MonoBehaviour
{
    [SerializeField]
    private Image m_imgBattle;
    [SerializeField]
    private float m_fff;

    // Update is called once per frame
    void Update()
    {
        m_imgBattle.material.SetFloat("_ControlValue", m_fff);
    }
}
