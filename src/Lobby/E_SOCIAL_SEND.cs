/*
 * Five social actions, numbered 0 to 4 in declaration order.
 */
namespace Lobby
{
  public enum E_SOCIAL_SEND
  {
    ADD_ME,
    DEL_INVITED_FIREND,
    CANCEL_ADD_FRIEND,
    ACCEPT_FRIEND,
    DEL_FRIEND,
  }
}
