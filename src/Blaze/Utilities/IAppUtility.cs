namespace Blaze.Utilities
{
    /// <summary>
    /// What the app asks of the platform it runs on.
    /// </summary>
    public interface IAppUtility
    {
        string GetClipboardText();

        void Install(string filePath);

        bool IsInstalled(string bundleId);

        void OpenUrl(string url);

        void SetClipboardText(string text);

        void Start(string bundleId);
    }
}
