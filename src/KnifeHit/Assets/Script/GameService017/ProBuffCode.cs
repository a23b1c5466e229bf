namespace PRO
{
    //GameService017的封包代碼
    public enum ProBuffCode
    {
        INIT_GAME = 11,         //初始盤面
        BONEGAME_RESULT = 19,   //獎金遊戲
        AIRPLANE = 21,          //遊戲開始
    }
}
