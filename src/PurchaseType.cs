/*
 * Byte-backed payment kinds; GEM, GemUse, PurchaseCash and Invalid alias Gem, Cash and None (8).
 */
using UnityEngine;

public enum PurchaseType : byte
{
    Gold,
    Gem,
    Cash,
    HonorPoint,
    Free,
    GuildPoint,
    Akkad,
    GuildGold,

	None, 
	Mail,
	GemStone,
	Meister,
	GEM = Gem,
	GemUse = Gem,
	PurchaseCash = Cash,
	Invalid = None,
}
