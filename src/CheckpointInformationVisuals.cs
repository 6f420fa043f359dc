/*
 * Moves a delta label to a reached checkpoint and shows how far the current time is from the best
 * time. The label is white for a tie, red when slower and green when faster.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CheckpointInformationVisuals : MonoBehaviour {
    [SerializeField] private Text _deltaTimeText;
    [SerializeField] private RectTransform _deltaTimeCanvasRectTransform;

    public void UpdateCheckpointInformation(Component sender, CheckpointReachedEventArgs args) {
        if (args.IsFirstTime) {
            Debug.Log("No delta to calculate.");
            return;
        }

        // A positive delta means slower than the best: 12.30 current against 12.00 best shows
        // "+0.30s" in red.
        float delta = args.CurrentTime - args.BestTime;

        _deltaTimeCanvasRectTransform.position = args.Checkpoint.transform.position;
        // A difference under a thousandth of a second counts as equal.
        if (Math.Abs(delta) < 0.001f) {
            _deltaTimeText.color = Color.white;
        } else if (delta > 0.001f) {
            _deltaTimeText.color = Color.red;
        } else {
            _deltaTimeText.color = Color.green;
        }

        _deltaTimeText.text = string.Format("{0:+0.00;-0.00}s", delta);
    }
}
