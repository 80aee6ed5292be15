using System;
using UnityEngine;

/// <summary>
/// Base for store-driven platforms: restores lives on a timer locally instead of through a server.
/// </summary>
public abstract class StandalonePaymentService : AbstractPaymentService
{
	protected StandalonePaymentService(){
	}

	/// <summary>
	/// Keeps the life timer in step with the life count: it is cleared at the maximum and restarted
	/// when a life is gained by the timer or spent from a full stock.
	/// </summary>
	public override void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType) {
		//Таймер для восстановления жизней
		if (type == WealthType.LIVES) {
			// Checked first, so a timer income that reaches the maximum clears the timer instead
			// of restarting it.
			if (newValue == RubySetup.MaxLives) {
				//Перезапускаем таймер, если мы достигли максимального количества жизней
				Session.IntegrationService.SetSecondsTilNextIncome(WealthType.LIVES,0L);
			}else if (txType == TransactionType.LifeIncomeByTimer || // ИЛИ списание жизни, и выше или равно максимуму
					 (txType == TransactionType.SpendLife && (newValue - delta) >= RubySetup.MaxLives) ) {
				//Запускаем таймер, если это таймер или списание больше максимального кол-ва жизней
				Session.IntegrationService.SetSecondsTilNextIncome(WealthType.LIVES,RubySetup.LifeIncomeDelay);
				Session.IntegrationService.LastHeartIncrease = DateTime.UtcNow;
			}
		}
	}

	//Пользовательские реализации socials
	public override void ShareCollectArtifact(Artifact artifact) {
		throw new NotImplementedException();
	}
	
	public override void ShareWin(int starsCount, DifficultyLevel difficultyLevel) {
		throw new NotImplementedException();
	}

	public override void ShareUpgrade(BuildingKind kind,int level) {
		throw new NotImplementedException();
	}
	
	public override void ShareUnlock(BuildingKind kind) {
		throw new NotImplementedException();
	}
	
	public override void ShareUpgrade(MonsterKind kind,int level) {
		throw new NotImplementedException();
	}
	
	public override void ShareUnlock(MonsterKind kind) {
		throw new NotImplementedException();
	}
	
	public override void ShareUpgrade(SpellKind kind,int level) {
		throw new NotImplementedException();
	}
	
	public override void ShareUnlock(SpellKind kind) {
		throw new NotImplementedException();
	}
	
	public override void ShareLevelUp(int level) {
		throw new NotImplementedException();
	}

	/// <summary>
	/// Ruby amount per pack; the values must match the VirtualCurrencyPack amounts. Any other type,
	/// including premium_account, throws.
	/// </summary>
	internal static int GetRubyCountFromType(ItemType type) {
		switch (type) {
			case ItemType.purchase_100_rubies:
				return 100;
			case ItemType.purchase_250_rubies:
				return 250;
			case ItemType.purchase_750_rubies:
				return 750;
			case ItemType.purchase_2000_rubies:
				return 2000;
			case ItemType.purchase_30_rubies:
				return 30;
			case ItemType.purchase_55_rubies:
				return 55;
			case ItemType.purchase_120_rubies:
				return 120;
			case ItemType.purchase_260_rubies:
				return 260;
			case ItemType.purchase_700_rubies:
				return 700;
			case ItemType.purchase_1500_rubies:
				return 1500;
			default:
				throw new ArgumentOutOfRangeException("type:"+type);
		}
	}

	/// <summary>
	/// Credits lives earned while the game was closed. Example with a 600 s delay and 1500 s
	/// elapsed: 2 lives are added and the next comes in 600 - 1500 % 600 = 300 s.
	/// </summary>
	public override void Init (IPurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, string userid)
	{
		base.Init (anPurchaseCallback, aCallback, userid);
		
		DateTime dt = DateTime.UtcNow;
		TimeSpan timeSpan = dt.Subtract(Session.IntegrationService.LastHeartIncrease);
		Debug.LogWarning("Timespan: "+timeSpan.ToString());
		// Integer division drops the part of a period not yet finished; that remainder is kept
		// further down.
		int heartsToAdd = (int) (timeSpan.TotalSeconds / RubySetup.LifeIncomeDelay);
		int currentHearts = Session.IntegrationService.Get(WealthType.LIVES);
		int resultHearts = currentHearts+heartsToAdd;
		if (heartsToAdd > 0) {
			Debug.LogWarning("Adding: "+heartsToAdd+" lives");
			Session.IntegrationService.AddLocally(WealthType.LIVES,heartsToAdd,TransactionType.LifeIncomeByTimer);
		}
		// resultHearts can go over MaxLives, as the added count is not capped here.
		if (resultHearts >= RubySetup.MaxLives) {
			//Если достигли максимума жизней, в LastHeartIncrease ставим текущее время
			Session.IntegrationService.LastHeartIncrease = dt;
		}else{
			//Но если жизнь не была полностью восстановлена, то выставляем оставшийся счетчик
			Session.IntegrationService.SetSecondsTilNextIncome(WealthType.LIVES,((long)(RubySetup.LifeIncomeDelay - timeSpan.TotalSeconds % RubySetup.LifeIncomeDelay)));
		}
	}

}
