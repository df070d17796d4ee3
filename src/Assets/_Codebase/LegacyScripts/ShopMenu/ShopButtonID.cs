public enum ShopButtonID
{
    NONE,
    ChestShop,
    EggShop
}
