using System;

namespace OSIsoft.AF.PI
{
	public sealed partial class PIPoint : IAFNamedObject, IComparable, IComparable<PIPoint>, IEquatable<PIPoint>
	{
	}
}
