/*
 * Indexes data readers by content type, ignoring case, and finds one from a Content-Type header
 * after parsing out its media type.
 */
using System;
using System.Collections.Generic;

namespace JsonFx.Json
{
	public class DataReaderProvider : IDataReaderProvider
	{
		private readonly IDictionary<string, IDataReader> ReadersByMime = new Dictionary<string, IDataReader>(StringComparer.OrdinalIgnoreCase);

		public DataReaderProvider(IEnumerable<IDataReader> readers)
		{
			if (readers != null)
			{
				foreach (IDataReader reader in readers)
				{
					if (!String.IsNullOrEmpty(reader.ContentType))
					{
						// A later reader with the same content type replaces the earlier one;
						// readers without a content type are skipped.
						this.ReadersByMime[reader.ContentType] = reader;
					}
				}
			}
		}

		public IDataReader Find(string contentTypeHeader)
		{
			string mimetype = DataWriterProvider.ParseMediaType(contentTypeHeader);
			// Returns null when no reader is registered for the media type.
			if (!this.ReadersByMime.ContainsKey(mimetype))
			{
				return null;
			}

			return this.ReadersByMime[mimetype];
		}
	}
}
