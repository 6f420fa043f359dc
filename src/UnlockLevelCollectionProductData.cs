/*
 * Product whose effect unlocks the level collection whose unique id matches the configured id,
 * found by a linear search of LevelManager's collections.
 */
using UnityEngine;

[System.Serializable]
public class UnlockLevelCollectionProductData : BaseProductData {
    #region Inspector Member variables

    [SerializeField] private string _levelCollectionId;

    #endregion

    #region Properties

    public string LevelCollectionId {
        get { return _levelCollectionId; }
    }

    #endregion

    protected override void Consume() {
        LevelManager levelManager = LevelManager.Instance;
        foreach (LevelCollection levelCollection in levelManager.LevelCollections) {
            // Stops at the first match. If no collection matches, nothing is unlocked, yet
            // BaseProductData still raises the consumed event.
            if (levelCollection.UniqueId.Equals(_levelCollectionId)) {
                levelManager.UnlockLevelCollection(levelCollection);

                return;
            }
        }
    }
}
