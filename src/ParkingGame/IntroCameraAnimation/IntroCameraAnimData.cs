/*
 * Holds the start values, speeds and enable flags for an intro camera animation. Each animated
 * quantity (pitch, yaw, distance and target offset) has its own group of these.
 */
using UnityEngine;

namespace ParkingGame.IntroCameraAnimation
{
	public class IntroCameraAnimData
	{
		/// <summary>
		/// A new instance has every track disabled, with zero speeds and start angles and an
		/// identity target offset.
		/// </summary>
		public IntroCameraAnimData()
		{
			targetOffsetStart = new TransformValue( Vector3.zero, Quaternion.identity, Vector3.one );
			distanceAnimEnable = false;
			distanceSpeed = 0f;
			distanceStart = 0f;
			name = "anim test";
			pitchAngleStart = 0f;
			pitchAnimEnable = false;
			pitchSpeed = 0f;
			targetOffsetAnimEnable = false;
			targetOffsetSpeed = 0f;
			yawAngleStart = 0f;
			yawAnimEnable = false;
			yawSpeed = 0f;
		}

		public string name { get; set; }


		public bool pitchAnimEnable { get; set; }

		public float pitchSpeed { get; set; }

		public float pitchAngleStart { get; set; }



		public bool yawAnimEnable { get; set; }

		public float yawSpeed { get; set; }

		public float yawAngleStart { get; set; }


		public bool distanceAnimEnable { get; set; }

		public float distanceSpeed { get; set; }

		public float distanceStart { get; set; }


		public bool targetOffsetAnimEnable { get; set; }

		public TransformValue targetOffsetStart { get; set; }

		public float targetOffsetSpeed { get; set; }
	}
}
