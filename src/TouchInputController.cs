/*
 * Feeds Rewired's touch custom controller from on-screen buttons and, optionally, the
 * accelerometer. Buttons register by element id through GameInputManager. On every Rewired input
 * source update, each registered axis id receives the sum of its buttons' values, and each button
 * id is pressed if any of its buttons is held. Registrations live only while this component is
 * enabled and are dropped in OnDisable.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;

public class TouchInputController : MonoBehaviour
{
    private bool _isUsingGyro = false;
    
    private CustomController _customController;
    
    private Dictionary<int, List<RewiredAxisButton>> _axisButtons;
    private Dictionary<int, List<RewiredButton>> _buttons;

    private void OnEnable()
    {
        // Tilt steering is used only on mobile when the use-gyro preference is 1; the preference
        // is read on each enable.
        _isUsingGyro = Application.isMobilePlatform && PlayerPrefs.GetInt("use-gyro", 0) == 1;
        
        // Looks up player 0's custom controller tagged touch-controller, which every value below
        // is written to.
        _customController = ReInput.players.GetPlayer(0).controllers.GetControllerWithTag<CustomController>("touch-controller");
        
        ReInput.InputSourceUpdateEvent += ReInputOnInputSourceUpdateEvent;
    }

    private void OnDisable()
    {
        if (_axisButtons != null)
        {
            _axisButtons.Clear();
            _axisButtons = null;
        }

        if (_buttons != null)
        {
            _buttons.Clear();
            _buttons = null;
        }

        ReInput.InputSourceUpdateEvent -= ReInputOnInputSourceUpdateEvent;
    }

    private void ReInputOnInputSourceUpdateEvent()
    {
        if (_isUsingGyro)
        {
            // Accelerometer x goes to axis id 1; an axis button registered with id 1 overwrites
            // it, since button sums are written afterwards.
            _customController.SetAxisValueById(1, Input.acceleration.x);
        }
        
        if (_axisButtons != null)
        {
            foreach (var buttons in _axisButtons)
            {
                // Example: buttons on one id with Values -0.6 and 0.4 set that axis to -0.2. An id
                // whose list was emptied by removal stays in the map and still gets 0 each update.
                _customController.SetAxisValueById(buttons.Key, buttons.Value.Sum(button => button.Value));
            }
        }

        if (_buttons != null)
        {
            foreach (var buttons in _buttons)
            {
                var isPressed = false;
                foreach (var rewiredButton in buttons.Value)
                {
                    if (!rewiredButton.IsPressed)
                    {
                        continue;
                    }

                    isPressed = true;
                    break;
                }

                // Any held button presses the id; an empty list writes false.
                _customController.SetButtonValueById(buttons.Key, isPressed);
            }
        }
    }

    public void AddAxisButton(RewiredAxisButton button)
    {
        if (_axisButtons == null)
        {
            // The first registration creates the map; later ones append to the id's list and
            // ignore a button already present.
            _axisButtons = new Dictionary<int, List<RewiredAxisButton>>{{button.ElementId, new List<RewiredAxisButton>{button}}};
            return;
        }

        if (_axisButtons.ContainsKey(button.ElementId))
        {
            if (!_axisButtons[button.ElementId].Contains(button))
            {
                _axisButtons[button.ElementId].Add(button);
            }
        }
        else
        {
            _axisButtons.Add(button.ElementId, new List<RewiredAxisButton>{button});
        }
    }

    public void RemoveAxisButton(RewiredAxisButton button)
    {
        if (_axisButtons == null)
        {
            return;
        }
        
        if (!_axisButtons.ContainsKey(button.ElementId))
        {
            return;
        }

        _axisButtons[button.ElementId].Remove(button);
    }
    
    public void AddButton(RewiredButton button)
    {
        if (_buttons == null)
        {
            _buttons = new Dictionary<int, List<RewiredButton>>{{button.ElementId, new List<RewiredButton>{button}}};
            return;
        }

        if (_buttons.ContainsKey(button.ElementId))
        {
            if (!_buttons[button.ElementId].Contains(button))
            {
                _buttons[button.ElementId].Add(button);
            }
        }
        else
        {
            _buttons.Add(button.ElementId, new List<RewiredButton>{button});
        }
    }

    public void RemoveButton(RewiredButton button)
    {
        if (_buttons == null)
        {
            return;
        }
        
        if (!_buttons.ContainsKey(button.ElementId))
        {
            return;
        }

        _buttons[button.ElementId].Remove(button);
    }
}
