/*
 * Byte-backed shop kinds starting from Normal at zero; Shop aliases Normal.
 */
using UnityEngine;

    public enum ShopType : byte
    {
        Normal,
        BlackMarket,
        Guild,
        Cash,
        Enchant,
        AncientPiece,
        Artifact,
        Shop = Normal,
    }
