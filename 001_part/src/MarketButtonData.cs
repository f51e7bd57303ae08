/*
 * Serializable description of one market button: title, amount, price, purchase tier, texture,
 * entity, item and type names, bonus text, and whether it is an in-app purchase item, with
 * defaults for new instances.
 */
using UnityEngine;
using System;

[Serializable]
public class MarketButtonData
{
    public string sTitle = "ButtonName";
    public int nItemAmount = 0;
    public float fCost = 0.99f;
    public PurchaseTiers Tier = PurchaseTiers.Aether_125;
    public eTextureList theTexture = eTextureList.Gear;
    public eEntity eEntity = eEntity.None;
    public string sItem = "Item";
    public string sTexture = "Texture";
    public bool bIsIAPItem = true;
    public string sIAPString = String.Empty;
    public bool bFeatured = true;
    public string sType = "Building";
    public string sBonus = "% Bonus";
}
