namespace OSIsoft.AF.UI;

/// <summary>
/// Enumeration represents specific classes of data that are associated with an <see cref="T:OSIsoft.AF.Asset.AFAttributeTrait" />
/// </summary>
public enum AFAttributeTraitClass
{
	/// <summary>
	/// A class that is associated with the <see cref="T:OSIsoft.AF.Asset.AFAttributeTrait.HiHi" />,
	/// <see cref="T:OSIsoft.AF.Asset.AFAttributeTrait.Hi" />, <see cref="T:OSIsoft.AF.Asset.AFAttributeTrait.Lo" />, and
	/// <see cref="T:OSIsoft.AF.Asset.AFAttributeTrait.LoLo" /> traits.
	/// </summary>
	Limit = 0,
	/// <summary>
	/// A class that is associated with the
	/// <see cref="P:OSIsoft.AF.Asset.AFAttributeTrait.Forecast" /> trait.
	/// </summary>
	Forecast = 1,
	/// <summary>
	/// A class that is associated with the <see cref="T:OSIsoft.AF.Asset.AFAttributeTrait.Latitude" />,
	/// <see cref="T:OSIsoft.AF.Asset.AFAttributeTrait.Longitude" />, and <see cref="T:OSIsoft.AF.Asset.AFAttributeTrait.Altitude" />
	/// traits.
	/// </summary>
	Location = 2,
	/// <summary>
	/// A class that is associated with the <see cref="T:OSIsoft.AF.Asset.AFAttributeTrait.NotReplacing" /> trait.
	/// </summary>
	Reason = 3,
	/// <summary>
	/// A class that is associated with the health traits.
	/// </summary>
	Health = 4,
	/// <summary>
	/// The absence of a value, meaning that the trait is unrecognized by AF.
	/// </summary>
	Unkown = 32767
}
