using UnityEngine;

namespace GameService016
{
    public class EndCall
    {
        public delegate void EndCallBack(int index);

        /// <summary>
        /// The doll's notices (the cases of DollUnit.TickOver).
        /// </summary>
        public enum END_CALL_ID
        {
            DOLLCOMPLETE = 0,   //伸展結束
            DOLLRESETPLAY = 1,  //抖動結束
            DOLLNOOP = 2,       //未消除的抖動結束
            DOLLDROPPED = 3,    //收縮復原
            DOLLCALL = 4,       //發送公文
            BONUSDOLLFALLEND = 5, //Bonus娃娃落下
        }
    }
}
