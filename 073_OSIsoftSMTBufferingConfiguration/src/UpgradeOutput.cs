using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace OSIsoft.SMT.Buffering.Configuration
{
	/// <summary>
	/// One line of the upgrade report that the buffering upgrade writes beside pibufcfg.xml and
	/// that the report windows show.
	/// </summary>
	[Serializable]
	public class UpgradeOutput
	{
		/// <summary>
		/// Severity of a report line.
		/// </summary>
		public enum Statuses
		{
			Information,
			Warning,
			SevereWarning,
			Error,
			/// <summary>Nothing was upgraded.</summary>
			ErrorNoUpgrades,
			/// <summary>Only part was upgraded.</summary>
			ErrorSomeUpgrades
		}

		public Statuses Status { get; set; }

		public string Message { get; set; }

		public UpgradeOutput()
		{
		}

		public UpgradeOutput(Statuses status, string message)
		{
			this.Status = status;
			this.Message = message;
		}

		/// <summary>
		/// The upgrade report file, in the folder of the buffering configuration file.
		/// </summary>
		public static string GetFileName()
		{
			return Path.Combine(Path.GetDirectoryName(BufferingConfiguration.GetFileName()), "pibufssupgrade.xml");
		}

		/// <summary>
		/// Reads the report; throws when the file is missing or not a report.
		/// </summary>
		public static List<UpgradeOutput> ReadXML()
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			using (XmlReader reader = XmlReader.Create(GetFileName(), settings))
			{
				return (List<UpgradeOutput>)new XmlSerializer(typeof(List<UpgradeOutput>)).Deserialize(reader);
			}
		}

		/// <summary>
		/// Writes the report, replacing an earlier one. The folder must exist.
		/// </summary>
		public static void WriteXML(List<UpgradeOutput> outputs)
		{
			using (XmlTextWriter writer = new XmlTextWriter(GetFileName(), System.Text.Encoding.UTF8))
			{
				writer.Formatting = Formatting.Indented;
				new XmlSerializer(typeof(List<UpgradeOutput>)).Serialize(writer, outputs);
			}
		}

		/// <summary>
		/// Moves an existing report out of the way to the first free name
		/// pibufssupgrade_1.xml, pibufssupgrade_2.xml, ... so a new upgrade starts a new report.
		/// </summary>
		public static void RenameXML()
		{
			string file = GetFileName();
			string directory = Path.GetDirectoryName(file);
			string newFile;
			int i = 0;
			do
			{
				i++;
				newFile = Path.Combine(directory, string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(file), i, Path.GetExtension(file)));
			} while (File.Exists(newFile));

			File.Move(file, newFile);
		}
	}
}
