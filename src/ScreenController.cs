using System.Collections.Generic;
using Rewired;
using UnityEngine;

/// <summary>
/// Shows one screen at a time; the screens shown before are kept so that each can be gone back to.
/// </summary>
public class ScreenController : MonoBehaviour
{
	[SerializeField]
	private BaseScreen[] _screens;

	protected Player _playerInput;
	protected ScreenIndex _currentScreenIndex;

	private readonly Stack<ScreenIndex> _previousScreens = new Stack<ScreenIndex>();

	private void Awake()
	{
		_playerInput = GameInputManager.Instance.MainPlayer;
	}

	protected virtual void Start()
	{
		for (var i = 0; i < _screens.Length; i++) {
			if ((ScreenIndex)i == ScreenIndex.InGame) {
				_screens[i].Show();
			} else {
				_screens[i].Hide();
			}
		}
		_currentScreenIndex = ScreenIndex.InGame;
	}

	/// <summary>
	/// The back button (action 8) goes back to the previous screen.
	/// </summary>
	protected virtual void Update()
	{
		if (_playerInput.GetButtonDown(8)) {
			ShowPreviousScreen();
		}
	}

	public void ShowScreen(ScreenIndex screenIndex)
	{
		_previousScreens.Push(_currentScreenIndex);
		SetScreen(screenIndex);
	}

	public void ShowPreviousScreen()
	{
		if (_previousScreens.Count > 0) {
			SetScreen(_previousScreens.Pop());
		}
	}

	private void SetScreen(ScreenIndex screenIndex)
	{
		_screens[(int)_currentScreenIndex].Hide();
		_currentScreenIndex = screenIndex;
		_screens[(int)screenIndex].Show();
	}
}
