/*
 * Ribbon kinds for a shop tab button: none, event, hot or mileage.
 */
using UnityEngine;


namespace Assets.Script.Common
{
    public enum ShopTabbuttonRibbonType
    {
        None,
        Event,
        Hot,
        Mileage
    }
}
