using System;
using UnityEngine;
using VelraVel.Common.Runtime.Utils;

/// <summary>
/// The player's coins, kept in the player prefs.
/// </summary>
public class CurrencyManager : SingletonMonoBehaviour<CurrencyManager>
{
	private const string CurrencyKey = "currency";

	[SerializeField]
	private float _currencyMultiplier = 1;

	private int _currency;

	public event Action<int> OnCurrencyValueChanged;
	public event Action<float> OnCurrencyMultiplierChanged;

	public int Currency
	{
		get { return _currency; }
	}

	public string CurrencyText
	{
		get { return _currency.ToString(); }
	}

	public float CurrencyMultiplier
	{
		get { return _currencyMultiplier; }
	}

	protected override void Initialise()
	{
		_currency = PlayerPrefs.GetInt(CurrencyKey, 0);
	}

	/// <summary>
	/// Earned coins are multiplied by the currency multiplier.
	/// </summary>
	public void AddCurrency(int amount)
	{
		SetCurrency(_currency + (int)(amount * _currencyMultiplier), true);
	}

	/// <summary>
	/// False, and nothing spent, when the player has fewer coins than the amount.
	/// </summary>
	public bool SpendCurrency(int amount, bool save)
	{
		if (amount > _currency) {
			return false;
		}

		SetCurrency(_currency - amount, save);
		return true;
	}

	private void SetCurrency(int currency, bool save)
	{
		_currency = currency;
		if (save) {
			PlayerPrefs.SetInt(CurrencyKey, _currency);
			PlayerPrefs.Save();
		}

		OnCurrencyValueChanged?.Invoke(_currency);
	}
}
