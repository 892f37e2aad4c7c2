/*
 * Keeps the state shared by one tree: the module database driver, a module collection, a cap on
 * concurrent loader threads and one base node per node type. The constructor builds each base node
 * with empty text, a null second argument and a back reference to this instance, then flags it
 * with IsBaseNode. getBaseModule maps a node type, or a node's own type, to its base node. A slot
 * is reserved with incrementThreadCount and released with decrementThreadCount, so each successful
 * reserve needs one matching release.
 */
using System.Windows.Forms;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Holds the data shared by one tree instance: the database driver, the module map,
	/// the base node of each node type and the count of running loader threads.
	/// </summary>
	internal class TreeInstanceData
	{
		/// <summary>
		/// With runningThreads at 3, incrementThreadCount returns 0 instead of raising the count to
		/// 4.
		/// </summary>
		private const int MAX_THREAD_COUNT = 3;

		private TvwNode baseBase;
		private Alias baseAlias;
		private Aliases baseAliases;
		private DBNode baseDBNode;
		private Heading baseHeading;
		private HeadingSet baseHeadingSet;
		private HeadingSets baseHeadingSets;
		private ModuleNode baseModule;
		private ModulesNode baseModules;
		private Property baseProperty;
		private CProperties baseProperties;
		private ModuleCollection uidMap;
		private IModuleDB iModDB;
		private int runningThreads;

		public TreeInstanceData(IModuleDB dbDriver)
		{
			iModDB = dbDriver;
			uidMap = new ModuleCollection();

			// baseBase is the fallback that getBaseModule returns for any node type its switch
			// does not list.
			baseBase = new TvwNode("", MDBNodeTypes.N_EMPTY, MDBNodeImages.IMG_SERVER, null, this);
			baseAliases = new Aliases("", null, this);
			baseAlias = new Alias("", null, this);
			baseDBNode = new DBNode("", null, this);
			baseHeading = new Heading("", null, this);
			baseHeadingSet = new HeadingSet("", null, this);
			baseHeadingSets = new HeadingSets("", null, this);
			baseModule = new ModuleNode("", null, this);
			baseModules = new ModulesNode("", null, "temp", this);
			baseProperty = new Property("", null, this);
			baseProperties = new CProperties("", null, this);

			baseBase.IsBaseNode = true;
			baseAliases.IsBaseNode = true;
			baseAlias.IsBaseNode = true;
			baseDBNode.IsBaseNode = true;
			baseHeading.IsBaseNode = true;
			baseHeadingSet.IsBaseNode = true;
			baseHeadingSets.IsBaseNode = true;
			baseModule.IsBaseNode = true;
			baseModules.IsBaseNode = true;
			baseProperty.IsBaseNode = true;
			baseProperties.IsBaseNode = true;
		}

		/// <summary>
		/// Only the module collection is released; the driver reference and the base nodes stay
		/// untouched.
		/// </summary>
		internal void freeResources()
		{
			if (uidMap != null)
			{
				uidMap.freeResources();
			}
		}

		internal ModuleCollection getUIDMap()
		{
			return uidMap;
		}

		internal IModuleDB getDBDriver()
		{
			return iModDB;
		}

		internal int RunningThreads
		{
			get
			{
				return runningThreads;
			}
		}

		/// <summary>
		/// Reserves a thread slot. Returns the new count, or 0 when the limit is reached.
		/// </summary>
		internal int incrementThreadCount()
		{
			// A successful call always returns 1 to 3, so callers can treat 0 alone as refusal.
			if (runningThreads >= MAX_THREAD_COUNT)
			{
				return 0;
			}
			runningThreads++;
			return runningThreads;
		}

		internal void decrementThreadCount()
		{
			// Undoing a decrement that went negative keeps the count at zero or above, so an
			// unmatched release at 0 leaves 0.
			runningThreads--;
			if (runningThreads < 0)
			{
				runningThreads++;
			}
		}

		/// <summary>
		/// The node's own type picks the base node, so instanceModule must not be null.
		/// </summary>
		internal ITvwNode getBaseModule(ITvwNode instanceModule)
		{
			MDBNodeTypes nodeType = instanceModule.getNodeType();
			return getBaseModule(nodeType);
		}

		internal ITvwNode getBaseModule(MDBNodeTypes nodeType)
		{
			switch (nodeType)
			{
				case MDBNodeTypes.N_ALIAS:
					return baseAlias;
				case MDBNodeTypes.N_ALIASES:
					return baseAliases;
				case MDBNodeTypes.N_DATABASE:
					return baseDBNode;
				case MDBNodeTypes.N_HEADING:
					return baseHeading;
				case MDBNodeTypes.N_HEADINGSET:
					return baseHeadingSet;
				case MDBNodeTypes.N_HEADINGSETS:
					return baseHeadingSets;
				case MDBNodeTypes.N_MODULE:
				// PI units share the module base node with N_MODULE.
				case MDBNodeTypes.N_PIUNIT:
					return baseModule;
				case MDBNodeTypes.N_MODULES:
					return baseModules;
				case MDBNodeTypes.N_PROPERTIES:
					return baseProperties;
				case MDBNodeTypes.N_PROPERTY:
					return baseProperty;
				default:
					return baseBase;
			}
		}
	}
}
