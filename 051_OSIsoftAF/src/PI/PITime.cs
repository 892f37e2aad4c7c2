/*
 * Holds a time passed through ToPIPrecision and counts an AFTime equal when their UTC ticks differ
 * by under five.
 */
using System;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.PI
{
	internal struct PITime : IEquatable<AFTime>
	{
		private AFTime _timeWithPIPrecision;

		public PITime(AFTime time)
		{
			_timeWithPIPrecision = time.ToPIPrecision();
		}

		public bool Equals(AFTime other)
		{
			long tickDifference = _timeWithPIPrecision.UtcTicks - other.UtcTicks;
			// The bounds are open, so a difference of 4 ticks matches but 5 or -5 does not.
			return -5 < tickDifference && tickDifference < 5;
		}
	}
}
