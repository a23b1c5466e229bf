/*
 * Static helpers that join a sequence into a string, split a string into an object array, and
 * format whole-number entries with thousands separators.
 */
using System;
using System.Collections;
using System.Text;

namespace Utility
{
    /// <summary>
    /// 陣列工具
    /// </summary>
    public static class CArrays
    {
        /// <summary>陣列內容轉為字串, 預設以逗號分隔</summary>
        public static string ToString(IEnumerable ary, string sSeparator = ",")
        {
            // A null sequence gives an empty string. A null item appends nothing but still gets a
            // separator.
            if (null == ary)
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            bool bFirst = true;
            foreach (object item in ary)
            {
                // The separator goes before every item except the first: [1,2,3] gives "1,2,3".
                if (!bFirst)
                    sb.Append(sSeparator);
                sb.Append(item);
                bFirst = false;
            }
            return sb.ToString();
        }

        /// <summary>字串依分隔字元拆為物件陣列</summary>
        public static object[] stringToAryObject(string sValue, char cSeparator)
        {
            // Null or empty input gives an empty array, not an array holding one empty element.
            if (string.IsNullOrEmpty(sValue))
                return new object[0];

            return Array.ConvertAll(sValue.Split(cSeparator), s => (object)s);
        }

        /// <summary>數字補上千分位逗號</summary>
        public static object[] fillComma(object[] aryValue)
        {
            object[] aryResult = new object[aryValue.Length];
            for (int i = 0; i < aryValue.Length; i++)
            {
                long lValue;
                // Example: "1234567" becomes "1,234,567" in every device culture. Entries such as
                // "12.5", "abc" or null fail the integer parse and are copied unchanged into the
                // new array.
                if (null != aryValue[i] && long.TryParse(aryValue[i].ToString(), out lValue))
                    aryResult[i] = lValue.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
                else
                    aryResult[i] = aryValue[i];
            }
            return aryResult;
        }
    }
}
