/*
 * Serializable connector attachment points: left or right center, top or bottom middle.
 */
using System;

namespace OSIsoft.AF.UI;

[Serializable]
internal enum ConnectorLocation
{
	LeftCenter,
	RightCenter,
	TopMiddle,
	BottomMiddle
}
