using UnityEngine;
using System.Runtime.InteropServices;

public class IOSIAP : MonoBehaviour
{
	#if UNITY_IPHONE
		[DllImport ("__Internal")]
		private static extern void _requestProduct (string productId);
		
		[DllImport ("__Internal")]
		private static extern void _setCallbackObjectName (string callbackGameObject);
		
		[DllImport ("__Internal")]
		private static extern void _pay (string IAPID);
		
		[DllImport ("__Internal")]
		private static extern void _restore ();
	#endif
	

	public static void SetCallbackObjectName (string callbackGameObject)
	{
			#if UNITY_IPHONE
				_setCallbackObjectName (callbackGameObject);
			#endif
	}

	public static void RequestProduct (string productId)
	{
			#if UNITY_IPHONE
				_requestProduct (productId);
			#endif
	}

	public static void Pay (string IAPID)
	{
			#if UNITY_IPHONE
				_pay (IAPID);
			#endif
	}

	public static void RestorePayment ()
	{
			#if UNITY_IPHONE
				_restore ();
			#endif
	}

}
