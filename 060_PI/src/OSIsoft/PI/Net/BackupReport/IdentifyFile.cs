using System;
using System.Collections.Generic;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net.BackupReport
{
	/// <summary>
	/// PI Server backup file
	/// </summary>
	public class IdentifyFile
	{
		/// <summary>
		/// Constructor
		/// </summary>
		private IdentifyFile()
		{
		}

		/// <summary>
		/// Exact path of the backup file
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Name of the backup component
		/// </summary>
		public string Component { get; private set; }

		/// <summary>
		/// Time of last backup of the file
		/// </summary>
		public DateTime? LastBackup { get; private set; }

		/// <summary>
		/// Supports last backup or not
		/// </summary>
		public bool IsLastBackupSupported { get; private set; }

		/// <summary>
		/// Time file was last modified
		/// </summary>
		public DateTime LastModified { get; private set; }

		/// <summary>
		/// File size
		/// </summary>
		public long Size { get; private set; }

		/// <summary>
		/// Parse IdentifyFile variant table
		/// </summary>
		/// <param name="variantTable">
		/// IdentifyFile variant table with file name as the key and the component name followed by the last
		/// backup time stamp as the value
		/// </param>
		/// <returns>
		/// IDFiles list
		/// </returns>
		internal static IReadOnlyList<IdentifyFile> Parse(VariantTable variantTable)
		{
			var fileList = new List<IdentifyFile>();
			foreach (var file in variantTable)
			{
				// The key is the file path and each value must be a nested table; unset fields
				// keep their defaults, with Size 0, LastModified at DateTime's minimum value and
				// IsLastBackupSupported false.
				var data = new IdentifyFile {Name = file.Key};

				var fileTable = (VariantTable) file.Value;
				foreach (var item in fileTable)
				{
					switch (item.Key)
					{
						case "ComponentName":
							data.Component = item.Value.ToString();
							break;
						case "LastBackup":
							// LastBackup can arrive as a marker string or as a DateTime, and only
							// the DateTime form sets a timestamp.
							if (item.Value is string)
							{
								var v = item.Value.ToString();
								switch (v)
								{
									case "Unsupported":
										// Don't store anything
										data.IsLastBackupSupported = false;
										// This continue jumps to the next attribute, in effect the
										// same as the break in the other cases.
										continue;
									case "Null":
										// Don't store anything
										data.IsLastBackupSupported = true;
										break;
									default:
										ExecutionTrace.TraceWarning($"{nameof(IdentifyFile)} {nameof(Parse)}", $"Unknown LastBackup attribute value found: {item.Value}");
										data.IsLastBackupSupported = true;
										break;
								}
							}
							else
							{
								data.IsLastBackupSupported = true;
								if (item.Value is DateTime)
								{
									var lb = (DateTime) item.Value;
									// The start of PI time is used as a placeholder for "never
									// backed up", so it is left null instead of being stored as a
									// real date.
									if (lb != PIConstants.BeginningOfPiTime)
									{
										data.LastBackup = lb;
									}
								}
							}

							break;
						case "LastModified":
							if (item.Value is DateTime)
							{
								// A LastModified value that is not a DateTime is ignored silently,
								// without a warning.
								data.LastModified = (DateTime) item.Value;
							}

							break;
						case "SizeInBytes":
							// The value is converted through its string form, so a value that is
							// not numeric throws FormatException and an overflowing one throws
							// OverflowException, which ends the whole parse.
							data.Size = Convert.ToInt64(item.Value.ToString());
							break;
						default:
							ExecutionTrace.TraceWarning($"{nameof(IdentifyFile)} {nameof(Parse)}", $"Unknown {nameof(IdentifyFile)} attribute found: {item.Key}");
							break;
					}
				}

				fileList.Add(data);
			}

			return fileList;
		}
	}
}
