/*
 * Turns a stored GhostRecordsTable back into motion of a body transform and its wheel transforms.
 * Data comes in through LoadGhostDataFile or LoadGhostData, which copy the records and snap the
 * body to frame 0. Play then sets the play flag, and each Update calls GetRecord before lerping.
 * GetRecord advances a speed-scaled clock and turns it into a frame index. It does this either by
 * proportion of the table's total Time or, when frames carry FrameTime, by searching with
 * GetFrameIndex. It fills the prev/next target fields and nextFrameProgress that Update reads, and
 * reaching the last frame clears play and raises PlaybackEnded.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;
using ParkingGame.Gameplay;

namespace CyroRex
{
    /// <summary>
    /// Replays a recording as a ghost: each Update picks the recorded frame for the game's elapsed
    /// time, run at the manager's ghost speed, and lerps body and wheels from it toward the next frame.
    /// </summary>
    public class GhostPlayer : MonoBehaviour
    {
        /// <summary>
        /// Raised by Play once frame 0 has been applied and play is set.
        /// </summary>
        public event Action PlaybackStarted;

        public Transform bodyTrans;
        /// <summary>
        /// Matched by index both to the target rotation arrays and to the live vehicle's allWheels,
        /// whose wheel children supply the starting rotations.
        /// </summary>
        public Transform[] wheelsTrans;

        public event Action PlaybackEnded;

        /// <summary>
        /// Table the frames came from; its Time and Data drive the index lookups, while ghostData
        /// holds the Count-sized copy that GetRecord reads.
        /// </summary>
        private GhostRecordsTable loadedGhostData;

        private GhostRecord[] ghostData;
        int ghostDataIndex;

        public enum State { idle, play, finish };

        /// <summary>
        /// Set to play by Play and to finish by GetRecord when the last frame is reached.
        /// </summary>
        public State state;

        /// <summary>
        /// Gates Update; GetRecord clears it on the last frame, so updates stop after that frame is
        /// shown.
        /// </summary>
        bool play;	//record state



        /// <summary>
        /// All rotation targets start as the identity quaternion (0,0,0,1), so a lerp before any
        /// frame is loaded leaves the transform unrotated.
        /// </summary>
        private Quaternion currentTargetBodyRotation = new Quaternion(0f, 0f, 0f, 1f);
        private Vector3 currentTargetBodyPosition;

        private Quaternion nextTargetBodyRotation = new Quaternion(0f, 0f, 0f, 1f);
        private Vector3 nextTargetBodyPosition;

        // aditional vars
        private Quaternion prevTargetBodyRotation = new Quaternion(0f, 0f, 0f, 1f);
        private Vector3 prevTargetBodyPosition;

        /// <summary>
        /// Per-wheel rotations for the frame after the current one, one slot per wheel, four slots
        /// in all.
        /// </summary>
        private Quaternion[] nextTargetWheelsRotation = new Quaternion[]
                {   new Quaternion(0f,0f,0f,1f),
                    new Quaternion(0f,0f,0f,1f),
                    new Quaternion(0f,0f,0f,1f),
                    new Quaternion(0f,0f,0f,1f)  };

        private Quaternion[] prevTargetWheelsRotation = new Quaternion[]
                {   new Quaternion(0f,0f,0f,1f),
                    new Quaternion(0f,0f,0f,1f),
                    new Quaternion(0f,0f,0f,1f),
                    new Quaternion(0f,0f,0f,1f)  };

        /// <summary>
        /// Copied from wheelsTrans.Length in Awake; every wheel loop in this class runs up to this
        /// count.
        /// </summary>
        private int wheelsCount;


        private GhostRecord currentGhostRecord;
        private GhostRecord nextGhostRecord;
        /// <summary>
        /// Lerp factor from the current frame toward the next, 0 at the current frame and 1 at the
        /// next. GetGhostDataIndex writes it, and when frames carry FrameTime, GetRecord overwrites
        /// it.
        /// </summary>
        private float nextFrameProgress;
        private float distance;

        
        /// <summary>
        /// True when no loaded frame has FrameTime above zero; frame lookup then uses only the
        /// proportion of the table's total Time and skips GetFrameIndex.
        /// </summary>
        bool ghostDataWithoutFrameTime;

        /// <summary>
        /// Maps a clock value to a frame by treating frames as evenly spread over
        /// loadedGhostData.Time. Example: Time 20, 200 frames, currentTime 5.05 gives 50.5, so
        /// frame 50 with progress 0.5. At or past the total Time it returns the last index and
        /// leaves nextFrameProgress as it was.
        /// </summary>
        private int GetGhostDataIndex(float currentTime)
        {
            // With no total Time there is nothing to divide by, so playback stays on frame 0 with
            // no progress.
            if (loadedGhostData.Time == 0f)
            {
                nextFrameProgress = 0;
                return 0;
            }

            int frameIndex = loadedGhostData.Data.Length - 1;
            float normalizedTime = currentTime / loadedGhostData.Time;

            if (normalizedTime < 1)
            {
                float index = normalizedTime * loadedGhostData.Data.Length;
                frameIndex = (int)index;
                nextFrameProgress = index - frameIndex;
            }

            return frameIndex;
        }

        private float time;

        private void GetRecord()
        {
            // lastElapsed starts at 0, so the first call's delta is the whole elapsed time up to
            // that point.
            deltaElapsed = GameManager.Instance.ElapsedTime - lastElapsed;
            lastElapsed = GameManager.Instance.ElapsedTime;

            // Adds deltaElapsed * (ghostSpeed - 1) each frame, the gap between scaled and real
            // time. With ghostSpeed 1.5 and 0.02 s frames the offset grows by 0.01 per frame, so
            // the ghost clock runs at 1.5 times the game clock. With ghostSpeed 1 the offset stays
            // fixed.
            extraSpeedOffset = extraSpeedOffset + deltaElapsed * GhostManager.Instance.ghostSpeed - deltaElapsed;

            time = GameManager.Instance.ElapsedTime + extraSpeedOffset;

            // With per-frame times the proportional index is only a starting guess, which
            // GetFrameIndex walks to the frame at or just before time.
            if (!ghostDataWithoutFrameTime)
            {
                ghostDataIndex = GetFrameIndex(time, GetGhostDataIndex(time));
            }
            else
            {
                ghostDataIndex = GetGhostDataIndex(time);
            }

            // If the index falls outside the array, the records chosen on an earlier call stay in
            // use.
            if(ghostDataIndex < ghostData.Length && ghostDataIndex >= 0)
            {
                currentGhostRecord = ghostData[ghostDataIndex];

                if (ghostDataIndex + 1 < ghostData.Length)
                {
                    nextGhostRecord = ghostData[ghostDataIndex + 1];

                    if (!ghostDataWithoutFrameTime)
                    {
                        // Fraction of the way from this frame's FrameTime to the next. Example:
                        // frames at 1.0 and 1.1 with time 1.04 give 0.4.
                        nextFrameProgress = (time - currentGhostRecord.FrameTime) / (nextGhostRecord.FrameTime - currentGhostRecord.FrameTime);
                    }
                }
                else
                {
                    // On the last frame there is nothing ahead, so the targets below copy the
                    // current ones, the ghost holds still and playback ends.
                    nextGhostRecord = null;
                    nextFrameProgress = 0f;
                    play = false;
                    state = State.finish;
                    OnPlaybackEnded();
                }
            }


            //Position - target vars init

            prevTargetBodyPosition.x = currentGhostRecord.BodyPosition_x;
            prevTargetBodyPosition.y = currentGhostRecord.BodyPosition_y;
            prevTargetBodyPosition.z = currentGhostRecord.BodyPosition_z;


            //Rotation - target vars init

            prevTargetBodyRotation.x = currentGhostRecord.BodyRotation_x;
            prevTargetBodyRotation.y = currentGhostRecord.BodyRotation_y;
            prevTargetBodyRotation.z = currentGhostRecord.BodyRotation_z;
            prevTargetBodyRotation.w = currentGhostRecord.BodyRotation_w;


            // Prev Target - Init Wheels Rotations - first axis
            for (int wi = 0; wi < wheelsCount - 2; wi++)
            {
                // Record wheel slot 0 feeds display wheels 0 up to wheelsCount - 3; with four
                // wheels that is wheels 0 and 1.
                prevTargetWheelsRotation[wi].x = currentGhostRecord.WheelsRotations_x[0];
                prevTargetWheelsRotation[wi].y = currentGhostRecord.WheelsRotations_y[0];
                prevTargetWheelsRotation[wi].z = currentGhostRecord.WheelsRotations_z[0];
                prevTargetWheelsRotation[wi].w = currentGhostRecord.WheelsRotations_w[0];
            }
            // second axis
            for (int wi = 2; wi < wheelsCount; wi++)
            {
                // Record wheel slot 1 feeds wheels 2 and above; GhostRecorder fills the two slots
                // from its wheels 0 and 2, so each pair shares one rotation.
                prevTargetWheelsRotation[wi].x = currentGhostRecord.WheelsRotations_x[1];
                prevTargetWheelsRotation[wi].y = currentGhostRecord.WheelsRotations_y[1];
                prevTargetWheelsRotation[wi].z = currentGhostRecord.WheelsRotations_z[1];
                prevTargetWheelsRotation[wi].w = currentGhostRecord.WheelsRotations_w[1];
            }


            // Null only when the current frame is the last one, as set in the branch above.
            if (nextGhostRecord != null)
            {
                //Position - target vars init

                nextTargetBodyPosition.x = nextGhostRecord.BodyPosition_x;
                nextTargetBodyPosition.y = nextGhostRecord.BodyPosition_y;
                nextTargetBodyPosition.z = nextGhostRecord.BodyPosition_z;


                //Rotation - target vars init		

                nextTargetBodyRotation.x = nextGhostRecord.BodyRotation_x;
                nextTargetBodyRotation.y = nextGhostRecord.BodyRotation_y;
                nextTargetBodyRotation.z = nextGhostRecord.BodyRotation_z;
                nextTargetBodyRotation.w = nextGhostRecord.BodyRotation_w;


                // Next Target - Init Wheels Rotations - first axis
                for (int wi = 0; wi < wheelsCount - 2; wi++)
                {
                    nextTargetWheelsRotation[wi].x = nextGhostRecord.WheelsRotations_x[0];
                    nextTargetWheelsRotation[wi].y = nextGhostRecord.WheelsRotations_y[0];
                    nextTargetWheelsRotation[wi].z = nextGhostRecord.WheelsRotations_z[0];
                    nextTargetWheelsRotation[wi].w = nextGhostRecord.WheelsRotations_w[0];
                }
                // second axis
                for (int wi = 2; wi < wheelsCount; wi++)
                {
                    nextTargetWheelsRotation[wi].x = nextGhostRecord.WheelsRotations_x[1];
                    nextTargetWheelsRotation[wi].y = nextGhostRecord.WheelsRotations_y[1];
                    nextTargetWheelsRotation[wi].z = nextGhostRecord.WheelsRotations_z[1];
                    nextTargetWheelsRotation[wi].w = nextGhostRecord.WheelsRotations_w[1];
                }
            }
            else
            {
                //Position - target vars init set equal to previous
                nextTargetBodyPosition = prevTargetBodyPosition;


                //Rotation - target vars init set equal to previous
                nextTargetBodyRotation = prevTargetBodyRotation;


                //Init Wheels Rotations set equal to previous
                for (int wi = 0; wi < wheelsCount; wi++)
                {
                    nextTargetWheelsRotation[wi] = prevTargetWheelsRotation[wi];
                }
            }
        }



        /// <summary>
        /// Walks from the estimated index to the frame matching frameTime, keeping j as the closest
        /// seen. The counter i caps the walk at Data.Length steps.
        /// </summary>
        protected int GetFrameIndex(float frameTime, int approximateFrameIndex)
        {
            // An estimate at or past the end resolves straight to the last frame, with no search.
            if(approximateFrameIndex >= loadedGhostData.Data.Length)
            {
                return loadedGhostData.Data.Length - 1;
            }

            if(approximateFrameIndex < 0)
            {
                approximateFrameIndex = 0;
            }

            int index = approximateFrameIndex;
            GhostRecord record = loadedGhostData.Data[approximateFrameIndex];

            if (frameTime != record.FrameTime)
            {
                if (record.FrameTime > frameTime)
                { 
                    int i = 0;
                    int j = approximateFrameIndex;

                    // Backward walk: stops at the first frame whose FrameTime is not above
                    // frameTime, or at frame 0. j moves to any frame closer to the target, and to
                    // any earlier frame while j is still later than the target.
                    while (index > 0 && record.FrameTime > frameTime)
                    {
                        --index;
                        record = loadedGhostData.Data[index];
                        if ((Mathf.Abs(frameTime - loadedGhostData.Data[j].FrameTime) > Mathf.Abs(frameTime - record.FrameTime)) || (frameTime < loadedGhostData.Data[j].FrameTime))
                        {
                            j = index;
                        }
                        ++i;
                        if (i > loadedGhostData.Data.Length)
                        {
                            index = j;
                            break;
                        }
                    }
                }
                else
                {
                    int i = 0;
                    int j = approximateFrameIndex;
                    // Forward walk: stops at the first frame whose FrameTime is not below
                    // frameTime, or at the last frame; j moves only to frames strictly closer to
                    // the target.
                    while ((index < loadedGhostData.Data.Length - 1) && (record.FrameTime < frameTime))
                    {
                        ++index;
                        record = loadedGhostData.Data[index];
                        if (Mathf.Abs(frameTime - loadedGhostData.Data[j].FrameTime) > Mathf.Abs(frameTime - record.FrameTime))
                        {
                            j = index;
                        }
                        ++i;
                        if (i > loadedGhostData.Data.Length)
                        {
                            index = j;
                            break;
                        }
                    }
                    // A forward walk that ran without hitting the cap and stepped past the target
                    // backs up to the frame before frameTime; past the last frame it stays there.
                    if (i < loadedGhostData.Data.Length && record.FrameTime > frameTime)
                    {
                        --index;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Reads the ".bin" data through GhostManager and deserializes it; a null read returns null
        /// without deserializing.
        /// </summary>
        public GhostRecordsTable Load()
        {
            byte[] data = GhostManager.Instance.LoadFromFile(".bin");

            if(data == null)
            {
                return null;
            }

            return Serializer.Deserialize<GhostRecordsTable>(data);
        }

        /// <summary>
        /// Returns false and leaves ghostData as it was when nothing could be loaded; Play relies
        /// on this for its lazy load.
        /// </summary>
        public bool LoadGhostDataFile()
        {
            loadedGhostData = Load();

            if (loadedGhostData == null)
            {
                return false;
            }

            LoadGhostData(loadedGhostData);

            return true;
        }

        /// <summary>
        /// Needs wheelsCount from Awake and bodyTrans assigned, since frame 0 is applied to them
        /// right away.
        /// </summary>
        public void LoadGhostData(GhostRecordsTable ghostRecordTable)
        {
            if (ghostRecordTable == null)
                return;

            ghostDataWithoutFrameTime = true;
            for(int i = 0; i < ghostRecordTable.Data.Length; i++)
            {
                if (ghostRecordTable.Data[i].FrameTime > 0)
                {
                    ghostDataWithoutFrameTime = false;
                    break;
                }
            }

            loadedGhostData = ghostRecordTable;
            // Copies only the first Count records, so Count must not exceed Data.Length.
            ghostData = new GhostRecord[ghostRecordTable.Count];
            for (int i = 0; i < ghostData.Length; i++)
            {
                ghostData[i] = ghostRecordTable.Data[i];
            }

            if (ghostData.Length > 0)
            {
                // With a single frame the next target is frame 0 again, so the ghost stands still.
                int nextIndex = ghostData.Length > 1 ? 1 : 0;

                //Position
                currentTargetBodyPosition = new Vector3(ghostData[0].BodyPosition_x, ghostData[0].BodyPosition_y, ghostData[0].BodyPosition_z);
                nextTargetBodyPosition = new Vector3(ghostData[nextIndex].BodyPosition_x, ghostData[nextIndex].BodyPosition_y, ghostData[nextIndex].BodyPosition_z);


                bodyTrans.position = currentTargetBodyPosition;

                //Rotation
                currentTargetBodyRotation = new Quaternion(ghostData[0].BodyRotation_x, ghostData[0].BodyRotation_y, ghostData[0].BodyRotation_z, ghostData[0].BodyRotation_w);
                nextTargetBodyRotation = new Quaternion(ghostData[nextIndex].BodyRotation_x, ghostData[nextIndex].BodyRotation_y, ghostData[nextIndex].BodyRotation_z, ghostData[nextIndex].BodyRotation_w);


                bodyTrans.rotation = currentTargetBodyRotation;

                //---Wheels
                for (int wi = 0; wi < wheelsCount; wi++)
                {
                    // Starting wheel rotations come from the live vehicle's wheel child
                    // transforms, not from the recording.
                    wheelsTrans[wi].localRotation = ParkingGame.Gameplay.GameManager.Instance.Vehicle.GetComponent<Axles>().allWheels[wi].transform.GetChild(0).localRotation;
                }

                // prev
                prevTargetBodyPosition = currentTargetBodyPosition;
                prevTargetBodyRotation = currentTargetBodyRotation;
            }
        }

        /// <summary>
        /// Loads from file only when no data was loaded before; an empty recording leaves play off
        /// and raises no event.
        /// </summary>
        public void Play()
        {
            if (ghostData == null)
            {
                LoadGhostDataFile();
            }
            if (ghostData == null || bodyTrans == null)
            {
                return;
            }

            if (ghostData.Length > 0)
            {
                //Body-----				
                bodyTrans.position = new Vector3(ghostData[0].BodyPosition_x, ghostData[0].BodyPosition_y, ghostData[0].BodyPosition_z);
                bodyTrans.rotation = new Quaternion(ghostData[0].BodyRotation_x, ghostData[0].BodyRotation_y, ghostData[0].BodyRotation_z, ghostData[0].BodyRotation_w);

                for (int wi = 0; wi < wheelsCount; wi++)
                {
                    wheelsTrans[wi].localRotation = ParkingGame.Gameplay.GameManager.Instance.Vehicle.GetComponent<Axles>().allWheels[wi].transform.GetChild(0).localRotation;
                }
                play = true;
                state = State.play;
                OnPlaybackStarted();
            }
        }

        void Awake()
        {
            state = State.idle;
            // Must run before LoadGhostData or Play, since their wheel loops use this count.
            wheelsCount = wheelsTrans.Length;
        }

        /// <summary>
        /// GetRecord runs first each frame because it refreshes the targets and progress that the
        /// lerps below read.
        /// </summary>
        void Update()
        {
            if (play)
            {
                GetRecord();
                
                // Both targets come from the same pair of records, so with progress 0 the ghost
                // sits exactly on the current frame.
                bodyTrans.position = Vector3.Lerp(prevTargetBodyPosition, nextTargetBodyPosition, nextFrameProgress);
                bodyTrans.rotation = Quaternion.Lerp(prevTargetBodyRotation, nextTargetBodyRotation, nextFrameProgress);

                for (int wi = 0; wi < wheelsCount; wi++)
                {
                    wheelsTrans[wi].localRotation = Quaternion.Lerp(prevTargetWheelsRotation[wi], nextTargetWheelsRotation[wi], nextFrameProgress);
                }

            }
        }

        private void OnPlaybackStarted()
        {
            if (PlaybackStarted != null)
            {
                PlaybackStarted();
            }
        }

        /// <summary>
        /// Called from GetRecord after play is cleared and state set to finish, so listeners
        /// already see the finished state.
        /// </summary>
        private void OnPlaybackEnded()
        {
            Debug.LogWarning("-----> GHOST STOPPED <-----");

            if (PlaybackEnded != null)
            {
                PlaybackEnded();
            }
        }

        /// <summary>
        /// Clock bookkeeping for GetRecord; extraSpeedOffset holds how far the ghost clock has
        /// drifted from GameManager.ElapsedTime.
        /// </summary>
        private float deltaElapsed;
        private float lastElapsed;
        private float extraSpeedOffset;
    }
}
