using UnityEngine.UI;

/// <summary>
/// 文字長度計算: 超出 Text 寬度的文字截斷並加上 "..."
/// </summary>
public class CTextCalculator
{
    private const string ELLIPSIS = "...";

    /// <summary>
    /// 取得在 Text 寬度內能完整顯示的文字, 放不下時截斷並加上 "..."
    /// </summary>
    public static string getTextLimit(string sText, Text text)
    {
        // Each candidate is written into the Text to measure preferredWidth, and the original text
        // is put back afterwards.
        string sOriginal = text.text;
        float fWidth = text.rectTransform.rect.width;
        string sResult = sText;

        text.text = sText;
        if (text.preferredWidth > fWidth)
        {
            // Drops one character per pass. If nothing fits, the result is just "...".
            for (int iLength = sText.Length - 1; iLength >= 0; iLength--)
            {
                sResult = sText.Substring(0, iLength) + ELLIPSIS;
                text.text = sResult;
                if (text.preferredWidth <= fWidth)
                {
                    break;
                }
            }
        }

        text.text = sOriginal;
        return sResult;
    }

    /// <summary>
    /// 顯示文字, 超出 Text 寬度時截斷並加上 "..."
    /// </summary>
    public static void setShowTextLimit(string sText, Text text)
    {
        text.text = getTextLimit(sText, text);
    }
}
