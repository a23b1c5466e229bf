using UnityEngine;

namespace GameService016
{
    public class EndCall
    {
        public delegate void EndCallBack(int index);
    }
}
