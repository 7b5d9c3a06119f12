/*
 * The three shop types a shop's settings can name, as upper-case codes.
 */
namespace LantaBex.Common.Utilities
{
    //ShopType of Main.ShopSettings
    public static class ShopTypesConstants
    {
        public static readonly string
          SHOP_TYPE_AGROVET = "AGROVET",
          SHOP_TYPE_AI = "AI",
          SHOP_TYPE_HAY_AND_FOLIGE = "HAY_AND_FOLIGE";
    }
}
