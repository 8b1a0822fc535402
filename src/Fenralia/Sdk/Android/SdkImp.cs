/*
 * Forwards each SDK request to static methods of a Java class through Unity's JNI bridge. Every
 * call first turns its SdkParameters into a new android.os.Bundle of string extras via getBundle,
 * then passes that Bundle as the only argument. Initialize creates the Java object the other calls
 * use, so it must run first. Logout forwards nothing.
 */
using UnityEngine;

namespace Fenralia.Sdk.Android
{
	/// <summary>
	/// Android平台SDK接口实现
	/// </summary>
	public class SdkImp : ISdkImp
	{
		// SdkFacade类
		private AndroidJavaObject mSdk;

		/// <summary>
		/// SDK构造函数
		/// </summary>
		public SdkImp()
		{
		}

		/// <summary>
		/// SDK初始化
		/// </summary>
		public void Initialize(SdkParameters configs)
		{
			AndroidJavaObject bundle = getBundle(configs);
			// Only this object's class matters below, since every later call is CallStatic; until
			// this line runs, mSdk is null and the other methods throw.
			mSdk = new AndroidJavaObject("com.fenralia.sdk.SdkFacade");
			mSdk.CallStatic("init", bundle);
		}

		/// <summary>
		/// SDK激活
		/// </summary>
		public void Setup(SdkParameters configs)
		{
			AndroidJavaObject bundle = getBundle(configs);
			mSdk.CallStatic("setup", bundle);
		}

		/// <summary>
		/// SDK登录
		/// </summary>
		public void Login(SdkParameters args)
		{
			AndroidJavaObject bundle = getBundle(args);
			mSdk.CallStatic("login", bundle);
		}

		/// <summary>
		/// SDK登出
		/// </summary>
		public void Logout(SdkParameters args)
		{
		}

		/// <summary>
		/// 支付
		/// </summary>
		public void Pay(SdkParameters args)
		{
			AndroidJavaObject bundle = getBundle(args);
			mSdk.CallStatic("pay", bundle);
		}

		/// <summary>
		/// 分享图片
		/// </summary>
		public void ShareImage(SdkParameters args)
		{
			AndroidJavaObject bundle = getBundle(args);
			mSdk.CallStatic("shareImage", bundle);
		}

		/// <summary>
		/// 小游戏分享
		/// </summary>
		public void ShareMiniProgram(SdkParameters args)
		{
			AndroidJavaObject bundle = getBundle(args);
			mSdk.CallStatic("shareMiniProgram", bundle);
		}

		/// <summary>
		/// 分享URL
		/// </summary>
		public void ShareUrl(SdkParameters args)
		{
			AndroidJavaObject bundle = getBundle(args);
			mSdk.CallStatic("shareUrl", bundle);
		}

		/// <summary>
		/// 加载视频广告
		/// </summary>
		public void LoadRewardVideo(SdkParameters args)
		{
			AndroidJavaObject bundle = getBundle(args);
			mSdk.CallStatic("loadRewardVideo", bundle);
		}

		/// <summary>
		/// 显示视频广告
		/// </summary>
		public void ShowRewardVideo(SdkParameters args)
		{
			AndroidJavaObject bundle = getBundle(args);
			mSdk.CallStatic("showRewardVideo", bundle);
		}

		/// <summary>
		/// Copies every entry as a string extra, so values reach Java as strings; an empty
		/// dictionary yields an empty Bundle.
		/// </summary>
		private static AndroidJavaObject getBundle(SdkParameters args)
		{
			AndroidJavaObject bundle = new AndroidJavaObject("android.os.Bundle");
			// Keys are unique in the dictionary, so no putString overwrites another.
			foreach (var keyToValue in args)
			{
				bundle.Call("putString", keyToValue.Key, keyToValue.Value);
			}
			return bundle;
		}
	}
}
