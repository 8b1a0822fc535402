/*
 * Declares the ten calls one platform's SDK binding supplies, from setup through login, payment,
 * sharing and reward videos; each takes one SdkParameters and returns nothing.
 */
namespace Fenralia.Sdk
{
	/// <summary>
	/// One platform's SDK calls.
	/// </summary>
	public interface ISdkImp
	{
		void Initialize(SdkParameters configs);

		void Setup(SdkParameters configs);

		void Login(SdkParameters args);

		void Logout(SdkParameters args);

		void Pay(SdkParameters args);

		void ShareImage(SdkParameters args);

		void ShareMiniProgram(SdkParameters args);

		void ShareUrl(SdkParameters args);

		void LoadRewardVideo(SdkParameters args);

		void ShowRewardVideo(SdkParameters args);
	}
}
