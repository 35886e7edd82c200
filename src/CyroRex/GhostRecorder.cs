/*
 * Samples the game's vehicle into a preallocated array of GhostRecords and hands the result to
 * GhostManager for saving. Awake finds the body and wheel transforms on GameManager's vehicle.
 * Record resets the write index and switches state, after which LateUpdate adds a frame every
 * stepDeltaTime seconds. Save adds one last frame, packs the filled part of the array into a
 * GhostRecordsTable and stores it as ".bin". Cancel returns to idle without saving.
 */
using UnityEngine;
using System.Xml.Serialization;
using ParkingGame.Gameplay;

namespace CyroRex
{
    public class GhostRecorder : MonoBehaviour
    {
        //save variables

        public Transform bodyTrans;
        public Transform[] wheelsTrans;

        GhostRecord[] ghostData;
        int ghostDataIndex;

        public enum State { idle, record, end_record };

        public State state;

        public const float stepDeltaTime = 0.1f;
        float nextUpdateTime;

        public GhostRecordsTable recordsToSave;

        void AddRecord()
        {
            // Stores only wheels 0 and 2 as the record's two wheel slots; the post-increment
            // leaves ghostDataIndex equal to the number of frames written.
            ghostData[ghostDataIndex++] = new GhostRecord(bodyTrans.position, bodyTrans.rotation, wheelsTrans[0].localRotation, wheelsTrans[2].localRotation, GameManager.Instance.ElapsedTime);
        }

        public GhostRecordsTable GetGhostSavedData()
        {
            // Unlike SaveToFile, the total Time here includes the penalty time.
            return new GhostRecordsTable(ghostDataIndex, ghostData, GameManager.Instance.ElapsedTime +  GameManager.Instance.PenaltyTime);
        }

        public void SaveToFile(GhostRecord[] _data, int _count, bool saveOnServer)
        {
            recordsToSave = new GhostRecordsTable(_count, _data, GameManager.Instance.ElapsedTime);
            byte[] data = Serializer.Serialize(recordsToSave);
            
            GhostManager.Instance.Save(data, ".bin", saveOnServer);
        }

        public void Record()
        {
            ghostDataIndex = 0;
            state = State.record;
        }

        public void Save()
        {
            Save(false);
        }

        public void Save(bool saveOnServer)
        {
            // Outside recording Save does nothing, so a second call after end_record writes no
            // file.
            if (state == State.record)
            {
                state = State.end_record;

                AddRecord();

                SaveToFile(ghostData, ghostDataIndex, saveOnServer);
            }
        }

        public void Cancel()
        {
            if (state == State.record)
            {
                state = State.idle;
            }
        }

        void Awake()
        {
            recordsToSave = null;

            float secondsOfDemo = 10;
            // (10 * 60) / 0.1 gives 6000 slots, or 600 seconds at one sample per 0.1 s.
            ghostData = new GhostRecord[(int)((secondsOfDemo * 60) / stepDeltaTime)];
            Debug.Log("ghostData.Length = " + ghostData.Length + ", name = " + gameObject.name);

            state = State.idle;

            bodyTrans = GameManager.Instance.Vehicle.transform;

            Axles vehicleAxles = GameManager.Instance.Vehicle.GetComponent<Axles>();

            wheelsTrans = new Transform[vehicleAxles.NumberOfAllWheels()];
            for (int i = 0; i < vehicleAxles.NumberOfAllWheels(); i++)
            {
                wheelsTrans[i] = vehicleAxles.allWheels[i].transform.GetChild(0).transform;
            }
        }

        void LateUpdate()
        {
            if (!bodyTrans)
            {
                return;
            }

            // Time.time starts above the initial nextUpdateTime of 0, so the first LateUpdate
            // samples; after that, samples come at most once per stepDeltaTime.
            if (nextUpdateTime < Time.time)
            {
                nextUpdateTime = Time.time + stepDeltaTime;
            }
            else
            {
                return;
            }

            switch (state)
            {
                case State.idle:
                    {

                    }
                    break;

                case State.record:
                    {
                        AddRecord();
                    }
                    break;
                case State.end_record:
                    {

                    }
                    break;
            }
        }
    }
}
