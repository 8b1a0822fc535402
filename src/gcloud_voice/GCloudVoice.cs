using UnityEngine;

namespace gcloud_voice
{
	public class GCloudVoice
	{
		private static IGCloudVoice instance = null;

		public static IGCloudVoice GetEngine()
		{

			if (instance == null)
			{
				instance = new GCloudVoiceEngine ();

#if UNITY_EDITOR
#elif UNITY_IOS
#elif UNITY_ANDROID
				Debug.Log("GCloudVoice_C# API: Call java from c sharp before");
				AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject appContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
				AndroidJavaClass JavaClass = new AndroidJavaClass("com.tencent.gcloud.voice.GCloudVoiceEngine");
				AndroidJavaObject GVoiceInstance = JavaClass.CallStatic<AndroidJavaObject>("getInstance");
				//here will get the return value from java function
				GVoiceInstance.Call<int>("init", appContext, currentActivity);
				
				Debug.Log("GCloudVoice_C# API: Call java from c sharp after");
#endif
			}

			return instance;
		}
	}


}
