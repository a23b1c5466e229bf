/// <summary>
/// 缓动动画状态
/// </summary>
public enum ETweenAnimationStatus
{
    STOP = 0,
    OPENING,
    OPENED,
    CLOSING,
}
