/*
 * Mail view contract: enable, open, reply with a completion action, receive-all from a button
 * transform, and show a page.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Mail
{
  public interface IMailView
  {
    void setRectEnable();

    void Open();

    void OnGetReply(UnityAction _OnGetReplyOver);

    void AllReceive(Transform _tBtn);

    void Show(int iPage);
  }
}
