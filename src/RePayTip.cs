/*
 * Writes a wait message into a child TextMesh found in Awake, showing how many seconds remain
 * before payment may be retried.
 */
using System.Security.Cryptography;
using UnityEngine;

public class RePayTip : MonoBehaviour
{
    private TextMesh rtText;

    private void Awake()
    {
        this.rtText = base.GetComponentInChildren<TextMesh>();
    }

    public void ShowTip(float time)
    {
        this.rtText.text = string.Format("支付操作过于频繁，请于<color=black><size=200>{0}</size></color>秒后再试", time.ToString());
    }
}
