namespace Data
{
    /// <summary>
    /// A part of the player's save: it is reset by InitData and filled from a loaded copy by InsertData.
    /// Holds no saved members of its own.
    /// </summary>
    public abstract class IChildrenData
    {
        public virtual void InitData()
        {
        }

        public virtual void InsertData(IChildrenData data)
        {
        }

        public virtual void RefreshData()
        {
        }
    }
}
