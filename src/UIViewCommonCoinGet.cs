/*
 * Holds a mask and three FlyCoin references that a controller reads through View.
 */
using ui.framework;
using UnityEngine;

public class UIViewCommonCoinGet : UIViewBase
{
    public GameObject Mask;
    public FlyCoin CoinFly;
    public FlyCoin CashFly;
    public FlyCoin IngotFly;
}
