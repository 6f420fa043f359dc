/*
 * Touch button that drives one half of a Rewired axis, ramping its value rather than jumping.
 * While pressed, each input source update moves Value toward 1 or -1 at the digital axis
 * sensitivity; when released, gravity pulls it back to 0. TouchInputController sums the Value of
 * all buttons sharing an ElementId into that axis.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class RewiredAxisButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private int _elementId;
    [SerializeField]
    private AxisRange _axisRange;

    private bool _isPressed = false;
    private float _value;
    
    private float _axisGravity;
    private float _axisSensitivity;

    public int ElementId
    {
        get { return _elementId; }
    }

    public AxisRange AxisRange
    {
        get { return _axisRange; }
    }

    public float Value
    {
        get { return _value; }
        // Clamped to 0..1 for Positive and -1..0 for Negative; any other range throws, so only
        // those two ranges may be configured.
        private set
        {
            switch (_axisRange)
            {
                case AxisRange.Positive:
                    _value = Mathf.Clamp(value, 0f, 1f);
                    break;
                case AxisRange.Negative:
                    _value = Mathf.Clamp(value, -1f, 0f);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }

    private void OnEnable()
    {
        GameInputManager.Instance.AddAxisButton(this);
        
        // Sensitivity and gravity come from Rewired input behavior 0 of player 0 and are read
        // again on each enable.
        var behaviour = ReInput.mapping.GetInputBehavior(0, 0);
        _axisGravity = behaviour.digitalAxisGravity;
        _axisSensitivity = behaviour.digitalAxisSensitivity;

        ReInput.InputSourceUpdateEvent += ReInputOnInputSourceUpdateEvent;
    }

    private void OnDisable()
    {
        if (GameInputManager.Instance != null)
        {
            GameInputManager.Instance.RemoveAxisButton(this);
        }

        ReInput.InputSourceUpdateEvent -= ReInputOnInputSourceUpdateEvent;
    }

    private void ReInputOnInputSourceUpdateEvent()
    {
        if (_isPressed)
        {
            if (_axisRange == AxisRange.Positive)
            {
                // Example: sensitivity 3 and unscaled delta 0.1 add 0.3 per update, so Value reads
                // 0.3, 0.6, 0.9, then clamps at 1.
                Value += _axisSensitivity * ReInput.time.unscaledDeltaTime;
            }
            else if (_axisRange == AxisRange.Negative)
            {
                Value -= _axisSensitivity * ReInput.time.unscaledDeltaTime;
            }
        }
        else
        {
            if (_axisRange == AxisRange.Positive)
            {
                Value -= _axisGravity * ReInput.time.unscaledDeltaTime;
            }
            else if (_axisRange == AxisRange.Negative)
            {
                Value += _axisGravity * ReInput.time.unscaledDeltaTime;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _isPressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _isPressed = false;
    }
}
