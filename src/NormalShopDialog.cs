/*
 * Declares a ShopDialog subclass that adds no members of its own.
 */
using UnityEngine;

public class NormalShopDialog : ShopDialog
{
}
