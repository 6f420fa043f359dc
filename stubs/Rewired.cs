// Stand-in for Rewired, the input system: one player (0) with a custom controller tagged
// "touch-controller" whose element ids are the action ids. Each frame it raises InputSourceUpdateEvent,
// then reads the controller's buttons and axes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum AxisRange { Full, Positive, Negative }

    public static class ReInput
    {
        public static event Action InputSourceUpdateEvent;

        public static PlayerHelper players { get; private set; } = new PlayerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();
        public static TimeHelper time { get; } = new TimeHelper();

        internal static void Update()
        {
            InputSourceUpdateEvent?.Invoke();
            players.Player.Update();
        }

        internal static void Reset()
        {
            InputSourceUpdateEvent = null;
            players = new PlayerHelper();
        }

        public class PlayerHelper
        {
            internal readonly Player Player = new Player();

            public Player GetPlayer(int playerId) => playerId == 0 ? Player : null;
        }

        public class MappingHelper
        {
            /// <summary>
            /// Gives the same fixed values whatever the ids; Rewired returns the behavior
            /// configured for that player and id.
            /// </summary>
            public InputBehavior GetInputBehavior(int playerId, int behaviorId) => new InputBehavior();
        }

        public class TimeHelper
        {
            public float unscaledDeltaTime => Time.unscaledDeltaTime;
        }
    }

    public class InputBehavior
    {
        public float digitalAxisGravity => 3;
        public float digitalAxisSensitivity => 3;
    }

    public class Controller { }

    public class CustomController : Controller
    {
        internal readonly Dictionary<int, float> Axes = new Dictionary<int, float>();
        internal readonly Dictionary<int, bool> Buttons = new Dictionary<int, bool>();

        public void SetAxisValueById(int elementId, float value) => Axes[elementId] = value;
        public void SetButtonValueById(int elementId, bool value) => Buttons[elementId] = value;
    }

    public class Player
    {
        private const float DoublePressTime = 0.3f;
        private readonly CustomController _touchController = new CustomController();
        private readonly HashSet<int> _held = new HashSet<int>();
        private readonly HashSet<int> _down = new HashSet<int>();
        private readonly HashSet<int> _doublePressDown = new HashSet<int>();
        private readonly Dictionary<int, float> _lastPress = new Dictionary<int, float>();
        private float _time;

        public ControllerHelper controllers => new ControllerHelper(this);

        public bool GetButtonDown(int actionId) => _down.Contains(actionId);
        public bool GetButtonDoublePressDown(int actionId) => _doublePressDown.Contains(actionId);
        /// <summary>
        /// Reads the touch controller's raw value under the action id; Rewired maps controller
        /// elements to actions through the player's maps.
        /// </summary>
        public float GetAxis(int actionId) => _touchController.Axes.TryGetValue(actionId, out var value) ? value : 0;

        internal void Update()
        {
            _time += Time.unscaledDeltaTime;
            _down.Clear();
            _doublePressDown.Clear();
            foreach (var button in _touchController.Buttons) {
                if (!button.Value) {
                    _held.Remove(button.Key);
                } else if (_held.Add(button.Key)) {
                    _down.Add(button.Key);
                    if (_lastPress.TryGetValue(button.Key, out var last) && _time - last <= DoublePressTime) {
                        _doublePressDown.Add(button.Key);
                    }
                    _lastPress[button.Key] = _time;
                }
            }
        }

        public class ControllerHelper
        {
            private readonly Player _player;

            internal ControllerHelper(Player player) { _player = player; }

            /// <summary>
            /// Only this one tag resolves in this stub; Rewired finds any of the player's
            /// controllers that carries the tag.
            /// </summary>
            public T GetControllerWithTag<T>(string tag) where T : Controller => tag == "touch-controller" ? _player._touchController as T : null;
        }
    }
}
