/*
 * Wraps the Windows directory object picker COM dialog as a WinForms CommonDialog that lets a user
 * choose directory objects, users by default. Both constructors fill two scope records and the
 * init options in managed memory. The public properties edit those records and raise a flag so
 * that the next RunDialog re-initializes the picker. RunDialog creates the COM object once, copies
 * the scopes into a reusable unmanaged buffer and calls Initialize only when the flag is set. It
 * then shows the dialog and reads the returned selection list into ReturnValues in the shape
 * ReturnFormat chooses, and Dispose frees the unmanaged buffer.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using PISDK;

namespace OSIsoft.SMT.Controls
{
	//
	//
	// Active Directory User Object Picker
	//
	//

	/// <summary>
	/// Provides users ability to select from a Windows Active Directory
	/// </summary>
	public class ADPicker : System.Windows.Forms.CommonDialog
	{
		/// <summary>
		/// Name passed to RegisterClipboardFormat; the id it yields is the format requested from
		/// the data object the dialog returns.
		/// </summary>
		private const string		CFSTR_DSOP_DS_SELECTION_LIST = "CFSTR_DSOP_DS_SELECTION_LIST";

		#region Private Members

		private System.ComponentModel.Container components;

		/// <summary>
		/// Init options handed to Initialize; its scope pointer only becomes valid after RunDialog
		/// has filled m_ArrayPointer.
		/// </summary>
		dsopInitInfo				m_Options;
		/// <summary>
		/// Two scope records: ScopeType, ScopeFormat and the two filter properties edit index 0,
		/// and the Default* properties edit index 1.
		/// </summary>
		dsopScopeInitInfo[]			m_Scope;
		/// <summary>
		/// Unmanaged copy of m_Scope, allocated by the first RunDialog, reused afterwards and freed
		/// in Dispose; zero means it is not yet allocated.
		/// </summary>
		IntPtr						m_ArrayPointer;
		/// <summary>
		/// Length of m_Scope and of the unmanaged buffer; the allocation, copy and destroy loops
		/// are all sized by it.
		/// </summary>
		static int					ScopeInfoCount = 2;

		/// <summary>
		/// Set by the constructors, by Reset and by every option setter except ReturnFormat;
		/// RunDialog calls Initialize only while it is true, so option changes take effect on the
		/// next dialog.
		/// </summary>
		bool						m_MustInit;
		/// <summary>
		/// Created lazily by the first RunDialog and kept for later calls.
		/// </summary>
		IDSObjectPicker				m_Picker;
		/// <summary>
		/// Registered clipboard format id; it stays 0 when construction runs in design mode.
		/// </summary>
		int							m_Clipboard;
		/// <summary>
		/// Selection results of the last RunDialog, null when nothing was read.
		/// </summary>
		object[]					m_dsObject;

		/// <summary>
		/// Chooses which field of each selection RunDialog stores; it is read only while results
		/// are parsed.
		/// </summary>
		adPickerReturnFormat		m_ReturnFormat;

		#endregion

		#region Constructors

		/// <summary>
		/// Create an instance of the AD User Picker
		/// </summary>
		public ADPicker ( IContainer container ) 
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add ( this );
			InitializeComponent();

			//
			// Setup variables
			//
			m_MustInit					= true;
			m_ReturnFormat				= adPickerReturnFormat.Name;

			//
			// Setup options
			//
			m_Options.cbSize						= Marshal.SizeOf ( m_Options );
			// The count tells the picker to read two records from aDsScopeInfos, so both scopes
			// below must be filled.
			m_Options.cDsScopeInfos					= ScopeInfoCount;
			m_Options.cAttributesToFetch			= 0;
			m_Options.apwzAttributeNames			= null;
			m_Scope									= new dsopScopeInitInfo [ScopeInfoCount];

			m_Scope[0].cbSize						= Marshal.SizeOf ( typeof ( dsopScopeInitInfo ) );
			m_Scope[0].pwzADZPath					= null;
			m_Scope[0].pwzDcName					= null;
			m_Scope[0].hr							= IntPtr.Zero;
			m_Scope[0].flType						= (int)(adPickerScopeType.TargetComputer|adPickerScopeType.UplevelJoinedDomain);
			m_Scope[0].flScope						= (int)adPickerScopeFormat.StartingScope;
			// 0x80000000 is a uint, so the subtraction runs in long and the unchecked cast keeps
			// the low 32 bits, which is the enum value with the top bit set; for a value of 1 the
			// result is 1 - 2147483648 = -2147483647, bit pattern 0x80000001.
			m_Scope[0].FilterFlags.flDownlevel		= unchecked((int)((int)adPickerDownlevelFilter.Users - 0x80000000)); 
			// The same user filter goes into all three uplevel mode fields, so the filter does not
			// depend on the domain mode.
			m_Scope[0].FilterFlags.Uplevel.flBothModes        = (int)adPickerUplevelFilter.Users;
			m_Scope[0].FilterFlags.Uplevel.flMixedModeOnly    = (int)adPickerUplevelFilter.Users;
			m_Scope[0].FilterFlags.Uplevel.flNativeModeOnly   = (int)adPickerUplevelFilter.Users;

			// Scope 1 starts as an exact copy of scope 0; the Default* properties change it
			// independently.
			m_Scope[1].cbSize						= Marshal.SizeOf ( typeof ( dsopScopeInitInfo ) );
			m_Scope[1].pwzADZPath					= null;
			m_Scope[1].pwzDcName					= null;
			m_Scope[1].hr							= IntPtr.Zero;
			m_Scope[1].flType						= (int)(adPickerScopeType.TargetComputer|adPickerScopeType.UplevelJoinedDomain);
			m_Scope[1].flScope						= (int)adPickerScopeFormat.StartingScope;
			m_Scope[1].FilterFlags.flDownlevel		= unchecked((int)((int)adPickerDownlevelFilter.Users - 0x80000000)); 
			m_Scope[1].FilterFlags.Uplevel.flBothModes        = (int)adPickerUplevelFilter.Users;
			m_Scope[1].FilterFlags.Uplevel.flMixedModeOnly    = (int)adPickerUplevelFilter.Users;
			m_Scope[1].FilterFlags.Uplevel.flNativeModeOnly   = (int)adPickerUplevelFilter.Users;

			// m_ArrayPointer is still zero here; RunDialog replaces this value with the filled
			// buffer before Initialize reads it.
			m_Options.aDsScopeInfos					= m_ArrayPointer;

			if ( !DesignMode )
			{
				//
				// Set clipboard format
				//
				m_Clipboard							= UnmanagedCode.RegisterClipboardFormat ( CFSTR_DSOP_DS_SELECTION_LIST );
			}
		}
	  
		/// <summary>
		/// Create an instance of the AD User Picker
		/// </summary>
		public ADPicker ()
		{
			//
			// Required designer variable.
			//
			InitializeComponent();
			//
			m_MustInit									= true;
			// Mirrors the container constructor field for field; a change to the defaults has to
			// be made in both constructors, and for scope 0 also in Reset.
			m_ReturnFormat								= adPickerReturnFormat.Name;

			#region Setup Object Picker
			//
			// Setup options
			//
			m_Options.cbSize							= Marshal.SizeOf ( m_Options );
			m_Options.cDsScopeInfos						= ScopeInfoCount;
			m_Options.cAttributesToFetch				= 0;
			m_Options.apwzAttributeNames				= null;
			m_Scope										= new dsopScopeInitInfo [ScopeInfoCount];

			m_Scope[0].cbSize							= Marshal.SizeOf ( typeof ( dsopScopeInitInfo ) );
			m_Scope[0].pwzADZPath						= null;
			m_Scope[0].pwzDcName						= null;
			m_Scope[0].hr								= IntPtr.Zero;
			m_Scope[0].flType							= (int)(adPickerScopeType.TargetComputer|adPickerScopeType.UplevelJoinedDomain);
			m_Scope[0].flScope							= (int)adPickerScopeFormat.StartingScope;
			m_Scope[0].FilterFlags.flDownlevel			= unchecked((int)((int)adPickerDownlevelFilter.Users - 0x80000000)); 
			m_Scope[0].FilterFlags.Uplevel.flBothModes        = (int)adPickerUplevelFilter.Users;
			m_Scope[0].FilterFlags.Uplevel.flMixedModeOnly    = (int)adPickerUplevelFilter.Users;
			m_Scope[0].FilterFlags.Uplevel.flNativeModeOnly   = (int)adPickerUplevelFilter.Users;

			m_Scope[1].cbSize							= Marshal.SizeOf ( typeof ( dsopScopeInitInfo ) );
			m_Scope[1].pwzADZPath						= null;
			m_Scope[1].pwzDcName						= null;
			m_Scope[1].hr								= IntPtr.Zero;
			m_Scope[1].flType							= (int)(adPickerScopeType.TargetComputer|adPickerScopeType.UplevelJoinedDomain);
			m_Scope[1].flScope							= (int)adPickerScopeFormat.StartingScope;
			m_Scope[1].FilterFlags.flDownlevel			= unchecked((int)((int)adPickerDownlevelFilter.Users - 0x80000000)); 
			m_Scope[1].FilterFlags.Uplevel.flBothModes        = (int)adPickerUplevelFilter.Users;
			m_Scope[1].FilterFlags.Uplevel.flMixedModeOnly    = (int)adPickerUplevelFilter.Users;
			m_Scope[1].FilterFlags.Uplevel.flNativeModeOnly   = (int)adPickerUplevelFilter.Users;

			m_Options.aDsScopeInfos						= m_ArrayPointer;
			#endregion

			// Under the designer the clipboard format is not registered, so m_Clipboard stays 0.
			if ( !DesignMode )
			{
				//
				// Set clipboard format
				//
				m_Clipboard								= UnmanagedCode.RegisterClipboardFormat ( CFSTR_DSOP_DS_SELECTION_LIST );
			}
		}
	  
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Reset all options in the object picker to their default values.
		/// </summary>
		public override void Reset() 
		{
			// Only scope 0 and the target computer are restored; scope 1, the Options flags and
			// ReturnFormat keep their current values.
			m_Scope[0].flType						= (int)(adPickerScopeType.TargetComputer | adPickerScopeType.UplevelJoinedDomain);
			m_Scope[0].flScope						= (int)adPickerScopeFormat.StartingScope;
			m_Scope[0].FilterFlags.flDownlevel		= unchecked((int)((int)adPickerDownlevelFilter.Users - 0x80000000)); 
			m_Scope[0].FilterFlags.Uplevel.flBothModes        = (int)adPickerUplevelFilter.Users;
			m_Scope[0].FilterFlags.Uplevel.flMixedModeOnly    = (int)adPickerUplevelFilter.Users;
			m_Scope[0].FilterFlags.Uplevel.flNativeModeOnly   = (int)adPickerUplevelFilter.Users;

			// An empty string rather than null, so TargetComputer reads back as empty after Reset.
			m_Options.pwzTargetComputer				= "";
			// Forces the restored values to be sent to the picker on the next RunDialog.
			m_MustInit								= true;
		}
		#endregion

		#region Protected Methods

		//
		// CLSID
		//
		/// <summary>
		/// Class ID of AD User Picker object
		/// </summary>
		protected static Guid CLSID
		{ 
			get 
			{ 
				// Builds a new Guid from a fixed string on each read; RunDialog uses it as the
				// class id for CoCreateInstance.
				return new Guid ( "{17d6ccd8-3b7b-11d2-b9e0-00c04fd8dbf7}" ); 
			} 
		}

		//
		// IID
		//
		/// <summary>
		/// Interface ID of AD User Picker object
		/// </summary>
		protected static Guid IID
		{ 
			get 
			{ 
				// Interface id requested from CoCreateInstance; the result is cast to
				// IDSObjectPicker.
				return new Guid ( "{0c87e64e-3b7a-11d2-b9e0-00c04fd8dbf7}" ); 
			} 
		}

		//
		// RunDialog
		//
		/// <summary>
		/// Launches the AD User Picker Dialog
		/// </summary>
		protected override bool RunDialog ( IntPtr hwndOwner ) 
		{	  
			//
			// Clear contents
			//
			m_dsObject									= null;

			//
			// Create picker
			//
			if ( m_Picker == null )
			{
				// Creation failures are rewrapped as ApplicationException with a
				// resource-formatted message, and the COMException is kept as the inner exception.
				try
				{
					Guid clsid							= CLSID;
					Guid iid							= IID;
					// Local copies of the static Guids are needed because CoCreateInstance takes
					// them by ref.
					m_Picker							= (IDSObjectPicker) UnmanagedCode.CoCreateInstance ( ref clsid, null, 5 /* CLSCTX_INPROC_SERVER | CLSCTX_LOCAL_SERVER */, ref iid );
				}
				catch ( System.Runtime.InteropServices.COMException ex )
				{
					throw new System.ApplicationException ( String.Format ( OSIsoft.SMT.Controls.Properties.Resources.ADPickerCOMError, "ADPicker", ex.Message ), ex );
				}
			}

			//
			// Copy the scopes into unmanaged memory
			//
			if ( m_ArrayPointer == IntPtr.Zero )
			{
				// One block holds all scope records back to back; for two records of size s it is
				// 2*s bytes.
				m_ArrayPointer							= Marshal.AllocHGlobal ( Marshal.SizeOf ( typeof ( dsopScopeInitInfo ) ) * ScopeInfoCount );
			}
			// The scopes are copied again on every call, so property changes made since the last
			// dialog reach unmanaged memory.
			for ( int i = 0; i < ScopeInfoCount; i++ )
			{
				unsafe
				{
					byte * pdata;

					pdata = (byte *) (void *) m_ArrayPointer;
					// Record i is written at byte offset i times the record size, e.g. record 1
					// starts s bytes after the block start.
					Marshal.StructureToPtr ( m_Scope[i], (IntPtr)( pdata + (Marshal.SizeOf(typeof(dsopScopeInitInfo)) * i) ), false );
				}
			}
			// Points the options at the buffer now that it exists and holds current data.
			m_Options.aDsScopeInfos						= m_ArrayPointer;

			//
			// MUST INIT
			//
			if ( m_MustInit )
			{
				// When nothing has changed since the last Initialize, this step is skipped and the
				// picker keeps its earlier settings.
				m_Picker.Initialize ( ref m_Options );
				m_MustInit								= false;
			}

			//
			// Now invoke the dialog.
			// Get the pointer on an IDataObject that contains the information about
			// the objects chosen by the user.
			//
			IDataObject	ppData							= null;
			try
			{
				// If the dialog yields no data object, ppData stays null, m_dsObject stays null
				// and the method returns false.
				m_Picker.InvokeDialog ( hwndOwner, ref ppData );
			}
			catch ( System.Runtime.InteropServices.COMException ex )
			{
				throw new System.ApplicationException ( String.Format ( OSIsoft.SMT.Controls.Properties.Resources.ADPickerCOMError, "ADPicker", ex.Message ), ex );
			}


			//
			// Use the IDataObject pointer interface to build a DS_SELECTION_LIST structure
			//
			try
			{
				formatetc					format;
				stgMedium					medium;
				// The medium starts zeroed so that its fields are defined before GetData fills it.
				medium.hGlobal				= IntPtr.Zero;
				medium.tymed				= 1; // TYMED_HGLOBAL;
				medium.pUnk					= IntPtr.Zero;

				//
				// Formatting the data we wish to retrieve
				//
				format.cfFormat				= m_Clipboard;
				format.ptd					= IntPtr.Zero;
				// -1 asks for all of the data rather than one part of it.
				format.lindex				= -1;
				format.dwAspect				= 1; // DVASPECT_CONTENT;
				format.tymed				= 1; // TYMED_HGLOBAL;

				if ( ppData != null )
				{
					//
					// Get the data
					//
					ppData.GetData ( ref format, ref medium );

					IntPtr	 ptr			= UnmanagedCode.GlobalLock ( medium.hGlobal );
					if ( ptr != IntPtr.Zero )
					{
						// The first 32-bit value of the locked block is the number of selected
						// objects; the entries begin at byte 8.
						int nItems				= Marshal.ReadInt32 ( ptr );

						m_dsObject				= new object[nItems];
						// Pointer size, 4 or 8; each entry spans six pointer-sized slots, so entry
						// i starts at 8 + i*6*oSize.
						int oSize				= Marshal.SizeOf ( typeof ( IntPtr ) );
						for ( int i = 0; i < nItems; i++ )
						{
							object obj;
							Guid gUID;
							// ReturnFormat picks the slot read within each entry: 0 name, 1
							// ADsPath, 2 class, 3 UPN; on 64-bit, the UPN of entry 2 is read at 8
							// + 3*8 + 2*48 = 128.
							switch ( m_ReturnFormat )
							{
								case adPickerReturnFormat.ADsPath:
									m_dsObject[i]		= Marshal.PtrToStringUni ( Marshal.ReadIntPtr ( ptr, 8 + oSize + (i * (oSize * 6) ) ) );
									break;
								case adPickerReturnFormat.Class:
									m_dsObject[i]		= Marshal.PtrToStringUni ( Marshal.ReadIntPtr ( ptr, 8 + (oSize * 2) + (i * (oSize * 6) ) ) );
									break;
								case adPickerReturnFormat.Name:
									m_dsObject[i]		= Marshal.PtrToStringUni ( Marshal.ReadIntPtr ( ptr, 8 + (0 * oSize) + (i * (oSize * 6) ) ) );
									break;
								case adPickerReturnFormat.UPN:
									m_dsObject[i]		= Marshal.PtrToStringUni ( Marshal.ReadIntPtr ( ptr, 8 + (oSize * 3) + (i * (oSize * 6) ) ) );
									break;
								case adPickerReturnFormat.Object:
									//
									// Get serialized string first
									//
									m_dsObject[i]		= Marshal.PtrToStringUni ( Marshal.ReadIntPtr ( ptr, 8 + oSize + (i * (oSize * 6) ) ) );
									//
									// Attempt to convert to object
									//
									try
									{
										// For Object the ADsPath string is opened as an IADs
										// object; if opening throws, the path string stays in that
										// slot, so the array may mix strings and objects.
										gUID			= UnmanagedCode.IID_IADs;
										UnmanagedCode.ADsOpenObject ( (string)m_dsObject[i], null, null, 1, ref gUID, out obj );
										m_dsObject[i]	= obj;
									}
									catch
									{
										//
										// Ignore, we got a string
										//
									}
									break;
							}
						}
					}

					// Unlocks and releases the medium after the strings have been copied out, so
					// the global block GetData returned is given back.
					UnmanagedCode.GlobalUnlock ( medium.hGlobal );
					UnmanagedCode.ReleaseStgMedium ( ref medium );
				}
			}
			catch
			{
				// Any failure while reading the selection discards the partial results, which
				// makes RunDialog return false.
				m_dsObject							= null;
			}

			// True only when at least one object was read; a cancelled dialog, missing data and an
			// empty list all give false.
			if ( m_dsObject == null || m_dsObject.GetLength(0) == 0 )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Destroys and frees the unmanaged scope buffer only when disposing is true, then lets the
		/// base dispose.
		/// </summary>
		protected override void Dispose ( bool disposing )
		{
			if ( disposing )
			{
				if ( m_ArrayPointer != IntPtr.Zero )
				{
					for ( int i = 0; i < ScopeInfoCount; i++ )
					{
						unsafe
						{
							byte * pdata;

							pdata = (byte *) (void *) m_ArrayPointer;
							// DestroyStructure frees what StructureToPtr allocated for each
							// record's fields before the block itself is freed.
							Marshal.DestroyStructure ( (IntPtr)( pdata + Marshal.SizeOf(typeof(dsopScopeInitInfo)) * i ), typeof ( dsopScopeInitInfo ) );
						}
					}
					Marshal.FreeHGlobal ( m_ArrayPointer );
					// Zeroing the pointer lets a later RunDialog allocate a fresh buffer.
					m_ArrayPointer						= IntPtr.Zero;
				}
				// Drops the reference to the COM picker; a later RunDialog would create a new one.
				m_Picker								= null;
			}
			base.Dispose ( disposing );
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Options for the type of DS objects being searched for
		/// </summary>
		[
		Description ( "The object picker options" ) ,
		Editor(typeof(FlagsUIEditor), typeof(System.Drawing.Design.UITypeEditor)), 
		DefaultValue(typeof(adPickerOptions), "0")
		]
		public adPickerOptions Options
		{
			get 
			{
				// The flags live directly in the init options; the setter forces
				// re-initialization.
				return (adPickerOptions)m_Options.flOptions;
			}
			set 
			{
				m_MustInit						= true;
				m_Options.flOptions				= (int)value;
			}
		}

		/// <summary>
		/// Target computer
		/// </summary>
		[
		Description ( "Target computer" ) ,
		DefaultValue("")
		]
		public string TargetComputer
		{
			get 
			{
				return m_Options.pwzTargetComputer;
			}
			set 
			{
				m_MustInit						= true;
				// Stored in the init options and only sent to the picker by the next Initialize.
				m_Options.pwzTargetComputer		= value;
			}
		}

		/// <summary>
		/// What are we requesting
		/// </summary>
		[
		Description ( "Flags that indicate the filters to use for an uplevel scope" ) ,
		Editor(typeof(FlagsUIEditor), typeof(System.Drawing.Design.UITypeEditor)), 
		DefaultValue(typeof(adPickerUplevelFilter), "DSOP_FILTER_USERS")
		]
		public adPickerUplevelFilter UplevelFilter
		{
			get 
			{
				// Reads only the both-modes field; the setter keeps all three mode fields equal.
				return (adPickerUplevelFilter)m_Scope[0].FilterFlags.Uplevel.flBothModes;
			}
			set 
			{
				m_MustInit								= true;
				m_Scope[0].FilterFlags.Uplevel.flBothModes		= (int)value;
				m_Scope[0].FilterFlags.Uplevel.flMixedModeOnly	= (int)value;
				m_Scope[0].FilterFlags.Uplevel.flNativeModeOnly	= (int)value;
			}
		}

		/// <summary>
		/// What are we requesting
		/// </summary>
		[
		Description ( "Filter flags to use for downlevel scopes" ) ,
		Editor(typeof(FlagsUIEditor), typeof(System.Drawing.Design.UITypeEditor)), 
		DefaultValue(typeof(adPickerDownlevelFilter), "DSOP_DOWNLEVEL_FILTER_USERS")
		]
		public adPickerDownlevelFilter DownlevelFilter
		{
			get 
			{
				// Reverses the setter: the uint subtraction clears the top bit, so 0x80000001
				// reads back as 1.
				return (adPickerDownlevelFilter)(int)((uint)(m_Scope[0].FilterFlags.flDownlevel) - 0x80000000);
			}
			set 
			{
				m_MustInit						= true;
				// Stores the value with the top bit set, the same encoding the constructors use.
				m_Scope[0].FilterFlags.flDownlevel		= (int)((int)value - 0x80000000);
			}
		}
		
		/// <summary>
		/// Where are we looking
		/// </summary>
		[
		Description ( "A scope is an entry in the \"Look In\" dropdown list of the Object Picker\tdialog" ) ,
		Editor(typeof(FlagsUIEditor), typeof(System.Drawing.Design.UITypeEditor)), 
		DefaultValue(typeof(adPickerScopeType), "DSOP_SCOPE_TYPE_TARGET_COMPUTER,DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN")
		]
		public adPickerScopeType ScopeType
		{
			get 
			{
				// Scope type of scope 0; DefaultScopeType holds the one for scope 1.
				return (adPickerScopeType)m_Scope[0].flType;
			}
			set 
			{
				m_MustInit						= true;
				m_Scope[0].flType				= (int)value;
			}
		}

		/// <summary>
		/// How to return when found
		/// </summary>
		[
		Description ( "Flags that indicate the format used to return ADs paths for objects selected from this scope. The flScope member can also indicate the initial scope displayed in the Look in drop-down list." ) ,
		Editor(typeof(FlagsUIEditor), typeof(System.Drawing.Design.UITypeEditor)),
		DefaultValue(typeof(adPickerScopeFormat), "DSOP_SCOPE_FLAG_STARTING_SCOPE")
		]
		public adPickerScopeFormat ScopeFormat
		{
			get 
			{
				return (adPickerScopeFormat)m_Scope[0].flScope;
			}
			set 
			{
				m_MustInit						= true;
				m_Scope[0].flScope				= (int)value;
			}
		}

		/// <summary>
		/// What are we requesting
		/// </summary>
		[
		Description ( "Flags that indicate the filters to use for an uplevel scope" ) ,
		Editor(typeof(FlagsUIEditor), typeof(System.Drawing.Design.UITypeEditor)), 
		DefaultValue(typeof(adPickerUplevelFilter), "DSOP_FILTER_USERS")
		]
		public adPickerUplevelFilter DefaultUplevelFilter
		{
			get 
			{
				// The Default* properties repeat the unprefixed ones but act on scope 1.
				return (adPickerUplevelFilter)m_Scope[1].FilterFlags.Uplevel.flBothModes;
			}
			set 
			{
				m_MustInit								= true;
				m_Scope[1].FilterFlags.Uplevel.flBothModes	= (int)value;
				m_Scope[1].FilterFlags.Uplevel.flMixedModeOnly = (int)value;
				m_Scope[1].FilterFlags.Uplevel.flNativeModeOnly = (int)value;
			}
		}

		/// <summary>
		/// What are we requesting
		/// </summary>
		[
		Description ( "Filter flags to use for downlevel scopes" ) ,
		Editor(typeof(FlagsUIEditor), typeof(System.Drawing.Design.UITypeEditor)), 
		DefaultValue(typeof(adPickerDownlevelFilter), "DSOP_DOWNLEVEL_FILTER_USERS")
		]
		public adPickerDownlevelFilter DefaultDownlevelFilter
		{
			get 
			{
				return (adPickerDownlevelFilter)(int)((uint)(m_Scope[1].FilterFlags.flDownlevel) - 0x80000000);
			}
			set 
			{
				m_MustInit						= true;
				m_Scope[1].FilterFlags.flDownlevel		= (int)((int)value - 0x80000000);
			}
		}
		
		/// <summary>
		/// Where are we looking
		/// </summary>
		[
		Description ( "A scope is an entry in the \"Look In\" dropdown list of the Object Picker\tdialog" ) ,
		Editor(typeof(FlagsUIEditor), typeof(System.Drawing.Design.UITypeEditor)), 
		DefaultValue(typeof(adPickerScopeType), "DSOP_SCOPE_TYPE_TARGET_COMPUTER,DSOP_SCOPE_TYPE_UPLEVEL_JOINED_DOMAIN")
		]
		public adPickerScopeType DefaultScopeType
		{
			get 
			{
				return (adPickerScopeType)m_Scope[1].flType;
			}
			set 
			{
				m_MustInit						= true;
				m_Scope[1].flType				= (int)value;
			}
		}

		/// <summary>
		/// How to return when found
		/// </summary>
		[
		Description ( "Flags that indicate the format used to return ADs paths for objects selected from this scope. The flScope member can also indicate the initial scope displayed in the Look in drop-down list." ) ,
		Editor(typeof(FlagsUIEditor), typeof(System.Drawing.Design.UITypeEditor)),
		DefaultValue(typeof(adPickerScopeFormat), "DSOP_SCOPE_FLAG_STARTING_SCOPE")
		]
		public adPickerScopeFormat DefaultScopeFormat
		{
			get 
			{
				return (adPickerScopeFormat)m_Scope[1].flScope;
			}
			set 
			{
				m_MustInit						= true;
				m_Scope[1].flScope				= (int)value;
			}
		}

		//
		// ReturnFormat
		//
		/// <summary>
		/// The format of the data items being returned
		/// </summary>
		[
		Description ( "What information about object the user selected to return" ) ,
		DefaultValue(typeof(adPickerReturnFormat), "Name")
		]
		public adPickerReturnFormat ReturnFormat
		{
			get
			{
				return m_ReturnFormat;
			}
			set 
			{
				// Unlike the other setters this does not force re-initialization, since the format
				// only matters when results are parsed.
				m_ReturnFormat	= value;
			}
		}


		/// <summary>
		/// The AD Objects returned when a single selection dialog is completed
		/// </summary>
		[
		Browsable(false)
		]
		public object[] ReturnValues
		{
			get 
			{
				// Returns the array itself, null after a cancelled or failed dialog; each
				// RunDialog replaces it.
				return m_dsObject;
			}
		}

		#endregion
	}
}
