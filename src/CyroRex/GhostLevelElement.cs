/*
 * Keeps four ghost settings in the element's parameter dictionary under fixed string keys. After
 * loading, the values are read back into fields; before saving, they are written into the
 * dictionary.
 */
using System.Collections.Generic;
using ParkingGame.Levels;

namespace CyroRex
{
public class GhostLevelElement : LevelElement
{
    public string ghostAssetToLoad;
    public bool loadGhostFileFromResources;
    public bool recordGhostData;
    public float delayStart;

    /// <summary>
    /// Each stored value is unboxed straight to its field type, so a value stored as another type
    /// throws InvalidCastException here. For example, a double stored under "delayStart" fails the
    /// float cast.
    /// </summary>
    protected override void ElementParametersLoaded()
    {
        base.ElementParametersLoaded();
        ghostAssetToLoad = (string)this.elementParameters["ghostAssetToLoad"];
        recordGhostData = (bool)this.elementParameters["recordGhostData"];        
        loadGhostFileFromResources = (bool)this.elementParameters["loadGhostFileFromResources"];        
        delayStart = (float)this.elementParameters["delayStart"];
    }

    protected override void ElementParametersSaving()
    {
        base.ElementParametersSaving();

        // Creates the dictionary when none exists, so the four writes below always have a target.
        // Entries already stored under other keys are kept.
        if (this.elementParameters == null) {
            this.elementParameters = new Dictionary<object, object>();
        }

        this.elementParameters["ghostAssetToLoad"] = ghostAssetToLoad;
        this.elementParameters["recordGhostData"] = recordGhostData;
        this.elementParameters["loadGhostFileFromResources"] = loadGhostFileFromResources;
        this.elementParameters["delayStart"] = delayStart;
    }
}
}
