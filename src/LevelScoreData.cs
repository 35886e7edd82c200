using System;

/// <summary>
/// The saved result of one level: the stars earned and the best time, 0 while there is none.
/// </summary>
[Serializable]
public class LevelScoreData
{
    public int StarCount { get; set; }

    public float TimeBest { get; set; }
}
