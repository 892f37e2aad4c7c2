using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Represents a digital state set on the server.
	/// </summary>
	public partial class DigitalTable : IEnumerable<string>
	{
		/// <summary>
		/// The error handler is created lazily, on first use, and shared by all instances.
		/// </summary>
		static Lazy<Func<OperationHandle, PIException>> _errorHandler = new Lazy<Func<OperationHandle,PIException>>(GetErrorHandler);
		ClientChannel _channel;
		/// <summary>
		/// Null until states are loaded. Every reader calls LoadValues first, and each successful
		/// edit sets it back to null to force a reload.
		/// </summary>
		string[] _states;
		string _name;
		int _id;

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion

		static PIException GetPIInvalidObjectException(OperationHandle handle)
		{
			var status = handle.Status;
			// Only status -30200 is reported as an invalid digital set; every other status gets
			// the general exception.
			if (status.Code == -30200)
			{
				var exception = new PIInvalidObjectException(status.ToString(), PIObjectType.DigitalSet);
				exception.StatusCode = status.Code;
				return exception;
			}
			else
				return OperationHandle.GetException(handle);
		}
		static Func<OperationHandle, PIException> GetErrorHandler()
		{
			return GetPIInvalidObjectException;
		}

		/// <summary>
		/// Instantiates a DigitalSet interface for a digital set that already exists on the connected to server.
		/// </summary>
		/// <param name="channel">The channel to use to communicate with the server.</param>
		/// <param name="name">The name of the digital set to retrieve from the connected server.</param>
		public DigitalTable(ClientChannel channel, string name)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);

			_channel = channel;
			_name = name;

			// The name may match more than one set if it is a pattern. Anything other than exactly
			// one match is rejected as an invalid name.
			var tables = GetDigitalTableNames(channel, name).ToList();
			if (tables.Count == 1)
			{
				var table = tables[0];
				_id = table._id;
			}
			else
				throw new ArgumentException(Localizable.InvalidDigitalSetName, Nonlocalizable.Name);
		}

		/// <summary>
		/// Takes the ID as given and does not contact the server; states load lazily later.
		/// </summary>
		internal DigitalTable(ClientChannel channel, string name, int id)
		{
			_channel = channel;
			_name = name;
			_id = id;
		}

		internal void Marshal(NameTable statesTable)
		{
			// Keys are taken as zero-based state indexes. The array size is the entry count, so
			// the keys must be 0..Count-1 with no gaps; a gap causes an index out-of-range
			// exception.
			_states = new string[statesTable.Count];
			foreach (var stateItem in statesTable)
			{
				int stateIndex = Convert.ToInt32(stateItem.Key);
				string stateValue = stateItem.Value.ToString();
				_states[stateIndex] = stateValue;
			}
		}

		/// <summary>
		/// Gets the value for the given EventState if it is in this set.
		/// </summary>
		/// <param name="state">The EventState to look up.</param>
		/// <param name="name">The string value of the given state if it is in this set.</param>
		/// <returns>True if the digital set has the given EventState.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool TryGetValue(EventState state, out string name)
		{
			if (_states == null)
				LoadValues();

			// A state from another set, or an index past the end, returns false. A negative index
			// is not guarded and throws.
			if (state.StateSet == _id && state.State < _states.Length)
			{
				name = _states[state.State];
				return true;
			}

			name = null;
			return false;
		}

		/// <summary>
		/// Sets and retrieves the name of the digital set.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// A change of case alone is ignored, so the set cannot be renamed from "abc" to
				// "ABC". _name is only updated after the server rename returns.
				if (String.Compare(_name, value, StringComparison.InvariantCultureIgnoreCase) != 0)
				{
					RenameTable(_channel, _name, value);
					_name = value;
				}
			}
		}

		/// <summary>
		/// The ID of the digital set in the server. This is stored on each archive event in the server.
		/// </summary>
		public int ID { get { return _id; } }

		/// <summary>
		/// Retrieves the state name for the given id.
		/// </summary>
		/// <param name="stateId">The zero based state value for the given state.</param>
		/// <returns>The state value of the given id.</returns>
		public string this[int stateId]
		{
			get
			{
				if (_states == null)
					LoadValues();

				// An out-of-range stateId throws from the array access.
				return _states[stateId];
			}
		}

		/// <summary>
		/// Returns the number of states in this set.
		/// </summary>
		public int Count
		{
			get
			{
				if (_states == null)
					LoadValues();

				return _states.Length;
			}
		}

		/// <summary>
		/// Gets the channel to be used for communicating with the PI Server instance that is associated with this object.
		/// </summary>
		public ClientChannel Channel
		{
			get { return _channel; }
		}

		/// <summary>
		/// Returns an enumerator that iterates through the digital states
		/// </summary>
		/// <returns>An enumerator that iterates through the digital states.</returns>
		public virtual IEnumerator<string> GetEnumerator()
		{
			if (_states == null)
				LoadValues();

			// The states are walked in index order.
			return _states.Cast<string>().GetEnumerator();
		}

		/// <summary>
		/// Adds a set of states to the end of the digital set and returns the state names which
		/// could not be added if any occurred.
		/// </summary>
		/// <param name="stateNames">The list of states to add to the digital set.</param>
		/// <returns>List of state names that could not be added because they are already in the list
		/// (case does not matter).</returns>
		public NameTable AddStates(IEnumerable<string> stateNames)
		{
			NameTable errors = null;

			if (_states == null)
				LoadValues();

			List<string> newStates = new List<string>(_states);
			// New names go after the existing states, so existing indexes keep their values;
			// duplicates are left for the server to reject.
			newStates.AddRange(stateNames);

			AddOrReplaceTable(_channel, _name, newStates, false, out errors);
			// The cache is kept on error. The server copy may still differ, so it is only reliable
			// after a successful write or a Refresh.
			if (errors == null)
				_states = null;
			return errors;
		}

		/// <summary>
		/// Renames the given states.
		/// </summary>
		/// <param name="newNames">The list of state indexes and the name to use when renaming.
		/// Item 1 is the state index. Item 2 is the name to give the state.</param>
		/// <returns>List of state names that could not be added because they are already in the list
		/// (case does not matter).</returns>
		public NameTable RenameStates(IEnumerable<Tuple<int, string>> newNames)
		{
			NameTable errors = null;

			if (_states == null)
				LoadValues();

			List<string> states = new List<string>(_states);
			// An index outside 0..Count-1 throws before anything is sent to the server.
			foreach (var renameInfo in newNames)
				states[renameInfo.Item1] = renameInfo.Item2;

			AddOrReplaceTable(_channel, _name, states, false, out errors);
			if (errors == null)
				_states = null;
			return errors;
		}

		/// <summary>
		/// Deletes the given state names from the digital set.
		/// </summary>
		/// <param name="stateNames">List of states to remove from the digital set.</param>
		/// <returns>The errors that occured while processing the list of states to delete,
		/// otherwise null (when no errors occur).</returns>
		public NameTable DeleteStates(IEnumerable<string> stateNames)
		{
			NameTable errors = null;

			if (_states == null)
				LoadValues();

			List<string> states = new List<string>();

			// Matching ignores case, so "On" also deletes "ON". States after a deleted one shift
			// down, which changes their indexes.
			var newStateHash = new HashSet<string>(stateNames, StringComparer.OrdinalIgnoreCase);

			// Names not in the set are simply ignored and do not produce an error.
			for (int i = 0; i < _states.Length; i++)
			{
				if (!newStateHash.Contains(_states[i]))
					states.Add(_states[i]);
			}

			AddOrReplaceTable(_channel, _name, states, false, out errors);
			if (errors == null)
				_states = null;
			return errors;
		}

		/// <summary>
		/// Reloads the states of the digital table from the server.
		/// </summary>
		public void Refresh()
		{
			_states = null;
			LoadValues();
		}

		/// <summary>
		/// Adds a new digital set with the given states to the server.
		/// </summary>
		/// <param name="channel">The channel to use to communicate with the server.</param>
		/// <param name="name">The name of the digital set.</param>
		/// <param name="states">The states of the digital set.</param>
		/// <param name="errors">The errors that occurred, if any.</param>
		/// <returns>The digital set.</returns>
		public static DigitalTable AddTable(ClientChannel channel, string name, IList<string> states, out NameTable errors)
		{
			// The true flag asks for a new set; ReplaceTable passes false to overwrite an existing
			// one.
			return AddOrReplaceTable(channel, name, states, true, out errors);
		}

		/// <summary>
		/// Replaces the states of the digital set with the given name on the server.
		/// </summary>
		/// <param name="channel">The channel to use to communicate with the server.</param>
		/// <param name="name">The name of the digital set.</param>
		/// <param name="states">The new states of the digital set.</param>
		/// <param name="errors">The errors that occurred, if any.</param>
		/// <returns>The digital set.</returns>
		public static DigitalTable ReplaceTable(ClientChannel channel, string name, IList<string> states, out NameTable errors)
		{
			return AddOrReplaceTable(channel, name, states, false, out errors);
		}

		/// <summary>
		/// Returns all digital sets on the server.
		/// </summary>
		/// <param name="channel">The channel to use to communicate with the server.</param>
		/// <returns>All digital sets on the server.</returns>
		public static IEnumerable<DigitalTable> GetAllDigitalTables(ClientChannel channel)
		{
			// Returns the sets with their states, while GetAllDigitalTableNames returns them
			// without states.
			return GetDigitalTables(channel, Nonlocalizable.Wildcard);
		}

		/// <summary>
		/// Returns the names and IDs of all digital sets on the server.
		/// </summary>
		/// <param name="channel">The channel to use to communicate with the server.</param>
		/// <returns>All digital sets on the server, without their states loaded.</returns>
		public static IEnumerable<DigitalTable> GetAllDigitalTableNames(ClientChannel channel)
		{
			return GetDigitalTableNames(channel, "*");
		}

		/// <summary>
		/// Returns the digital set with the given ID.
		/// </summary>
		/// <param name="channel">The channel to use to communicate with the server.</param>
		/// <param name="id">The ID of the digital set.</param>
		/// <returns>The digital set, or null if none has the given ID.</returns>
		public static DigitalTable GetDigitalTable(ClientChannel channel, int id)
		{
			// Looking up by ID scans every set name on the server, so the cost grows with the
			// number of sets.
			foreach (var table in GetDigitalTableNames(channel, "*"))
			{
				if (table._id == id)
					return table;
			}

			return null;
		}
	}
}
