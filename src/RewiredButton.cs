/*
 * Touch button whose IsPressed follows pointer down and up. While enabled it is registered with
 * GameInputManager, and TouchInputController presses its ElementId when any button sharing that id
 * is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RewiredButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private int _elementId;

    public bool IsPressed { get; private set; }

    public int ElementId
    {
        get { return _elementId; }
    }

    private void OnEnable()
    {
        GameInputManager.Instance.AddButton(this);
    }

    private void OnDisable()
    {
        if (GameInputManager.Instance != null)
        {
            GameInputManager.Instance.RemoveButton(this);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        IsPressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        IsPressed = false;
    }
}
