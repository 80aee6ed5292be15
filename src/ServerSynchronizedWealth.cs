using System;
using System.Collections.Generic;

/// <summary>
/// The player's rubies, lives and premium flag, stored as protected ints so a tampered prefs entry
/// is caught on load. Lives never exceed RubySetup.MaxLives; the server's balances overwrite these
/// through IntegrationService.Set.
/// </summary>
public class ServerSynchronizedWealth : PlayerWealth
{
	public Dictionary<WealthType, pint> balances = new Dictionary<WealthType, pint>();
	public Dictionary<WealthType, pint> enchants = new Dictionary<WealthType, pint>();

	/// <summary>
	/// Starts at creation, so a fresh wealth owes no lives for the time before it existed.
	/// </summary>
	public DateTime LastHeartIncrease { get; set; } = DateTime.UtcNow;

	public int Get(WealthType type)
	{
		pint value;
		return balances.TryGetValue(type, out value) ? (int)value : 0;
	}

	public void Set(WealthType type, int amount)
	{
		balances[type] = type == WealthType.LIVES ? Math.Min(amount, RubySetup.MaxLives) : amount;
	}

	public bool Fits(WealthType type, int value)
	{
		return Get(type) >= value;
	}

	/// <summary>
	/// Refuses zero, negative and unaffordable amounts, leaving the balance unchanged.
	/// </summary>
	public bool Consume(WealthType type, int value, TransactionType txType)
	{
		if (value <= 0 || !Fits(type, value))
			return false;
		Set(type, Get(type) - value);
		return true;
	}

	public void AddLocally(WealthType type, int amount, TransactionType txType)
	{
		Set(type, Get(type) + amount);
	}

	public void GiveEnchant(WealthType type)
	{
		enchants[type] = 1;
	}

	public void RemoveEnchant(WealthType type)
	{
		enchants.Remove(type);
	}

	public bool HasEnchant(WealthType type)
	{
		pint value;
		return enchants.TryGetValue(type, out value) && value > 0;
	}
}
