/*
 * Title types with NULL set to -1, so the zero default is NORMAL.
 */
namespace UIRewardBox
{
  public enum ETitleType
  {
    NULL = -1,
    NORMAL = 0,
  }
}
