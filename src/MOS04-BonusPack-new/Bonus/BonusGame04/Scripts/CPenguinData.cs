/*
 * Holds one round of penguin bonus state unpacked from a server packet: the bet, the expected
 * final score and three per-turn odds. A turn reads the odds at index 3 minus the remaining lives,
 * so lives 3, 2 and 1 read odds 0, 1 and 2. Callers decrement lives, add bet times odds to the
 * player score and compare the total with the packet's final score through checkScore. An odds
 * value of 0 marks a level-up turn.
 */
using UnityEngine;

namespace BonusGame04
{
  public class CPenguinData
  {
    /// <summary>
    /// Each row lists the odds accepted at one level. Levels 0 and 1 include 0, which stands for a
    /// level-up.
    /// </summary>
    public readonly int[][] m_iAryOddsRule = new int[3][]
    {
      new int[8]{ 1, 3, 5, 7, 10, 15, 30, 0 },
      new int[8]{ 10, 15, 20, 30, 45, 60, 75, 0 },
      new int[8]{ 45, 60, 75, 100, 125, 150, 200, 250 }
    };
    private static int MAX_PENGINE_LIFE = 3;
    private readonly int[] m_iAryOdds = new int[3];
    public static int LEVELUP = 0;
    private int m_iPlayerScore;
    private int m_iPengineLife = 3;
    private int m_iNewLevel;
    private int m_iBet;
    private int m_iFinalScore;

    public int iPlayerScore
    {
      get
      {
        return this.m_iPlayerScore;
      }
    }

    public int iPengineLife
    {
      get
      {
        return this.m_iPengineLife;
      }
    }

    public int[] iAryCurOddsRule
    {
      get
      {
        // This is valid while m_iNewLevel is 0 to 2, because levelUp has no upper bound and only
        // three rule rows exist.
        return this.m_iAryOddsRule[this.m_iNewLevel];
      }
    }

    public int iNowLevel
    {
      get
      {
        return this.m_iNewLevel;
      }
    }

    public int iBet
    {
      get
      {
        return this.m_iBet;
      }
    }

    public void unpackData(byte[] _data)
    {
      ByteArray _ba = new ByteArray(_data);
      // Reading skips two bytes, then takes a 4-byte bet and a 4-byte final score, then one byte
      // per odds value.
      _ba.position = 2;
      this.m_iBet = ByteArray.readInt(_ba, 4);
      this.m_iFinalScore = ByteArray.readInt(_ba, 4);
      // index1 counts the zero odds seen so far, and each zero moves validation to the next rule
      // row. For odds 0, 20, 0: the first zero selects row 1, 20 is found in row 1, and the second
      // zero raises index1 to 2.
      int index1 = 0;
      bool flag = false;
      for (int position = 0; position < this.m_iAryOdds.Length; ++position)
      {
        this.m_iAryOdds[position] = ByteArray.readInt(_ba, 1);
        if (this.m_iAryOdds[position] == 0)
        {
          ++index1;
        }
        else
        {
          flag = false;
          for (int index2 = 0; index2 < this.m_iAryOddsRule[index1].Length; ++index2)
          {
            if (this.m_iAryOddsRule[index1][index2] == this.m_iAryOdds[position])
            {
              flag = true;
              break;
            }
          }
          // An odds value not found in the current row is reported and replaced by that row's
          // first entry. For example, 4 checked against row 0 becomes 1.
          if (!flag)
          {
            MainService.sendScoreErrorToGoogle("[Service] OddsNum:" + (object) position + " Odds:" + (object) this.m_iAryOdds[position] + "[Client] curLevelData:" + Utility.CArrays.ToString(this.m_iAryOddsRule[index1]) + "[Game] Packet:" + Utility.CArrays.ToString(_data), "Bonus004封包解析異常");
            this.m_iAryOdds[position] = this.m_iAryOddsRule[index1][0];
          }
        }
      }
    }

    public void minusPengineLife()
    {
      --this.m_iPengineLife;
    }

    public void addScoreByRule()
    {
      // For example, a bet of 100 with odds 5 adds 500 to the player score.
      this.m_iPlayerScore += this.m_iBet * this.getOddsInThisTurn();
    }

    public void levelUp()
    {
      ++this.m_iNewLevel;
    }

    public int getScoreInThisTurn()
    {
      return this.m_iBet * this.getOddsInThisTurn();
    }

    public int getOddsInThisTurn()
    {
      // Lives 3 read index 0 and lives 1 read index 2. This is only valid while lives are between
      // 1 and 3, since 0 lives would index past the three odds.
      return this.m_iAryOdds[3 - this.m_iPengineLife];
    }

    public bool isOddsLevelUp()
    {
      return 0 == this.getOddsInThisTurn();
    }

    public bool hasNextTurn()
    {
      return 0 < this.m_iPengineLife;
    }

    public bool checkScore()
    {
      return this.m_iPlayerScore == this.m_iFinalScore;
    }
  }
}
