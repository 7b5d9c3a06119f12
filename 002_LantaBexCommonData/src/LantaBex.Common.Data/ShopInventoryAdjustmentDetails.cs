/*
 * Holds one line of an inventory adjustment as plain properties: an item code plus its current and
 * new price, quantity and value. Nothing here computes or checks these values.
 */
namespace LantaBex.Common.Data
{
    #region ShopInventoryAdjustmentDetails Class Region

    public class ShopInventoryAdjustmentDetails
    {

        #region Auto Generated Values

		public string ItemUserCode { get; set; }
		public decimal CurrPrice { get; set; }
		public decimal CurrQuantity { get; set; }
		public decimal CurrValue { get; set; }
		public decimal NewPrice { get; set; }
		public decimal NewQuantity { get; set; }
		public decimal NewValue { get; set; }

        #endregion

        public ShopInventoryAdjustmentDetails()
        {

        }
	}
	#endregion ShopInventoryAdjustmentDetails Class Region
}
