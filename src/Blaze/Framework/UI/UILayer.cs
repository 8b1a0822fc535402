/*
 * Base class for a UI layer that can belong to one group. The group handles bringing it to front
 * and removing it, and subclasses react through OnGroupChange and OnDestroy.
 */
namespace Blaze.Framework.UI
{
    public abstract class UILayer
    {
        private UILayerGroup mGroup;

        public abstract bool IsActive { get; set; }

        public abstract bool IsVisible { get; set; }

        public abstract int Order { get; internal set; }

        internal UILayerGroup Group
        {
            get { return mGroup; }
            set
            {
                // Assigning the same group again returns early, so OnGroupChange only runs on a
                // real change, with the old and new values.
                if (mGroup == value)
                {
                    return;
                }

                var oldValue = mGroup;
                mGroup = value;
                OnGroupChange(oldValue, value);
            }
        }

        public void BringToFront()
        {
            if (Group == null)
            {
                return;
            }

            Group.BringToFront(this);
        }

        public void Destroy()
        {
            // The layer leaves its group before OnDestroy runs. Subclass cleanup therefore happens
            // after the group has dropped it.
            if (Group != null)
            {
                Group.Remove(this);
            }

            OnDestroy();
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnGroupChange(UILayerGroup oldValue, UILayerGroup newValue)
        {
        }
    }
}
