/*
 * Three mission states numbered 0 to 2, so NOT_YET_REACHED is the default value.
 */
namespace Mission
{
  public enum EMissionStatus
  {
    NOT_YET_REACHED,
    REACHED,
    RECEIVED,
  }
}
