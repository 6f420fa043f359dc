/*
 * Adds its serialized currency amount when its product is completed.
 */
using UnityEngine;

public class AddCurrencyAction : BaseFrameworkAction
{
	[SerializeField]
	private int _amount;

	public override void CompleteAction()
	{
		CurrencyManager.Instance.AddCurrency(_amount);
	}
}
