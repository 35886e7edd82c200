/*
 * Switches the action camera when a vehicle enters one of two triggers, which are told apart by
 * game object name. The in-trigger moves the camera to one of its stored positions and activates
 * it if the vehicle is fast enough. The out-trigger deactivates the camera. Camera positions are
 * read from the trigger's descendant transforms, flattened into float triples for the element's
 * saved parameters, and rebuilt from them on load. After Start or a load, the descendants are
 * replaced by generated marker objects at the stored positions, which are tracked in
 * spawnedCameraPositionObjects and destroyed with the trigger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ParkingGame.Levels;

/// <summary>
/// A level element named Trials_ActionCamInTrigger or Trials_ActionCamOutTrigger.
/// It switches the action camera on or off when a vehicle enters it.
/// </summary>
public class ActionCameraTriggerController : LevelElement
{
    /// <summary>
    /// World positions the action camera can jump to; entry i lines up with disassembledVectors[i]
    /// and with marker i.
    /// </summary>
    public Vector3[] camPositions;
    public List<GameObject> spawnedCameraPositionObjects = new List<GameObject>();
    public int camerasAmount;
    /// <summary>
    /// Set on the first vehicle entry and cleared on exit, so one pass through the trigger fires
    /// the switch once.
    /// </summary>
    public bool triggered;

    /// <summary>
    /// The form of camPositions that is written to and read from the parameter dictionary: one {x,
    /// y, z} array per camera.
    /// </summary>
    public float[][] disassembledVectors = null;

    // Use this for initialization
    public void Start()
    {
        if (gameObject.name == "Trials_ActionCamInTrigger")
        {
            GetPositionsFromChildren();
            if (disassembledVectors == null)
            {
                disassembledVectors = new float[camerasAmount][];
            }
            if (camPositions == null)
            {
                camPositions = new Vector3[camerasAmount];
            }
        }
        // Runs for both names, so the out-trigger's children are removed too, and it gets markers
        // only for a loaded camerasAmount.
        ReplaceChildrenWithSavedCamPositions();
    }

    public void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("Vehicle"))
        {
            if (!triggered)
            {
                triggered = true;
                if (ActionCameraController.Instance != null)
                {
                    // A vehicle entering at or below minSpeedForActionCamTrigger still sets
                    // triggered. The camera then does not switch until the vehicle leaves and
                    // enters again.
                    if (gameObject.name == "Trials_ActionCamInTrigger" && ParkingGame.Gameplay.GameManager.Instance.Vehicle.Velocity > ActionCameraController.Instance.minSpeedForActionCamTrigger)
                    {
                        if (camerasAmount > 0)
                        {
                            // Range with int bounds excludes the maximum, so with three cameras
                            // the index is 0, 1 or 2.
                            int randomNumber = UnityEngine.Random.Range(0, camerasAmount);
                            ActionCameraController.Instance.cam.gameObject.transform.position = camPositions[randomNumber];
                        }

                        ActionCameraController.Instance.ActivateActionCam();
                    }
                    if (gameObject.name == "Trials_ActionCamOutTrigger")
                    {
                        ActionCameraController.Instance.DisactivateActionCam(false);
                    }
                }
            }
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("Vehicle"))
        {
            triggered = false;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        ClearSpawnedObjects();
    }

    public void ClearSpawnedObjects()
    {
        for (int j = 0; j < spawnedCameraPositionObjects.Count; j++)
        {
            MonoBehaviour.DestroyImmediate(spawnedCameraPositionObjects[j].gameObject);
        }
        spawnedCameraPositionObjects.Clear();
    }

    protected override void ElementParametersSaving()
    {
        base.ElementParametersSaving();
        if (elementParameters == null)
        {
            elementParameters = new Dictionary<object, object>();
        }
        // Positions are read again from the current children, so markers moved in the scene are
        // what gets saved.
        GetPositionsFromChildren();
        TurnVectorsIntoFloats();
        elementParameters["vectorFloats"] = disassembledVectors;
        elementParameters["cameraAmount"] = camerasAmount;
    }
    protected override void ElementParametersLoaded()
    {
        base.ElementParametersLoaded();
        if (elementParameters != null)
        {
            // Both keys must be present, because the dictionary indexer throws otherwise, and the
            // count must be a boxed int for the unboxing cast.
            disassembledVectors = (float[][])elementParameters["vectorFloats"];
            camerasAmount = (int)elementParameters["cameraAmount"];
            TurnFloatsIntoVectors();
            ReplaceChildrenWithSavedCamPositions();
        }
    }

    /// <summary>
    /// Index 0 of GetComponentsInChildren is taken as the trigger's own transform, so only
    /// descendants at any depth count. For example, four descendants give camerasAmount 4.
    /// </summary>
    private void GetPositionsFromChildren()
    {
        Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
        camPositions = new Vector3[transforms.Length-1];
        camerasAmount = (transforms.Length-1);
        for (int i = 1; i < transforms.Length; i++)
        {
            camPositions[i-1] = transforms[i].position;
            Debug.Log("Added to save: " + camPositions[i-1]);
        }
    }

    private void TurnVectorsIntoFloats()
    {
        if (disassembledVectors == null || disassembledVectors.Length != camerasAmount)
        {
            disassembledVectors = new float[camerasAmount][];
        }
        if (camPositions == null || camPositions.Length == 0)
        {
            camPositions = new Vector3[camerasAmount];
        }
        for (int i = 0; i < camerasAmount; i++)
        {
            // Example: a camera at (1, 2, 3) is stored as {1, 2, 3}.
            disassembledVectors[i] = new float[] { camPositions[i].x, camPositions[i].y, camPositions[i].z };
        }
    }

    private void TurnFloatsIntoVectors()
    {
        if (disassembledVectors == null || disassembledVectors.Length == 0)
        {
            disassembledVectors = new float[camerasAmount][];
        }
        if (camPositions == null || camPositions.Length != camerasAmount)
        {
            camPositions = new Vector3[camerasAmount];
        }
        for (int i = 0; i < camerasAmount; i++)
        {
            // Reads camerasAmount entries, so disassembledVectors must hold that many arrays, each
            // with at least three values.
            camPositions[i] = new Vector3(disassembledVectors[i][0], disassembledVectors[i][1], disassembledVectors[i][2]);
        }
    }

    private void ReplaceChildrenWithSavedCamPositions()
    {
        // Markers from an earlier call are destroyed first, so repeated loads don't stack
        // duplicates.
        ClearSpawnedObjects();

        Transform[] originalTransforms = gameObject.GetComponentsInChildren<Transform>();
        for (int i = 1; i < originalTransforms.Length; i++)
        {
            // DestroyImmediate removes the children at once rather than at frame end, so they are
            // gone before the markers are added.
            DestroyImmediate(originalTransforms[i].gameObject);
        }

        for (int i = 0; i < camerasAmount; i++)
        {
            GameObject cameraPositionObject = new GameObject();
            cameraPositionObject.transform.position = camPositions[i];
            spawnedCameraPositionObjects.Add(cameraPositionObject);
            cameraPositionObject.AddComponent<DrawBounds>();
            cameraPositionObject.GetComponent<DrawBounds>().bounds.size = Vector3.one;
            cameraPositionObject.GetComponent<DrawBounds>().gizmoColorBase = Color.yellow;
            // The position is set before parenting. Assigning transform.parent keeps the world
            // position, so each marker stays at its saved world point.
            cameraPositionObject.transform.parent = this.transform;
            cameraPositionObject.name = "Camera Position";
        }
    }
}
