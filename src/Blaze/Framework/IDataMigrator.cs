namespace Blaze.Framework
{
    /// <summary>
    /// Moves persistent data forward after an upgrade; Execute runs only when Detect returned true.
    /// </summary>
    public interface IDataMigrator
    {
        bool Detect();

        void Execute();
    }
}
