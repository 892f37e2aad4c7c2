namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Provides specific information about a drive containing PI archive files.
	/// </summary>
	public class PIArchiveDriveInfo
	{
		/// <summary>
		/// Both sizes are whole megabytes held as int and stored as given. Nothing here checks that
		/// SpaceFree does not exceed Size.
		/// </summary>
		internal PIArchiveDriveInfo(string letter, int spaceFree, int size)
		{
			// properties
			this.Letter = letter;
			this.SpaceFree = spaceFree;
			this.Size = size;
		}

		/// <summary>
		/// Gets the drive letter of the drive.
		/// </summary>
		public string Letter { get; }

		/// <summary>
		/// Gets the available space on the drive, in MB.
		/// </summary>
		public int SpaceFree { get; }

		/// <summary>
		/// Gets the total space on the drive, in MB.
		/// </summary>
		public int Size { get; }
	}
}
