/*
 * Holds one delimited text sentence and splits it into an id, comma-separated fields and a
 * two-character checksum. Setting the text through SetSentence reruns ParseFields. ParseFields
 * fills the id, the fields and the computed checksum, and compares that checksum with the received
 * one when two characters follow the checksum marker. Derived sentence classes read typed values
 * out of the fields through the Parse methods or their Read aliases, and each of these returns a
 * sentinel value for a missing or blank field. AppendChecksum completes text that was built
 * without a checksum.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal class EventPayload : FormattableBase, IEquatable<EventPayload>
{
	/// <summary>
	/// Set to true by the parts constructor and by AppendChecksum, and set by ParseFields to
	/// whether the received and computed checksums match. It stays false for parsed text that
	/// carries no checksum.
	/// </summary>
	private bool hasCorrectChecksum;
	private string sentence;
	private string[] fields;
	private string sentenceId;
	/// <summary>
	/// The two characters read after the checksum marker. It stays null until such a sentence is
	/// parsed or until AppendChecksum copies the computed value into it.
	/// </summary>
	private string receivedChecksum;
	/// <summary>
	/// The XOR of the sentence characters, written out with a resolved format string and the
	/// invariant culture.
	/// </summary>
	private string computedChecksum;

	public EventPayload(string content)
	{
		SetSentence(content);
	}

	/// <summary>
	/// Builds a sentence from parts that are already split, without parsing the text. Both
	/// checksums take the given value, so the sentence counts as correct whatever the text holds.
	/// </summary>
	protected EventPayload(string content, string header, string[] parameters, string hexChecksum)
	{
		this.sentence = content;
		SetSentenceId(header);
		SetFields(parameters);
		SetReceivedChecksum(hexChecksum);
		SetComputedChecksum(hexChecksum);
		hasCorrectChecksum = true;
	}

	/// <summary>
	/// For the sentences that build their text from values and then set it.
	/// </summary>
	protected EventPayload()
	{
	}

	/// <summary>
	/// All numbers are parsed with the invariant culture, so the decimal separator does not depend
	/// on the machine's locale.
	/// </summary>
	public static readonly CultureInfo Culture = CultureInfo.InvariantCulture;

	// The sentence classes call these members by their short names.
	protected static CultureInfo drr => Culture;
	protected void AddChecksum() => AppendChecksum();
	protected Altitude2 ReadTextCode(int index) => ParseTextCode(index);
	protected DilutionOfPrecision ReadQuantity(int index) => ParseQuantity(index);
	protected Altitude ReadDistance(int index, DotSpatial.Positioning.DistanceUnit unit) => ParseDistance(index, unit);
	protected Phase ReadQualityLevel(int index, bool isPlusOne) => ParseQualityLevel(index, isPlusOne);
	protected Kind ReadStatusCode(int index) => ParseStatusCode(index);
	protected Algorithm ReadIndicatorType(int index) => ParseIndicatorType(index);
	protected Coordinate2D ReadPositionFix(int latitudeIndex, int northSouthIndex, int longitudeIndex, int eastWestIndex) => ParsePositionFix(latitudeIndex, northSouthIndex, longitudeIndex, eastWestIndex);
	protected Clock ReadSpeed(int index, DotSpatial.Positioning.SpeedUnit unit) => ParseSpeed(index, unit);
	protected TimeSpan ReadTimeOfDay(int index) => ParseTimeOfDay(index);
	protected string[] GetFieldValues() => GetFields();
	/// <summary>
	/// This goes through SetSentence, so the new text is parsed straight away.
	/// </summary>
	protected void SetText(string content) => SetSentence(content);

	/// <summary>
	/// Finishes a sentence whose text was built without a checksum by adding the checksum marker
	/// and the computed value.
	/// </summary>
	public void AppendChecksum()
	{
		// A sentence that already holds a received checksum is left unchanged.
		if (GetReceivedChecksum() != null) { return; }

		SetReceivedChecksum(GetComputedChecksum());
		hasCorrectChecksum = true;

		// Each SetSentence call reparses the text. Adding the marker first keeps the computed
		// checksum over the same characters, because the field range then ends just before the
		// marker. The last reparse reads the two appended characters back as the received
		// checksum.
		if (GetSentence().IndexOf(StringResolver.GetString(1490415000), StringComparison.Ordinal) == -1)
		{
			SetSentence(GetSentence() + StringResolver.GetString(1490415000));
		}

		SetSentence(GetSentence() + GetComputedChecksum());
	}

	/// <summary>
	/// Splits the sentence using three resolved markers: a start marker, a marker that ends the id,
	/// and a checksum marker.
	/// </summary>
	protected void ParseFields()
	{
		int nmeaStringRepresentationContentStartPosition = GetSentence().IndexOf(StringResolver.GetString(1490344880), StringComparison.Ordinal);

		// When the start marker is missing, or the second marker is missing or comes before it,
		// the method returns early. The id, fields and checksums then keep their previous values.
		if (nmeaStringRepresentationContentStartPosition == -1) { return; }

		int nmeaStringRepresentationContentEndPortion = GetSentence().IndexOf(StringResolver.GetString(1490414984), StringComparison.Ordinal);

		if (nmeaStringRepresentationContentEndPortion == -1) { return; }

		if (nmeaStringRepresentationContentEndPortion < nmeaStringRepresentationContentStartPosition) { return; }

		int nmeaStringRepresentationContentStopPosition = nmeaStringRepresentationContentEndPortion + 1;

		// The id runs from the start marker up to the second marker, without including the second
		// marker.
		SetSentenceId(string.Intern(GetSentence().Substring(nmeaStringRepresentationContentStartPosition, nmeaStringRepresentationContentEndPortion - nmeaStringRepresentationContentStartPosition)));

		int nmeaStringRepresentationParameterStopPosition = GetSentence().IndexOf(StringResolver.GetString(1490415000), StringComparison.Ordinal);
		// The fields end one character before the checksum marker, or at the last character when
		// the sentence has no checksum marker.
		int nmeaStringRepresentationSectionContentStartingPosition = nmeaStringRepresentationParameterStopPosition == -1 ? GetSentence().Length - 1 : nmeaStringRepresentationParameterStopPosition - 1;

		if (nmeaStringRepresentationSectionContentStartingPosition < nmeaStringRepresentationContentStopPosition) { return; }

		// For example, with the start marker at 0, the second marker at 6 and the checksum marker
		// at 20, the fields are characters 7 to 19 split on commas. Two commas in a row give an
		// empty string for that field.
		SetFields(GetSentence().Substring(nmeaStringRepresentationContentStopPosition, nmeaStringRepresentationSectionContentStartingPosition - nmeaStringRepresentationContentStopPosition + 1).Split(','));

		//calc checksum:
		byte tmpcheck = (byte)GetSentence()[nmeaStringRepresentationContentStartPosition + 1];

		for (int i = nmeaStringRepresentationContentStartPosition + 2; i <= nmeaStringRepresentationSectionContentStartingPosition; i++)
		{
			tmpcheck ^= (byte)GetSentence()[i];
		}

		SetComputedChecksum(tmpcheck.ToString(StringResolver.GetString(1490364297), Culture));

		// A received checksum is read only when at least two characters follow the marker. The
		// ordinal comparison makes letter case significant.
		if (nmeaStringRepresentationParameterStopPosition != -1 && GetSentence().Length >= nmeaStringRepresentationParameterStopPosition + 1 + 2)
		{
			SetReceivedChecksum(GetSentence().Substring(nmeaStringRepresentationParameterStopPosition + 1, 2));

			hasCorrectChecksum = GetReceivedChecksum().Equals(GetComputedChecksum(), StringComparison.Ordinal);
		}
	}

	protected Altitude2 ParseTextCode(int index)
	{
		if (GetFields().Length <= index || GetFields()[index].Length == 0)
		{
			return Altitude2.Empty;
		}
		else
		{
			return Altitude2.Parse(GetFields()[index], Culture);
		}
	}

	/// <summary>
	/// A zero or negative value gives Unknown, just as a blank field does. Text that is not a
	/// number makes float.Parse throw.
	/// </summary>
	protected DilutionOfPrecision ParseQuantity(int index)
	{
		if (GetFields().Length <= index || GetFields()[index].Length == 0)
		{
			return DilutionOfPrecision.Unknown;
		}
		else
		{
			float parsedValue = float.Parse(GetFields()[index], Culture);

			if (parsedValue <= 0f)
			{
				return DilutionOfPrecision.Unknown;
			}
			else
			{
				return new DilutionOfPrecision(float.Parse(GetFields()[index], Culture));
			}
		}
	}

	protected Altitude ParseDistance(int index, DotSpatial.Positioning.DistanceUnit unit)
	{
		if (GetFields().Length <= index || GetFields()[index].Length == 0)
		{
			return Altitude.Empty;
		}
		else
		{
			return new Altitude(double.Parse(GetFields()[index], Culture), unit);
		}
	}

	/// <summary>
	/// With isPlusOne the codes are shifted down by one. For example, field "2" becomes 1 and gives
	/// Gps, and field "1" gives Null.
	/// </summary>
	protected Phase ParseQualityLevel(int index, bool isPlusOne)
	{
		if (GetFields().Length <= index || GetFields()[index].Length == 0)
		{
			return Phase.Unknown;
		}

		int value = int.Parse(GetFields()[index], Culture);

		if (isPlusOne)
		{
			value -= 1;
		}

		switch (value)
		{
			case 0:
				return Phase.Null;
			case 1:
				return Phase.Gps;
			case 2:
				return Phase.OmniStar;
			default:
				return Phase.Unknown;
		}
	}

	protected Kind ParseStatusCode(int index)
	{
		if (GetFields().Length <= index || GetFields()[index].Length == 0)
		{
			return Kind.Unknown;
		}
		else
		{
			if (GetFields()[index] == StringResolver.GetString(1490367004))
			{
				return Kind.Active;
			}
			else if (GetFields()[index] == StringResolver.GetString(1490367209))
			{
				return Kind.Inactive;
			}
			else
			{
				return Kind.Unknown;
			}
		}
	}

	/// <summary>
	/// Codes 0 to 8 map in order from Autonomous to Simulator, and any other integer gives
	/// Undetermined. Text that is not an integer makes int.Parse throw.
	/// </summary>
	protected Algorithm ParseIndicatorType(int index)
	{
		if (GetFields().Length <= index || GetFields()[index].Length == 0)
		{
			return Algorithm.Undetermined;
		}

		switch (int.Parse(GetFields()[index], Culture))
		{
			case 0:
				return Algorithm.Autonomous;
			case 1:
				return Algorithm.ReceiverDifferential;
			case 2:
				return Algorithm.SatelliteDifferential;
			case 3:
				return Algorithm.PrecisePositioningService;
			case 4:
				return Algorithm.RealTimeKinematic;
			case 5:
				return Algorithm.FloatRtk;
			case 6:
				return Algorithm.Estimated;
			case 7:
				return Algorithm.Manual;
			case 8:
				return Algorithm.Simulator;
			default:
				return Algorithm.Undetermined;
		}
	}

	/// <summary>
	/// Compares without regard to case against the same resolved string that ParseStatusCode maps
	/// to Active. Any other non-blank value gives Manual.
	/// </summary>
	protected AccessMode ParseModeCode(int index)
	{
		if (GetFields().Length <= index || GetFields()[index].Length == 0)
		{
			return AccessMode.None;
		}
		else
		{
			return GetFields()[index].Equals(StringResolver.GetString(1490367004), StringComparison.OrdinalIgnoreCase) ? AccessMode.Automatic : AccessMode.Manual;
		}
	}

	/// <summary>
	/// Reads a latitude and longitude written as degrees and minutes, with a side letter after
	/// each.
	/// </summary>
	protected Coordinate2D ParsePositionFix(int latitudeIndex, int northSouthIndex, int longitudeIndex, int eastWestIndex)
	{
		List<int> indices = new List<int> { latitudeIndex, northSouthIndex, longitudeIndex, eastWestIndex };

		// The || stops the check early, so HasEmptyData runs only when every index is in range. An
		// out-of-range or blank field among the four gives Empty.
		if (GetFields().Length <= indices.Max() || indices.Any(HasEmptyData))
		{
			return Coordinate2D.Empty;
		}

		string latitudeParameter = GetFields()[latitudeIndex];
		// Latitude uses two degree digits and longitude uses three. For example, "4916.45" gives
		// 49 degrees 16.45 minutes, and "12311.12" gives 123 degrees 11.12 minutes.
		int latitudeDegrees = int.Parse(latitudeParameter.Substring(0, 2), Culture);
		double latitudeMinutes = double.Parse(latitudeParameter.Substring(2), Culture);

		// Any value that is not an exact ordinal match for the resolved marker, including a
		// lowercase form, gives South. The same rule gives West for longitude.
		LatitudeSide latitudeSide = GetFields()[northSouthIndex].Equals(StringResolver.GetString(1490369014), StringComparison.Ordinal) ? LatitudeSide.North : LatitudeSide.South;

		string longitudeParameter = GetFields()[longitudeIndex];
		int longitudeDegrees = int.Parse(longitudeParameter.Substring(0, 3), Culture);
		double longitudeMinutes = double.Parse(longitudeParameter.Substring(3), Culture);

		LongitudeSide longitudeSide = GetFields()[eastWestIndex].Equals(StringResolver.GetString(1490368724), StringComparison.Ordinal) ? LongitudeSide.East : LongitudeSide.West;

		return new Coordinate2D(new Latitude(latitudeDegrees, latitudeMinutes, latitudeSide), new Longitude(longitudeDegrees, longitudeMinutes, longitudeSide));
	}

	protected Clock ParseSpeed(int index, DotSpatial.Positioning.SpeedUnit unit)
	{
		if (GetFields().Length <= index || GetFields()[index].Length == 0)
		{
			return Clock.Empty;
		}
		else
		{
			return new Clock(double.Parse(GetFields()[index], Culture), unit);
		}
	}

	/// <summary>
	/// Combines a time field at index0 with a date field at index1 into a UTC DateTime.
	/// </summary>
	protected DateTime ParseDateTime(int index0, int index1)
	{
		int maxIndex = Math.Max(index0, index1);

		// The sentinel is returned when either field is blank.
		if (GetFields().Length <= maxIndex || GetFields()[index0].Length == 0 || GetFields()[index1].Length == 0)
		{
			return DateTime.MinValue;
		}

		string timeParameter = GetFields()[index0];
		int hour = int.Parse(timeParameter.Substring(0, 2), Culture);
		int minute = int.Parse(timeParameter.Substring(2, 2), Culture);
		int second = int.Parse(timeParameter.Substring(4, 2), Culture);
		// Digits after the sixth character are read as a fraction of a second. For example,
		// "123519.5" gives Substring(6) = ".5", so 0.5 × 1000 gives 500 ms.
		int milliSecond = timeParameter.Length > 6 ? Convert.ToInt32(float.Parse(timeParameter.Substring(6), Culture) * 1000f, Culture) : 0;

		string dateParameter = GetFields()[index1];
		int day = int.Parse(dateParameter.Substring(0, 2), Culture);
		int month = int.Parse(dateParameter.Substring(2, 2), Culture);
		int year = int.Parse(dateParameter.Substring(4, 2), Culture);

		// The two-digit year is offset by 2000. A day or month that is out of range makes the
		// DateTime constructor throw.
		return new DateTime(year + 2000, month, day, hour, minute, second, milliSecond, DateTimeKind.Utc);
	}

	/// <summary>
	/// Returns TimeSpan.MinValue for a missing or blank field. For example, "081500" gives 8 h 15
	/// min 0 s.
	/// </summary>
	protected TimeSpan ParseTimeOfDay(int index)
	{
		if (GetFields().Length <= index || GetFields()[index].Length == 0)
		{
			return TimeSpan.MinValue;
		}

		string timeParameter = GetFields()[index];
		int hour = int.Parse(timeParameter.Substring(0, 2), Culture);
		int minute = int.Parse(timeParameter.Substring(2, 2), Culture);
		int second = int.Parse(timeParameter.Substring(4, 2), Culture);
		int milisecond = timeParameter.Length > 6 ? Convert.ToInt32(float.Parse(timeParameter.Substring(6), Culture) * 1000f, Culture) : 0;

		return new TimeSpan(0, hour, minute, second, milisecond);
	}

	public string[] GetFields()
	{
		return fields;
	}

	private void SetFields(string[] parameters)
	{
		this.fields = parameters;
	}

	public string GetSentenceId()
	{
		return sentenceId;
	}

	private void SetSentenceId(string header)
	{
		this.sentenceId = header;
	}

	public string GetReceivedChecksum()
	{
		return receivedChecksum;
	}

	private void SetReceivedChecksum(string checksum)
	{
		this.receivedChecksum = checksum;
	}

	public string GetComputedChecksum()
	{
		return computedChecksum;
	}

	private void SetComputedChecksum(string checksum)
	{
		this.computedChecksum = checksum;
	}

	public string GetSentence()
	{
		return sentence;
	}

	/// <summary>
	/// Every change of text reparses the sentence, so the id, fields and checksums follow the new
	/// text.
	/// </summary>
	protected void SetSentence(string content)
	{
		this.sentence = content;

		ParseFields();
	}

	public override bool IsEmpty()
	{
		return hasCorrectChecksum;
	}

	/// <summary>
	/// Encoding.ASCII replaces characters outside ASCII with '?'.
	/// </summary>
	public override byte[] GetBytes()
	{
		return System.Text.Encoding.ASCII.GetBytes(GetSentence());
	}

	public override string ToString(string format, IFormatProvider formatProvider)
	{
		return GetSentence();
	}

	/// <summary>
	/// Two sentences are equal when their texts match ordinally. Two null texts count as equal.
	/// </summary>
	public bool Equals(EventPayload other)
	{
		if (other == null)
		{
			return false;
		}
		else if (GetSentence() == null)
		{
			return other.GetSentence() == null;
		}

		return GetSentence().Equals(other.GetSentence(), StringComparison.Ordinal);
	}

	/// <summary>
	/// Assumes the index is in range. ParsePositionFix checks this before calling it.
	/// </summary>
	private bool HasEmptyData(int index)
	{
		return GetFields()[index].Length < 1;
	}
}
