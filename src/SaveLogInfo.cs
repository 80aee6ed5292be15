/// <summary>
/// One saved-progress log entry with a description, save hash, creation time as a long and format
/// number, plus a readable ToString.
/// </summary>
public class SaveLogInfo
{
		public string description;
		public string saveHash;
		public long createdAt;
		public int format;
	
		public override string ToString()
		{
			return string.Format("Description: {0}, SaveHash: {1}, CreatedAt: {2}, Format: {3}", description, saveHash, createdAt, format);
		}
}
