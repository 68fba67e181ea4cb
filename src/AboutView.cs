/*
 * Shows a native about screen on iPhone only, passing the code cn or en to the native
 * _showAboutView; every other platform returns without doing anything.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public enum AboutViewLanguage
{
    CN,
    EN
}

public class AboutView {
    [DllImport("__Internal")]
    private static extern void _showAboutView(string language);

    public static void ShowAboutView(AboutViewLanguage language){
        if (Application.platform != RuntimePlatform.IPhonePlayer) {
            return;
        }
        if (language == AboutViewLanguage.CN) {
            _showAboutView("cn");
        } else if (language == AboutViewLanguage.EN) {
            _showAboutView("en");
        }
        
    }

}
