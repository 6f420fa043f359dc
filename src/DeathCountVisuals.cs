/*
 * Shows the stored death count for the selected level, read from LevelDeathCount each time the
 * level id changes.
 */
using VelraVel.Common.Runtime.Utils;
using UnityEngine;

public class DeathCountVisuals : LevelInformation {
    [SerializeField] private TextField _textField;

    protected override void UpdateLevelId(string levelId) {
        _levelId = levelId;
        LevelDeathCount data = new LevelDeathCount(_levelId);

        if (_textField != null) {
            _textField.text = data.Data.ToString();
        }
    }
}
