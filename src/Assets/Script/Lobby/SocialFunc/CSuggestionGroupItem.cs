/*
 * One row of the suggestion list: on Awake it creates two friend items from the prefab as
 * children, side by side and named Item_0 and Item_1. The scroll manager fills m_aryItem and
 * m_iCurrentBarIdx.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Lobby
{
    //好友item群的腳本
    public class CSuggestionGroupItem : MonoBehaviour
    {
        public GameObject m_prefabSuggestionItem;          //群內個數所使用的好友item
        [HideInInspector] public CFriendsItem[] m_aryItem;                //實際要使用的物件
        public int m_iCurrentBarIdx;                        //外部給予的idx，用來使用的

        private void Awake()
        {
            this.m_aryItem = new CFriendsItem[2];
            //放置兩個好友
            for (int i = 0; i < 2; i++)
            {
                this.m_aryItem[i] = Instantiate(this.m_prefabSuggestionItem, this.transform).GetComponent<CFriendsItem>();
                this.m_aryItem[i].transform.localScale = Vector3.one;
                Vector3 pos = Vector3.zero;
                // Each item is shifted by its own width, so item 1 sits directly right of item 0.
                pos.x = this.m_aryItem[i].gameObject.GetComponent<RectTransform>().rect.width * i;
                this.m_aryItem[i].gameObject.GetComponent<RectTransform>().localPosition = pos;
                this.m_aryItem[i].gameObject.name = "Item_" + i.ToString();
            }
        }
    }
}
