/*
 * Settings asset, loaded as a resource singleton, that maps product keys to their in-app purchase
 * information; InAppPurchaseManager registers each entry with the store.
 */
using VelraVel.Common.Runtime.Attributes;
using VelraVel.Common.Runtime.Utils;
using UnityEngine;
using Rotorz.Extras.Collections;

[ResourceSingleton("Assets/Resources/Settings", false)]
public class InAppPurchaseSettings : ResourceSingleton<InAppPurchaseSettings> {
    [SerializeField] StringIAPProductInformationDictionary _productInformations;

    public StringIAPProductInformationDictionary ProductInformations {
        get { return _productInformations; }
        set { _productInformations = value; }
    }
}
