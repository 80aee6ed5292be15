using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Окно профиля пользователя.
/// </summary>
public class ProfilePanel : IngamePopup
{
	/// <summary>
	/// Отображение ника.
	/// </summary>
	public UILabel playerName;
	/// <summary>
	/// Отображение рубинов.
	/// </summary>
	public UILabel ruby;
	/// <summary>
	/// Кнопка покупки рубинов.
	/// </summary>
	public UIButton rubyButton;
	/// <summary>
	/// Отображение синхронизации.
	/// </summary>
	public UILabel sync;
	/// <summary>
	/// Кнопка логаута или логина.
	/// </summary>
	public UIButton syncButton;
	/// <summary>
	/// Отображение рейтинга.
	/// </summary>
	public UILabel rating;
	/// <summary>
	/// Кнопка показа экрана личных достижений.
	/// </summary>
	public UIButton ratingButton;
	/// <summary>
	/// Отображение жизней.
	/// </summary>
	public UILabel life;
	/// <summary>
	/// Таймер для жизней.
	/// </summary>
	public CountDown lifeTimer;
	/// <summary>
	/// Кнопка для вип аккаунта.
	/// </summary>
	public UIButton lifeButton;
	/// <summary>
	/// Панель для постройки лестницы кнопок.
	/// </summary>
	public Transform buttonPanel;
	/// <summary>
	/// Спрайт заголовка.
	/// </summary>
	public UISprite backgroundSprite;
	/// <summary>
	/// Ссылка на меню.
	/// </summary>
	MainMenu mainMenu;
	/// <summary>
	/// Донатная планка.
	/// </summary>
	public GameObject campaignBarPanel;
	/// <summary>
	/// Префаб баланса друзей.
	/// </summary>
	public CampaignBarSmall campaignBarSmallPrefab;
	/// <summary>
	/// Список доступных баланов на последнюю выбранную компанию.
	/// </summary>
	List<CampaignBarSmall> campaignBarList = new List<CampaignBarSmall>();
	/// <summary>
	/// Информация о игроке на сервере.
	/// </summary>
	PlayerInfoResponse playerInfo;
	/// <summary>
	/// Последняя выбранную кампания.
	/// </summary>
	Campaign lastCampaign;
	/// <summary>
	/// Email игрока.
	/// </summary>
	string playerEmail = string.Empty;

	/// <summary>
	/// Запуск нулевого таска.
	/// </summary>
	protected override void ManualStart()
	{
		// Resolves the menu once at start; the sync button handlers call it later and would throw
		// if no MainMenu exists in the scene.
		mainMenu = FindObjectOfType(typeof(MainMenu)) as MainMenu;		
	}

	internal void SetFriendInfo(FriendInfo newFriendInfo)
	{
	}

	/// <summary>
	/// Обновляет информацию в окне.
	/// </summary>
	public void UpdateData()
	{
		// Получить ссылку на рубины и жизни из профиля
		
		var profile = Session.LoadSave();
		// Remembered before the loop because building the bars passes the profile to each bar, and
		// the selection is restored below with ChangeCampaign.
		lastCampaign = profile.CurrentCampaign;

		// Counts the bars actually shown, giving each bar its row index and sizing the background.
		int i = 0;

		// перебираем донатные планки
		foreach (Campaign campaign in Enum.GetValues(typeof(Campaign)))
		{
			// проверяем, доступна ли она игроку и выводим на экран
			if (campaign != Campaign.DEFAULT &&
			    GlobalSetup.AllowedCampaigns.Contains(campaign) &&
			    !CampaignSetup.Campaigns[campaign].ComingSoon &&
			    profile.IsCampaignUnlocked(campaign))
			{
				// New bars are added on every call and the list is never cleared here, so calling
				// UpdateData twice stacks a second set of bars.
				var campaignBar = NGUITools.AddChild(campaignBarPanel, campaignBarSmallPrefab.gameObject).GetComponent<CampaignBarSmall>();
				campaignBar.SetCampaign(campaign, profile);
				campaignBar.SetPosition(i);
				campaignBarList.Add(campaignBar);
				i++;
			}
		}
		
		Debug.Log(profile);
		Debug.Log(lastCampaign);

		// Restores the campaign selected before the bars were built, so showing the panel leaves
		// the player's choice unchanged.
		profile.ChangeCampaign(lastCampaign);

		
		// The background grows 120 units per visible bar on a 290 base; with three unlocked
		// campaigns the height is 120 * 3 + 290 = 650.
		backgroundSprite.transform.localScale = new Vector3(380, 120 * i + 290, 0);
		
		UpdateRuby();
		UpdateSync();
		UpdateLives();
		
		// Placeholders stay until the server reply arrives; if it never arrives they remain "0"
		// and "-".
		rating.text = "[rank] 0";
		playerName.text = "-";

		// The reply arrives asynchronously and may come after the panel is closed; the nickname is
		// kept in PlayerPrefs under "PlayerName".
		Session.IntegrationService.RequestPlayerInfo(response =>
		{
			playerInfo = response;
			rating.text = "[rank] " + playerInfo.rating;
			var name = new PrefsString("PlayerName", playerInfo.nick);
			playerName.text = name;
		});
    }

	/// <summary>
	/// Обновляет кнопку рубинов.
	/// </summary>
	void UpdateRuby()
	{
		ruby.text = "[ruby] " + Session.IntegrationService.Get(WealthType.RUBIES);
		// Reassigning onClick replaces the previous handler, so repeated updates never stack
		// clicks; the payment window calls UpdateRuby back to refresh the balance.
		UIEventListener.Get(rubyButton.gameObject).onClick = delegate
		{
			GuiBase.OpenPaymentWindow(transform, UpdateRuby);
		};
	}

	/// <summary>
	/// Обновляет статус профиля - залогинут или нет.
	/// </summary>
	void UpdateSync()
	{
		// Authorized but not logged in means no account yet, so the button leads to the login
		// screen instead of logging out.
		if (!Session.IntegrationService.IsLoggedIn() && Session.IntegrationService.IsAuthorized()) //client has not created account
		{
			sync.text = "[unsync] [999999]Синхронизация[-]";
			UIEventListener.Get(syncButton.gameObject).onClick = delegate
			{
				Close();
				mainMenu.SetState(MainMenu.MainMenuState.Login);
			};
		}
		else //client has logged in
		{
			playerEmail = PlayerPrefs.GetString("login");
            sync.text = "[sync] " + playerEmail;
			UIEventListener.Get(syncButton.gameObject).onClick = delegate
			{
				Close();
				mainMenu.Logout();
			};
		}

	}
	
	/// <summary>
	/// Обновляет кнопку сердечек.
	/// </summary>
	void UpdateLives()
	{
		// Reassigned on each refresh so the popup's callback re-enters this method without adding
		// duplicate handlers.
		UIEventListener.Get(lifeButton.gameObject).onClick = delegate
		{
			GuiBase.ShowLifeAndVipPopup(transform, UpdateLives);
		};

		
		// Premium replaces the lives display entirely and hides the regeneration timer.
		if (Session.IntegrationService.HasEnchant(WealthType.PREMIUM_ACCOUNT))
		{
			life.text = "[vip] VIP Аккаунт";
			life.transform.localPosition = Vector3.zero;
			NGUITools.SetActive(lifeTimer.gameObject, false);
		}
		else
		{
			life.text = "[life] " + Session.IntegrationService.Get(WealthType.LIVES);
			// The timer runs only below the cap; at or above RubySetup.MaxLives nothing
			// regenerates.
			if (Session.IntegrationService.Get(WealthType.LIVES) < RubySetup.MaxLives)
			{
				NGUITools.SetActive(lifeTimer.gameObject, true);
				lifeTimer.SetTimer(Session.IntegrationService.GetNextWealthUpdateDelay(WealthType.LIVES), RubySetup.WealthUpdateTimeout);
				// On each tick the counter is refreshed and the timer is restarted for the next
				// life, until the cap is reached and UpdateLives hides it.
				lifeTimer.action = new Action(() =>
				{
					UpdateLives();
					lifeTimer.SetTimer(Session.IntegrationService.GetNextWealthUpdateDelay(WealthType.LIVES), RubySetup.WealthUpdateTimeout);
				});
			}
			else
				NGUITools.SetActive(lifeTimer.gameObject, false);
		}
	}
}
