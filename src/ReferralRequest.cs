	/// <summary>
	/// Request to "integration/referral" carrying a single uid.
	/// </summary>
	public class ReferralRequest : Request 
	{
		public string uid;
		
		public ReferralRequest(string uid) 
		{
			this.uid = uid;
		}
		
		public override string url
		{
			get { return "integration/referral"; }
			
		}
	}
