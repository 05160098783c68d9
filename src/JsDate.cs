/*
 * Script date object whose time is a double count of milliseconds from the Unix epoch.
 */
using System;

internal class JsDate : ScriptObject
{
	private double time;

	/// <summary>
	/// These bounds are the millisecond offsets from the epoch to DateTime.MaxValue and
	/// DateTime.MinValue. ToDateTime throws a range error for NaN or any time outside them.
	/// </summary>
	public static readonly double MaxMilliseconds = (DateTime.MaxValue - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;

	public static readonly double MinMilliseconds = -(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc) - DateTime.MinValue).TotalMilliseconds;

	public override string GetTypeName()
	{
		return StringResolver.GetString(-997470711);
	}

	public DateTime ToDateTime()
	{
		if (double.IsNaN(GetTime()) || GetTime() > MaxMilliseconds || GetTime() < MinMilliseconds)
		{
			throw new ValidationFailedException(GetEngine().GetRangeError());
		}
		return DateHelper.UnixEpoch.AddMilliseconds(GetTime());
	}

	public double GetTime()
	{
		return time;
	}

	public void SetTime(double value)
	{
		time = value;
	}
}
