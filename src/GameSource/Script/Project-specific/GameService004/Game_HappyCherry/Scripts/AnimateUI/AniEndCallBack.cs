/*
 * Stores one EndCallBack delegate and invokes it with the finished Animate whenever CallBack is
 * called; with no delegate set, CallBack does nothing.
 */
namespace UIAnimate
{
    //建立CallBack数据，用于执行动画结束时的委派函数
    public class AniEndCallBack 
    {
        EndCallBack m_AniEndCallBack;

        public void SetCallBack(EndCallBack _AniEndCallBack)
        {
            m_AniEndCallBack = _AniEndCallBack;
        }

        //执行CallBack
        public void CallBack(Animate _CallBackAni)
        {
            if (null != m_AniEndCallBack)
            {
                m_AniEndCallBack(_CallBackAni);
            }
        }
    }
}
