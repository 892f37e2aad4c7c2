/*
 * Reads update manager signup statistics from a PI server and turns them into one object per
 * producer and consumer signup pair. Get chooses the request by server version. When
 * Is390OrGreater is false, the server returns a list of per-signup tables, and the table
 * constructor reads each one. Otherwise the server returns one table of encoded columns, which
 * Parse decodes with ReadPIArray and ReadPIString and joins by position. Get, Parse and
 * ReadPIArray are iterators, so the server call, the decoding and any exceptions happen only when
 * the caller enumerates the result. The handle, query and result stay open until that enumeration
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Text;

using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Provides the total accumulation of update manager statistics for a particular consumer and producer signup pair.
	/// </summary>
	public class PIUpdateManagerSignupStatistic
	{
		/// <summary>
		/// Parse calls this with one value taken from each column at the same position.
		/// </summary>
		private PIUpdateManagerSignupStatistic(string producer, string consumer, int qualifier, int flag, ulong pending)
		{
			this.Producer = producer;
			this.Consumer = consumer;
			this.Qualifier = qualifier;
			this.Flag = flag;
			this.Pending = pending;
		}

		/// <summary>
		/// Reads one row in the per-signup table format; keys not listed are ignored, and a missing
		/// key leaves its property at null or zero. Values go through Convert, so a value that
		/// cannot become an int or ulong throws.
		/// </summary>
		private PIUpdateManagerSignupStatistic(VariantTable stat)
		{
			foreach (KeyValuePair<string, object> statPair in stat)
			{
				switch (statPair.Key)
				{
					case "pr":
						this.Producer = statPair.Value.ToString();
						break;

					case "co":
						this.Consumer = statPair.Value.ToString();
						break;

					case "qu":
						this.Qualifier = Convert.ToInt32(statPair.Value);
						break;

					case "fl":
						this.Flag = Convert.ToInt32(statPair.Value);
						break;

					case "pe":
						this.Pending = Convert.ToUInt64(statPair.Value);
						break;

					default:
						break;
				}
			}
		}

		/// <summary>
		/// The producer name.
		/// </summary>
		public string Producer { get; }

		/// <summary>
		/// The consumer name.
		/// </summary>
		public string Consumer { get; }

		/// <summary>
		/// The qualifier for the consumer-producer registration.
		/// </summary>
		public int Qualifier { get; }

		/// <summary>
		/// The flag for the consumer-producer registration.
		/// </summary>
		public int Flag { get; }

		/// <summary>
		/// The number of updates pending for the consumer.
		/// </summary>
		public ulong Pending { get; }

		/// <summary>
		/// Each key of the column table holds a byte array that encodes a whole column, and the
		/// columns are then matched row by row.
		/// </summary>
		private static IEnumerable<PIUpdateManagerSignupStatistic> Parse(IVariantTable objectResults)
		{
			IEnumerable<string> producer = null;
			IEnumerable<string> consumer = null;
			IEnumerable<int> qualifier = null;
			IEnumerable<int> flag = null;
			IEnumerable<ulong> pending = null;

			foreach (KeyValuePair<string, object> statPair in objectResults)
			{
				switch (statPair.Key)
				{
					case "pr":
						producer = ReadPIArray<string>((byte[])statPair.Value);
						break;

					case "co":
						consumer = ReadPIArray<string>((byte[])statPair.Value);
						break;

					case "qu":
						qualifier = ReadPIArray<int>((byte[])statPair.Value);
						break;

					case "fl":
						flag = ReadPIArray<int>((byte[])statPair.Value);
						break;

					case "pe":
						pending = ReadPIArray<ulong>((byte[])statPair.Value);
						break;

					default:
						break;
				}
			}

			// All five columns are required; a missing one fails the whole call instead of
			// yielding partial rows.
			if (producer == null || consumer == null || flag == null || qualifier == null || pending == null)
			{
				throw new PIException("Unable to retrieve all update manager statistics summary attributes.");
			}

			using (IEnumerator<string> prodEnum = producer.GetEnumerator())
			using (IEnumerator<string> conEnum = consumer.GetEnumerator())
			using (IEnumerator<int> flagEnum = flag.GetEnumerator())
			using (IEnumerator<int> qualEnum = qualifier.GetEnumerator())
			using (IEnumerator<ulong> pendEnum = pending.GetEnumerator())
			{
				// The producer column sets the row count: with three producers, three rows are
				// built, each taking the next value from every other column.
				while (prodEnum.MoveNext())
				{
					bool movedNext;

					movedNext = conEnum.MoveNext();
					movedNext = flagEnum.MoveNext();
					movedNext = qualEnum.MoveNext();
					movedNext = pendEnum.MoveNext();

					yield return new PIUpdateManagerSignupStatistic(
						prodEnum.Current,
						conEnum.Current,
						qualEnum.Current,
						flagEnum.Current,
						pendEnum.Current);
				}
			}
		}

		/// <summary>
		/// The consumer and producer filters are sent as given under SignupsForCons and
		/// SignupsForProd.
		/// </summary>
		internal static IEnumerable<PIUpdateManagerSignupStatistic> Get(ClientChannel clientChannel, string consumerFilter, string producerFilter)
		{
			using (OperationHandle handle = new OperationHandle(clientChannel, PIObjectType.User, true))
			using (VariantTable query = new VariantTable())
			{
				// The request key must match the key read back below, so both places test the same
				// version check.
				query.Add(
					clientChannel.ServerVersion.Is390OrGreater()
						? "Signups2"
						: "Signups", true);

				query.Add("SignupsForCons", consumerFilter);
				query.Add("SignupsForProd", producerFilter);

				IVariantTable result;
				ServiceOperationFactory.Operations.GetUpdateManagerStatistics(handle, query, out result);

				using (result)
				{
					// The error is checked inside the using block so that result is disposed when
					// the error is thrown.
					if (handle.Error != null)
					{
						throw handle.Error;
					}

					if (!clientChannel.ServerVersion.Is390OrGreater())
					{
						IEnumerable<object> objResults;
						if (!result.TryGetValue("Signups", out objResults))
						{
							throw new PIException("Unable to retrieve update manager signup statistics details. The returned data is corrupted.");
						}

						// Each row table is disposed only after the caller has taken the row built
						// from it.
						foreach (VariantTable stat in objResults)
						{
							yield return new PIUpdateManagerSignupStatistic(stat);

							stat.Dispose();
						}
					}
					else
					{
						IVariantTable objectResults;
						if (!result.TryGetValue("Signups2", out objectResults))
						{
							throw new PIException("Unable to retrieve update manager signup statistics details.");
						}

						foreach (PIUpdateManagerSignupStatistic stat in Parse(objectResults))
						{
							yield return stat;
						}

						objectResults.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// The layout is a 4-byte count, four skipped bytes, then the elements packed end to end.
		/// An int takes 4 bytes, a long or ulong takes 8, and a string carries a length prefix. Any
		/// other type throws NotSupportedException on the first element, and a count of zero yields
		/// nothing.
		/// </summary>
		private static IEnumerable<T> ReadPIArray<T>(byte[] data)
		{
			// The bytes are reversed before BitConverter reads them, so on a little-endian host
			// they are read most significant first: 00 00 00 02 gives 2.
			byte[] sizeData = new byte[] { data[0], data[1], data[2], data[3] };
			Array.Reverse(sizeData);
			uint size = BitConverter.ToUInt32(sizeData, 0);

			// The offset is shared across elements, and each read advances it by the bytes it
			// consumed.
			uint offset = 8;
			for (uint i = 1; i <= size; i++)
			{
				if (typeof(T) == typeof(string))
				{
					yield return (T)Convert.ChangeType(ReadPIString(data, ref offset), typeof(T));
				}
				else if (typeof(T) == typeof(int))
				{
					byte[] intData = new byte[4];
					for (int j = 0; j < 4; intData.SetValue(data[offset++], j++));
					Array.Reverse(intData);
					yield return (T)Convert.ChangeType(BitConverter.ToInt32(intData, 0), typeof(T));
				}
				else if (typeof(T) == typeof(long))
				{
					byte[] longData = new byte[8];
					for (int j = 0; j < 8; longData.SetValue(data[offset++], j++));
					Array.Reverse(longData);
					yield return (T)Convert.ChangeType(BitConverter.ToInt64(longData, 0), typeof(T));
				}
				else if (typeof(T) == typeof(ulong))
				{
					byte[] ulongData = new byte[8];
					for (int j = 0; j < 8; ulongData.SetValue(data[offset++], j++));
					Array.Reverse(ulongData);
					yield return (T)Convert.ChangeType(BitConverter.ToUInt64(ulongData, 0), typeof(T));
				}
				else
				{
					throw new NotSupportedException();
				}
			}
		}

		/// <summary>
		/// Reads one length-prefixed ASCII string at offset and leaves offset on the byte just
		/// after it.
		/// </summary>
		private static string ReadPIString(byte[] data, ref uint offset)
		{
			byte firstChar = data[offset];
			byte[] stringLengthData = new byte[4];

			offset++;

			uint stringLength;
			// 0xBF also has its high bit set, so it must be tested before the two-byte case; it is
			// followed by a four-byte length read most significant first, making five prefix bytes
			// in all.
			if (firstChar == '\u00bf')
			{
				stringLengthData[0] = data[offset++];
				stringLengthData[1] = data[offset++];
				stringLengthData[2] = data[offset++];
				stringLengthData[3] = data[offset];

				Array.Reverse(stringLengthData);

				stringLength = (uint)BitConverter.ToUInt32(stringLengthData, 0);

				offset++;
			}
			else if ((firstChar & 128) != 0)
			{
				// With the high bit set, the length spans two bytes: the low six bits of the first
				// byte are the high part, so 0x81 0x2C gives (1 << 8) | 44 = 300.
				byte secondChar = data[offset];
				stringLength = (uint)(((firstChar & 63) << 8) | secondChar);

				offset++;
			}
			else
			{
				// Otherwise the byte itself is the length, from 0 to 127, and a zero length gives
				// an empty string.
				stringLength = firstChar;
			}

			// The length array is reused as the text buffer, and reading past the end of data
			// throws IndexOutOfRangeException.
			stringLengthData = new byte[stringLength];
			for (uint j = 0; j < stringLength; j++)
			{
				stringLengthData[j] = data[offset + j];
			}

			offset += stringLength;

			// Encoding.ASCII replaces bytes above 127 with '?'.
			return Encoding.ASCII.GetString(stringLengthData);
		}
	}
}
