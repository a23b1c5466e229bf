using System;
using System.Globalization;

/// <summary>
/// 數字轉為顯示用字串
/// </summary>
public class CStringConversionTool
{
    private static readonly string[] UNIT_KMG = { "", "K", "M", "G" };

    /// <summary>
    /// 千分位加逗號: 1234567 -> "1,234,567"
    /// </summary>
    public static string convertThousandToComma(int iValue)
    {
        // InvariantCulture keeps the comma separator regardless of device locale.
        return iValue.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 以 K、M、G 縮寫 (每 1000 進一位), 小數取 iDecimal 位並捨去: 1234567 -> "1M" (0 位) / "1.23M" (2 位)
    /// </summary>
    public static string convertThousandToKMG(int iValue, int iDecimal)
    {
        long lDivisor = 1;
        int iUnit = 0;
        // Stops at G, which an int cannot pass. Negative values never enter the loop, so they get
        // no unit.
        while (iValue >= lDivisor * 1000 && iUnit < UNIT_KMG.Length - 1)
        {
            lDivisor *= 1000;
            iUnit++;
        }

        long lPow = (long)Math.Pow(10, iDecimal);
        // Scaling before the integer division truncates: 1234567 with 2 decimals gives 123456700 /
        // 1000000 = 123, shown as 1.23M. Long keeps the product in range for iDecimal up to 9.
        decimal dValue = (decimal)((long)iValue * lPow / lDivisor) / lPow;
        return dValue.ToString("F" + iDecimal, CultureInfo.InvariantCulture) + UNIT_KMG[iUnit];
    }

    /// <summary>
    /// 前面補零到 iDigits 位: (5, 2) -> "05"
    /// </summary>
    public static string digitalZeroFilling(int iValue, int iDigits)
    {
        // Longer numbers are not cut: (123, 2) gives "123".
        return iValue.ToString().PadLeft(iDigits, '0');
    }
}
