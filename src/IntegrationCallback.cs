/// <summary>
/// Receives sign-in, wealth and payment-system events: IntegrationService from the payment
/// service, the current screen from IntegrationService.
/// </summary>
public interface IntegrationCallback
{
	void OnLoginFailed(string message);
	void OnConnectionFailed(string errorMessage);
	void OnAuthorizationSuccessSaveReady();
	void OnRubiesChanged();
	void OnLoadFromBackup();
	void OnFriendsReceived();
	void OnPaymentSystemInit();
}
