/*
 * Holds one available-cash MoneyValue, starting at zero pence, exposed through read, overwrite and
 * add methods for IMoney and IMutableMoney.
 */
using UnityEngine;
using GameData;

public class Money : MonoBehaviour, IMoney, IMutableMoney
{
	GameData.MoneyValue m_currentAvailableCash = new GameData.MoneyValue();

	public GameData.MoneyValue GetCurrentAvailableCash()
	{
		return m_currentAvailableCash;
	}

	public void SetCurrentAvailableCash(GameData.MoneyValue newValue)
	{
		m_currentAvailableCash = newValue;
	}

	public void AddMoneyToAvailableCash(GameData.MoneyValue money)
	{
		m_currentAvailableCash += money;
	}
}
