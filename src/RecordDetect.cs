using UnityEngine;
using System.Runtime.InteropServices;

public class RecordDetect
{
    [DllImport("__Internal")]  
    private static extern void _requestRecordPermission(string callbackGameObjectName, string callBackMethod);

    public static void RequestRecordPermission(string callbackGameObjectName, string callBackMethod)
    {
        #if UNITY_IOS && !UNITY_EDITOR
        _requestRecordPermission(callbackGameObjectName, callBackMethod);
        #endif
    }
}
