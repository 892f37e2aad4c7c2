// Stand-in for the Windows directory object picker and the Windows calls around it (ole32
// CoCreateInstance/ReleaseStgMedium, user32 RegisterClipboardFormat, kernel32 GlobalLock/Unlock,
// activeds ADsOpenObject) that the ADPicker of 033 and of 050 use; compiled into OSIsoft.SMT.Controls
// (033) and, with AFUI_DIRECTORY_PICKER defined, into OSIsoft.AF.UI (050) in place of those calls,
// which do not exist here. The picker is a typed account dialog: the account
// typed as "DOMAIN\name" (or "name") comes back as a selection list laid out as the Windows picker
// lays it out (DS_SELECTION_LIST), so ADPicker reads it as written. Each account has a SID, the same
// each time for the same name; its path carries that SID where a scope asks for SID paths.
#if AFUI_DIRECTORY_PICKER
namespace OSIsoft.AF.UI.ActiveDirectory
#else
namespace OSIsoft.SMT.Controls
#endif
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Security.Cryptography;
	using System.Text;
	using System.Windows.Forms;

	internal static class UnmanagedCode
	{
		private static readonly Guid PickerClass = new Guid("17d6ccd8-3b7b-11d2-b9e0-00c04fd8dbf7");

		/// <summary>The accounts given a SID here, by SID.</summary>
		private static readonly Dictionary<string, string> AccountsBySid = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// The SID of the account DOMAIN\name: a domain SID (S-1-5-21 and three numbers) from the
		/// domain, a relative ID from the name, both from the name's digest, so the same each time.
		/// </summary>
		internal static string AccountSid(string domain, string name)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] d = md5.ComputeHash(Encoding.UTF8.GetBytes(domain.ToUpperInvariant()));
				byte[] n = md5.ComputeHash(Encoding.UTF8.GetBytes(name.ToUpperInvariant()));
				string sid = string.Format("S-1-5-21-{0}-{1}-{2}-{3}", BitConverter.ToUInt32(d, 0), BitConverter.ToUInt32(d, 4),
					BitConverter.ToUInt32(d, 8), 1000 + BitConverter.ToUInt32(n, 0) % 1000000);
				lock (AccountsBySid)
					AccountsBySid[sid] = domain + "\\" + name;
				return sid;
			}
		}

		/// <summary>The account DOMAIN\name given <paramref name="sid"/> here, or null.</summary>
		internal static string AccountName(string sid)
		{
			string name;
			lock (AccountsBySid)
				return AccountsBySid.TryGetValue(sid, out name) ? name : null;
		}

		/// <summary>The id of a named clipboard format (the same name gives the same id).</summary>
		public static int RegisterClipboardFormat(string lpszFormat)
		{
			return DataFormats.GetFormat(lpszFormat).Id;
		}

		/// <summary>Creates the object picker; no other class is known here.</summary>
		public static object CoCreateInstance(ref Guid clsid, object punkOuter, int context, ref Guid iid)
		{
			if (clsid != PickerClass)
				throw new COMException("Class not registered: " + clsid, unchecked((int)0x80040154));
			return new AccountPicker();
		}

		public static IntPtr GlobalLock(IntPtr hMem)
		{
			return hMem;
		}

		public static int GlobalUnlock(IntPtr hMem)
		{
			return 0;
		}

		/// <summary>Frees a selection list: the strings of each entry, then the block.</summary>
		public static void ReleaseStgMedium(ref stgMedium medium)
		{
			if (medium.hGlobal == IntPtr.Zero)
				return;
			int size = IntPtr.Size;
			int items = Marshal.ReadInt32(medium.hGlobal);
			for (int i = 0; i < items; i++)
			{
				for (int field = 0; field < 4; field++)
					Marshal.FreeHGlobal(Marshal.ReadIntPtr(medium.hGlobal, 8 + field * size + i * 6 * size));
			}
			Marshal.FreeHGlobal(medium.hGlobal);
			medium.hGlobal = IntPtr.Zero;
		}

		/// <summary>No directory service is here to open objects from.</summary>
		public static void ADsOpenObject(string lpszPath, string UserName, string Password, int dwReserved, ref Guid refIID, out object ppObject)
		{
			throw new COMException("No directory service to open " + lpszPath, unchecked((int)0x80004005));
		}

		public static Guid IID_IADs
		{
			get { return new Guid("fd8256d0-fd15-11ce-abc4-02608c9e7553"); }
		}
	}

	/// <summary>The object picker: asks for an account name.</summary>
	internal sealed class AccountPicker : IDSObjectPicker
	{
		private const int WantSidPath = 0x10;

		private string targetComputer = "";
		private bool wantSidPath;

		/// <summary>Takes the target computer and whether a scope asks for SID paths (its flScope, after cbSize and flType).</summary>
		public void Initialize(ref dsopInitInfo InitInfo)
		{
			targetComputer = InitInfo.pwzTargetComputer ?? "";
			wantSidPath = false;
			for (int i = 0; i < InitInfo.cDsScopeInfos && InitInfo.aDsScopeInfos != IntPtr.Zero; i++)
				wantSidPath |= (Marshal.ReadInt32(InitInfo.aDsScopeInfos, i * Marshal.ReadInt32(InitInfo.aDsScopeInfos) + 8) & WantSidPath) != 0;
		}

		public void InvokeDialog(IntPtr hwndParent, ref IDataObject ppdoSelection)
		{
			ppdoSelection = null;
			using (Form form = new Form())
			{
				form.Text = "Select User or Group";
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterParent;
				form.ClientSize = new Size(360, 86);
				form.MinimizeBox = form.MaximizeBox = false;
				Label label = new Label { Text = "Account (DOMAIN\\name):", Location = new Point(8, 12), Size = new Size(140, 20) };
				TextBox account = new TextBox { Name = "account", Location = new Point(150, 9), Size = new Size(200, 20) };
				Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(194, 50), Size = new Size(75, 24) };
				Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(275, 50), Size = new Size(75, 24) };
				form.Controls.AddRange(new Control[] { label, account, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				if (form.ShowDialog() == DialogResult.OK && account.Text.Trim().Length > 0)
					ppdoSelection = new AccountSelection(account.Text.Trim(), targetComputer, wantSidPath);
			}
		}
	}

	/// <summary>The account picked, handed out as a selection list in global memory.</summary>
	internal sealed class AccountSelection : IDataObject
	{
		private readonly string domain;
		private readonly string name;
		private readonly string path;

		internal AccountSelection(string account, string targetComputer, bool wantSidPath)
		{
			int slash = account.IndexOf('\\');
			domain = slash > 0 ? account.Substring(0, slash) : (targetComputer.Length > 0 ? targetComputer : Environment.MachineName);
			name = slash > 0 ? account.Substring(slash + 1) : account;
			path = "WinNT://" + domain + "/" + name;
			if (wantSidPath)
			{
				System.Security.Principal.SecurityIdentifier sid = new System.Security.Principal.SecurityIdentifier(UnmanagedCode.AccountSid(domain, name));
				byte[] binary = new byte[sid.BinaryLength];
				sid.GetBinaryForm(binary, 0);
				path = "LDAP://<SID=" + BitConverter.ToString(binary).Replace("-", "") + ">";
			}
		}

		/// <summary>
		/// One entry: its name, ADsPath ("WinNT://DOMAIN/name", or "LDAP://&lt;SID=...&gt;" with the SID's
		/// bytes in hex), class ("user"), user principal name, no fetched attributes and no scope
		/// type, after a header of two counts.
		/// </summary>
		public void GetData(ref formatetc pFormatc, ref stgMedium pStg)
		{
			int size = IntPtr.Size;
			IntPtr block = Marshal.AllocHGlobal(8 + 6 * size);
			Marshal.WriteInt32(block, 0, 1);
			Marshal.WriteInt32(block, 4, 0);
			string[] fields = { name, path, "user", name + "@" + domain };
			for (int i = 0; i < fields.Length; i++)
				Marshal.WriteIntPtr(block, 8 + i * size, Marshal.StringToHGlobalUni(fields[i]));
			Marshal.WriteIntPtr(block, 8 + 4 * size, IntPtr.Zero);
			Marshal.WriteIntPtr(block, 8 + 5 * size, IntPtr.Zero);
			pStg.tymed = 1;
			pStg.hGlobal = block;
			pStg.pUnk = IntPtr.Zero;
		}
#if AFUI_DIRECTORY_PICKER

		// 050 declares the whole OLE IDataObject; the selection is only read through GetData, so the
		// rest answers as a read-only, single-format data object does.
		private const int E_NOTIMPL = unchecked((int)0x80004001);
		private const int DV_E_FORMATETC = unchecked((int)0x80040064);
		private const int OLE_E_ADVISENOTSUPPORTED = unchecked((int)0x80040003);

		public void GetDataHere(ref formatetc pFormatc, ref stgMedium pStg)
		{
			Marshal.ThrowExceptionForHR(DV_E_FORMATETC);
		}

		public void QueryGetData(ref formatetc pFormatc)
		{
		}

		public void GetCanonicalFormatEtc(ref formatetc pFormatcIn, ref formatetc pFormatcOut)
		{
			pFormatcOut = pFormatcIn;
		}

		public void SetData(ref formatetc pFormatc, ref stgMedium pStg, bool fRelease)
		{
			Marshal.ThrowExceptionForHR(E_NOTIMPL);
		}

		public void EnumFormatEtc(int dwDirection, ref IntPtr ppEnumFormat)
		{
			Marshal.ThrowExceptionForHR(E_NOTIMPL);
		}

		public void DAdvise(ref formatetc pFormat, int advf, ref IntPtr pAdvSink, ref int pdfConnection)
		{
			Marshal.ThrowExceptionForHR(OLE_E_ADVISENOTSUPPORTED);
		}

		public void DUnadvise(int dwConnection)
		{
			Marshal.ThrowExceptionForHR(OLE_E_ADVISENOTSUPPORTED);
		}

		public void EnumDAdvise(ref IntPtr ppEnumAdvise)
		{
			Marshal.ThrowExceptionForHR(OLE_E_ADVISENOTSUPPORTED);
		}
#endif
	}
}
