/*
 * Turns a ';'-separated sequence string into a rotating list of Ad objects and hands them out one
 * at a time. LoadAdSequence builds the list. GetNextAd returns the head, skipping ads whose daily
 * limit is reached, and moves it to the back. SortByPriorities puts forced ads first, then
 * numbered priorities in ascending order, then the rest. GetNextAd re-arms the sort, so between
 * two GetNextAd calls the sort runs at most once, and the Ad objects report shows back through
 * ImpressionCounter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValvitixExtension;

public class AdSequenceReader
{
	/// <summary>
	/// Worked as a queue through the Enqueue, Dequeue and Peek calls, with the head as the next ad
	/// to hand out.
	/// </summary>
	protected List<Ad> adQueue;
	/// <summary>
	/// Forced-priority ads from the start of the sequence; each also sits in adQueue until the
	/// first sort takes it out.
	/// </summary>
	protected List<Ad> forcePriorities;
	protected bool havePriorities = false;

	protected int impressionCounter;
	public int ImpressionCounter {
		get {
			return impressionCounter;
		}
		set {
			impressionCounter = value;
		}
	}

	protected PMSequenceType sequenceType;

	protected string variant;
	public string Variant {
		get {
			return variant;
		}
	}

	public PMSequenceType SequenceType {
		get {
			return sequenceType;
		}
	}

    protected bool prioritiesMayChange = true;


    public int Count {
        get {
            if (adQueue == null)
                return 0;

            return adQueue.Count;
        }
    }

    public Ad this [int i] {
        get {
            return adQueue [ i ];
        }
    }

	public static HashSet<string> usedTags = new HashSet<string>();

    /// <summary>
    /// Entries are either "name" or "count-name", so "3-b" adds three separate Ad objects named b.
    /// Empty entries, entries with more than one '-' and entries with a non-numeric count are
    /// skipped, and a count of zero or less adds nothing.
    /// </summary>
    public virtual void LoadAdSequence (string sequence, string variant, PMSequenceType sequenceType)
    {
        this.variant = variant;
        this.sequenceType = sequenceType;

        string[] subSequences = sequence.Split (';');
        adQueue = new List<Ad> ();
        bool firstPassed = true;

        if (subSequences.Length > 0)
            for (int i = 0; i != subSequences.Length; i++)
            {
                // если строка пуста - продолжить
                if (subSequences[ i ] == null || subSequences[ i ] == string.Empty)
                    continue;
                 
                // разделяем строку на 2 типа если нужно
                string[] part = subSequences[ i ].Split ('-'); 

                // если строка после раздеоения пустая - продолжить
                if (part.Length == 0 || part.Length > 2)
                    continue;

                if (part.Length == 1)
                {
                    Ad a = new Ad (part [ 0 ], this);

                    if (a.Priority > 0)
                        havePriorities = true;

                    if (a.Priority == 0)
                    {
                        // Forced ads are kept only until the first other ad appears. In "f#;b;g#",
                        // f is kept and g is dropped, although its Ad was still built, took an id
                        // and registered its tag.
                        if (firstPassed)
                        {
                            if (forcePriorities == null)
                                forcePriorities = new List<Ad> ();
                             
                            forcePriorities.Add (a);
                            havePriorities = true;
                        }
                        else
                            continue;
                    }
                    else
                        firstPassed = false;
                    
                    adQueue.Enqueue (a);
                }
                else
                {
                    int count = 0;

                    if (int.TryParse (part [ 0 ], out count))
                    {
                        for (int k = 0; k < count; k++)
                        {
                            var a = new Ad (part [ 1 ], this);
                             
                            if (a.Priority > 0)
                                havePriorities = true;
                             
                            if (a.Priority == 0)
                            {
                                if (firstPassed)
                                {
                                    if (forcePriorities == null)
                                        forcePriorities = new List<Ad> ();

                                    forcePriorities.Add (a);
                                    havePriorities = true;
                                }
                                else
                                    continue;
                            }
                            else
                                firstPassed = false;


                            adQueue.Enqueue (a);
                        }
                    }
                    else
                        continue;
                }
                
                
            }
            
        if (BRANODEX.Utils.PMLogger.DEBUG)
            BRANODEX.Utils.PMLogger.Log ("Sequence " + sequence + " is splitted to " + adQueue.Count + " parts");
	}

    /// <summary>
    /// The returned ad stays in the list, moved to the back, so repeated calls cycle through it. An
    /// empty list yields a placeholder whose IsActive is false.
    /// </summary>
    public virtual Ad GetNextAd ()
    {
        prioritiesMayChange = true;

        if (adQueue.Count == 0)
            return new Ad (string.Empty);
            
        Ad result = null;

        var counter = 0;

        // LimitReached can reset counters and store dates, so each peek has side effects. With two
        // limited ads, four peeks run before counter 3 exceeds Count 2 and the "Empty" placeholder
        // is returned.
        while (adQueue.Peek().LimitReached())
        {
            if (counter > adQueue.Count) 
            {
                return new Ad ("Empty");
            }
            else 
            {
                result = adQueue.Dequeue ();
                adQueue.Enqueue (result);
                counter++;
            }
        }

        result = adQueue.Dequeue();
        adQueue.Enqueue(result);
        return result;
    }

    /// <summary>
    /// Neither rotates the list nor checks LimitReached.
    /// </summary>
    public virtual Ad PeekNextAd ()
    {
        if (adQueue.Count == 0)
            return new Ad (string.Empty);
            
        return adQueue.Peek ();
    }

	/// <summary>
	/// Positive priorities move into a sorted list. Forced ads still at 0 are removed because they
	/// come back from forcePriorities, and shown forced ads at -2 leave both lists for good.
	/// Example: [x(-1), p2, p1, f(0)] with forcePriorities [f] becomes [f, p1, p2, x].
	/// </summary>
	public virtual void SortByPriorities ()
	{
		if (prioritiesMayChange && havePriorities) {

			List<Ad> IncQueue = new List<Ad>();

			int i = 0;
			while (i < adQueue.Count) {
				if (adQueue[i].Priority > 0) {
					Ad ad = adQueue[i];
					adQueue.RemoveAt(i);
					PutToListByPriority(IncQueue, ad);
				}
				else
					if (adQueue[i].Priority == 0)
					{
						adQueue.RemoveAt(i);
					} else if (adQueue[i].Priority == -2)
						{
						for (int k = 0; k != forcePriorities.Count; k++)
						{
							if (forcePriorities[k] == adQueue[i])
							{
								forcePriorities.RemoveAt(k);
								break;
							}
						}
						adQueue.RemoveAt(i);
					}
				else
						i++;
			}

				if (forcePriorities != null)
				{
					i = 0;
					for (; i != forcePriorities.Count; i++)
					{
						adQueue.Insert(i, forcePriorities[i]);
					}

					i = 0;
					for (; i != IncQueue.Count; i++)
					{
						adQueue.Insert(i + forcePriorities.Count, IncQueue[i]);
					}
				}
				else
				{
					i = 0;
					for (; i != IncQueue.Count; i++)
					{
						adQueue.Insert(i, IncQueue[i]);
					}
				}


			prioritiesMayChange = false;
		}
	}

	/// <summary>
	/// Inserts before the first strictly higher value, so equal priorities keep their arrival
	/// order: adding 1 to [1, 2] places the new ad second.
	/// </summary>
	private void PutToListByPriority (List<Ad> list, Ad ad)
	{
		for (int i = 0; i != list.Count; i++) {
			if (list [ i ].Priority > ad.Priority) {
				list.Insert (i, ad);
				return;
			}
		}

		list.Add (ad);
	}

	/// <summary>
	/// Lists names only, so repeat counts appear as repeated names and options are lost.
	/// </summary>
	public override string ToString ()
	{
		string str = string.Empty;
		for (int i = 0; i != adQueue.Count; i++) {
			if (i == 0)
				str += adQueue [ i ].Name;
			else
				str += ";" + adQueue [ i ].Name;
		}
		return str;
	}
}
