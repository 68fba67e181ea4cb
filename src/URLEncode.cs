/*
 * Percent-encodes a string for URLs: each UTF-8 byte that is an ASCII letter or digit is kept, and
 * every other byte becomes % plus two lowercase hex digits.
 */
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;

public class URLEncode : MonoBehaviour {

    /// <summary>
    /// 编码字符串
    /// </summary>
    /// <param name="strCode"></param>
    /// <returns></returns>
    public static string Encode(string strCode)
    {
        StringBuilder sb = new StringBuilder();
        byte[] byStr = System.Text.Encoding.UTF8.GetBytes(strCode); 
        Regex regKey = new Regex("^[A-Za-z0-9]+$");

        for (int i = 0; i < byStr.Length; i++)
        {
            // Each byte is tested on its own, so a multibyte character yields several escapes, and
            // a space (0x20) gives %20.
            string strBy = System.Convert.ToChar(byStr[i]).ToString();
            if (regKey.IsMatch(strBy))
            {
                //是字母或数字则不进行转换   
                sb.Append(strBy);
            }
            else
            {
                sb.Append("%" + System.Convert.ToString(byStr[i], 16).PadLeft(2, '0'));
            }
        }
        return (sb.ToString());
    }
}
