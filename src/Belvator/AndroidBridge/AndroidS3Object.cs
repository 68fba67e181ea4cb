/*
 * Wraps native S3 downloads. S3Base carries the region name constants, and each S3Object owns its
 * own native object, built from a key plus an optional bucket, region and credentials. Download,
 * Pause, Resume and Cancel forward to that object, while progress comes back through the static
 * Bridge as start, progress and completed UI messages. Unlike the singleton bridges, several
 * S3Object instances may exist, but all of them report through the same static Bridge and message
 * ids.
 */
using System;

using UnityEngine;
using Belvator.Message;


namespace Belvator.AndroidBridge
{
	public class S3Base : AndroidInterfaceBridge
	{
		/// <summary>
		/// Region names in the form passed as regionName to the three- and five-argument
		/// constructors.
		/// </summary>
		public class Region
		{
			public const string US_West = "us-west-1";
			public const string US_West_2 = "us-west-2";
			public const string US_GovCloud = "s3-us-gov-west-1";
			public const string EU_Ireland = "eu-west-1";
			public const string EU_Frankfurt = "eu-central-1";
			public const string AP_Mumbai = "ap-south-1";
			public const string AP_Singapore = "ap-southeast-1";
			public const string AP_Sydney = "ap-southeast-2";
			public const string AP_Tokyo = "ap-northeast-1";
			public const string AP_Seoul = "ap-northeast-2";
			public const string SA_SaoPaulo = "sa-east-1";
			public const string CN_Beijing = "cn-north-1";
		}
	}


    public class S3Object : S3Base
    {

		#region class member functions

		public S3Object(string key)
		{
			// Construction errors show only a debug toast with the message; bridgeObj then stays
			// null and every call on the object does nothing.
			try
			{
				bridgeObj = new AndroidJavaObject(AndroidPackageManager.AWS + ".S3Object", key);
				Init();
			}
			catch (Exception e)
			{
				AndroidToastUtil.Instance.MakeToastDebug("Exception" + e.Message, AndroidToastUtil.Duration.LENGTH_LONG);

			}
		}

		public S3Object(string key, string bucket)
		{
			try
			{
				bridgeObj = new AndroidJavaObject(AndroidPackageManager.AWS + ".S3Object", key, bucket);
			}
			catch (Exception e)
			{
                AndroidToastUtil.Instance.MakeToastDebug("Exception" + e.Message, AndroidToastUtil.Duration.LENGTH_LONG);
			}

		}

		public S3Object(string key, string bucket, string regionName)
		{
			try
			{
				bridgeObj = new AndroidJavaObject(AndroidPackageManager.AWS + ".S3Object", key, bucket, regionName);
			}
			catch (Exception e)
			{

                AndroidToastUtil.Instance.MakeToastDebug("Exception" + e.Message, AndroidToastUtil.Duration.LENGTH_LONG);
			}
		}

		/// <summary>
		/// The IAM key and secret go straight to the native constructor together with the key,
		/// bucket and region.
		/// </summary>
		public S3Object(string key, string bucket, string regionName, string iamKey, string iamSecret)
		{
			try
			{
				bridgeObj = new AndroidJavaObject(AndroidPackageManager.AWS + ".S3Object", key, bucket, regionName, iamKey, iamSecret);
			}
			catch (Exception e)
			{

				AndroidToastUtil.Instance.MakeToastDebug("Exception" + e.Message, AndroidToastUtil.Duration.LENGTH_LONG);
			}
		}

		#endregion



		#region public API

		/// <summary>
		/// http://docs.aws.amazon.com/AWSAndroidSDK/latest/javadoc/com/amazonaws/mobileconnectors/s3/transfermanager/TransferManager.html#download%28com.amazonaws.services.s3.model.GetObjectRequest,%20java.io.File%29
		/// </summary>
		/// <param name="filePath">___Nullable___ File to save the data. If null, returns null stream. Should specify the path of object else leave it empty.</param>
		public void Download(string filePath)
		{
			if (bridgeObj == null)
				return;
			
			// Native exceptions from download are caught here and shown as a regular short toast
			// rather than a debug one, so callers never see them thrown.
			try
			{
				bridgeObj.Call("download", filePath);
			}
			catch (Exception e)
			{
                AndroidToastUtil.Instance.MakeToast(e.ToString(), AndroidToastUtil.Duration.LENGTH_SHORT);
			}
			
		}

		/// <summary>
		/// Pause, Resume and Cancel forward to the native transfer and need a successfully built
		/// object.
		/// </summary>
		public void Pause()
		{
			if (bridgeObj == null)
				return;
			bridgeObj.Call("pause");
		}
		public void Resume()
		{
			if (bridgeObj == null)
				return;
			bridgeObj.Call("resume");
		}
		public void Cancel()
		{
			if (bridgeObj == null)
				return;
			bridgeObj.Call("cancel");
		}

		#endregion

		#region Callback API (Message)

		public class State
		{
			public const string DOWNLOAD_START = "DOWNLOAD_START";
			public const string DOWNLOAD_PROGRESS = "DOWNLOAD_PROGRESS";
			public const string DOWNLOAD_COMPLETED = "DOWNLOAD_COMPLETED";
		}


		public static void Bridge(string state, string args)
		{
			// Every callback is logged with its state and raw args before dispatch.
			UnityEngine.Debug.Log("-------------------------- ********************* S3Object Bridge: state = " + state + " args = " + args);
			// Args such as progress figures arrive as one unparsed string; states other than the
			// three download states fall through silently.
			switch (state)
			{
				case "DOWNLOAD_START":
					UIMessageDispatcher.Instance.SendMessage(UIMessageID.S3Object_DOWNLOAD_START, null, args);

					break;
				case "DOWNLOAD_PROGRESS":

					UIMessageDispatcher.Instance.SendMessage(UIMessageID.S3Object_DOWNLOAD_PROGRESS, null, args);
					break;
				case "DOWNLOAD_COMPLETED":
					UIMessageDispatcher.Instance.SendMessage(UIMessageID.S3Object_DOWNLOAD_COMPLETED, null, args);
					break;
			}


		}
		#endregion
	}
}
