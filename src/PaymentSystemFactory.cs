/*
 * Returns the payment service component on a game object and picks the concrete class from the
 * configured partner kind. An existing AbstractPaymentService is reused unless replace is true. In
 * that case, as when none is present, a new component for the partner is added to the object.
 */
using UnityEngine;

public class PaymentSystemFactory
{
	public PaymentSystemFactory()
	{
	}

	public static IPaymentService CreatePaymentService(GameObject gameObject, IPurchaseCallback purchaseCallback, IntegrationCallback aCallback, string uid, bool replace = false)
	{
		// GetComponent finds the first AbstractPaymentService subclass on the object, and reusing
		// it only refreshes its integration callback.
		AbstractPaymentService service = gameObject.GetComponent<AbstractPaymentService>();
		if(service != null && !replace)
		{
			service.SetCallback(aCallback);
			return service;
		}		
		// Each listed partner kind maps to one component class, and any other value throws an
		// ArgumentException naming the kind. AddComponent does not remove an existing service, so
		// with replace the old and new components both stay on the object.
		switch(PartnerSetup.Parther)
		{
		case PartnerKind.None:
			service = gameObject.AddComponent<EmptyPaymentService>();
			break;
		case PartnerKind.Cheats:
			service = gameObject.AddComponent<CheatsPaymentService>();
			break;
		case PartnerKind.Facebook:
			service = gameObject.AddComponent<Facebook>();
			break;
		case PartnerKind.Soomla:
			service = gameObject.AddComponent<SoomlaPurchaseService>();
			break;
			case PartnerKind.Dalderio:
			service = gameObject.AddComponent<DalderioPaymentService>();
			break;
			case PartnerKind.Kongregate:
			service = gameObject.AddComponent<KongregatePaymentService>();
			break;
			case PartnerKind.Vk:
			service = gameObject.AddComponent<VKPaymentService>();
			break;
			case PartnerKind.Inbox:
			service = gameObject.AddComponent<InboxLvPaymentService>();
			break;
			case PartnerKind.Ok:
			service = gameObject.AddComponent<OdnoklassnikiRu>();
			break;
            case PartnerKind.Moimir:
			service = gameObject.AddComponent<MoimirRu>();
			break;
			case PartnerKind.Samsung:
			service = gameObject.AddComponent<SamsungPaymentService>();
			break;
			case PartnerKind.Nopay:
			service = gameObject.AddComponent<NopayPaymentService>();
			break;
			case PartnerKind.Fog:
			service = gameObject.AddComponent<FogPaymentService>();
			break;
			case PartnerKind.NotDoppler:
			service = gameObject.AddComponent<NotDoppler>();
			break;
		default:
			throw new System.ArgumentException("Cannot use " + PartnerSetup.Parther + " in unknown target");
		}
		return service;
	}
}
