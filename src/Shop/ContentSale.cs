using System.Collections;

namespace Shop
{
    /// <summary>
    /// The sale bundle tab; once marked for reload (when the shop hides), its next reload sets its cells again from the
    /// table.
    /// </summary>
    public class ContentSale : ContentShopTab
    {
        private bool isReload;

        public void SetReload(bool isReload)
        {
            this.isReload = isReload;
        }

        public override void SetData(IList list)
        {
            isReload = false;
            base.SetData(list);
        }

        public override void ReloadData()
        {
            if (isReload)
            {
                SetData(dataList);
                return;
            }
            base.ReloadData();
        }
    }
}
