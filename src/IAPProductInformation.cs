/*
 * Serializable description of an in-app product: its Android and Apple store ids and its product
 * type, which defaults to consumable. The getters carry fsIgnore, so FullSerializer skips them.
 */
using FullSerializer;
using System;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;
using UnityEngine.Purchasing;

[Serializable]
public class IAPProductInformation : SerializableCustomData
{
    [SerializeField]
    private string _androidProductId = null;
    [SerializeField]
    private string _appleProductId = null;
    [SerializeField]
    private ProductType _productType = ProductType.Consumable;

    [fsIgnore]
    public string AndroidProductId => _androidProductId;

    [fsIgnore]
    public string AppleProductId => _appleProductId;

    [fsIgnore]
    public ProductType ProductType => _productType;
}
