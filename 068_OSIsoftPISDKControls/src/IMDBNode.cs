namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// A node of the module-database tree as the tree's events (MDBBaseEventArgs) hand it to the
	/// host: its module-database object, its name and its kind.
	/// </summary>
	public interface IMDBNode
	{
		object MDBObject { get; }
		string getName();
		MDBNodeTypes getNodeType();
	}
}
