using UnityEngine;

/// <summary>
/// Shows a new text on its field and plays its effect state.
/// </summary>
public class TextUpdateEffect : MonoBehaviour
{
	[SerializeField]
	private TextField _textField;
	[SerializeField]
	private Animator _animator;
	[SerializeField]
	private string _effectStateName = "Update";

	public void UpdateText(string text)
	{
		_textField.text = text;

		if (_animator != null) {
			_animator.Play(_effectStateName);
		}
	}
}
