/*
 * Parses one ad entry from a sequence string into a name and its options, and tracks when and how
 * often that ad is shown. The constructor cuts the entry at the first separator. The text before
 * it becomes the name, and the rest goes to the private Get* parsers, each of which finds its own
 * symbol and reads up to the next separator. AdShowed counts shows per day and reports them to the
 * owning AdSequenceReader. LimitReached compares that count with the parsed day limit, and the
 * current day is stored in PlayerPrefs under keys built from a sequential id.
 */
using System;
using System.Globalization;
using UnityEngine;

public class Ad 
{
    // приоритеты хранятся таким образом. У аддов с принудительным приоритетом priority = 0,
    // после показа такой адд меняет его на -2, чтобы при прокрутке по кругу аддов
    // он больше не попадал в приоритет. У аддов без приоритета priority = -1,
    // у аддов с обычным приоритетом priority = 1..n.

    static readonly char[] separators = new char[]{ '!', '@', '#', '$', '%', '^', '&', '*', '|', '?', '+', '=' };

    /// <summary>
    /// Every constructor call takes the next value, placeholder ads included, so the PlayerPrefs
    /// day keys of an ad match between runs only if ads are created in the same order.
    /// </summary>
    static int nextId = 0;

    private int id;
    private AdSequenceReader sequence;
    private string adName;
    private string adLocation;
    private string[] adAlternative;
    private string adParams;
    private bool alwaysMoreGames;
    private float percentage;
    private bool forever;
    private int dayLimit;
    /// <summary>
    /// Kept only in memory; only the date it belongs to is stored in PlayerPrefs.
    /// </summary>
    private int counter;
    private int priority;

    public Ad (string name, AdSequenceReader sequence) : this (name)
	{
        // A name equal to EMPTY in any letter case is not linked to the sequence, so its Variant
        // reads "unrecognized" and AdShowed leaves the impression count alone.
        if (name.ToUpper () != "EMPTY")
            this.sequence = sequence;
	}

    public Ad (string name)
    {
        id = nextId;
        nextId++;
        counter = 0;

        int index;
        // Example: "banner@top#2*3%50&alt1&alt2" gives the name "banner" and the params
        // "@top#2*3%50&alt1&alt2".
        index = name.IndexOfAny (separators);

        if (index == -1)
        {
            adName = name;
            adParams = string.Empty;
            adAlternative = null;
            adLocation = string.Empty;

            alwaysMoreGames = false;
            percentage = 0;
            forever = false;
            dayLimit = -1;
            priority = -1;
        }
        else
        {
            adName = name.Substring (0, index);
            adParams = name.Substring (index);
            adLocation = string.Empty;
            adAlternative = null;

            alwaysMoreGames = false;
            percentage = 0;
            forever = false;
            dayLimit = -1;
            priority = -1;

            // For the example params these calls give location "top", priority 2, day limit 3
            // (forever false), percentage 0.5 and the alternatives "alt1" and "alt2".
            alwaysMoreGames = GetAlwaysMoreGames ();
            adLocation = GetLocation ();
            adAlternative = GetAlternatives ();
            forever = GetForeverSymbol (out dayLimit);
            percentage = GetPercentage ();
            priority = GetPriority ();
        }

        if(!AdSequenceReader.usedTags.Contains(adName))
		{
            if (BRANODEX.Utils.PMLogger.DEBUG)
                BRANODEX.Utils.PMLogger.Log("USED TAG == " + adName);
			AdSequenceReader.usedTags.Add(adName);
		}
    }


    #region Public Descriptors

    public string Name
    {
        get
        {
            return adName;
        }
    }

    public string Location
    {
        get
        {
            return adLocation;
        }
    }

    public string Params
    {
        get
        {
            return adParams;
        }
    }

    public string[] Alternative
    {
        get
        {
            return adAlternative;
        }
    }

    public bool AlwaysMoreGames
    {
        get
        {
            return alwaysMoreGames;
        }
    }

    public float Percentage
    {
        get
        {
            return percentage;
        }
    }

    public bool Forever
    {
        get
        {
            return forever;
        }
    }

    public string Variant
    {
        get
        {
            if (sequence != null)
                return sequence.Variant;

            return "unrecognized";
        }
    }


    public int Priority
    {
		get { return priority; }
		// Only the change from forced priority 0 to -1 is accepted; any other assignment is
		// ignored and logged in debug mode.
		set
		{
			if (priority == 0 && value == -1)
			{
				priority = value;
			}
			else
			{
                if(BRANODEX.Utils.PMLogger.DEBUG)
                    BRANODEX.Utils.PMLogger.Log("PM Ad class: impossible to change priority from " + priority + " to " + value);
			}
		}
    }

    /// <summary>
    /// With "*3", this returns true once three shows have been counted on the stored day. On a new
    /// day it resets counter to 0 and returns false, and IsSameDay stores today's date.
    /// </summary>
    public bool LimitReached()
    {
		if (dayLimit >= 0)
		{
			if (IsSameDay())
			{
				if (dayLimit > counter)
				{
					return false;
				}
				else
				    return true;
			}
			else
			{
                counter = 0;
				return false;
			}
		}
		else
			return false;
	}

    /// <summary>
    /// A forced ad turns to -2 here, so the next SortByPriorities drops it. On a new day the count
    /// restarts at 1.
    /// </summary>
    public void AdShowed ()
    {
		if (priority == 0)
			priority = -2;

		if (dayLimit >= 0)
		{
			if (IsSameDay())
			{
				counter++;
			}
			else
			{
				counter = 1;
			}
		}

		if (sequence != null)
			sequence.ImpressionCounter++;
    }

	/// <summary>
	/// Any mismatch, including no stored date (the -1 defaults), overwrites the stored date with
	/// today, so a second call on the same day returns true.
	/// </summary>
	private bool IsSameDay()
	{
        if (PlayerPrefs.GetInt ("PM_SEQ_" + id + "_Y", -1) == DateTime.Today.Year)
			if (PlayerPrefs.GetInt ("PM_SEQ_" + id + "_M", -1) == DateTime.Today.Month)
				if (PlayerPrefs.GetInt ("PM_SEQ_" + id + "_D", -1) == DateTime.Today.Day)
				{
					Debug.Log (DateTime.Today.Year + "." + DateTime.Today.Month + "." + DateTime.Today.Day);
					return true;
				}

        SaveDay ();
		return false;		
	}

	private void SaveDay()
	{
        PlayerPrefs.SetInt ("PM_SEQ_" + id + "_Y", DateTime.Today.Year);
        PlayerPrefs.SetInt ("PM_SEQ_" + id + "_M", DateTime.Today.Month);
        PlayerPrefs.SetInt ("PM_SEQ_" + id + "_D", DateTime.Today.Day);
	}

	#endregion

	/// <summary>
	/// A '#' followed by no number or by text that does not parse gives 0, the forced priority.
	/// "#5" gives 5, and no '#' gives -1.
	/// </summary>
	private int GetPriority()
	{
		int index = adParams.IndexOf('#');

		int priority;
		if (index == -1)
			priority = -1;
		else
		{
			int next = adParams.IndexOfAny(separators, index + 1);
			if (next == -1)
				next = adParams.Length;
			if (!int.TryParse(adParams.Substring(index + 1, next - index - 1), out priority))
				priority = 0;
		}
		return priority;
	}

	/// <summary>
	/// Returns true, meaning forever with no limit, only when '*' is followed by text that is not
	/// an integer, such as a bare '*'. "*3" returns false with dayLimit 3.
	/// </summary>
	private bool GetForeverSymbol (out int dayLimit)
	{
		dayLimit = -1;
		int index = adParams.IndexOf ('*');
		
		if (index == -1)
			return false;
		
		int next = adParams.IndexOfAny (separators, index + 1);
		
		if (next == -1)
			next = adParams.Length;
		
		if (!int.TryParse (adParams.Substring (index + 1, next - index - 1), out dayLimit))
			dayLimit = -1;
		else
			return false;
		return true;
	}

	private bool GetAlwaysMoreGames ()
	{
		int index = adParams.IndexOf('$');
		if (index != -1) return true;
		return false;
	}

	private string GetLocation ()
	{
		string loc;

		int index = adParams.IndexOf ('@');

		if (index == -1)
			loc = string.Empty;
		else
		{
			int next = adParams.IndexOfAny (separators, index + 1);
			if (next == -1)
				next = adParams.Length;
			loc = adParams.Substring (index + 1, next - index - 1);
		}
		
		return loc;
	}

	private float GetPercentage ()
	{
		float percentage;
		
		int index = adParams.IndexOf ('%');
		
		if (index == -1)
			percentage = 0f;
		else
		{
			int next = adParams.IndexOfAny (separators, index + 1);
			if (next == -1)
				next = adParams.Length;
			if (!float.TryParse (adParams.Substring (index + 1, next - index - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out percentage))
				percentage = 0f;
		}
		
		// Unparsable values and values outside 0..100 become 0, and the result is a fraction, so
		// "%50" gives 0.5. Invariant culture makes '.' the decimal point whatever the device
		// locale.
		if (percentage < 0 || percentage > 100f)
			percentage = 0f;
		percentage /= 100f;
		
		return percentage;
	}

	/// <summary>
	/// Counts the '&amp;' marks to size the array, then reads each alternative up to the next
	/// separator, so "&amp;a&amp;b" gives "a" and "b". Options without '&amp;' give an empty array,
	/// while a name with no options at all keeps null.
	/// </summary>
	private string[] GetAlternatives ()
	{
		int count = 0;
		int start = adParams.IndexOf ('&');
        
		while (start != -1)
		{
			count++;
			start = adParams.IndexOf ('&', start + 1);
		}

		string[] alt = new string[count];
        
		int last = 0;
		for (int i = 0; i != alt.Length; i++)
		{
			int index = adParams.IndexOf ('&', last);
			if (index == -1)
				alt [ i ] = string.Empty;
            else
			{
				int next = adParams.IndexOfAny (separators, index + 1);
				if (next == -1)
					next = adParams.Length;
				alt [ i ] = adParams.Substring (index + 1, next - index - 1);
			}
			last = index + 1;
		}

		return alt;
	}

	/// <summary>
	/// Only the strings are nulled, which turns IsActive false; priority, limits and counters keep
	/// their values.
	/// </summary>
	public void Clear()
	{
		adName = null;
		adLocation = null;
		adParams = null;
		adAlternative = null;
	}

	public bool IsActive
	{
		get
		{
			// False for cleared ads and for the empty-name placeholder, but true for the "Empty"
			// placeholder that GetNextAd can return.
			return !string.IsNullOrEmpty (Name);
		}
	}
}
