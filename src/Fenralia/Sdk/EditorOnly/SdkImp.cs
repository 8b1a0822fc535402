using UnityEngine;

namespace Fenralia.Sdk.EditorOnly
{
	/// <summary>
	/// 编辑器下SDK接口实现
	/// </summary>
	public class SdkImp : ISdkImp
	{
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
			// Editor calls only log the method name. The parameters are ignored and nothing is
			// passed to native code.
			Debug.Log("[SdkImp]Initialize");
		}

		/// <summary>
		/// SDK激活
		/// </summary>
		public void Setup(SdkParameters configs)
		{
		}

		/// <summary>
		/// SDK登录
		/// </summary>
		public void Login(SdkParameters args)
		{
			Debug.Log("[SdkImp]Login");
		}

		/// <summary>
		/// SDK登出
		/// </summary>
		public void Logout(SdkParameters args)
		{
			// This Logout logs its name, while Setup here does nothing and logs nothing.
			Debug.Log("[SdkImp]Logout");
		}

		/// <summary>
		/// 支付
		/// </summary>
		public void Pay(SdkParameters args)
		{
			Debug.Log("[SdkImp]Pay");
		}

		/// <summary>
		/// 分享图片
		/// </summary>
		public void ShareImage(SdkParameters args)
		{
			Debug.Log("[SdkImp]ShareImage");
		}

		/// <summary>
		/// 小游戏分享
		/// </summary>
		public void ShareMiniProgram(SdkParameters args)
		{
			Debug.Log("[SdkImp]ShareMiniProgram");
		}

		/// <summary>
		/// 分享URL
		/// </summary>
		public void ShareUrl(SdkParameters args)
		{
			Debug.Log("[SdkImp]ShareUrl");
		}

		/// <summary>
		/// 加载视频广告
		/// </summary>
		public void LoadRewardVideo(SdkParameters args)
		{
			Debug.Log("[SdkImp]LoadRewardVideo");
		}

		/// <summary>
		/// 显示视频广告
		/// </summary>
		public void ShowRewardVideo(SdkParameters args)
		{
			Debug.Log("[SdkImp]ShowRewardVideo");
		}
	}
}
