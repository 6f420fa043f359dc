/*
 * Singleton that passes on-screen touch buttons to the TouchInputController on the same GameObject
 * and exposes Rewired player 0. Buttons register here from their OnEnable and unregister in
 * OnDisable. Each call is forwarded to the controller, or ignored when no controller reference is
 * set.
 */
using UnityEngine;
using VelraVel.Common.Runtime.Utils;
using Rewired;

[RequireComponent(typeof(TouchInputController))]
public class GameInputManager : SingletonMonoBehaviour<GameInputManager>
{
    [SerializeField]
    private TouchInputController _touchInputController = null;
    
    private Player _player;

    public Player MainPlayer
    {
        get { return _player; }
    }

    protected override void Initialise()
    {
        // Player 0 is the same Rewired player whose tagged custom controller TouchInputController
        // writes to.
        _player = ReInput.players.GetPlayer(0);
    }

    private void Reset()
    {
        // Reset and OnValidate are editor callbacks. They fill the reference from this GameObject,
        // where RequireComponent keeps one present.
        InitializeSerializedFields();
    }

    private void OnValidate()
    {
        InitializeSerializedFields();
    }

    private void InitializeSerializedFields()
    {
        if (_touchInputController == null)
        {
            _touchInputController = GetComponent<TouchInputController>();
        }
    }

    public void AddAxisButton(RewiredAxisButton button)
    {
        if (_touchInputController == null)
        {
            return;
        }

        _touchInputController.AddAxisButton(button);
    }

    public void RemoveAxisButton(RewiredAxisButton button)
    {
        if (_touchInputController == null)
        {
            return;
        }

        _touchInputController.RemoveAxisButton(button);
    }

    public void AddButton(RewiredButton button)
    {
        if (_touchInputController == null)
        {
            return;
        }

        _touchInputController.AddButton(button);
    }

    public void RemoveButton(RewiredButton button)
    {
        if (_touchInputController == null)
        {
            return;
        }

        _touchInputController.RemoveButton(button);
    }
}
