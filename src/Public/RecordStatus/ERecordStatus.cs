/*
 * Record states with explicit values; NONE is -1, so a zero default means WAITING.
 */
namespace Public.RecordStatus
{
  public enum ERecordStatus
  {
    NONE = -1,
    WAITING = 0,
    COMPLETED = 1,
    DISABLE = 2,
  }
}
