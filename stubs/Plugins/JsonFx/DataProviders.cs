// Stand-in for JsonFx 1.4's IDataReader, IDataReaderProvider and DataWriterProvider, as src/JsonFx/Json/DataReaderProvider.cs uses them.
namespace JsonFx.Json
{
	public interface IDataReader
	{
		string ContentType { get; }
	}

	public interface IDataReaderProvider
	{
		IDataReader Find(string contentTypeHeader);
	}

	public class DataWriterProvider
	{
		// "application/json; charset=utf-8" gives "application/json".
		public static string ParseMediaType(string type)
		{
			return (type ?? string.Empty).Split(';')[0].Trim();
		}
	}
}
