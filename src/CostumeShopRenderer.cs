/*
 * A shop renderer variant that adds references to a preview texture, a question button and a class
 * button, but no behaviour of its own.
 */
using Assets.Script.Engine;
using ServerLibrary;
using UnityEngine;

public class CostumeShopRenderer : ShopRenderer
{
    [SerializeField] UITextureLoaderFromAssetBundle m_prevButtonTexture;
    [SerializeField] GameObject m_questionButton;
    [SerializeField] GameObject m_classButton;
}
