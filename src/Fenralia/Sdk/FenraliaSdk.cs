using UnityEngine;

namespace Fenralia.Sdk
{
	/// <summary>
	/// Forwards each call to mSdkImp, which only Awake assigns, so calling any method before Awake
	/// runs throws a NullReferenceException.
	/// </summary>
	public class FenraliaSdk : MonoBehaviour, ISdkImp
	{
		private ISdkImp mSdkImp;

		/// <summary>
		/// SDK初始化
		/// </summary>
		public void Initialize(SdkParameters configs)
		{
			mSdkImp.Initialize(configs);
		}

		/// <summary>
		/// SDK激活
		/// </summary>
		public void Setup(SdkParameters configs)
		{
			mSdkImp.Setup(configs);
		}
		
		/// <summary>
		/// SDK登录
		/// </summary>
		public void Login(SdkParameters args)
		{
			mSdkImp.Login(args);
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
			mSdkImp.Pay(args);
		}

		/// <summary>
		/// 分享图片
		/// </summary>
		public void ShareImage(SdkParameters args)
		{
			mSdkImp.ShareImage(args);
		}

		/// <summary>
		/// 小游戏分享
		/// </summary>
		public void ShareMiniProgram(SdkParameters args)
		{
			mSdkImp.ShareMiniProgram(args);
		}

		/// <summary>
		/// 分享URL
		/// </summary>
		public void ShareUrl(SdkParameters args)
		{
			mSdkImp.ShareUrl(args);
		}

		/// <summary>
		/// 加载视频广告
		/// </summary>
		public void LoadRewardVideo(SdkParameters args)
		{
			mSdkImp.LoadRewardVideo(args);
		}

		/// <summary>
		/// 显示视频广告
		/// </summary>
		public void ShowRewardVideo(SdkParameters args)
		{
			mSdkImp.ShowRewardVideo(args);
		}

		private void Awake()
		{
			// Each component creates its own SdkImp: on Android the Java one, whose Initialize must
			// run before the other methods; elsewhere the editor one, which only logs.
			if (Application.platform == RuntimePlatform.Android)
			{
				mSdkImp = new Sdk.Android.SdkImp();
			}
			else
			{
				mSdkImp = new Sdk.EditorOnly.SdkImp();
			}
		}
	}
}
