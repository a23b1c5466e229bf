/*
 * Maps a payout level and a payout value to the row of sprites used to draw that value.
 * initOddsInfo turns two parallel tables into one dictionary per level, keyed by payout value. It
 * does this by resolving sprite indices into the serialized sprite array. getOddsInfoSpriteAry
 * later looks up a level and value there, so initOddsInfo must run before any lookup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BonusGame04
{
	/// <summary>
	/// クラス名：配当情報
	/// クラス説明・引数：配当情報
	/// </summary>
	public class COddsInfo : MonoBehaviour
	{
        /// <summary>スプライト：配当表示に使う画像群</summary>
        [SerializeField]
        private Sprite[] m_sprAryOddsInfo = null;

        /// <summary>Spiriteの辞書クラス：配当情報を保管する</summary>
        private Dictionary<int, Sprite[]>[] m_dicAryOddsInfo = null;
        /// <summary>Spirite配列：保管するために使うバッファ</summary>
        private Sprite[] m_sprOddsInfoBuffer = null;

        /// <summary>ルール：配当種類</summary>
		private readonly int[][] m_iAryOdds = new int[][]
		{
            new int[]{ 0, 1, 3, 5, 7, 10, 15, 30 },
            new int[]{ 0, 10, 15, 20, 30, 45, 60, 75 },
            new int[]{ 45, 60, 75, 100, 125, 150, 200, 250 }
        };

        /// <summary>ルール：配当種類の図柄表示</summary>
        private readonly int[][][] m_iAryOddsSpriteIndex = new int[][][]
        {
            new int[][]
            {
                new int[]{ 16 },new int[]{ 10, 1 },new int[]{ 10, 3 },new int[]{ 10, 5 },new int[]{ 10, 7 },
                new int[]{ 10, 1, 0 },new int[]{ 10, 1, 5 },new int[]{ 10, 3, 0 }
            },
            new int[][]
            {
                new int[]{ 16 },new int[]{ 38, 29, 28},new int[]{ 38, 29, 33},new int[]{ 38, 30, 28},new int[]{ 38, 31, 28},
                new int[]{ 38, 32, 33 },new int[]{ 38, 34, 28},new int[]{ 38, 35, 33}
            },
            new int[][]
            {
                new int[]{ 27, 21, 22 },new int[]{ 27, 23, 17 },new int[]{ 27, 25, 22 },new int[]{ 11 },new int[]{ 12 },
                new int[]{ 13 },new int[]{ 14 },new int[]{ 15 }
            }
        };

        /// <summary>
        /// 処理名：配当データの初期化
        /// 処理説明・引数：配当情報を初期化
        /// </summary>
        public void initOddsInfo()
		{
            /// 辞書クラスを作成る
            this.m_dicAryOddsInfo = new Dictionary<int, Sprite[]>[this.m_iAryOddsSpriteIndex.Length];
            Sprite[] _sprBuffer = null;
            // Level i pairs m_iAryOdds[i][j] with m_iAryOddsSpriteIndex[i][j]; for example, level
            // 0 with j = 5 maps payout 10 to the sprites at indices 10, 1 and 0.
            for(int i = 0; i< this.m_iAryOddsSpriteIndex.Length;i++)
            {
                m_dicAryOddsInfo[i] = new Dictionary<int, Sprite[]>();

                for(int j = 0;j< this.m_iAryOddsSpriteIndex[i].Length;j++)
                {
                    // Each payout gets its own new array, so dictionary entries do not share a
                    // buffer.
                    _sprBuffer = new Sprite[this.m_iAryOddsSpriteIndex[i][j].Length];
                    for (int k = 0; k < _sprBuffer.Length; k++)
                    {
                        // Indices outside the sprite array are skipped and leave a null slot in
                        // that payout's array instead of throwing.
                        if(0 <= this.m_iAryOddsSpriteIndex[i][j][k])
                        {
                            if (this.m_sprAryOddsInfo.Length > this.m_iAryOddsSpriteIndex[i][j][k])
                            {
                                _sprBuffer[k] = this.m_sprAryOddsInfo[this.m_iAryOddsSpriteIndex[i][j][k]];
                            }
                        }
                    }
                    // If a payout value repeats within a level, the first entry is kept and later
                    // ones are dropped.
                    if(!m_dicAryOddsInfo[i].TryGetValue(m_iAryOdds[i][j], out this.m_sprOddsInfoBuffer))
                    {
                        /// バッファのInstanceを破棄
						if (null != this.m_sprOddsInfoBuffer)
						{
							this.m_sprOddsInfoBuffer = null;
						}
                        m_dicAryOddsInfo[i].Add(m_iAryOdds[i][j], _sprBuffer);
                    }
                }
            }
            
        }

        /// <summary>
        /// 処理名：配当情報を抽出
        /// 処理説明・引数：配当情報を抽出
        /// </summary>
        /// <param name="_iLevel">配当レベル</param>
        /// <param name="_iOdds">配当数値</param>
        /// <returns>該当配当の図柄群</returns>
        public Sprite[] getOddsInfoSpriteAry(int _iLevel, int _iOdds)
        {
			Sprite[] _sprAyOddsInfo = new Sprite[0];
			// A level at or past the table count, or a payout missing from that level's
			// dictionary, yields an empty array, so callers can loop over the result directly.
			if (_iLevel < this.m_dicAryOddsInfo.Length)
			{
				// TryGetValue sets the out value to null on a miss, so the empty array is restored
				// here.
				if (!m_dicAryOddsInfo[_iLevel].TryGetValue(_iOdds, out _sprAyOddsInfo))
				{
					_sprAyOddsInfo = new Sprite[0];
				}
			}
            return _sprAyOddsInfo;
        }
	}
}
