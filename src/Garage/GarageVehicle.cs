/*
 * Shows and hides one garage car by sliding it between inspector-set hidden and shown local
 * positions while turning its wheels, and on show also glides the GarageCamera object onto the
 * car's cameraAnchor. Awake puts the car at the hidden spot and records each wheel's start
 * rotation plus a rotation turned 170 degrees about x, signed by wheelsAnimDir. The show and hide
 * coroutines blend toward these. The colour ID is read from and written to the shared serializable
 * parameters, and writing it repaints the bodywork materials.
 */
using UnityEngine;
using System.Collections;


namespace Garage
{
    public class GarageVehicle : MonoBehaviour
    {
        public VehicleType vehicleType;
	
        public Material bodyworkGarage;
        public Material bodyworkGameplay;
	
        public float cameraZPos;
        public Color defaultColor;

        public GarageVehicleSerializableParameters serializableParameters;
	
        /// <summary>
        /// Without parameters, the getter gives 0 and the setter does nothing. ID 0 puts the
        /// default colour on both materials. Any other ID tints only the garage material from
        /// GarageColorsList and leaves the gameplay material at the default.
        /// </summary>
        public int CurrentColorID
        {
            get
            {
                if (serializableParameters != null)
                    return serializableParameters.currentColorID;

                return 0;
            }
            set
            {
                if (serializableParameters != null)
                {
                    serializableParameters.currentColorID = value;
                    if (serializableParameters.currentColorID == 0)
                    {
                        if (bodyworkGarage)
                            bodyworkGarage.color = defaultColor;

                        if (bodyworkGameplay)
                            bodyworkGameplay.color = defaultColor;
                    }
                
                    else
                    {
                        if (bodyworkGarage)
                            bodyworkGarage.color = GarageColorsList.Instance.GetColor(serializableParameters.currentColorID);

                        if (bodyworkGameplay)
                            bodyworkGameplay.color = defaultColor; // Because paint will be apply in GarageManagerCarHandler.SetCarColor()
                    }
                }
            }
        }
        public float MaxWidth { get; private set; }
	
        public GameObject CameraPosition;
	
        [HideInInspector]
        public Transform cameraTrans;
        public Transform cameraAnchor;
        public Transform[] wheels;
        public Quaternion[] startRotations;
        public Quaternion[] shownRotations;
        public Quaternion[] tempRotations;
	
        public float carHiddenZ;
        public float carShownZ;
        public float carHiddenX;
        public float carShowX;
        /// <summary>
        /// Local-space positions. targetPosition is the end point of whichever animation was
        /// started last.
        /// </summary>
        Vector3 hiddenPosition,shownPosition,startPosition,targetPosition;

        void Awake()
        {
		
            // Both spots keep the car's current local y; only x and z come from the inspector.
            shownPosition = new Vector3(carShowX,transform.localPosition.y,carShownZ);
		
            hiddenPosition = new Vector3(carHiddenX,transform.localPosition.y,carHiddenZ);
		
            transform.localPosition = hiddenPosition;
            startPosition = transform.localPosition;
		
            CalculateMaxWidth ();
		
            // Needs an object named GarageCamera in the scene, because its transform is read next
            // and moved by ShowAnim.
            CameraPosition = GameObject.Find("GarageCamera");
            cameraTrans = CameraPosition.transform;
		
            startRotations = new Quaternion[wheels.Length];
            shownRotations = new Quaternion[wheels.Length];
            tempRotations = new Quaternion[wheels.Length];
		
            for(int i=0; i<startRotations.Length; i++)
            {
                startRotations[i] = wheels[i].localRotation;
                // Adds 170 degrees to the x Euler angle. A wheelsAnimDir of -1 turns the wheels
                // the other way, and the value must be set before Awake.
                shownRotations[i] = Quaternion.Euler(wheels[i].localRotation.eulerAngles + new Vector3(170 * wheelsAnimDir, 0, 0));
            }
        }
	
        void Start ()
        {
	
        }
	
        public int wheelsAnimDir = 1;
        IEnumerator ShowAnim()
        {
            float animProgress = 0;
		
            // Start values are captured once, so every frame lerps from the same origin rather
            // than from the previous frame's result.
            Vector3 startPos = transform.localPosition;
            Quaternion startCamRot = cameraTrans.rotation;
            Vector3 startCamPos = cameraTrans.position;
		
            for(int i=0; i<wheels.Length; i++)
                tempRotations[i] = wheels[i].localRotation;
		
            while(animProgress < 1)
            {
                // Step is sine-eased and shrinks as progress grows; the 0.001 floor makes sure
                // progress moves off 0, where sin is 0. At progress 0.5 with a 0.02 s frame
                // the step is about (0.06+0.001)*0.75 ≈ 0.046 per frame.
                float delta = (Time.unscaledDeltaTime * 3 * Mathf.Sin(animProgress*3.1415926f) + 0.001f) * (1 - animProgress / 2);
			
                animProgress += delta;
			
                // Progress can step past 1. Lerp clamps it, and the car is snapped to
                // targetPosition after the loop.
                transform.localPosition = Vector3.Lerp(startPos, targetPosition, animProgress);
                cameraTrans.position = Vector3.Lerp(startCamPos, cameraAnchor.position, animProgress);
                cameraTrans.rotation = Quaternion.Lerp(startCamRot, cameraAnchor.rotation, animProgress);
			
                for(int i=0; i<wheels.Length; i++)
                    wheels[i].localRotation = Quaternion.Lerp(tempRotations[i], shownRotations[i], animProgress);
			
                yield return null;
            }
		
            transform.localPosition = targetPosition;
		
            yield return null;
        }
	
        IEnumerator HideAnim()
        {
            float animProgress = 0;
		
            Vector3 startPos = transform.localPosition;
		
            for(int i=0; i<wheels.Length; i++)
                tempRotations[i] = wheels[i].localRotation;
		
            while(animProgress < 1)
            {
                // Uses the same sine step as ShowAnim but without the slowdown factor, so each
                // frame advances further. The camera is not moved here.
                float delta = Time.unscaledDeltaTime * 3 * Mathf.Sin(animProgress*3.1415926f) + 0.001f;
			
                animProgress += delta;
			
                transform.localPosition = Vector3.Lerp(startPos, targetPosition, animProgress);
			
                for(int i=0; i<wheels.Length; i++)
                    wheels[i].localRotation = Quaternion.Lerp(tempRotations[i], startRotations[i], animProgress);
			
                yield return null;
            }
		
            transform.localPosition = targetPosition;
		
            yield return null;
        }
	
        private void StartShowAnim()
        {
            // Both coroutines are stopped first because they write the same transform and wheel
            // rotations. String-based StopCoroutine stops only coroutines started by name, as
            // these are.
            StopCoroutine("ShowAnim");
            StopCoroutine("HideAnim");
		
            targetPosition = shownPosition;
            StartCoroutine("ShowAnim");
        }
	
        private void StartHideAnim()
        {
            StopCoroutine("HideAnim");
            StopCoroutine("ShowAnim");
		
            // targetPosition must be set before starting, since the coroutine reads it on every
            // frame.
            targetPosition = hiddenPosition;
            StartCoroutine("HideAnim");
        }
	
        public void Show()
        {
            StartShowAnim();
            //Needed because car may be a variation with custom materials and we need to set car color material instead
            CurrentColorID = CurrentColorID;
        }

        /// <summary>
        /// Makes the animation on the object named Camera run from its current local position to
        /// one whose x matches, and whose y is 5 above, cameraAnchor's local position, or the car's
        /// start position when there is no anchor. The z value is kept. This also overwrites
        /// CameraPosition, while cameraTrans still holds the garage camera.
        /// </summary>
        void ChangePosition ()
        {
            CameraPosition = GameObject.Find("Camera");
            GameObjectAnimation animation = CameraPosition.GetComponent<GameObjectAnimation>();
            animation.Stop();
            animation.animationData[0].positionFrom = CameraPosition.transform.localPosition;
            animation.animationData[0].positionTo = CameraPosition.transform.localPosition;
            if (cameraAnchor == null)
            {
                animation.animationData[0].positionTo.x = startPosition.x ;
                animation.animationData[0].positionTo.y = startPosition.y + 5 ;
            }
            else
            {
                animation.animationData[0].positionTo.x = cameraAnchor.localPosition.x ;
                animation.animationData[0].positionTo.y = cameraAnchor.localPosition.y + 5 ;
            }
            animation.Play();
        }
	
        public void Hide()
        {
            StartHideAnim();
        }

        /// <summary>
        /// Takes the largest bounds half-extent on any axis across all child meshes. For example,
        /// extents (1.2, 0.8, 2.5) and (0.5, 0.5, 3.0) give 3.0. Bounds are in mesh space, so
        /// transform scale is not applied.
        /// </summary>
        void CalculateMaxWidth ()
        {

            MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();

            float widthValue = 0;
            float tempValue = 0;

            foreach (MeshFilter meshFilter in meshFilters)
            {
                tempValue = Mathf.Max(meshFilter.sharedMesh.bounds.extents.x, meshFilter.sharedMesh.bounds.extents.y, meshFilter.sharedMesh.bounds.extents.z);

                if (tempValue > widthValue)
                {
                    widthValue = tempValue;
                }
            }

            MaxWidth = widthValue;
        }

    }
}
