/*
 * Scroll hooks: a parameterless post-setup call and an item update that takes an int and a
 * GameObject.
 */
using UnityEngine;

namespace UITools
{
  public interface IUIScrollSetup
  {
    void OnPostSetupItems();

    void OnupdateItem(int itemCount, GameObject obj);
  }
}
